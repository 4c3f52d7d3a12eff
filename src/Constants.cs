using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts {
	public static class Constants {
		/// <summary>Moves t up and shrinks it to nothing.</summary>
		public static Tween FancyFadeUp(Transform t, float delay) {
			var position = t.localPosition;
			var scale = t.localScale;
			return DOTween.To(() => 0f, p => {
				t.localPosition = position + Vector3.up * (p * 50);
				t.localScale = scale * (1 - p);
			}, 1f, 0.5f).SetDelay(delay);
		}

		/// <summary>Grows go a little, then bounces its scale back to the one it had.</summary>
		public static Tween ShakeScaleBounceRememberInit(GameObject go) {
			var scale = go.transform.localScale;
			return DOTween.To(() => 0f, p => go.transform.localScale = scale * (1 + 0.3f * (1 - p)), 1f, 0.3f);
		}

		public static void UnlockAchievement(string id) {
			Social.ReportProgress(id, 100.0, success => MonoBehaviour.print("achievement " + id + ": " + success));
		}
	}
}
