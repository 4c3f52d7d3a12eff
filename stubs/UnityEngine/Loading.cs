// Stand-in for Unity's scene loading, asset bundles, their cache and the web requests that fetch
// them. The bundle server is a plain in-memory stand-in for the game's server: the host puts
// bundles in BundleServer.Files, and a request downloads one from there into the cache.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

namespace UnityEngine {
	public class AssetBundle : Object {
		readonly GameObject[] assets;

		/// <summary>Made by the host: the objects leave the scene and become the bundle's assets.</summary>
		public AssetBundle(params GameObject[] assets) {
			foreach (var asset in assets) Transform.roots.Remove(asset.transform);
			this.assets = assets;
		}

		public T[] LoadAllAssets<T>() where T : Object { return assets.OfType<T>().ToArray(); }
	}

	/// <summary>The downloaded bundles, by address, with their version. Kept while the program runs.</summary>
	public static class Caching {
		static readonly Dictionary<string, KeyValuePair<uint, AssetBundle>> cache = new Dictionary<string, KeyValuePair<uint, AssetBundle>>();

		public static bool IsVersionCached(string url, uint version) {
			return cache.TryGetValue(url, out var entry) && entry.Key == version;
		}

		public static bool ClearCache() {
			cache.Clear();
			return true;
		}

		internal static AssetBundle Fetch(string url, uint version) {
			if (!IsVersionCached(url, version)) {
				if (!BundleServer.Files.TryGetValue(url, out var bundle)) return null;
				cache[url] = new KeyValuePair<uint, AssetBundle>(version, bundle);
			}
			return cache[url].Value;
		}
	}
}

namespace UnityEngine.Networking {
	/// <summary>The in-memory bundle server the host fills.</summary>
	public static class BundleServer {
		public static readonly Dictionary<string, AssetBundle> Files = new Dictionary<string, AssetBundle>();
	}

	public class UnityWebRequestAsyncOperation { }

	public class UnityWebRequest {
		public string url;
		public string error;
		internal uint version;
		internal AssetBundle bundle;

		/// <summary>Completes at once: from the cache, else downloaded and cached.</summary>
		public UnityWebRequestAsyncOperation SendWebRequest() {
			bundle = Caching.Fetch(url, version);
			if (bundle == null) error = "HTTP/1.1 404 Not Found";
			return new UnityWebRequestAsyncOperation();
		}
	}

	public static class UnityWebRequestAssetBundle {
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) {
			return new UnityWebRequest { url = uri, version = version };
		}
	}

	public static class DownloadHandlerAssetBundle {
		public static AssetBundle GetContent(UnityWebRequest www) { return www.bundle; }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>Set by the host: builds the scene's objects.</summary>
		public static Action BuildScene;
		static bool loading;

		/// <summary>The scene is rebuilt at the end of the frame.</summary>
		public static void LoadScene(int sceneBuildIndex) { loading = true; }

		/// <summary>Called by the host each frame: sends Start to new objects, then carries out a
		/// pending load: the scene is destroyed, built again and started.</summary>
		public static void Update() {
			MonoBehaviour.RunStarts();
			if (!loading) return;
			loading = false;
			MonoBehaviour.Play(false);
			foreach (var root in Transform.roots.ToList()) Object.Destroy(root.gameObject);
			BuildScene();
			MonoBehaviour.Play(true);
			MonoBehaviour.RunStarts();
		}
	}
}
