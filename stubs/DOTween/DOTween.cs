// Stand-in for DOTween (DG.Tweening): linear tweens of a float and sequences of intervals and
// callbacks. Time passes only when the host calls DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening {
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);

	public abstract class Tween {
		internal float delay, duration, elapsed;
		internal TweenCallback onComplete, onKill;

		/// <summary>Brings the tween to time t after its delay, 0..duration.</summary>
		internal abstract void Goto(float t);

		internal void Advance(float deltaTime) {
			elapsed += deltaTime;
			var t = elapsed - delay;
			if (t < 0) return;
			Goto(Math.Min(t, duration));
			if (t >= duration && DOTween.tweens.Contains(this)) {
				onComplete?.Invoke();
				Kill();
			}
		}

		/// <summary>Stops the tween where it is and calls its OnKill.</summary>
		public void Kill(bool complete = false) {
			if (!DOTween.tweens.Remove(this)) return;
			if (complete) {
				Goto(duration);
				onComplete?.Invoke();
			}
			onKill?.Invoke();
		}
	}

	public class Tweener : Tween {
		internal DOGetter<float> getter;
		internal DOSetter<float> setter;
		internal float endValue;
		float? startValue;

		internal override void Goto(float t) {
			if (startValue == null) startValue = getter();
			// The value moves in a straight line, while a DOTween tween without SetEase uses the
			// default OutQuad ease.
			setter(duration <= 0 ? endValue : startValue.Value + (endValue - startValue.Value) * t / duration);
		}
	}

	public class Sequence : Tween {
		readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();

		public Sequence AppendInterval(float interval) {
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback) {
			callbacks.Add(new KeyValuePair<float, TweenCallback>(duration, callback));
			return this;
		}

		internal override void Goto(float t) {
			while (callbacks.Count > 0 && callbacks[0].Key <= t) {
				var callback = callbacks[0].Value;
				callbacks.RemoveAt(0);
				callback();
			}
		}
	}

	public static class DOTween {
		internal static readonly List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence() { return Add(new Sequence()); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
			return Add(new Tweener { getter = getter, setter = setter, endValue = endValue, duration = duration });
		}

		static T Add<T>(T tween) where T : Tween {
			tweens.Add(tween);
			return tween;
		}

		/// <summary>The clock: called by the host.</summary>
		public static void ManualUpdate(float deltaTime, float unscaledDeltaTime) {
			// Every tween moves here, by deltaTime, and unscaledDeltaTime is ignored; DOTween's
			// ManualUpdate moves only tweens set to UpdateType.Manual, while the others run on
			// Unity's own update.
			foreach (var tween in tweens.ToList().Where(tweens.Contains)) tween.Advance(deltaTime);
		}

		public static int KillAll(bool complete = false) {
			var all = tweens.ToList();
			all.ForEach(t => t.Kill(complete));
			return all.Count;
		}
	}

	public static class TweenSettingsExtensions {
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween {
			t.onKill = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
			t.onComplete = action;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween {
			t.delay = delay;
			return t;
		}
	}
}
