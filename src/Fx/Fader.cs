using System;
using DG.Tweening;
using Gamelogic.Extensions;
using UnityEngine;

namespace Fx {
	/// <summary>A cover over the whole screen.</summary>
	public class Fader : Singleton<Fader> {
		public GameObject Cover;

		/// <summary>Covers the screen, calls action after duration, then uncovers it unless stay.</summary>
		public void FadeInOut(Action action, float duration, bool stay) {
			Cover.SetActive(true);
			var seq = DOTween.Sequence();
			seq.AppendInterval(duration);
			seq.AppendCallback(() => {
				action();
				if (!stay) {
					FadeOut();
				}
			});
		}

		public void FadeOut() {
			Cover.SetActive(false);
		}
	}
}
