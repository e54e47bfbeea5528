/*
 * Undoable command that swaps an item's shape. The constructor captures the item's current shape
 * as the undo value; Execute assigns the new shape and Unexecute restores the captured one.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public class FEChangeShapeCommand : UndoCommand
    {
        private OCTopoDS_Shape newShape;
        private OCTopoDS_Shape oldShape;
        private FEItem item;

        public FEChangeShapeCommand(FEItem item, OCTopoDS_Shape newShape)
        {
            this.item = item;
            oldShape = item.Shape;
            this.newShape = newShape;
        }

        public override void Execute()
        {
            item.Shape = newShape;
        }

        public override void Unexecute()
        {
            item.Shape = oldShape;
        }
    }
}
