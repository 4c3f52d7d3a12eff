using Gamelogic.Extensions;
using Items.Common;

namespace Tree.Tasks {
    /// <summary>
    /// TaskView reads its DialogBox, AddBlackie and Close members.
    /// </summary>
    public class TasksView : ItemsController<Code.Tasks.TaskView> {
    }
}
