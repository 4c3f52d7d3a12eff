/*
 * Defines the Runner quest: five steps on the Gym floor, backed by RunnerQuestMechanicNode, with
 * achievements for the Sneakers and Medal prefabs. Titles follow the same pattern as the other
 * quests, giving terms Quests1/Runner_1_title to Quests1/Runner_5_title when strings do not come
 * from code. Its save entry is keyed "Runner", and the quest counts as done once that counter
 * reaches 5.
 */
using System.Collections.Generic;
using Tree.Code.Tasks;
using Tree.Nodes.Quests;

namespace Tree.Tasks {
    /// <summary>
    /// The holder class only exposes the static definition; Quests.AllQuests lists it last and
    /// calls its Init.
    /// </summary>
    public class Quest7 {
		/// <summary>
		/// AlterRoomKey "Gym" gates availability (the Gym floor must be open) and sets the base
		/// star price. FloorKey "Gym" picks the floor the task scrolls to.
		/// </summary>
		public static QuestDef RunnerQuest = new QuestDef {
            Key = "Runner",    
                        NodeType = typeof(RunnerQuestMechanicNode),
            AlterRoomKey = "Gym",
            FloorKey = "Gym",
			Defs = new List<QuestStepDef> {
				new QuestStepDef {
					// As in every quest, the first step attaches nothing. If a Note prefab
					// carrying a TextMeshPro is attached through AttachQuestObjectsToCenter, its
					// text comes from term Quests1/Runner_Note. When Sneakers or Medal is
					// instantiated, its achievement is unlocked.
					Title = "Проверить почту",
					Dialog = new[] {
						"Тут пишут, что скоро пройдет большой лесной марафон.",
						"Мы точно должны в нем поучаствовать!",
                        "Для начала нужно заказать кроссовки.",
					},
				},
				new QuestStepDef {
					Title = "Получить посылку",
					Dialog = new[] {
						"В почтовом ящике посылка.",
						"А в ней пара кроссовок... *Sneakers",
						"...И записка *Note",
					},
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Gym", new[] {"Sneakers"}},
                    }
				},
				new QuestStepDef {
					Title = "Пойти на пробежку",
					Dialog = new[] {
						"Отлично! В этих кроссовках действительно очень удобно бежать.",
						"Ноги почти не устают, а от скорости захватывает дух.",
					},
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Gym", new[] {"Sneakers"}},
                    }
				},
                new QuestStepDef {
                    Title = "Подготовиться к марафону",
                    Dialog = new[] {
                        "Сегодня я пробежал километр всего за 5 минут!",
						"А марафон уже послезавтра. Один день нужно отдохнуть.",
                    },
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Gym", new[] {"Sneakers"}},
                    }
                },
                new QuestStepDef {
                    Title = "Пробежать марафон",
                    Dialog = new[] {
                        "Как только я вышел на трассу, все с восхищением смотрели на мои кроссовки.",
						"Как только я начал бежать, я сразу же оторвался и ушел далеко вперед.",
                        "Но я бежал так быстро, что... сбился с пути... и заблудился.",
                        "Но мне все равно дали приз! За самый быстрый старт! :) *Medal",
                    },
                    ObjectsToAttach = new Dictionary<string, string[]> {
                        {"Gym", new[] {"Sneakers", "Medal"}},
                    }
                },
			},
            PrefabTexts = new Dictionary<string, string> {
                {"Note", "Эти кроссовки могут сделать вас самыми быстрыми в лесу. Попробуйте и не пожалеете!"},
            },
            Achievements = new Dictionary<string, string> {
                {"Sneakers", "ACHIEVEMENT_ID_SNEAKERS"},
                {"Medal", "ACHIEVEMENT_ID_MEDAL"},
            }
	    };
    }
}
