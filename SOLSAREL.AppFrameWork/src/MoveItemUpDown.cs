/*
 * Undoable command that moves a node one place up or down among its parent's children by removing
 * it and inserting it again.
 */
namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Used to rearrange order of items.
    /// </summary>
    public class MoveItemUpDown : UndoCommand
    {
        JD2Node item;
        bool up;
        JD2Node parent;

        public MoveItemUpDown(JD2Node item, bool up, string description="")
        {
            this.Description = description;
            this.up = up;
            this.item = item;
            parent = item.Parent;
        }

        public override void Execute()
        {
            int index = item.IndexOfMe();
            // Example: a node at index 2 moving up is reinserted at 1, and Unexecute then computes
            // 1+1 = 2 and puts it back.
            index = up ? index - 1 : index + 1;
            parent.RemoveChild(item);
            parent.InsertChild(index, item);
        }

        public override void Unexecute()
        {
            int index = item.IndexOfMe();
            index = up ? index + 1 : index - 1;

            parent.RemoveChild(item);
            parent.InsertChild(index, item);
        }
    }

}
