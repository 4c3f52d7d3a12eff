/*
 * Describes one quest and places its props in the scene. Node finds the scene object of NodeType
 * and caches it; when none exists and bundles load from Resources, it reads a static Instance
 * property instead. The attach methods clone prefabs by name from that node. The step properties
 * read the saved QuestStates counter for Key, where 0 means not started and Defs.Count means done.
 * Init must run before anything relies on each step's QuestDef or Index.
 */
using Assets.Scripts;
using MeldeFen.TK2DEasyBinding.MonoView;
using DG.Tweening;
using Gamelogic.Extensions;
using I2.Loc;
using State;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using Tree.Code.Tasks;
using Tree.Nodes.Quests;
using UnityEngine;
using UnityEngine.Animations;

namespace Tree.Tasks
{
    public class QuestDef
    {
        /// <summary>
        /// Key is used both as the QuestStates save key and inside localisation terms such as
        /// "Quests1/" + Key + "_" + name.
        /// </summary>
        public string Key;
        public Type NodeType;
        public Dictionary<string, string> PrefabTexts;
        public Dictionary<string, string> Achievements;

        private AbstractQuestNode _node;
        public AbstractQuestNode Node
        {
            get
            {
                // While nothing is cached, each get searches the scene again, so a node that
                // appears later is picked up.
                if (_node == null)
                {
                    _node = UnityEngine.Object.FindObjectOfType(NodeType) as AbstractQuestNode;
                }
                if (_node == null && AbstractLazySingleton<StateHolder>.Instance.DevSettings.loadAssetBundlesFromResources)
                {
                    // FlattenHierarchy lets an Instance property declared on a base class of
                    // NodeType be found.
                    var prop =
                        NodeType.GetProperty(
                            "Instance",
                            BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                    MonoBehaviour.print("HERE " + (prop == null));
                    if (prop != null)
                    {
                        _node = (AbstractQuestNode)prop.GetValue(null, null);
                    }
                }
                return _node;
            }
        }
        
        /// <summary>
        /// A quest with no saved entry counts as progress 0 and therefore as not started.
        /// </summary>
        public bool IsStarted
        {
            get
            {
                var treeProgress = AbstractLazySingleton<StateHolder>.Instance.Save.GetCurrentTreeState().QuestStates;
                treeProgress.TryGetValue(Key, out var questProgress);
                return questProgress > 0;
            }
        }
        /// <summary>
        /// This needs a saved entry of at least 1, because it uses the dictionary indexer and
        /// subtracts one.
        /// </summary>
        public QuestStepDef PrevStep
        {
            get
            {
                var treeProgress = AbstractLazySingleton<StateHolder>.Instance.Save.GetCurrentTreeState().QuestStates;
                return Defs[treeProgress[Key] - 1];
            }
        }
        /// <summary>
        /// A missing entry gives step 0, but at progress equal to Defs.Count the index is past the
        /// end, so callers check IsQuestDone first.
        /// </summary>
        public QuestStepDef CurrentStep
        {
            get
            {
                var treeProgress = AbstractLazySingleton<StateHolder>.Instance.Save.GetCurrentTreeState().QuestStates;
                treeProgress.TryGetValue(Key, out var questProgress);
                MonoBehaviour.print("state: " + questProgress);
                return Defs[questProgress];
            }
        }

        public List<QuestStepDef> Defs;
        public string AlterRoomKey;
        public string FloorKey;


        /// <summary>
        /// Uses a scene-level QuestObjectsRoot, creating it if absent, and attaches under its
        /// QuestObjectsInCenter child at local z -20 and scale 1.5.
        /// </summary>
        public void AttachQuestObjectsToCenter(params string[] prefabs)
        {
            var root = GameObject.Find("QuestObjectsRoot");
            if (root == null)
            {
                root = new GameObject("QuestObjectsRoot");
            }

            AttachQuestObjects(
                "QuestObjectsInCenter",
                root.transform,
                new Vector3(0, 0, -20),
                Vector3.one * 1.5f,
                prefabs);
        }

        /// <summary>
        /// The attach runs as a callback after the delay. Killing the returned sequence before then
        /// skips it.
        /// </summary>
        public Sequence AttachQuestObjectsToCenter(float delay, params string[] prefabs)
        {
            var seq = DOTween.Sequence();
            seq.AppendInterval(delay);
            seq.AppendCallback(() => { AttachQuestObjectsToCenter(prefabs); });
            return seq;
        }

        /// <summary>
        /// No position or scale is passed here, so clones keep their prefab transform and no text
        /// is localised.
        /// </summary>
        public void AttachQuestObjects(Transform goodRoot, params string[] prefabs)
        {
            AttachQuestObjects("QuestObjects", goodRoot, null, null, prefabs);
        }

        /// <summary>
        /// Makes the root's children match prefabNames: matching children stay, the rest fade out
        /// and are destroyed, and missing names are instantiated.
        /// </summary>
        private void AttachQuestObjects(string rootName, Transform goodRoot, Vector3? initPos, Vector3? initScale, params string[] prefabNames)
        {
            var root = goodRoot.Find(rootName);
            if (root == null)
            {
                var obj = new GameObject(rootName);
                obj.transform.SetParent(goodRoot);
                root = obj.transform;
            }

            var doneList = new List<string>();
            // The separate list lets the code remove kept children while enumerating the root.
            var childrenList = new List<Transform>();
            for (int i = 0; i < root.childCount; i++)
            {
                var child = root.GetChild(i);
                childrenList.Add(child);
            }
            foreach (Transform child in root)
            {
                foreach (var prefabName in prefabNames)
                {
                    // StartsWith lets a clone named "CupOfTea(Clone)" match "CupOfTea".
                    if (child.name.StartsWith(prefabName))
                    {
                        doneList.Add(prefabName);
                        childrenList.Remove(child);
                    }
                }
            }

            foreach (var child in childrenList)
            {
                // Each child is destroyed from OnKill, which under DOTween's default auto-kill
                // runs after the fade completes.
                Constants.FancyFadeUp(child, 0)
                    .OnKill(() =>
                    {
                        GameObject.Destroy(child.gameObject);
                    });
                    
            }

            root.ResetLocalPosition();
            
            foreach (var prefabName in prefabNames)
            {
                // Names already present are skipped, so attaching the same list again neither
                // duplicates props nor replays their bounce.
                if (doneList.Contains(prefabName))
                {
                    continue;
                }
                
                AttachQuestObject(prefabName, root, initPos, initScale);
            }
        }

        private void AttachQuestObject(string prefabName, Transform root, Vector3? initPos, Vector3? initScale)
        {
            // This resolves Node, so the quest's node must be findable at this point.
            var copy = GameObject.Instantiate(Node.FindByName(prefabName), root);
            // The achievement check runs on every new clone, not once per quest.
            TryUnlockPrefabAchievement(prefabName);
            // Local z is set to -4, then replaced by initPos when one is given.
            copy.transform.SetLocalZ(-4);

            if (initPos != null)
            {
                copy.transform.localPosition = initPos.Value;
            }

            // Given a scale, a prefab with a TextMeshPro keeps its own scale and gets localised
            // text instead, e.g. "Quests1/Runner_Note".
            if (initScale != null)
            {
                var text = copy.GetComponentInChildren<TextMeshPro>();

                if (text == null)
                {
                    copy.transform.localScale = initScale.Value;
                }
                else
                {
                    var term = Quests.Quest1Prefix + Key + "_" + prefabName;
                    MonoBehaviour.print("looking for prefab term: " + term);
                    text.text = LocalizationManager.GetTranslation(term);
                }
            }

            Constants.ShakeScaleBounceRememberInit(copy);
        }

        public void TryUnlockPrefabAchievement(string prefabName)
        {
            // This does nothing when Achievements is null or has no entry for the name.
            if (Achievements != null && Achievements.ContainsKey(prefabName))
            {
                Constants.UnlockAchievement(Achievements[prefabName]);
            }
        }

        /// <summary>
        /// Sets each step's back-link and zero-based Index; LocalizedTitle builds its term from
        /// them.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < Defs.Count; i++)
            {
                var def = Defs[i];
                def.QuestDef = this;
                def.Index = i;
            }
        }
    }
}
