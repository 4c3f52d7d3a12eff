using System.Collections.Generic;
using UnityEngine;

namespace Tree.DLC {
	/// <summary>The downloadable bundles the game knows, with the version of each, and where they are.</summary>
	public static class DLCBehaviour {
		public static string Address = "dlc://bundles/";

		public static readonly Dictionary<string, uint> DLCs = new Dictionary<string, uint> {
			{ "tree2", 1 },
		};

		public static string GetAddress(string name) {
			return Address + name;
		}

		public static bool IsDLCAvailable(string name) {
			return DLCs.ContainsKey(name);
		}

		public static bool IsVersionCached(string name) {
			return Caching.IsVersionCached(GetAddress(name), DLCs[name]);
		}
	}
}
