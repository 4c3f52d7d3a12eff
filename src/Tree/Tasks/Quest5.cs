/*
 * Describes the Vermins quest as one static QuestDef: its mechanic node type, Kitchen as both its
 * room and its floor, and two steps, each a title with dialog lines, of which only the second
 * names an object, Trap, to attach to the Kitchen.
 */
using System.Collections.Generic;
using Tree.Code.Tasks;
using Tree.Nodes.Quests;

namespace Tree.Tasks {
    public class Quest5 {
		public static QuestDef VerminsQuest = new QuestDef {
            Key = "Vermins",
            NodeType = typeof(VerminsQuestMechanicNode),
            AlterRoomKey = "Kitchen",
            FloorKey = "Kitchen",
			Defs = new List<QuestStepDef> {
				new QuestStepDef {
					Title = "Найти вредителей",
					Dialog = new[] {
						"На кухне кто-то грызет запасы.",
						">>Blackie^ Это мыши! Нужно что-то делать.",
					},
				},
				new QuestStepDef {
					Title = "Поставить ловушку",
					Dialog = new[] {
						"Добрая ловушка: мышь не пострадает. *Trap",
						"Пойманных мышей отпустим в лесу. *",
					},
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Kitchen", new[] {"Trap"}},
                    }
				},
			},
	    };
    }
}
