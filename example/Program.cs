// The example host: starts the game on a data folder (save.json and dev_settings.json live there),
// then takes the player's taps and scrolls as commands and prints what the screen holds.
using System;
using System.Globalization;
using System.Linq;
using Fx;
using Tree;
using Tree.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {
	const string Help = "commands: scroll <0..1> | task fix <thing> | task invite | task quest <key> | click | tap | answer | house | wait <seconds> | quests | quit";

	public static void Main(string[] args) {
		// Invariant culture makes float.Parse read "0.5" with a dot on any machine, and makes
		// printed numbers use a dot too.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		var dataFolder = args.Length > 0 ? args[0] : ".";
		// The folder must exist before Scene.Start points the persistent data path at it, since
		// File.WriteAllText throws on a missing directory.
		System.IO.Directory.CreateDirectory(dataFolder);
		Scene.Start(dataFolder);
		Console.WriteLine(Help);
		Print();
		string line;
		// Ends at the end of input, or at a line that is "quit" with only spaces around it.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try {
				Run(words);
			} catch (Exception e) {
				Console.WriteLine(e.Message + "\n" + Help);
				// A failed command, such as an unknown word, a missing argument or an unparsable
				// number, skips the frame and the printout, so no time passes.
				continue;
			}
			// One frame of a thirtieth of a second lets objects made by the command start, and
			// lets a requested scene load happen, before printing.
			Scene.Frame(1 / 30f);
			Print();
		}
	}

	static void Run(string[] words) {
		var view = TreeView.Instance;
		switch (words[0]) {
			case "scroll": view.TreeController.scrollableArea.Value = float.Parse(words[1]); break;
			case "task": NewTask(words[1], words.Length > 2 ? words[2] : null); break;
			// Presses the fix button of the first task row found, if there is one. With no row,
			// Press gets null and does nothing.
			case "click": Press(view.TasksView.GetComponentInChildren<Tree.Code.Tasks.TaskView>()?.FixButton); break;
			case "tap": Press(view.TasksView.DialogBox.NextButton); break;
			case "answer": Press(view.NewDataMessage); break;
			case "house": Press(view.Tree2Button); break;
			case "wait": Scene.Wait(float.Parse(words[1])); break;
			case "quests": ListQuests(); break;
			default: throw new FormatException();
		}
	}

	/// <summary>Only what is on the screen can be tapped.</summary>
	static void Press(tk2dUIItem item) {
		// An item that is inactive, or under an inactive parent, is ignored without an error.
		if (item != null && item.gameObject.activeInHierarchy) item.SimulateClick();
	}

	/// <summary>The tasks window: one row for the room in view.</summary>
	public static Tree.Code.Tasks.TaskView NewTask(string kind, string argument) {
		var tasks = TreeView.Instance.TasksView;
		// Clears earlier rows, so the window holds a single row.
		foreach (Transform old in tasks.transform) Object.Destroy(old.gameObject);
		tasks.gameObject.SetActive(true);
		var row = Object.Instantiate(Scene.TaskRow, tasks.transform);
		var room = TreeView.Instance.ActiveRoomHanlder.name;
		switch (kind) {
			// fix takes the room's index and the thing number: "task fix 2" in a room with index 4
			// calls InitFixThing(4, 2).
			case "fix": row.InitFixThing(TreeView.RoomKeyToIndexMap[room], int.Parse(argument)); break;
			case "invite": row.InitInviteBlackie(room); break;
			case "quest": row.InitQuest(argument); break;
			default: throw new FormatException();
		}
		return row;
	}

	static void ListQuests() {
		foreach (var key in Quests.KnownQuests) {
			var quest = Quests.GetByName(key);
			var done = Quests.IsQuestDone(key);
			// The step title is read only for quests that are not done; a done quest shows "-".
			Console.WriteLine("quest {0}: {1}, {2}, step: {3}", key, done ? "done" : "not done",
				Quests.IsQuestAvailable(key) ? "available" : "not available", done ? "-" : quest.CurrentStep.LocalizedTitle);
		}
	}

	public static void Print() {
		var state = State.StateHolder.Instance.Save;
		var area = TreeView.Instance.TreeController.scrollableArea;
		// Houses are counted from 1: CurrentTree 0 prints "house 1". Scroll shows up to three
		// decimals, so 0.33333 prints as 0.333.
		Console.WriteLine("--- house {0}, stars {1}, scroll {2:0.###}, achievements: {3}", state.CurrentTree + 1, state.MetaStars,
			area.Value, string.Join(", ", Social.Reported.Keys));
		foreach (var root in new[] { "TreeController", "TreeView", "QuestObjectsRoot", "Fader" }) {
			var go = GameObject.Find(root);
			if (go != null) PrintTree(go.transform, "");
		}
	}

	/// <summary>Each active object with its position, text and sprite. Children that have none of
	/// their own are listed on their parent's line.</summary>
	static void PrintTree(Transform t, string indent) {
		var children = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).ToList();
		// Children go on the parent's line only when there are at least two and none has children
		// of its own. A single leaf child gets its own indented line.
		var leaves = children.All(c => c.childCount == 0) && children.Count > 1;
		Console.WriteLine(indent + Describe(t) + (leaves ? ": " + string.Join(" ", children.Select(Describe)) : ""));
		if (!leaves) children.ForEach(c => PrintTree(c, indent + "  "));
	}

	static string Describe(Transform t) {
		// TextMeshPro is read only when there is no tk2d text mesh or its text is null.
		var text = t.GetComponent<tk2dTextMesh>()?.text ?? t.GetComponent<TMPro.TextMeshPro>()?.text;
		var sprite = t.GetComponent<tk2dSprite>();
		// Position is shown when it is not zero. The sprite name is shown unless a MeshRenderer is
		// present and disabled, so an object without a renderer still shows it.
		return t.name
			+ (t.localPosition.x != 0 || t.localPosition.y != 0 || t.localPosition.z != 0 ? " " + t.localPosition : "")
			+ (sprite != null && t.GetComponent<MeshRenderer>()?.enabled != false ? " [" + sprite.CurrentSprite.name + "]" : "")
			+ (string.IsNullOrEmpty(text) ? "" : " \"" + text + "\"");
	}
}
