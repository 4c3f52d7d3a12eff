// The host's part: builds the game's scene in code, with blank placeholder art (every sprite is a
// named 100x100 blank), starts it as Unity would and runs its frames.
using System;
using System.Linq;
using DG.Tweening;
using Fx;
using I2.Loc;
using Tree;
using Tree.Code.Tasks;
using Tree.DLC;
using Tree.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public static class Scene {
	/// <summary>
	/// Shared by every sprite that Sprite makes. Definitions are added by name on first use and
	/// kept across rebuilds, so each name keeps one index.
	/// </summary>
	static readonly tk2dSpriteCollectionData Art = new tk2dSpriteCollectionData();
	/// <summary>
	/// Trunk sprites get their own collection, so its four definitions hold indices 0 to 3 for
	/// FloorController.Init to choose from.
	/// </summary>
	static readonly tk2dSpriteCollectionData TrunkArt = new tk2dSpriteCollectionData();
	/// <summary>
	/// Each room prefab gets this many things, named "0" to "2".
	/// </summary>
	public const int ThingsPerRoom = 3;

	/// <summary>The template of a task row, as the tasks window holds it.</summary>
	public static TaskView TaskRow { get; private set; }

	/// <summary>Puts house 2's rooms on the bundle server, then loads and starts the scene.</summary>
	public static void Start(string dataFolder) {
		// StateHolder reads and writes save.json under this path.
		Application.persistentDataPath = dataFolder;
		// House 2's rooms are built here and packed into a bundle served at the address
		// DLCBehaviour gives for "tree2". House 1's rooms are built directly in Build.
		BundleServer.Files[DLCBehaviour.GetAddress("tree2")] = new AssetBundle(TreeDescriptors.Trees[1].FLOORS.SelectMany(RoomNodes).ToArray());
		SceneManager.BuildScene = Build;
		// The load stays pending until SceneManager.Update runs, which Frame(0) does without
		// moving any tween.
		SceneManager.LoadScene(0);
		Frame(0);
	}

	/// <summary>One frame: new objects start, tweens run for that long, a pending load happens.</summary>
	public static void Frame(float seconds) {
		// Update runs both before and after the tweens, so objects or loads that tween callbacks
		// make in this frame are handled in the same frame.
		SceneManager.Update();
		DOTween.ManualUpdate(seconds, seconds);
		SceneManager.Update();
	}

	/// <summary>Lets that many seconds pass, in frames of a tenth of a second.</summary>
	public static void Wait(float seconds) {
		// 0.25 seconds run as frames of 0.1, 0.1 and about 0.05. Zero or less runs no frame.
		for (; seconds > 0; seconds -= 0.1f) Frame(Math.Min(seconds, 0.1f));
	}

	static void Build() {
		// Tweens left from an earlier build are killed, so none of them runs on objects of the old
		// scene.
		DOTween.KillAll();
		foreach (var room in TreeDescriptors.Trees[0].FLOORS) RoomNodes(room);
		foreach (var quest in Quests.AllQuests) QuestNode(quest);

		var prefabs = Make("Prefabs");
		// The templates sit under an inactive parent, so they do not start as live objects
		// themselves.
		prefabs.SetActive(false);
		var blackie = Make("Blackie", prefabs.transform).AddComponent<Blackie>();
		Sprite(blackie.gameObject, "blackie");
		blackie.Cat = Make("Cat", blackie.transform).AddComponent<Cat>();
		Make("PupilLeft", blackie.Cat.transform);
		Make("PupilRight", blackie.Cat.transform);
		TaskRow = Make("TaskRow", prefabs.transform).AddComponent<TaskView>();
		TaskRow.FixSprite = Sprite(Make("FixSprite", TaskRow.transform), "task");
		// The renderer lets Program.Describe drop the sprite name while the game has it disabled.
		TaskRow.FixSprite.gameObject.AddComponent<MeshRenderer>();
		TaskRow.FixButton = Make("FixButton", TaskRow.transform).AddComponent<tk2dUIItem>();
		TaskRow.PriceTextMesh = Text(Make("Price", TaskRow.transform), "");
		TaskRow.FixText = Text(Make("FixText", TaskRow.transform), "");
		TaskRow.LocalizeText = TaskRow.FixText.gameObject.AddComponent<Localize>();
		TaskRow.QuestIconPrefab = Sprite(Make("QuestIcon", prefabs.transform), "quest_icon").transform;

		var fader = Make("Fader").AddComponent<Fader>();
		fader.Cover = Sprite(Make("Cover", fader.transform), "cover").gameObject;
		fader.Cover.SetActive(false);

		var controller = Make("TreeController").AddComponent<TreeController>();
		controller.scrollableArea = Make("ScrollArea", controller.transform).AddComponent<tk2dUIScrollableArea>();
		// Floors are 400 high and the basement 300, against a visible length of 1000.
		controller.scrollableArea.VisibleAreaLength = 1000;
		controller.scrollableArea.contentContainer = Make("Content", controller.scrollableArea.transform);
		controller.prefabItem = Layout(Make("Floor", controller.transform), 400);
		var floor = controller.prefabItem.gameObject.AddComponent<FloorController>();
		// Starts from the current count, so a second Build adds no duplicate trunk definitions.
		for (int i = TrunkArt.spriteDefinitions.Count; i < 4; i++) {
			TrunkArt.spriteDefinitions.Add(new tk2dSpriteDefinition { name = "trunk_" + i, size = new Vector3(100, 100) });
		}
		floor.Trunk = Make("Trunk", floor.transform).AddComponent<tk2dSprite>();
		floor.Trunk.SetSprite(TrunkArt, 0);
		Make("Hole", floor.Trunk.transform);
		controller.basementItem = Layout(Sprite(Make("Basement", controller.transform), "basement").gameObject, 300);
		controller.numItemsTextMesh = Text(Make("Count", controller.transform), "");

		var view = Make("TreeView").AddComponent<TreeView>();
		view.TreeController = controller;
		view.Blackie = blackie;
		view.Tree2Button = Text(Make("Tree2Button", view.transform), "House").gameObject.AddComponent<tk2dUIItem>();
		view.TasksView = Make("TasksView", view.transform).AddComponent<TasksView>();
		view.TasksView.gameObject.SetActive(false);
		var dialog = view.TasksView.DialogBox = Make("DialogBox", view.transform).AddComponent<DialogBox>();
		// The button is the box itself, so a tap anywhere on it turns the page. DialogBox hooks
		// the button only while the box is enabled.
		dialog.NextButton = dialog.gameObject.AddComponent<tk2dUIItem>();
		dialog.TitleText = Text(Make("Title", dialog.transform), "");
		dialog.SpeakerText = Text(Make("Speaker", dialog.transform), "");
		dialog.PageText = Text(Make("Page", dialog.transform), "");
		dialog.gameObject.SetActive(false);
		view.FloorClearedView = Make("FloorClearedView", view.transform).AddComponent<FloorClearedView>();
		view.FloorClearedView.Text = Text(Make("Text", view.FloorClearedView.transform), "").gameObject.AddComponent<Localize>();
		view.FloorClearedView.NewRoomAvailableMsg = Text(Make("NewRoom", view.FloorClearedView.transform), "A new room is open").gameObject;
		view.FloorClearedView.gameObject.SetActive(false);
		view.NewDataMessage = Text(Make("NewDataMessage", view.transform), "New data is ready. Tap to download it.").gameObject.AddComponent<tk2dUIItem>();
		view.NewDataMessage.gameObject.SetActive(false);
	}

	/// <summary>A room's good and bad nodes; each prefab holds the room's things "0".."n-1".</summary>
	static GameObject[] RoomNodes(string room) {
		return new[] { "Good", "Bad" }.Select(state => {
			var node = Make(room + state + "Node");
			node.transform.localPosition = new Vector3(-5000, 0);
			// The node class is found by name in the Tree assembly. For example, room "Kitchen"
			// with "Good" gives Tree.MechanicModules.Module.KitchenGoodMechanicNode, so every room
			// key needs its pair of classes.
			var component = node.AddComponent(Type.GetType("Tree.MechanicModules.Module." + room + state + "MechanicNode, Tree"));
			var prefab = Make(room + state, node.transform);
			for (int i = 0; i < ThingsPerRoom; i++) {
				// Sprite names keep the room key as it is and lowercase the state, for example
				// Kitchen_good_0.
				Sprite(Make(i.ToString(), prefab.transform), room + "_" + state.ToLower() + "_" + i);
			}
			// Prefab is set by reflection because the component's type is known only at run time.
			component.GetType().GetField("Prefab").SetValue(component, prefab);
			return node;
		}).ToArray();
	}

	/// <summary>A quest's node with a template for every object its steps attach or its pages name.</summary>
	static void QuestNode(QuestDef quest) {
		var node = Make(quest.Key + "Node");
		node.transform.localPosition = new Vector3(-5000, 0);
		node.AddComponent(quest.NodeType);
		// Names come from the steps' ObjectsToAttach and from the text after the last '*' of each
		// marked page. The empty name of a bare '*' is dropped and repeats are merged, so
		// ForestDay yields a single Basket.
		var names = quest.Defs.Where(step => step.ObjectsToAttach != null).SelectMany(step => step.ObjectsToAttach.Values.SelectMany(n => n))
			.Concat(quest.Defs.SelectMany(step => step.Dialog).Where(page => page.Contains('*')).Select(page => page.Substring(page.LastIndexOf('*') + 1).Trim()))
			.Where(name => name.Length > 0).Distinct();
		foreach (var name in names) {
			var template = Sprite(Make(name, node.transform), "quest_" + name.ToLower()).gameObject;
			// Objects listed in PrefabTexts get a TextMeshPro as well.
			if (quest.PrefabTexts != null && quest.PrefabTexts.ContainsKey(name)) {
				template.AddComponent<TMPro.TextMeshPro>();
			}
		}
	}

	static GameObject Make(string name, Transform parent = null) {
		var go = new GameObject(name);
		// A null parent leaves the object at the scene root.
		go.transform.SetParent(parent);
		return go;
	}

	static tk2dSprite Sprite(GameObject go, string name) {
		// Reuses the definition of an existing name; otherwise appends a new 100 by 100 one.
		var id = Art.spriteDefinitions.FindIndex(d => d.name == name);
		if (id < 0) {
			id = Art.spriteDefinitions.Count;
			Art.spriteDefinitions.Add(new tk2dSpriteDefinition { name = name, size = new Vector3(100, 100) });
		}
		var sprite = go.AddComponent<tk2dSprite>();
		sprite.SetSprite(Art, id);
		return sprite;
	}

	static tk2dTextMesh Text(GameObject go, string text) {
		var mesh = go.AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}

	static tk2dUILayout Layout(GameObject go, float height) {
		var layout = go.AddComponent<tk2dUILayout>();
		// The layout's extent reaches height units down from its origin.
		layout.bMin = new Vector3(0, -height);
		return layout;
	}
}
