using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Domain;
using State;
using Tree.Tasks;
using UnityEngine;

namespace Tree {
	/// <summary>
	/// One room of a floor instance, named by its floor key. It holds the room's art in its bad and
	/// good state, shows each thing as saved, and the objects of the quests played in it.
	/// </summary>
	public class RoomHanlder : MonoBehaviour {
		public static TreeDescriptor CurrentTree {
			get { return TreeDescriptors.Trees[StateHolder.Instance.Save.CurrentTree]; }
		}

		public Dictionary<string, EntityDescriptor> Entities { get; private set; }

		void OnEnable() {
			Init();
		}

		public void Init() {
			var floor = CurrentTree.__FLOORS[name];
			if (transform.Find("Good") == null) {
				Instantiate(floor.getBadInstance(), transform).name = "Bad";
				Instantiate(floor.getGoodInstance(), transform).name = "Good";
			}
			var good = transform.Find("Good");
			var bad = transform.Find("Bad");

			var treeState = StateHolder.Instance.Save.GetCurrentTreeState();
			treeState.FloorStates.TryGetValue(name, out var floorState);
			Entities = new Dictionary<string, EntityDescriptor>();
			for (int i = 0; i < bad.childCount; i++) {
				var entity = new EntityDescriptor {
					Good = good.GetChild(i).GetComponent<tk2dSprite>(),
					Bad = bad.GetChild(i).GetComponent<tk2dSprite>(),
				};
				Entities[i.ToString()] = entity;
				Show(entity, floorState != null && floorState.Fixed.Contains(i.ToString()));
			}

			foreach (var quest in Quests.KnownQuests.Select(Quests.GetByName).Where(quest => quest.IsStarted)) {
				var objects = quest.PrevStep.ObjectsToAttach;
				if (objects != null && objects.ContainsKey(name)) {
					quest.AttachQuestObjects(good, objects[name]);
				}
			}
		}

		/// <summary>Saves the thing as fixed and shows it so. The last one unlocks the floor's achievement.</summary>
		public void Fix(string key) {
			var treeState = StateHolder.Instance.Save.GetCurrentTreeState();
			if (!treeState.FloorStates.TryGetValue(name, out var floorState)) {
				floorState = treeState.FloorStates[name] = new JsonFloorState();
			}
			if (!floorState.Fixed.Contains(key)) {
				floorState.Fixed.Add(key);
			}
			StateHolder.Instance.SaveGame();

			Show(Entities[key], true);
			Constants.ShakeScaleBounceRememberInit(Entities[key].Good.gameObject);
			if (Entities.Keys.All(floorState.Fixed.Contains)) {
				Constants.UnlockAchievement(CurrentTree.__FLOORS[name].achievmentId);
			}
		}

		private static void Show(EntityDescriptor entity, bool isFixed) {
			entity.Good.gameObject.SetActive(isFixed);
			entity.Bad.gameObject.SetActive(!isFixed);
		}
	}
}
