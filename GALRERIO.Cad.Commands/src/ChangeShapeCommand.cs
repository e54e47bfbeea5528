/*
 * Exchanges a ShapeItem's Shape with a stored shape. Execute and Unexecute call the same swap, so
 * they must alternate for the item and the field to stay paired.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class ChangeShapeCommand : ProjectCommand
    {
        #region Private Fields

        private ShapeItem _item;
        private OCTopoDS_Shape _shape;

        #endregion Private Fields

        #region Public Constructors

        public ChangeShapeCommand(ProjectCommandManager m, ShapeItem item, OCTopoDS_Shape newShape) : base(m)
        {
            _item = item;
            _shape = newShape;
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Unexecute()
        {
            SwapShape();
        }
        public override bool Execute()
        {
            SwapShape();
            return true;
        }

        #endregion Public Methods

        #region Private Methods

        private void SwapShape()
        {
            // Example: the item holds A and the field holds B. Execute leaves the item with B and
            // the field with A; Unexecute swaps them back.
            var oldShape = _item.Shape;
            _item.Shape = _shape;
            _shape = oldShape;
        }

        #endregion Private Methods

        #region Public Properties

        public override string Description
        {
            get
            {
                return TR.Translate("Change shape");
            }
        }

        #endregion Public Properties
    }
}
