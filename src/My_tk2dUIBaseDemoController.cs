/*
 * Gives subclasses DoSetActive, which shows or hides a transform's object.
 */
using UnityEngine;

public class My_tk2dUIBaseDemoController : MonoBehaviour {
	protected void DoSetActive(Transform t, bool state) {
		t.gameObject.SetActive(state);
	}
}
