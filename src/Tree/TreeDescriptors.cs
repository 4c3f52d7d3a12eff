/*
 * Holds the static table of the houses the game can show, each a TreeDescriptor with nine floor
 * names, an order over those floors, and per-floor data keyed by the same names. Each floor entry
 * carries an achievement id and two lambdas that fetch the Prefab of a good and a bad
 * mechanic-node singleton when called. TreeController reads Trees[0] directly to judge whether the
 * second house may start.
 */
using System.Collections.Generic;
using State;
using Gamelogic.Extensions;
using MeldeFen.TK2DEasyBinding.MonoView;
using Tree.Nodes;
using Tree.Tasks;
using Tree.MechanicModules.Module;
using UnityEngine;

namespace Tree {
	/// <summary>
	/// Static data only; readonly guards just the field reference, so the arrays and dictionaries
	/// inside stay mutable and any code that edits them changes the table for every reader.
	/// </summary>
	public static class TreeDescriptors {
		/// <summary>
		/// Entry 0 is the house IsReadyToStartTree2 inspects; the second entry lists a different
		/// set of nine floors.
		/// </summary>
		public static readonly TreeDescriptor[] Trees = new TreeDescriptor[] {
			new TreeDescriptor {
				// FLOORS gives the floor names in array order, and each name must also be a key in
				// __FLOORS below, because floor data is looked up by name. TreeController creates
				// one RoomHanlder child per name, walking this array in reverse.
				FLOORS = new string[] { "Attick", "Greenhouse", "Gym", "Bedroom", "Kitchen", "GuestRoom", "Entrance", "BoilerRoom", "Basement"},
				FLOORS_SEQ = new int[] { 0, 1, 2, 3, 8, 7, 4, 5, 6 },
				__FLOORS = new Dictionary<string, FloorDescriptor> {
					{ "Attick", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_ATTICK",
						getGoodInstance = () => AbstractTreeNode<AttickGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<AttickBadMechanicNode>.Instance.Prefab,
					} },
					{ "Greenhouse", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_GREENHOUSE",
						getGoodInstance = () => AbstractTreeNode<GreenhouseGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<GreenhouseBadMechanicNode>.Instance.Prefab,
					} },
					{ "Gym", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_GYM",
						getGoodInstance = () => AbstractTreeNode<GymGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<GymBadMechanicNode>.Instance.Prefab,
					} },
					{ "Bedroom", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_BEDROOM",
						getGoodInstance = () => AbstractTreeNode<BedroomGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<BedroomBadMechanicNode>.Instance.Prefab,
					} },
					{ "Kitchen", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_KITCHEN",
						getGoodInstance = () => AbstractTreeNode<KitchenGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<KitchenBadMechanicNode>.Instance.Prefab,
					} },
					{ "GuestRoom", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_GUESTROOM",
						getGoodInstance = () => AbstractTreeNode<GuestRoomGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<GuestRoomBadMechanicNode>.Instance.Prefab,
					} },
					{ "Entrance", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_ENTRANCE",
						getGoodInstance = () => AbstractTreeNode<EntranceGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<EntranceBadMechanicNode>.Instance.Prefab,
					} },
					{ "BoilerRoom", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_BOILERROOM",
						getGoodInstance = () => AbstractTreeNode<BoilerRoomGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<BoilerRoomBadMechanicNode>.Instance.Prefab,
					} },
					{ "Basement", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_BASEMENT",
						getGoodInstance = () => AbstractTreeNode<BasementGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<BasementBadMechanicNode>.Instance.Prefab,
					} },
				}
			},
			new TreeDescriptor {
				FLOORS = new string[] { "TeaRoom", "ITRoom", "ArtistRoom", "Children", "Bakery", "Cinema", "CandyRoom", "Armory", "Workshop"},
				FLOORS_SEQ = new int[] { 0, 1, 2, 3, 8, 7, 4, 5, 6 },
				ApparelSeq = new int[] { 0, 1, 2, 3, 7, 4, 5, 6 },
				__FLOORS = new Dictionary<string, FloorDescriptor> {
					{ "TeaRoom", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_TEAROOM",
						getGoodInstance = () => AbstractTreeNode<TeaRoomGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<TeaRoomBadMechanicNode>.Instance.Prefab,
						} },
					{ "ITRoom", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_ITROOM",
						getGoodInstance = () => AbstractTreeNode<ITRoomGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<ITRoomBadMechanicNode>.Instance.Prefab,
						} },
					{ "ArtistRoom", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_ARTISTROOM",
						getGoodInstance = () => AbstractTreeNode<ArtistRoomGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<ArtistRoomBadMechanicNode>.Instance.Prefab,
						} },
					{ "Children", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_CHILDREN",
						getGoodInstance = () => AbstractTreeNode<ChildrenGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<ChildrenBadMechanicNode>.Instance.Prefab,
						} },
					{ "Bakery", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_BAKERY",
						getGoodInstance = () => AbstractTreeNode<BakeryGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<BakeryBadMechanicNode>.Instance.Prefab,
						} },
					{ "Cinema", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_CINEMA",
						getGoodInstance = () => AbstractTreeNode<CinemaGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<CinemaBadMechanicNode>.Instance.Prefab,
						} },
					{ "CandyRoom", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_CANDYROOM",
						getGoodInstance = () => AbstractTreeNode<CandyRoomGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<CandyRoomBadMechanicNode>.Instance.Prefab,
						} },
					{ "Armory", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_ARMORY",
						getGoodInstance = () => AbstractTreeNode<ArmoryGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<ArmoryBadMechanicNode>.Instance.Prefab,
						} },
					{ "Workshop", new FloorDescriptor {
						achievmentId = "ACHIEVEMENT_ID_WORKSHOP",
						getGoodInstance = () => AbstractTreeNode<WorkshopGoodMechanicNode>.Instance.Prefab,
						getBadInstance = () => AbstractTreeNode<WorkshopBadMechanicNode>.Instance.Prefab,
						} },
				}
			},
		};
	}
}
