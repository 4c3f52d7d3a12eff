using System.Collections.Generic;

namespace Assets.Scripts.Domain {
	/// <summary>
	/// The saved state of one house. A floor key present in FloorStates means that floor is open.
	/// QuestStates holds the number of finished steps of each quest.
	/// </summary>
	public class JsonTreeState {
		public List<string> Blackies = new List<string>();
		public Dictionary<string, JsonFloorState> FloorStates = new Dictionary<string, JsonFloorState>();
		public Dictionary<string, int> QuestStates = new Dictionary<string, int>();

		public IEnumerable<string> GetOpenFloorKeys() {
			return FloorStates.Keys;
		}
	}

	public class JsonFloorState {
		public List<string> Fixed = new List<string>();
	}
}
