using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Gamelogic.Extensions;
using State;
using Tree.DLC;
using Tree.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Tree {
	/// <summary>
	/// The house screen: the scrolled list, its views and the blackies. Floor indexes here count
	/// from the bottom, 1..FLOORS.Length, as RoomKeyToIndexMap gives them.
	/// </summary>
	public class TreeView : Singleton<TreeView> {
		public tk2dUIItem Tree2Button;
		public TasksView TasksView;
		public FloorClearedView FloorClearedView;
		public tk2dUIItem NewDataMessage;
		public Blackie Blackie;
		public List<Blackie> Blackies = new List<Blackie>();
		public bool QUESTS_ON = true;
		public TreeController TreeController;

		public static Dictionary<string, int> RoomKeyToIndexMap {
			get {
				var floors = RoomHanlder.CurrentTree.FLOORS;
				return floors.Select((key, i) => new KeyValuePair<string, int>(key, floors.Length - i))
					.ToDictionary(pair => pair.Key, pair => pair.Value);
			}
		}

		void Awake() {
			TreeController.InitializedEvent += SpawnBlackies;
		}

		void OnEnable() {
			Tree2Button.OnClick += ChangeTree;
		}

		void OnDisable() {
			Tree2Button.OnClick -= ChangeTree;
		}

		void SpawnBlackies() {
			StateHolder.Instance.Save.GetCurrentTreeState().Blackies.ForEach(SpawnBlackie);
		}

		public void SpawnBlackie(string roomKey) {
			var blackie = Instantiate(Blackie, transform);
			blackie.name = roomKey;
			Blackies.Add(blackie);
		}

		public RoomHanlder GetByIndex(int index) {
			var key = RoomHanlder.CurrentTree.FLOORS[RoomHanlder.CurrentTree.FLOORS.Length - index];
			return FindObjectsOfType<RoomHanlder>().FirstOrDefault(room => room.name == key);
		}

		/// <summary>The floor, counted from the top, whose offset is nearest the scroll value.</summary>
		int ActiveFloor {
			get {
				return Enumerable.Range(0, RoomHanlder.CurrentTree.FLOORS.Length)
					.OrderBy(n => Mathf.Abs(Mathf.Clamp01(TreeController.GetOffset(n)) - TreeController.scrollableArea.Value))
					.First();
			}
		}

		public RoomHanlder ActiveRoomHanlder {
			get { return GetByIndex(RoomHanlder.CurrentTree.FLOORS.Length - ActiveFloor); }
		}

		/// <summary>Scrolls to floor n, counted from the top, at speed floors a second, then runs action.</summary>
		public void ScrollToFloorAndDo(int n, Action action, float speed) {
			var area = TreeController.scrollableArea;
			DOTween.To(() => area.Value, value => area.Value = value, TreeController.GetOffset(n), Mathf.Abs(n - ActiveFloor) / speed)
				.OnComplete(() => action());
		}

		/// <summary>Requests the bundle of that version, from the cache or downloaded, and hands the
		/// request to callback.</summary>
		public static IEnumerator GetCachedAssetBundle(string name, Action<UnityWebRequest> callback) {
			var www = UnityWebRequestAssetBundle.GetAssetBundle(DLCBehaviour.GetAddress(name), DLCBehaviour.DLCs[name], 0);
			yield return www.SendWebRequest();
			if (www.error != null) {
				MonoBehaviour.print(name + ": " + www.error);
			}
			callback(www);
		}

		/// <summary>Tells the player that new data is there; the answer fetches it and calls onReady.</summary>
		public static void ShowNewDataMessage(string name, Action onReady) {
			var message = Instance.NewDataMessage;
			message.gameObject.SetActive(true);
			Action answer = null;
			answer = () => {
				message.OnClick -= answer;
				message.gameObject.SetActive(false);
				Instance.StartCoroutine(GetCachedAssetBundle(name, www => onReady()));
			};
			message.OnClick += answer;
		}

		/// <summary>Switches to the other house and reloads the scene. Back in the first house,
		/// FROM_OTHER_TREE keeps it there.</summary>
		public static void ChangeTree() {
			var save = StateHolder.Instance.Save;
			save.CurrentTree = 1 - save.CurrentTree;
			TreeController.FROM_OTHER_TREE = save.CurrentTree == 0;
			StateHolder.Instance.SaveGame();
			SceneManager.LoadScene(0);
		}
	}
}
