/*
 * Defines BlackiesCulture, a two-step quest on the GuestRoom floor whose objects come from
 * BlackiesCultureQuestMechanicNode. Only its first step has a page spoken by Blackie. The second
 * step shows Book in the centre, clears it on the next page, and lists Book for attaching in
 * GuestRoom, which gives Scene's single Book template.
 */
using System.Collections.Generic;
using Tree.Code.Tasks;
using Tree.Nodes.Quests;

namespace Tree.Tasks {
    public class Quest3 {
		public static QuestDef BlackiesCultureQuest = new QuestDef {
            Key = "BlackiesCulture",
            NodeType = typeof(BlackiesCultureQuestMechanicNode),
            AlterRoomKey = "GuestRoom",
            FloorKey = "GuestRoom",
			Defs = new List<QuestStepDef> {
				new QuestStepDef {
					Title = "Найти старую книгу",
					Dialog = new[] {
						"В гостевой комнате пылится старая книга о чернушках.",
						">>Blackie^ Это же история нашего народа!",
					},
				},
				new QuestStepDef {
					Title = "Прочитать книгу",
					Dialog = new[] {
						"Оказывается, чернушки издавна жили в деревьях. *Book",
						"Надо поставить книгу на видное место. *",
					},
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"GuestRoom", new[] {"Book"}},
                    }
				},
			},
	    };
    }
}
