/*
 * Runs the game end to end. Start writes a save and optional developer settings into a new
 * temporary folder, resets the static state that outlives a scene, and starts it. Each test then
 * clicks, scrolls and advances frames, and checks the shown floors, the dialog, the save read back
 * from disk and the reported achievements. Parallel runs are turned off because every test drives
 * the same static scene, bundle cache and quest definitions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fx;
using Newtonsoft.Json;
using State;
using TMPro;
using Tree;
using Tree.DLC;
using Tree.Nodes.Quests;
using Tree.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// Folder of the running test's save; Start replaces it, so Saved reads the current test's
	/// file.
	/// </summary>
	static string dir;
	static TreeView View => TreeView.Instance;
	static tk2dUIScrollableArea Area => View.TreeController.scrollableArea;
	static DialogBox Dialog => View.TasksView.DialogBox;
	/// <summary>
	/// Parses save.json anew on each use, so an assert sees what the game has written to disk, not
	/// its in-memory state.
	/// </summary>
	static Save Saved => JsonConvert.DeserializeObject<Save>(File.ReadAllText(Path.Combine(dir, "save.json")));

	/// <summary>
	/// Builds a minimal save in house 1: SaveOf(10, "\"Basement\": {}") gives {"MetaStars": 10,
	/// "FirstTree": {"FloorStates": {"Basement": {}}, "QuestStates": {}}}.
	/// </summary>
	static string SaveOf(int stars, string floors, string quests = "") =>
		"{\"MetaStars\": " + stars + ", \"FirstTree\": {\"FloorStates\": {" + floors + "}, \"QuestStates\": {" + quests + "}}}";

	/// <summary>House 1 complete: nine blackies, nine floors open, every quest recorded, the last done, Attick fixed.</summary>
	static string ReadySave(int currentTree = 0) {
		var floors = TreeDescriptors.Trees[0].FLOORS;
		// Every floor of house 1 is used twice, as a blackie's room and as an opened floor; each
		// quest's state is its step count, so SunSymbol, with two steps, is recorded as 2.
		return "{\"CurrentTree\": " + currentTree + ", \"FirstTree\": {\"Blackies\": " + JsonConvert.SerializeObject(floors)
			+ ", \"FloorStates\": {" + string.Join(", ", floors.Select(f => "\"" + f + "\": {" + (f == "Attick" ? "\"Fixed\": [\"0\", \"1\", \"2\"]" : "") + "}"))
			+ "}, \"QuestStates\": {" + string.Join(", ", Quests.AllQuests.Select(q => "\"" + q.Key + "\": " + q.Defs.Count)) + "}}}";
	}

	static void Start(string save, string devSettings = null, bool keepCache = false) {
		dir = Directory.CreateTempSubdirectory().FullName;
		if (save != null) File.WriteAllText(Path.Combine(dir, "save.json"), save);
		if (devSettings != null) File.WriteAllText(Path.Combine(dir, "dev_settings.json"), devSettings);
		// These statics survive a scene reload and the end of a test, so they are reset before
		// every start.
		TreeController.FROM_OTHER_TREE = false;
		TreeController.tree2Bundle = null;
		// keepCache lets a test start again with a bundle it downloaded earlier, as
		// SecondHouseNeedsAReadySaveAndReadsHouseOneInHouseTwo does.
		if (!keepCache) Caching.ClearCache();
		Social.Reported.Clear();
		Scene.Start(dir);
	}

	static void Tap() {
		Dialog.NextButton.SimulateClick();
		Scene.Frame(0.1f);
	}

	/// <summary>The shown floors as "n:room", n from y = -n * 400, top first.</summary>
	static string[] Shown() {
		// Only active pooled items with a FloorController count, ordered top first by y and named
		// by their single active room under Trunk/Hole; Single throws if a floor shows no room or
		// two. An item at y = -2800 gives 2800 / 400 = 7, so "7:BoilerRoom".
		return Area.contentContainer.transform.Cast<Transform>()
			.Where(t => t.gameObject.activeSelf && t.GetComponent<FloorController>() != null)
			.OrderByDescending(t => t.localPosition.y)
			.Select(t => (int)(-t.localPosition.y / 400) + ":" + t.Find("Trunk/Hole").Cast<Transform>().Single(r => r.gameObject.activeSelf).name)
			.ToArray();
	}

	/// <summary>
	/// Goes through both index maps: a key at position i of FLOORS maps to FLOORS.Length - i, and
	/// GetByIndex reads FLOORS[Length - (Length - i)], that is FLOORS[i], then finds the active
	/// room object of that name.
	/// </summary>
	static RoomHanlder Room(string key) => View.GetByIndex(TreeView.RoomKeyToIndexMap[key]);

	/// <summary>
	/// A missing transform gives no names, so a room or centre without quest objects compares as
	/// empty.
	/// </summary>
	static string[] Names(Transform t) => t == null ? new string[0] : t.Cast<Transform>().Select(c => c.name).ToArray();

	/// <summary>
	/// GameObject.Find only sees active objects, so null means no centre objects are shown.
	/// </summary>
	static Transform Centre => GameObject.Find("QuestObjectsInCenter")?.transform;

	/// <summary>
	/// Value 1 is the end of the content, so the basement is in view. The child named Basement sits
	/// at -3600, one 400 step below the lowest floor slot 8; rebuilt without the basement item, the
	/// pool has four children and Entrance comes into view too.
	/// </summary>
	[Fact]
	public void HouseListStartsScrolledToTheBasement() {
		Start(null);
		Assert.Equal("COUNT: 9", View.TreeController.numItemsTextMesh.text);
		Assert.Equal(1f, Area.Value);
		Assert.Equal(new[] { "7:BoilerRoom", "8:Basement" }, Shown());
		var content = Area.contentContainer.transform;
		Assert.Equal(5, content.childCount);
		Assert.Equal(-9 * 400f, content.Cast<Transform>().Single(t => t.name.StartsWith("Basement")).localPosition.y);

		var build = SceneManager.BuildScene;
		// Wraps the scene builder so the reloaded scene has no basement item; LoadScene only marks
		// the reload, which the following frame carries out.
		SceneManager.BuildScene = () => { build(); Object.FindObjectOfType<TreeController>().basementItem = null; };
		SceneManager.LoadScene(0);
		Scene.Frame(0);
		Assert.Equal(4, Area.contentContainer.transform.childCount);
		Assert.Equal(new[] { "6:Entrance", "7:BoilerRoom", "8:Basement" }, Shown());
	}

	/// <summary>
	/// Scrolling to the top and then to floor 5 moves the same five pooled items; none is made or
	/// dropped.
	/// </summary>
	[Fact]
	public void ScrollingReusesThePooledFloors() {
		Start(null);
		var pool = Area.contentContainer.transform.Cast<Transform>().ToList();
		Area.Value = 0;
		Assert.Equal(new[] { "0:Attick", "1:Greenhouse", "2:Gym", "3:Bedroom" }, Shown());
		Area.Value = View.TreeController.GetOffset(5);
		Assert.Equal(new[] { "4:Kitchen", "5:GuestRoom", "6:Entrance", "7:BoilerRoom" }, Shown());
		Assert.Equal(pool, Area.contentContainer.transform.Cast<Transform>());
		// Worked: GetOffset(3) = (3 * 400 - 200) / (9 * 400 + 300 - 1000) = 1000 / 2900, about
		// 0.345.
		Assert.Equal((3 * 400 - 200) / (9 * 400 + 300 - 1000f), View.TreeController.GetOffset(3), 5);
	}

	/// <summary>
	/// Ten stars less a price of 5 leaves 5. The list is scrolled to the top first, so the
	/// two-second wait must bring it back to Value 1, the basement; the fixed key is appended after
	/// the saved 0 and 2.
	/// </summary>
	[Fact]
	public void FixThingSpendsStarsScrollsToTheFloorAndSavesTheThingFixed() {
		Start(SaveOf(10, "\"Basement\": {\"Fixed\": [\"0\", \"2\"]}"));
		var row = Program.NewTask("fix", "1");
		Assert.Equal("5", row.PriceTextMesh.text);
		Assert.Equal("Basement_bad_1", row.FixSprite.CurrentSprite.name);
		Area.Value = 0;
		row.FixButton.SimulateClick();
		Assert.Equal(5, Saved.MetaStars);
		Assert.False(View.TasksView.gameObject.activeSelf);
		Scene.Wait(2);
		Assert.Equal(1f, Area.Value);
		var thing = Room("Basement").Entities["1"];
		Assert.True(thing.Good.gameObject.activeSelf);
		Assert.False(thing.Bad.gameObject.activeSelf);
		Assert.Equal(new[] { "0", "2", "1" }, Saved.FirstTree.FloorStates["Basement"].Fixed);
		Assert.Contains("ACHIEVEMENT_ID_BASEMENT", Social.Reported.Keys);
	}

	[Fact]
	public void TaskWithTooFewStarsDoesNothing() {
		// Four stars are fewer than the task costs, so nothing is spent or fixed and the tasks
		// view stays open.
		Start(SaveOf(4, "\"Basement\": {}"));
		Program.NewTask("fix", "0").FixButton.SimulateClick();
		Scene.Wait(1);
		Assert.Equal(4, Saved.MetaStars);
		Assert.True(View.TasksView.gameObject.activeSelf);
		Assert.True(Room("Basement").Entities["0"].Bad.gameObject.activeSelf);
	}

	/// <summary>
	/// The row's own blackie cannot jump; the bought one is saved under its room key and spawned
	/// with that key as its name.
	/// </summary>
	[Fact]
	public void InviteBlackieAddsASavedBlackieToTheRoom() {
		Start(SaveOf(10, "\"Basement\": {}"));
		var row = Program.NewTask("invite", null);
		Assert.Equal("Invite a blackie", row.FixText.text);
		Assert.Equal("5", row.PriceTextMesh.text);
		Assert.False(row.GetComponentInChildren<Blackie>().CanJump);
		row.FixButton.SimulateClick();
		Scene.Wait(1);
		Assert.Equal(new[] { "Basement" }, Saved.FirstTree.Blackies);
		Assert.Equal("Basement", View.Blackies.Single().name);
	}

	/// <summary>
	/// With Winter at 5 its last step runs: finishing it stores 6, swaps the room's CupOfTea and
	/// HeaterOff for HeaterOn, and shows the quest-complete text without the new-room message.
	/// </summary>
	[Fact]
	public void LastQuestStepShowsItsObjectsAndOpensTheClearedView() {
		Start(SaveOf(20, "\"Basement\": {}", "\"Winter\": 5"));
		var roomObjects = Room("Basement").transform.Find("Good/QuestObjects");
		Assert.Equal(new[] { "CupOfTea(Clone)", "HeaterOff(Clone)" }, Names(roomObjects));
		var row = Program.NewTask("quest", "Winter");
		Assert.Equal("9", row.PriceTextMesh.text);
		Assert.Equal("Follow the instructions", row.FixText.text);
		row.FixButton.SimulateClick();
		Scene.Wait(1);
		Assert.Equal("Follow the instructions", Dialog.TitleText.text);
		Assert.Equal("Итак, 3 2 1 готово!", Dialog.PageText.text);
		Assert.Equal(new[] { "HeaterOn(Clone)" }, Names(Centre));
		Tap();
		Tap();
		Scene.Wait(1);
		Assert.False(Dialog.gameObject.activeSelf);
		Assert.Equal(6, Saved.FirstTree.QuestStates["Winter"]);
		Assert.Equal(new[] { "HeaterOn(Clone)" }, Names(roomObjects));
		Assert.Equal("Quest complete!", View.FloorClearedView.Text.GetComponent<tk2dTextMesh>().text);
		Assert.False(View.FloorClearedView.NewRoomAvailableMsg.activeSelf);
	}

	[Fact]
	public void DialogPagesShowSpeakerCentreObjectsAndRunActions() {
		Start(SaveOf(20, "\"Basement\": {}", "\"Winter\": 1"));
		var step = Quests.GetByName("Winter").Defs[1];
		QuestDef acted = null;
		// Actions are keyed by page: the action for page 1 runs when the first tap shows that
		// page, with the quest as its argument.
		step.Actions = new Dictionary<int, System.Action<QuestDef>> { { 1, quest => acted = quest } };
		try {
			Program.NewTask("quest", "Winter").FixButton.SimulateClick();
			Scene.Wait(1);
			Assert.Equal("", Dialog.SpeakerText.text);
			Assert.Equal(new[] { "CupOfTea(Clone)" }, Names(Centre));
			Assert.Null(acted);
			Tap();
			Assert.Equal("ColdBlackie", Dialog.SpeakerText.text);
			Assert.Equal("Ммм... Спасибо! Очень вкусно.", Dialog.PageText.text);
			Assert.Same(Quests.GetByName("Winter"), acted);
			Scene.Wait(1);
			// The centre objects of the previous page are gone once a second has passed.
			Assert.Empty(Names(Centre));
			Tap();
			Tap();
			Assert.False(Dialog.gameObject.activeSelf);
			// One step done: Winter goes from 1 to 2, its objects stay in the room, and the
			// cleared view stays hidden while the quest goes on.
			Assert.Equal(2, Saved.FirstTree.QuestStates["Winter"]);
			Assert.Equal(new[] { "CupOfTea(Clone)" }, Names(Room("Basement").transform.Find("Good/QuestObjects")));
			Assert.False(View.FloorClearedView.gameObject.activeSelf);
		} finally {
			// Quest definitions are shared by all tests, so the added action is removed even when
			// an assert fails.
			step.Actions = null;
		}
	}

	/// <summary>
	/// The save opens only Basement and Gym: Runner, in the Gym, is available, and Vermins, whose
	/// floor is Kitchen, is not. Winter at 6 is done, Runner at 2 is not, and names are
	/// case-sensitive.
	/// </summary>
	[Fact]
	public void QuestRegistryReadsTheCurrentHousesProgress() {
		Start(SaveOf(0, "\"Basement\": {}, \"Gym\": {}", "\"Winter\": 6, \"Runner\": 2"));
		Assert.Equal(new[] { "ForestDay", "WarmReminder", "BlackiesCulture", "SunSymbol", "Vermins", "Winter", "Runner" }, Quests.KnownQuests);
		Assert.True(Quests.IsQuestDone("Winter"));
		Assert.False(Quests.IsQuestDone("Runner"));
		Assert.False(Quests.IsQuestDone("Nope"));
		Assert.True(Quests.IsQuestAvailable("Runner"));
		Assert.False(Quests.IsQuestAvailable("Vermins"));
		var runner = Quests.GetByName("Runner");
		Assert.Null(Quests.GetByName("runner"));
		Assert.True(runner.IsStarted);
		Assert.False(Quests.GetByName("Vermins").IsStarted);
		// PrevStep is the step last done and CurrentStep the next; LocalizedTitle gives the
		// translated text unless the developer settings set useStringsFromCode, as the second
		// start shows with the same runner object.
		Assert.Equal("Получить посылку", runner.PrevStep.Title);
		Assert.Equal("Go for a run", runner.CurrentStep.LocalizedTitle);
		Assert.IsType<RunnerQuestMechanicNode>(runner.Node);
		// With quests turned off no quest is known, though all seven are still defined.
		View.QUESTS_ON = false;
		Assert.Empty(Quests.KnownQuests);
		Assert.Equal(7, Quests.AllQuests.Count);

		Start(null, "{\"useStringsFromCode\": true}");
		Assert.Equal("Проверить почту", runner.CurrentStep.LocalizedTitle);
	}

	/// <summary>
	/// Runs Runner's steps 2 to 5 in turn. The Sneakers object in the Gym stays the same transform
	/// through every step, and the Medal and its achievement appear only at step 5.
	/// </summary>
	[Fact]
	public void RunnerQuestKeepsItsSneakersAndUnlocksAchievements() {
		Start(SaveOf(100, "\"Gym\": {}", "\"Runner\": 1"));
		Transform sneakers = null;
		for (int step = 2; step <= 5; step++) {
			Program.NewTask("quest", "Runner").FixButton.SimulateClick();
			Scene.Wait(2);
			if (step == 2) {
				Tap();
				Tap();
				// At step 2, after two pages, the centre object carries a TextMeshPro text.
				Assert.StartsWith("These sneakers", Centre.GetComponentInChildren<TextMeshPro>().text);
			}
			while (Dialog.gameObject.activeSelf) Tap();
			Scene.Wait(1);
			var objects = Room("Gym").transform.Find("Good/QuestObjects");
			sneakers = sneakers ?? objects.GetChild(0);
			Assert.Same(sneakers, objects.GetChild(0));
			Assert.Equal(step < 5 ? new[] { "Sneakers(Clone)" } : new[] { "Sneakers(Clone)", "Medal(Clone)" }, Names(objects));
			Assert.Contains("ACHIEVEMENT_ID_SNEAKERS", Social.Reported.Keys);
			Assert.Equal(step == 5, Social.Reported.ContainsKey("ACHIEVEMENT_ID_MEDAL"));
		}
	}

	/// <summary>
	/// Objects are matched by name prefix, as children carry a (Clone) suffix: a shorter list keeps
	/// the matching child and removes the others only after a wait, and an empty list removes all.
	/// A centre attach appears only after its one-second delay, and killing its tween first keeps
	/// it from appearing.
	/// </summary>
	[Fact]
	public void QuestObjectsMatchTheListByNamePrefix() {
		Start(null);
		var quest = Quests.GetByName("Runner");
		var room = new GameObject("Room").transform;
		quest.AttachQuestObjects(room, "Sneakers", "Medal");
		var objects = room.Find("QuestObjects");
		var sneakers = objects.GetChild(0);
		quest.AttachQuestObjects(room, "Sneakers");
		Assert.Equal(2, objects.childCount);
		Scene.Wait(1);
		Assert.Equal(new[] { sneakers }, objects.Cast<Transform>());
		quest.AttachQuestObjects(room);
		Scene.Wait(1);
		Assert.Equal(0, objects.childCount);

		quest.AttachQuestObjectsToCenter(1f, "Medal").Kill();
		Scene.Wait(2);
		Assert.Null(Centre);
		quest.AttachQuestObjectsToCenter(1f, "Medal");
		Scene.Wait(0.5f);
		Assert.Null(Centre);
		Scene.Wait(1);
		Assert.Equal(new[] { "Medal(Clone)" }, Names(Centre));
	}

	/// <summary>
	/// A ready house 1 shows the other-house button; clicking the new-data message downloads the
	/// bundle, saves CurrentTree 1 and reloads, with the fader cover up for a frame. The last
	/// switch works with the server emptied because the bundle stays in the in-memory cache from
	/// the first download.
	/// </summary>
	[Fact]
	public void SecondHouseIsDownloadedBuiltAndSwitched() {
		Start(ReadySave());
		Assert.Equal(new[] { "7:BoilerRoom", "8:Basement" }, Shown());
		Assert.True(View.Tree2Button.gameObject.activeSelf);
		View.NewDataMessage.SimulateClick();
		Scene.Frame(0);
		Assert.Equal(1, Saved.CurrentTree);
		Assert.True(Fader.Instance.Cover.activeSelf);
		Scene.Frame(0.1f);
		Assert.False(Fader.Instance.Cover.activeSelf);
		Assert.Equal(new[] { "7:Armory", "8:Workshop" }, Shown());
		Area.Value = 0;
		Assert.Equal("0:TeaRoom", Shown()[0]);

		View.Tree2Button.SimulateClick();
		Scene.Frame(0.1f);
		Assert.Equal(new[] { "7:BoilerRoom", "8:Basement" }, Shown());
		Assert.Equal(0, Saved.CurrentTree);
		Assert.True(View.Tree2Button.gameObject.activeSelf);
		Assert.False(View.NewDataMessage.gameObject.activeSelf);

		BundleServer.Files.Clear();
		View.Tree2Button.SimulateClick();
		Scene.Frame(0.1f);
		Assert.Equal(new[] { "7:Armory", "8:Workshop" }, Shown());
	}

	/// <summary>
	/// A plain save gives no button, no message and house 1. Downloading the bundle by hand and
	/// restarting with the cache kept lets a save in house 2 open there without the message. With
	/// no tree2 entry in DLCs, a ready save still opens house 1 with CurrentTree 0; the entry is
	/// put back in finally because DLCs is static.
	/// </summary>
	[Fact]
	public void SecondHouseNeedsAReadySaveAndReadsHouseOneInHouseTwo() {
		Start(SaveOf(0, "\"Basement\": {}"));
		Assert.False(TreeController.IsReadyToStartTree2());
		Assert.False(View.Tree2Button.gameObject.activeSelf);
		Assert.False(View.NewDataMessage.gameObject.activeSelf);
		Assert.Equal(0, StateHolder.Instance.Save.CurrentTree);

		View.StartCoroutine(TreeView.GetCachedAssetBundle("tree2", www => { }));
		Assert.True(DLCBehaviour.IsVersionCached("tree2"));
		Start(ReadySave(1), null, true);
		Scene.Frame(0.1f);
		Assert.True(TreeController.IsReadyToStartTree2());
		Assert.True(View.Tree2Button.gameObject.activeSelf);
		Assert.False(View.NewDataMessage.gameObject.activeSelf);
		Assert.Equal(new[] { "7:Armory", "8:Workshop" }, Shown());

		var version = DLCBehaviour.DLCs["tree2"];
		DLCBehaviour.DLCs.Remove("tree2");
		try {
			Start(ReadySave());
			Assert.Equal(new[] { "7:BoilerRoom", "8:Basement" }, Shown());
			Assert.Equal(0, StateHolder.Instance.Save.CurrentTree);
		} finally {
			DLCBehaviour.DLCs["tree2"] = version;
		}
	}
}
