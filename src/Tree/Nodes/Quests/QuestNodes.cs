using UnityEngine;

namespace Tree.Nodes.Quests {
	/// <summary>Holds a quest's objects: each child is the template of the object of its name.</summary>
	public class AbstractQuestNode : MonoBehaviour {
		public GameObject FindByName(string name) {
			return transform.Find(name).gameObject;
		}
	}

	public class ForestDayQuestMechanicNode : AbstractQuestNode { }
	public class WarmReminderQuestMechanicNode : AbstractQuestNode { }
	public class BlackiesCultureQuestMechanicNode : AbstractQuestNode { }
	public class SunSymbolQuestMechanicNode : AbstractQuestNode { }
	public class VerminsQuestMechanicNode : AbstractQuestNode { }
	public class WinterQuestMechanicNode : AbstractQuestNode { }
	public class RunnerQuestMechanicNode : AbstractQuestNode { }
}
