using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tree {
	public class TreeDescriptor {
		public string[] FLOORS;
		public int[] FLOORS_SEQ;
		public int[] ApparelSeq;
		public Dictionary<string, FloorDescriptor> __FLOORS;
	}

	public class FloorDescriptor {
		public string achievmentId;
		public Func<GameObject> getGoodInstance;
		public Func<GameObject> getBadInstance;
	}

	/// <summary>One thing of a room: its sprite when fixed and when broken.</summary>
	public class EntityDescriptor {
		public tk2dSprite Good;
		public tk2dSprite Bad;
	}
}
