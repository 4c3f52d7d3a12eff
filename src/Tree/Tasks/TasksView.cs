using Gamelogic.Extensions;
using Items.Common;
using State;

namespace Tree.Tasks {
    /// <summary>
    /// TaskView reads its DialogBox, AddBlackie and Close members.
    /// </summary>
    public class TasksView : ItemsController<Code.Tasks.TaskView> {
        public DialogBox DialogBox;

        /// <summary>
        /// Invites a blackie to the room in view: saved, then spawned.
        /// </summary>
        public void AddBlackie() {
            var roomKey = Singleton<TreeView>.Instance.ActiveRoomHanlder.name;
            StateHolder.Instance.Save.GetCurrentTreeState().Blackies.Add(roomKey);
            StateHolder.Instance.SaveGame();
            Singleton<TreeView>.Instance.SpawnBlackie(roomKey);
        }

        public void Close() {
            gameObject.SetActive(false);
        }
    }
}
