/*
 * Open shows the panel, sets its localized text term and shows the new-room message unless props
 * says to skip it.
 */
using I2.Loc;
using UnityEngine;

namespace Tree {
	public class FloorClearedView : MonoBehaviour {
		public class RewardProps {
			public bool skipNewRoomAvailableMsg;
			public string localizeTerm;
		}

		public Localize Text;
		public GameObject NewRoomAvailableMsg;

		public void Open(RewardProps props) {
			gameObject.SetActive(true);
			Text.SetTerm(props.localizeTerm);
			NewRoomAvailableMsg.SetActive(!props.skipNewRoomAvailableMsg);
		}
	}
}
