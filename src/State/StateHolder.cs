/*
 * Keeps the game's state as a lazy singleton. Save and DevSettings are each read from their JSON
 * file under Application.persistentDataPath on first access and kept after that. A missing file
 * gives fresh defaults: house 0 current, no stars and empty houses. That path is read on first
 * access, so it must be set before then. SaveGame writes Save back to save.json, indented, and
 * TrySpendMetaStars calls it before onSpent, so the lowered star count is on disk first.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Domain;
using MeldeFen.TK2DEasyBinding.MonoView;
using Newtonsoft.Json;
using Tree;
using UnityEngine;

namespace State {
	/// <summary>
	/// The game's state: the save from save.json and the developer settings from
	/// dev_settings.json, both in Application.persistentDataPath.
	/// </summary>
	public class StateHolder : AbstractLazySingleton<StateHolder> {
		private Save _save;
		private DevSettings _devSettings;

		public Save Save {
			get {
				if (_save == null) {
					_save = Load<Save>("save.json");
				}
				return _save;
			}
		}

		public DevSettings DevSettings {
			get {
				if (_devSettings == null) {
					_devSettings = Load<DevSettings>("dev_settings.json");
				}
				return _devSettings;
			}
		}

		public Index Index { get; } = new Index();

		public void SaveGame() {
			File.WriteAllText(PathOf("save.json"), JsonConvert.SerializeObject(Save, Formatting.Indented));
		}

		private static T Load<T>(string file) where T : new() {
			var path = PathOf(file);
			return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
		}

		private static string PathOf(string file) {
			return Path.Combine(Application.persistentDataPath, file);
		}
	}

	public class Save {
		public int CurrentTree;
		public int MetaStars;
		public JsonTreeState FirstTree = new JsonTreeState();
		public JsonTreeState SecondTree = new JsonTreeState();

		public JsonTreeState GetTreeState(int tree) {
			// Any index other than 0 gives the second house.
			return tree == 0 ? FirstTree : SecondTree;
		}

		public JsonTreeState GetCurrentTreeState() {
			return GetTreeState(CurrentTree);
		}

		/// <summary>With enough stars, spends them, saves and calls onSpent; else does nothing.</summary>
		public void TrySpendMetaStars(int price, Action onSpent) {
			// Exactly the price is enough: 5 stars with price 5 leave 0. With 4 stars nothing
			// changes and onSpent is not called.
			if (MetaStars < price) {
				return;
			}
			MetaStars -= price;
			StateHolder.Instance.SaveGame();
			onSpent();
		}
	}

	public class DevSettings {
		public bool forceClearCache;
		public bool useStringsFromCode;
		public bool loadAssetBundlesFromResources;
	}

	public class Index {
		/// <summary>The number of things in the floor, counted in its bad prefab.</summary>
		public int GetFloorSizeByKey(string key) {
			var floor = TreeDescriptors.Trees.First(tree => tree.__FLOORS.ContainsKey(key)).__FLOORS[key];
			return floor.getBadInstance().transform.childCount;
		}
	}
}
