// Stand-in for the Unity engine (UnityEngine): a plain scene of GameObjects with components, the
// messages Unity sends them, and the few services the game calls. Only the members the game uses.
// The host (the example or a test) builds the scene, sets the clock and starts it through
// SceneManagement.SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Animations { }

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal virtual bool destroyed { get { return false; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

		/// <summary>Clones the whole hierarchy of original, keeping local positions. Public fields are
		/// copied, and references into the cloned hierarchy point at the clone's own parts.</summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			var go = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var playing = MonoBehaviour.playing;
			MonoBehaviour.playing = false;
			var copy = Clone(go, map);
			foreach (var pair in map.Where(p => p.Key is Component)) {
				foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					var value = field.GetValue(pair.Key);
					if (value is Object o && map.TryGetValue(o, out var mapped)) value = mapped;
					field.SetValue(pair.Value, value);
				}
			}
			copy.name += "(Clone)";
			copy.transform.SetParent(parent);
			MonoBehaviour.playing = playing;
			if (copy.activeInHierarchy) MonoBehaviour.Notify(copy.transform, true);
			return (T)map[original];
		}

		static GameObject Clone(GameObject src, Dictionary<Object, Object> map) {
			var go = new GameObject(src.name) { activeSelf = src.activeSelf };
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components.Skip(1)) {
				map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()), false);
			}
			foreach (var child in src.transform.children) {
				Clone(child.gameObject, map).transform.SetParent(go.transform);
			}
			return go;
		}

		/// <summary>
		/// Takes effect at once: the object and its subtree compare equal to null right away and
		/// OnDestroy is never sent, while Unity destroys after the current update and sends
		/// OnDestroy. A component passed here destroys its whole GameObject, while Unity removes
		/// just that component.
		/// </summary>
		public static void Destroy(Object obj) {
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go == null) return;
			go.SetActive(false);
			go.transform.SetParent(null);
			Transform.roots.Remove(go.transform);
			foreach (var t in go.transform.Subtree()) t.gameObject.isDestroyed = true;
		}

		static IEnumerable<Component> ActiveComponents() {
			return Transform.roots.ToList().SelectMany(t => t.Subtree()).Where(t => t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.components);
		}
		public static Object FindObjectOfType(Type type) { return ActiveComponents().FirstOrDefault(type.IsInstanceOfType); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return ActiveComponents().OfType<T>().ToArray(); }
	}

	public class GameObject : Object {
		public override string name { get; set; }
		public bool activeSelf { get; internal set; } = true;
		internal bool isDestroyed;
		internal override bool destroyed { get { return isDestroyed; } }
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = (Transform)Attach(new Transform(), false);
			Transform.roots.Add(transform);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal Component Attach(Component c, bool send) {
			c.gameObject = this;
			components.Add(c);
			if (send && activeInHierarchy && c is MonoBehaviour mb) MonoBehaviour.Enable(new[] { mb });
			return c;
		}

		public T AddComponent<T>() where T : Component, new() { return (T)Attach(new T(), true); }
		public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type), true); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() {
			return transform.Subtree().Where(t => t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.components.OfType<T>()).FirstOrDefault();
		}

		public void SetActive(bool value) {
			if (activeSelf == value) return;
			var was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) MonoBehaviour.Notify(transform, activeInHierarchy);
		}

		/// <summary>The first active object of that name in the scene.</summary>
		public static GameObject Find(string name) {
			return Transform.roots.SelectMany(t => t.Subtree())
				.FirstOrDefault(t => t.name == name && t.gameObject.activeInHierarchy)?.gameObject;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal override bool destroyed { get { return gameObject.destroyed; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
	}

	/// <summary>Local position and scale only; a new parent keeps the local values.</summary>
	public class Transform : Component, IEnumerable {
		internal static readonly List<Transform> roots = new List<Transform>();
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>
		/// Local values are kept, while Unity's SetParent(parent) by default keeps the world
		/// position and recomputes the local ones.
		/// </summary>
		public void SetParent(Transform value) {
			var was = gameObject.activeInHierarchy;
			if (_parent != null) _parent.children.Remove(this); else roots.Remove(this);
			_parent = value;
			if (value != null) value.children.Add(this); else roots.Add(this);
			if (was != gameObject.activeInHierarchy) MonoBehaviour.Notify(this, !was);
		}

		/// <summary>Finds a descendant by a path of child names such as "Trunk/Hole".</summary>
		public Transform Find(string path) {
			var t = this;
			foreach (var part in path.Split('/')) {
				t = t?.children.FirstOrDefault(c => c.name == part);
			}
			return t;
		}

		internal IEnumerable<Transform> Subtree() {
			return new[] { this }.Concat(children.ToList().SelectMany(c => c.Subtree()));
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MeshRenderer : Behaviour { }

	/// <summary>Awake and OnEnable are sent when an object becomes active; Start is sent at the next
	/// frame, before any update. Coroutines run through at once, as every wait here is already
	/// complete.</summary>
	public class MonoBehaviour : Behaviour {
		internal static bool playing;
		static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
		bool awoken, started;

		/// <summary>
		/// Writes to standard error rather than the Unity console.
		/// </summary>
		public static void print(object message) { Console.Error.WriteLine(message); }

		public Coroutine StartCoroutine(IEnumerator routine) {
			while (routine.MoveNext()) {
				if (routine.Current is IEnumerator nested) StartCoroutine(nested);
			}
			return new Coroutine();
		}

		void Send(string message) {
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
		}

		internal static void Notify(Transform root, bool enable) {
			if (!playing) return;
			var all = Behaviours(root).ToList();
			if (enable) Enable(all); else all.ForEach(mb => mb.Send("OnDisable"));
		}

		static IEnumerable<MonoBehaviour> Behaviours(Transform t) {
			return t.gameObject.components.OfType<MonoBehaviour>()
				.Concat(t.children.ToList().Where(c => c.gameObject.activeSelf).SelectMany(Behaviours));
		}

		/// <summary>
		/// The enabled flag is never checked, so a behaviour with enabled false still gets Awake,
		/// OnEnable and Start; Unity sends Awake but not OnEnable or Start to a disabled behaviour.
		/// </summary>
		internal static void Enable(IList<MonoBehaviour> all) {
			if (!playing) return;
			foreach (var mb in all) {
				if (!mb.awoken) { mb.awoken = true; mb.Send("Awake"); }
				mb.Send("OnEnable");
				if (!mb.started) starting.Add(mb);
			}
		}

		internal static void RunStarts() {
			while (starting.Count > 0) {
				var mb = starting[0];
				starting.RemoveAt(0);
				if (mb.started || mb == null || !mb.gameObject.activeInHierarchy) continue;
				mb.started = true;
				mb.Send("Start");
			}
		}

		internal static void Play(bool on) {
			playing = on;
			starting.Clear();
			if (on) Enable(Transform.roots.Where(t => t.gameObject.activeSelf).SelectMany(Behaviours).ToList());
		}
	}

	public class Coroutine { }

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static int Clamp(int v, int min, int max) { return Math.Max(min, Math.Min(max, v)); }
		public static float Clamp01(float v) { return Math.Max(0, Math.Min(1, v)); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		/// <summary>
		/// Looser than Unity's near zero: here two values within 1e-5 always match, while Unity
		/// allows a millionth of the larger size or eight times Mathf.Epsilon.
		/// </summary>
		public static bool Approximately(float a, float b) { return Math.Abs(a - b) < 1e-5f * Math.Max(1, Math.Max(Math.Abs(a), Math.Abs(b))); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	/// <summary>Set by the host.</summary>
	public static class Screen {
		public static int width = 1080, height = 1920;
	}

	/// <summary>persistentDataPath is set by the host: the folder of the save and settings.</summary>
	public static class Application {
		public static string persistentDataPath { get; set; } = ".";
	}

	/// <summary>Achievements as a plain record of the progress reported; every report succeeds.</summary>
	public static class Social {
		public static readonly Dictionary<string, double> Reported = new Dictionary<string, double>();
		public static void ReportProgress(string id, double progress, Action<bool> callback) {
			Reported[id] = progress;
			callback(true);
		}
	}
}
