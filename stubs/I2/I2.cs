// Stand-in for I2 Localization (I2.Loc): terms read from the game's Localization.json, shipped
// beside the program, and the Localize component that shows a term on its text.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc {
	public static class LocalizationManager {
		static Dictionary<string, string> terms;

		/// <summary>The term's text, or null for an unknown term.</summary>
		public static string GetTranslation(string term) {
			if (terms == null) {
				terms = JsonConvert.DeserializeObject<Dictionary<string, string>>(
					File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Localization.json")));
			}
			terms.TryGetValue(term, out var text);
			return text;
		}
	}

	public class Localize : MonoBehaviour {
		public string Term;

		public void SetTerm(string term) {
			Term = term;
			GetComponent<tk2dTextMesh>().text = LocalizationManager.GetTranslation(term);
		}
	}
}
