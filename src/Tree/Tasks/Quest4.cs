/*
 * Describes the SunSymbol quest as one static QuestDef: its mechanic node type, Greenhouse as both
 * its room and its floor, and two steps, each a title with dialog lines, of which only the second
 * names an object, Sun, to attach to the Greenhouse.
 */
using System.Collections.Generic;
using Tree.Code.Tasks;
using Tree.Nodes.Quests;

namespace Tree.Tasks {
    public class Quest4 {
		public static QuestDef SunSymbolQuest = new QuestDef {
            Key = "SunSymbol",
            NodeType = typeof(SunSymbolQuestMechanicNode),
            AlterRoomKey = "Greenhouse",
            FloorKey = "Greenhouse",
			Defs = new List<QuestStepDef> {
				new QuestStepDef {
					Title = "Осмотреть теплицу",
					Dialog = new[] {
						"Растениям не хватает солнца.",
						">>Blackie^ Давай нарисуем солнце, оно принесет удачу!",
					},
				},
				new QuestStepDef {
					Title = "Нарисовать солнце",
					Dialog = new[] {
						"Большое и яркое солнце на стене! *Sun",
						"Теперь растения точно подрастут. *",
					},
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Greenhouse", new[] {"Sun"}},
                    }
				},
			},
	    };
    }
}
