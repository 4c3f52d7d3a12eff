using UnityEngine;

namespace Tree {
	/// <summary>
	/// A pooled floor instance. Its trunk draws one of the trunk parts, and its Trunk/Hole holds a
	/// room for each floor key, of which the floor it shows is active.
	/// </summary>
	public class FloorController : MonoBehaviour {
		public tk2dSprite Trunk;

		public void Init(int part, int count) {
			Trunk.SetSprite(Trunk.Collection, part % count);
		}

		public void Customize(int itemId, int count) {
			var key = RoomHanlder.CurrentTree.FLOORS[itemId];
			foreach (Transform room in transform.Find("Trunk/Hole")) {
				room.gameObject.SetActive(room.name == key);
			}
		}
	}
}
