/*
 * Declares a good and a bad node class for each of 18 room keys, 36 classes in all, none with
 * members of its own. Each derives from AbstractTreeNode over itself, so each has its own
 * singleton and the Prefab field that holds the room's art in one state. Scene.RoomNodes adds the
 * class by the name key + "Good" or "Bad" + "MechanicNode" in this namespace and sets Prefab by
 * reflection. A class must therefore be named exactly after its room key: renaming one, or adding
 * a room key without a pair here, breaks the build of that room.
 */
using Tree.Nodes;

namespace Tree.MechanicModules.Module {
	public class AttickGoodMechanicNode : AbstractTreeNode<AttickGoodMechanicNode> { }
	public class AttickBadMechanicNode : AbstractTreeNode<AttickBadMechanicNode> { }
	public class GreenhouseGoodMechanicNode : AbstractTreeNode<GreenhouseGoodMechanicNode> { }
	public class GreenhouseBadMechanicNode : AbstractTreeNode<GreenhouseBadMechanicNode> { }
	public class GymGoodMechanicNode : AbstractTreeNode<GymGoodMechanicNode> { }
	public class GymBadMechanicNode : AbstractTreeNode<GymBadMechanicNode> { }
	public class BedroomGoodMechanicNode : AbstractTreeNode<BedroomGoodMechanicNode> { }
	public class BedroomBadMechanicNode : AbstractTreeNode<BedroomBadMechanicNode> { }
	public class KitchenGoodMechanicNode : AbstractTreeNode<KitchenGoodMechanicNode> { }
	public class KitchenBadMechanicNode : AbstractTreeNode<KitchenBadMechanicNode> { }
	/// <summary>
	/// GuestRoom, Entrance and BoilerRoom are also the FloorKey of the three quests, whose objects
	/// attach to these rooms.
	/// </summary>
	public class GuestRoomGoodMechanicNode : AbstractTreeNode<GuestRoomGoodMechanicNode> { }
	public class GuestRoomBadMechanicNode : AbstractTreeNode<GuestRoomBadMechanicNode> { }
	public class EntranceGoodMechanicNode : AbstractTreeNode<EntranceGoodMechanicNode> { }
	public class EntranceBadMechanicNode : AbstractTreeNode<EntranceBadMechanicNode> { }
	public class BoilerRoomGoodMechanicNode : AbstractTreeNode<BoilerRoomGoodMechanicNode> { }
	public class BoilerRoomBadMechanicNode : AbstractTreeNode<BoilerRoomBadMechanicNode> { }
	public class BasementGoodMechanicNode : AbstractTreeNode<BasementGoodMechanicNode> { }
	public class BasementBadMechanicNode : AbstractTreeNode<BasementBadMechanicNode> { }
	public class TeaRoomGoodMechanicNode : AbstractTreeNode<TeaRoomGoodMechanicNode> { }
	public class TeaRoomBadMechanicNode : AbstractTreeNode<TeaRoomBadMechanicNode> { }
	public class ITRoomGoodMechanicNode : AbstractTreeNode<ITRoomGoodMechanicNode> { }
	public class ITRoomBadMechanicNode : AbstractTreeNode<ITRoomBadMechanicNode> { }
	public class ArtistRoomGoodMechanicNode : AbstractTreeNode<ArtistRoomGoodMechanicNode> { }
	public class ArtistRoomBadMechanicNode : AbstractTreeNode<ArtistRoomBadMechanicNode> { }
	public class ChildrenGoodMechanicNode : AbstractTreeNode<ChildrenGoodMechanicNode> { }
	public class ChildrenBadMechanicNode : AbstractTreeNode<ChildrenBadMechanicNode> { }
	public class BakeryGoodMechanicNode : AbstractTreeNode<BakeryGoodMechanicNode> { }
	public class BakeryBadMechanicNode : AbstractTreeNode<BakeryBadMechanicNode> { }
	public class CinemaGoodMechanicNode : AbstractTreeNode<CinemaGoodMechanicNode> { }
	public class CinemaBadMechanicNode : AbstractTreeNode<CinemaBadMechanicNode> { }
	public class CandyRoomGoodMechanicNode : AbstractTreeNode<CandyRoomGoodMechanicNode> { }
	public class CandyRoomBadMechanicNode : AbstractTreeNode<CandyRoomBadMechanicNode> { }
	public class ArmoryGoodMechanicNode : AbstractTreeNode<ArmoryGoodMechanicNode> { }
	public class ArmoryBadMechanicNode : AbstractTreeNode<ArmoryBadMechanicNode> { }
	public class WorkshopGoodMechanicNode : AbstractTreeNode<WorkshopGoodMechanicNode> { }
	public class WorkshopBadMechanicNode : AbstractTreeNode<WorkshopBadMechanicNode> { }
}
