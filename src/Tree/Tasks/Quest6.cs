/*
 * Defines the Winter quest: six steps on the Basement floor, with its node type and one
 * achievement for the HeaterOn prefab. Each Title is shown only when strings come from code;
 * otherwise the titles come from terms Quests1/Winter_1_title to Quests1/Winter_6_title. Basement
 * also sets the base star price and must be among the open floors for IsQuestAvailable to be true.
 * Finishing a step makes TaskView re-initialise each room named as a key in that step's
 * ObjectsToAttach.
 */
using System.Collections.Generic;
using Tree.Code.Tasks;
using Tree.Nodes.Quests;

namespace Tree.Tasks {
    public class Quest6 {
		/// <summary>
		/// Quests.AllQuests lists this instance and calls Init, which gives every step its QuestDef
		/// and Index. Saved progress indexes Defs directly, so reordering the steps changes which
		/// step an existing save resumes at, and adding steps changes when the quest counts as
		/// done.
		/// </summary>
		public static QuestDef WinterQuest = new QuestDef {
            Key = "Winter",    
                        NodeType = typeof(WinterQuestMechanicNode),
            AlterRoomKey = "Basement",
            FloorKey = "Basement",
			Defs = new List<QuestStepDef> {
				new QuestStepDef {
					// This step has no ObjectsToAttach, so finishing it re-initialises no room.
					// When a HeaterOn prefab is attached by QuestDef, ACHIEVEMENT_ID_HEATER_ON is
					// unlocked.
					Title = "Поговорить с чернушкой",
					Dialog = new[] {
						"Чернушка выглядит не очень, надо узнать в чем дело.",
						">>ColdBlackie^ Тут очень холодно! Боюсь, что могу заболеть. Бррр",
                        "Посмотрим, что можно сделать.",
					},
				},
				new QuestStepDef {
					Title = "Приготовить чай",
					Dialog = new[] {
						"Горячий чай с лимоном, вот что поможет улучшить иммунитет! *CupOfTea",
						">>ColdBlackie^ Ммм... Спасибо! Очень вкусно. *",
                        "Но этого недостаточно. Нужно подумать, как решить проблему холода.",
					},
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Basement", new[] {"CupOfTea"}},
                    }
				},
				new QuestStepDef {
					Title = "Подумать о других мерах",
					Dialog = new[] {
						"Определенно, нам нужен обогреватель. Так, один масляный обогреватель, оплатить... Угу",
						"Готово. Доставка должна быть голубиной почтой в течение недели.",
                        "Голубиной, серьезно? Наверное ошиблись на сайте...",
					},
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Basement", new[] {"CupOfTea"}},
                    }
				},
                new QuestStepDef {
                    Title = "Включить обогреватель",
                    Dialog = new[] {
                        "Отлично, новенький обогреватель! *HeaterOff",
						"Теперь нужно понять, как его включить. *",
                        "А инструкции с ним нет...",
                    },
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Basement", new[] {"CupOfTea", "HeaterOff"}},
                    }
                },
                new QuestStepDef {
                    Title = "Обратиться в службу поддержки",
                    Dialog = new[] {
                        "Здравствуйте, да, мы получили обогреватель, но там нет инструкции... *Phone",
						"Ага, хорошо, я записываю. Спасибо!",
                        "Нужно сделать несколько движений руками и все заработает! *",
                    },
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Basement", new[] {"CupOfTea", "HeaterOff"}},
                    }
                },
                new QuestStepDef {
                    Title = "Выполнить инструкции",
                    Dialog = new[] {
                        "Итак, 3 2 1 готово! *HeaterOn",
						"Обогреватель горячий, как огонь. Теперь никто не замерзнет! *",
                    },
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Basement", new[] {"HeaterOn"}},
                    }
                },
			},
            Achievements = new Dictionary<string, string> {
                {"HeaterOn", "ACHIEVEMENT_ID_HEATER_ON"},
            }
	    };
    }
}
