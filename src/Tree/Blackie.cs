using DG.Tweening;
using Gamelogic.Extensions;
using UnityEngine;

namespace Tree {
	/// <summary>A blackie: it jumps on the spot until it is stopped.</summary>
	public class Blackie : MonoBehaviour {
		public bool CanSpeak = true;
		public bool CanJump = true;
		public Cat Cat;

		private Tween _action;
		private float _groundY;

		void Start() {
			_groundY = transform.localPosition.y;
			Jump();
		}

		void Jump() {
			if (!CanJump || this == null) {
				return;
			}
			_action = DOTween.To(() => 0f, t => transform.SetLocalY(_groundY + Mathf.Sin(t * Mathf.PI) * 20), 1f, 1f)
				.OnComplete(Jump);
		}

		public void StopAnyActions() {
			if (_action != null) {
				_action.Kill();
				_action = null;
				transform.SetLocalY(_groundY);
			}
		}
	}

	/// <summary>The face of a blackie; its children are the pupils.</summary>
	public class Cat : MonoBehaviour {
		public float PupilRange = 3;

		public void ResetPupils(Vector3 direction) {
			foreach (Transform pupil in transform) {
				pupil.localPosition = direction * PupilRange;
			}
		}
	}
}
