/*
 * Defines ForestDay, a two-step quest on the Entrance floor whose objects come from
 * ForestDayQuestMechanicNode. The first step only shows its two pages. The second puts Basket in
 * the centre on its first page, clears it on the second, and lists Basket for attaching in
 * Entrance.
 */
using System.Collections.Generic;
using Tree.Code.Tasks;
using Tree.Nodes.Quests;

namespace Tree.Tasks {
    public class Quest1 {
		public static QuestDef ForestDayQuest = new QuestDef {
            Key = "ForestDay",
            NodeType = typeof(ForestDayQuestMechanicNode),
            AlterRoomKey = "Entrance",
            FloorKey = "Entrance",
			Defs = new List<QuestStepDef> {
				new QuestStepDef {
					Title = "Прочитать объявление",
					Dialog = new[] {
						"На двери висит объявление: скоро День леса.",
						">>Blackie^ Надо подготовиться к празднику!",
					},
				},
				new QuestStepDef {
					Title = "Собрать корзинку",
					Dialog = new[] {
						"Ягоды, грибы и орехи, все для праздника! *Basket",
						"Корзинка готова, можно идти в лес. *",
					},
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Entrance", new[] {"Basket"}},
                    }
				},
			},
	    };
    }
}
