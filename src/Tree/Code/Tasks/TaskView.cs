/*
 * Drives one entry of the tasks list. InitFixThing, InitInviteBlackie and InitQuest each set a
 * star price, a target floor and the action to run. A click asks the save to spend the price, with
 * OnFixStart as the continuation. OnFixStart closes the list, stops every blackie and passes
 * ExecuteTask to the tree's scroll call, so the chosen action runs through that call. For quests
 * the action opens the dialog box, and the callback given to it advances and saves the step
 * counter, re-initialises the listed rooms and shows the cleared screen after the last step.
 */
using System;
using System.Linq;
using Assets.TK2DEasyBinding.Extensions;
using MeldeFen.TK2DEasyBinding.MonoView;
using Gamelogic.Extensions;
using I2.Loc;
using Items.Common;
using State;
using Tree.Tasks;
using UnityEngine;

namespace Tree.Code.Tasks {
    public class TaskView : ItemController {
        public tk2dSprite FixSprite;
        public tk2dUIItem FixButton;
        public tk2dTextMesh PriceTextMesh;
        public tk2dTextMesh FixText;
        public Localize LocalizeText;
        public Transform QuestIconPrefab;
        public int _thingIndex;
        /// <summary>
        /// This is an index from TreeView.RoomKeyToIndexMap; OnFixStart turns it into FLOORS.Length
        /// minus this value before scrolling.
        /// </summary>
        public int _floorIndex;

        private int _price;

        /// <summary>
        /// The setter also writes the text mesh, so PriceTextMesh must be assigned before any Init
        /// method sets a price.
        /// </summary>
        public int Price {
            get { return _price; }
            set {
                _price = value;
                PriceTextMesh.text = Price.ToString();
            }
        }

        /// <summary>
        /// Set by the Init methods and run by ExecuteTask; while it is null, a paid click only
        /// closes the list and scrolls.
        /// </summary>
        private Action _taskAction;
        private string _questKey;
        private QuestDef _questDef;
        private QuestStepDef _questStepDef;

        /// <summary>
        /// Subscribing on enable and unsubscribing on disable means only active views react to
        /// their button.
        /// </summary>
        void OnEnable() {
            FixButton.OnClick += Fix;
        }

        void OnDisable() {
            FixButton.OnClick -= Fix;
        }

        void Fix() {
            AbstractLazySingleton<StateHolder>.Instance.Save.TrySpendMetaStars(Price, OnFixStart);
        }

        void OnFixStart() {
            // Unsubscribing here means further clicks on this view cannot spend stars again while
            // the tree scrolls.
            FixButton.OnClick -= Fix;
            Singleton<TreeView>.Instance.TasksView.Close();
            Singleton<TreeView>.Instance.Blackies.ForEach(blk => {
                blk.StopAnyActions();
            });
            // With 10 floors and _floorIndex 3, the floor passed to the scroll is 7.
            Singleton<TreeView>.Instance.ScrollToFloorAndDo(RoomHanlder.CurrentTree.FLOORS.Length - _floorIndex, ExecuteTask, 6);
        }

        void ExecuteTask() {
            if (_taskAction != null) {
                _taskAction();
            }
        }

        private void FixThing() {
            var floor = Singleton<TreeView>.Instance.GetByIndex(_floorIndex);
            // Floors key their things by the index as a string, matching the Entities lookup in
            // InitFixThing.
            floor.Fix(_thingIndex.ToString());
        }

        public void InitFixThing(int floorIndex, int thingIndex) {
            InitBase();
            
            _taskAction = FixThing;
            _floorIndex = floorIndex;
            _thingIndex = thingIndex;
            Price = GetPriceByFloor(_floorIndex);

            var floor = Singleton<TreeView>.Instance.ActiveRoomHanlder;
            // The descriptor is looked up in the currently active room. When no entity has this
            // key, FixSprite keeps whatever sprite it already shows.
            floor.Entities.TryGetValue(_thingIndex.ToString(), out var descriptor);
            if (descriptor != null) {
                var sprite = descriptor.Bad;
                FixSprite.SetSprite(sprite.Collection, sprite.spriteId);
                FixSprite.AdjustSizeToSquare(220);
            }
        }

        public void InitInviteBlackie(string roomKey) {
            InitBase();
            
            _taskAction = Singleton<TreeView>.Instance.TasksView.AddBlackie;
            _floorIndex = TreeView.RoomKeyToIndexMap[roomKey];
            Price = GetPriceByFloor(_floorIndex);
            // The sprite renderer is hidden because a blackie copy parented under FixSprite
            // becomes the icon.
            FixSprite.GetComponent<MeshRenderer>().enabled = false;

            var blackie = Instantiate(Singleton<TreeView>.Instance.Blackie);
            blackie.transform.SetParent(FixSprite.transform);
            blackie.transform.ResetLocal();
            // Speaking and jumping are turned off, so the copy works as a still picture.
            blackie.CanSpeak = false;
            blackie.CanJump = false;
            blackie.Cat.ResetPupils(Vector3.back);

            LocalizeText.SetTerm("Tree/invite");
        }

        /// <summary>
        /// The price is FLOORS.Length minus the position of (FLOORS.Length - floorIndex) in
        /// FLOORS_SEQ, plus CurrentTree. With 8 floors, floorIndex 3 and CurrentTree 1, if 5 sits
        /// at position 2 the price is 8-2+1=7. When the value is absent, IndexOf returns -1 and the
        /// price becomes 8+1+1=10.
        /// </summary>
        private static int GetPriceByFloor(int floorIndex) {
            return RoomHanlder.CurrentTree.FLOORS.Length
                   - RoomHanlder.CurrentTree.FLOORS_SEQ.ToList().IndexOf(RoomHanlder.CurrentTree.FLOORS.Length - floorIndex)
                   + AbstractLazySingleton<StateHolder>.Instance.Save.CurrentTree;
        }

        public void InitQuest(string key) {
			InitBase();

			_questKey = key;

            var treeProgress = AbstractLazySingleton<StateHolder>.Instance.Save.GetCurrentTreeState().QuestStates;
            // A quest with no saved entry gets progress 0, which selects its first step.
            treeProgress.TryGetValue(key, out var questProgress);
            // A finished quest returns early and keeps its price, action and text from before,
            // because only InitBase has run.
            if (Quests.IsQuestDone(key)) {
	            return;
			}

            _questDef = Quests.GetByName(key);
            // The done check above keeps questProgress below Defs.Count, so this index is in
            // range.
            _questStepDef = _questDef.Defs[questProgress];
			
			var floorKey = string.IsNullOrEmpty(_questStepDef.FloorKey)
				? _questDef.FloorKey
				: _questStepDef.FloorKey;
			_floorIndex = TreeView.RoomKeyToIndexMap[floorKey];
			// Base room price minus 1, plus finished steps, clamped to [2, FLOORS.Length+CurrentTree].
			// Base 4 at progress 2 gives 5; base 1 at progress 0 gives 0, raised to 2.
			Price = Mathf.Clamp(GetPriceByFloor(TreeView.RoomKeyToIndexMap[_questDef.AlterRoomKey]) - 1 + questProgress, 2, RoomHanlder.CurrentTree.FLOORS.Length + AbstractLazySingleton<StateHolder>.Instance.Save.CurrentTree);
            FixSprite.GetComponent<MeshRenderer>().enabled = false;
			MonoBehaviour.print("QUEST STATE: " + questProgress);
            
			var icon = Instantiate(QuestIconPrefab);
            icon.transform.SetParent(FixSprite.transform);
            icon.transform.ResetLocal();

            FixText.text = _questStepDef.LocalizedTitle;
			_taskAction = ShowDialogBox;
		}

        /// <summary>
        /// Loads the dialog box with this step's pages and a copy of its actions. A step without
        /// actions resets Actions to null, so a previous step's actions are not carried over.
        /// </summary>
        private void ShowDialogBox() {
			var dialogBox = Singleton<TreeView>.Instance.TasksView.DialogBox;
			dialogBox.Quest = _questDef;
			dialogBox.QuestStep = _questStepDef;
			dialogBox.Pages = _questStepDef.Dialog.ToArray();
			
			dialogBox.Actions = null;
			if (_questStepDef.Actions != null) {
				dialogBox.Actions = new System.Collections.Generic.Dictionary<int, Action<QuestDef>>(_questStepDef.Actions);
			}
			
			dialogBox.Open(() => {
				// Progress is read again from the save, so the increment starts from the stored
				// value rather than the one seen in InitQuest. The new value is saved right away.
				var treeProgress = AbstractLazySingleton<StateHolder>.Instance.Save.GetCurrentTreeState().QuestStates;
				treeProgress.TryGetValue(_questKey, out var questProgress);
				questProgress++;
				AbstractLazySingleton<StateHolder>.Instance.Save.GetCurrentTreeState().QuestStates[_questKey] = questProgress;
                AbstractLazySingleton<StateHolder>.Instance.SaveGame();

				// Only the room keys of ObjectsToAttach are read here; each named room is
				// re-initialised.
				if (_questStepDef.ObjectsToAttach != null) {
					foreach (var roomKey in _questStepDef.ObjectsToAttach.Keys)
					{
						Singleton<TreeView>.Instance.GetByIndex(TreeView.RoomKeyToIndexMap[roomKey]).Init();
                    }
				}

                // This check runs after the increment, so finishing the last step (progress
                // reaching Defs.Count) opens the quest-cleared screen.
                if (Quests.IsQuestDone(_questKey)) {
                    Singleton<TreeView>.Instance.FloorClearedView.Open(new FloorClearedView.RewardProps()
                    {
                        skipNewRoomAvailableMsg = true,
                        localizeTerm = "Tree/quest_cleared",
                    });
                }
            });
		}

		/// <summary>
		/// Shared by all three Init methods: it sets local z to -1 and resets the scale before the
		/// entry is configured.
		/// </summary>
		private void InitBase() {
            transform.SetLocalZ(-1);
            transform.ResetScale();
        }
    }
}
