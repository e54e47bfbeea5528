/*
 * Undoable command that adds a child node to a parent on Execute and removes it again on
 * Unexecute. Batch wraps one such command per child into a BatchCommand, so several additions undo
 * as one step.
 */
using GALRERIO.Cad.Translator;
using System.Collections.Generic;

namespace SOLSAREL.AppFrameWork
{
    public class AddCommand : UndoCommand
    {
        JD2Node parent;
        JD2Node child;

        public AddCommand(JD2Node parent, JD2Node child,string description=null)
        {
            if(description == null)
            {
                // Only a null description falls back to the translated default; an empty string is
                // kept as given.
                description = TR.Translate("Add Item");
            }

            this.Description = description;
            this.parent = parent;
            this.child = child;
        }

        public override void Execute()
        {
            this.parent.AddChild(child);
        }

        public override void Unexecute()
        {
            this.parent.RemoveChild(child);
        }

        public static BatchCommand Batch(JD2Node parent, IEnumerable<JD2Node> children,string text="Add items")
        {
            BatchCommand cmd = new BatchCommand(text);

            foreach(JD2Node child in children)
            {
                cmd.AddCommand(new AddCommand(parent, child));
            }

            return cmd;
        }
    }
}
