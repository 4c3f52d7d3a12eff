/*
 * Defines WarmReminder, a two-step quest on the BoilerRoom floor whose objects come from
 * WarmReminderQuestMechanicNode. The first step shows two pages, the second spoken by Blackie. The
 * second step shows Reminder in the centre, then clears it, and lists Reminder for attaching in
 * BoilerRoom.
 */
using System.Collections.Generic;
using Tree.Code.Tasks;
using Tree.Nodes.Quests;

namespace Tree.Tasks {
    public class Quest2 {
		public static QuestDef WarmReminderQuest = new QuestDef {
            Key = "WarmReminder",
            NodeType = typeof(WarmReminderQuestMechanicNode),
            AlterRoomKey = "BoilerRoom",
            FloorKey = "BoilerRoom",
			Defs = new List<QuestStepDef> {
				new QuestStepDef {
					Title = "Проверить котел",
					Dialog = new[] {
						"Котел гудит, но в доме все равно прохладно.",
						">>Blackie^ Надо повесить напоминание, чтобы не забывать про дрова.",
					},
				},
				new QuestStepDef {
					Title = "Повесить напоминание",
					Dialog = new[] {
						"Вот так, теперь все увидят. *Reminder",
						"Тепло должно быть всегда! *",
					},
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"BoilerRoom", new[] {"Reminder"}},
                    }
				},
			},
	    };
    }
}
