using Gamelogic.Extensions;
using UnityEngine;

namespace Tree.Nodes {
	/// <summary>Holds the art of one room in one state. Its children are the room's things.</summary>
	public class AbstractTreeNode<T> : Singleton<T> where T : MonoBehaviour {
		public GameObject Prefab;
	}
}
