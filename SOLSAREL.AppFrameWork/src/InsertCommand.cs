/*
 * Undoable command that inserts a node into a parent at a given index and removes it again on
 * Unexecute, leaving the other children in their earlier order.
 */
namespace SOLSAREL.AppFrameWork
{
    public class InsertCommand : UndoCommand
    {
        JD2Node item;
        int index;
        JD2Node parent;

        public InsertCommand(JD2Node parent, JD2Node item, int index, string description = "")
        {
            this.Description = description;
            this.index = index;
            this.item = item;
            this.parent = parent;
        }

        public override void Execute()
        {
            parent.InsertChild(index, item);
        }
        
        public override void Unexecute()
        {
            parent.RemoveChild(item);
        }
    }

}
