/*
 * Undoable command that swaps one child node for another at the same position in the old node's
 * parent.
 */
namespace SOLSAREL.AppFrameWork
{
    public class ReplaceCommand : UndoCommand
    {
        JD2Node newItem;
        JD2Node oldItem;
        JD2Node parent;
        int index;

        public ReplaceCommand(JD2Node oldItem,JD2Node newItem, string description="")
        {
            this.Description = description;
            this.oldItem = oldItem;
            this.newItem = newItem;

            parent = oldItem.Parent;
        }

        public override void Execute()
        {
            // The index is read when the command runs, not at construction, so the swap uses the
            // current position even if siblings have moved in between.
            index = parent.IndexOf(oldItem);
            parent.RemoveChild(oldItem);
            parent.InsertChild( index, newItem);
        }

        public override void Unexecute()
        {
            index = parent.IndexOf(newItem);
            parent.RemoveChild(newItem);
            parent.InsertChild(index, oldItem);
        }
    }

}
