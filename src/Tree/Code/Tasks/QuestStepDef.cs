/*
 * Holds the data of one quest step: its title, dialog pages, actions and the rooms to refresh once
 * it is finished. It also holds a back-link to its quest and its zero-based position, both set by
 * QuestDef.Init.
 */
using System;
using System.Collections.Generic;
using MeldeFen.TK2DEasyBinding.MonoView;
using Gamelogic.Extensions;
using I2.Loc;
using State;
using Tree.Tasks;
using UnityEngine;

namespace Tree.Code.Tasks {
    public class QuestStepDef {
        /// <summary>
        /// The step's room key. When null or empty, TaskView uses the quest's FloorKey.
        /// </summary>
        public string FloorKey;
        public string[] Dialog;
        
        public string Title;
        public string LocalizedTitle {
            get {
                if (AbstractLazySingleton<StateHolder>.Instance.DevSettings.useStringsFromCode) {
                    return Title;
                }

                // Index is zero-based, so the first step of quest "Winter" looks up
                // "Quests1/Winter_1_title". Before QuestDef.Init has run, QuestDef is null here.
                var term = Quests.Quest1Prefix + QuestDef.Key + "_" + (Index + 1) + "_title";
                MonoBehaviour.print("looking for title term: " + term);
                return LocalizationManager.GetTranslation(term);
            }
        }
        public Dictionary<int, Action<QuestDef>> Actions;
        public Dictionary<int, string[]> ObjectsToFocus;
        public Dictionary<string, string[]> ObjectsToAttach;

        public QuestDef QuestDef { get; set; }
        public int Index { get; set; }
    }
}
