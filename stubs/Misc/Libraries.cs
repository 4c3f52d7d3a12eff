// Stand-ins for small outside libraries: TextMeshPro (TMPro), Gamelogic Extensions, TK2DEasyBinding
// (MeldeFen.TK2DEasyBinding.MonoView, Assets.TK2DEasyBinding.Extensions) and Items.Common. Only
// the members the game uses.
using UnityEngine;

namespace TMPro {
	public class TextMeshPro : MonoBehaviour {
		public string text;
	}
}

namespace Gamelogic.Extensions {
	/// <summary>The one object of type T in the scene, found on first use and again once destroyed.</summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		static T instance;

		public static T Instance {
			get {
				if (instance == null) instance = FindObjectOfType<T>();
				return instance;
			}
		}
	}

	public static class TransformExtensions {
		public static void SetLocalY(this Transform t, float y) { t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z); }
		public static void SetLocalZ(this Transform t, float z) { t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z); }
		public static void ResetLocalPosition(this Transform t) { t.localPosition = Vector3.zero; }
		public static void ResetScale(this Transform t) { t.localScale = Vector3.one; }
	}
}

namespace MeldeFen.TK2DEasyBinding.MonoView {
	/// <summary>The one object of type T in the scene; made on first use when there is none.</summary>
	public class AbstractLazySingleton<T> : MonoBehaviour where T : MonoBehaviour, new() {
		static T instance;

		public static T Instance {
			get {
				if (instance == null) instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}
	}
}

namespace Assets.TK2DEasyBinding.Extensions {
	public static class Extensions {
		public static void ResetLocal(this Transform t) {
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
		}

		/// <summary>Scales the sprite so that its longer side is size.</summary>
		public static void AdjustSizeToSquare(this tk2dSprite sprite, float size) {
			var dimensions = sprite.CurrentSprite.size;
			sprite.scale = Vector3.one * (size / System.Math.Max(dimensions.x, dimensions.y));
		}
	}
}

namespace Items.Common {
	public class ItemController : MonoBehaviour { }

	public class ItemsController<T> : MonoBehaviour where T : ItemController { }
}
