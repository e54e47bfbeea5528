/*
 * Undoable command that moves a node to a new index within its current parent and remembers its
 * old index so Unexecute can put it back.
 */
using System;

namespace SOLSAREL.AppFrameWork
{
    public class ChangeIndexCommand : UndoCommand
    {
        JD2Node item;
        int index;
        int oldIndex;
        JD2Node parent;

        public ChangeIndexCommand(JD2Node item,int index, string description="")
        {
            Description = description;
            this.index = index;
            this.item = item;
            this.parent = item.Parent;
            // Parent and old index are captured at construction, so the node must still be under
            // this parent when Execute runs.
            oldIndex = parent.IndexOf(item);
        }

        public override void Execute()
        {
            parent.RemoveChild(item);
            parent.InsertChild(index,item);            
        }

        public override void Unexecute()
        {
            parent.RemoveChild(item);
            parent.InsertChild(oldIndex,item);
        }

    }

}
