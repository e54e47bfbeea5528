/*
 * Undoable removal of a child node from its parent. Execute records the child's index before
 * removing it, and Unexecute reinserts the child at that index, so undo restores the original
 * order. The Batch helpers wrap one RemoveCommand per child in a BatchCommand with a translated
 * caption.
 */
using GALRERIO.Cad.Translator;
using System.Collections.Generic;

namespace SOLSAREL.AppFrameWork
{
    public class RemoveCommand : UndoCommand
    {
        JD2Node parent;
        JD2Node item;
        int index;

        public RemoveCommand(JD2Node parent, JD2Node child)
        {
            this.parent = parent;
            this.item = child;
        }

        public RemoveCommand(JD2Node child)
        {
            // The parent is read when the command is built, not when it executes.
            this.parent = child.Parent;
            this.item = child;
        }

        public override void Execute()
        {
            index = parent.IndexOf(item);
            parent.RemoveChild(item);
        }

        public override void Unexecute()
        {
            parent.InsertChild(index, item);
        }

        public static BatchCommand Batch(JD2Node parent, IEnumerable<JD2Node> children)
        {
            var bc = new BatchCommand("Remove items".Translate());
            foreach (var child in children)
            {
                bc.AddCommand(new RemoveCommand(parent, child));
            }
            return bc;
        }

        public static BatchCommand Batch(IEnumerable<JD2Node> children)
        {
            var bc = new BatchCommand("Remove items".Translate());
            foreach (var child in children)
            {
                // Each child uses its own parent, so children of different parents can be removed
                // in one batch.
                bc.AddCommand(new RemoveCommand(child.Parent, child));
            }
            return bc;
        }

    }
}
