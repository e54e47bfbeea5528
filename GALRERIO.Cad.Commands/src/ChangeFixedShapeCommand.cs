/*
 * Swaps the shape of a fixed straight tube with a stored shape. Execute and Unexecute both run the
 * same swap, and each swap keeps the shape it took off in the same field, so the two calls must
 * alternate.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class ChangeFixedShapeCommand : ProjectCommand
    {
        #region Private Fields

        private FixedStraightTube _tube;
        private OCTopoDS_Shape _shape;

        #endregion Private Fields

        #region Public Constructors

        public ChangeFixedShapeCommand(ProjectCommandManager m, FixedStraightTube tube, OCTopoDS_Shape newShape) : base(m)
        {
            _tube = tube;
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
            // The value saved for the next swap is MostCompleteShape, not Shape, so undo restores
            // whatever that property returns at the moment of the swap.
            var oldShape = _tube.MostCompleteShape;
            _tube.Shape = _shape;
            _shape = oldShape;
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Gets the description
        /// </summary>
        public override string Description
        {
            get
            {
                return TR.Translate("Change tube shape");
            }
        }

        #endregion Public Properties
    }
}
