/*
 * Registry of every quest definition, with checks on saved progress. AllQuests builds the list on
 * first access, calls Init on each QuestDef and caches the result. KnownQuests is empty while
 * TreeView.QUESTS_ON is false. GetByName matches Key exactly and returns null for unknown names.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeFen.TK2DEasyBinding.MonoView;
using Gamelogic.Extensions;
using State;
using Tree.Tasks;

namespace Tree.Tasks {
    public static class Quests {
	    /// <summary>
	    /// This prefix starts every quest's localisation terms.
	    /// </summary>
	    public const string Quest1Prefix = "Quests1/";
	    public static IEnumerable<string> KnownQuests {
		    get {
			    if (!Singleton<TreeView>.Instance.QUESTS_ON) {
				    return new string[0];
			    }

			    return AllQuests.Select(def => def.Key);
		    }
	    }

	    private static List<QuestDef> _quests;
	    public static List<QuestDef> AllQuests {
		    get {
			    if (_quests == null) {
				    var allQuests = new[] { 
					    Quest1.ForestDayQuest,
					    Quest2.WarmReminderQuest,
					    Quest3.BlackiesCultureQuest,
					    Quest4.SunSymbolQuest,
					    Quest5.VerminsQuest,
					    Quest6.WinterQuest,
					    Quest7.RunnerQuest,
                    };
					
				    _quests = new List<QuestDef>();
				    foreach (var quest in allQuests) {
					    quest.Init();
					    _quests.Add(quest);
				    }
			    }

			    return _quests;
		    }
	    }

	    public static QuestDef GetByName(string questName) {
		    return AllQuests.FirstOrDefault(def => def.Key.Equals(questName));
	    }

	    /// <summary>
	    /// A missing entry counts as 0 and an unknown key gives false; for Winter, progress 6 or
	    /// more is done.
	    /// </summary>
	    public static bool IsQuestDone(string key) {
		    var treeProgress = AbstractLazySingleton<StateHolder>.Instance.Save.GetCurrentTreeState().QuestStates;
		    treeProgress.TryGetValue(key, out var questProgress);
		    var questDef = GetByName(key);
		    return questDef != null && questProgress >= questDef.Defs.Count;
	    }

	    /// <summary>
	    /// The key must name a registered quest, because AlterRoomKey is read from the lookup
	    /// result without a null check.
	    /// </summary>
	    public static bool IsQuestAvailable(string key) {
		    var questDef = GetByName(key);
		    return AbstractLazySingleton<StateHolder>.Instance.Save.GetCurrentTreeState().GetOpenFloorKeys().Contains(questDef.AlterRoomKey);
	    }
    }
}
