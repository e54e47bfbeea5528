/*
 * Selects contour items in the view with the mouse and deletes them with the Delete key. Hovering
 * over a contour shows a hand cursor. A left click toggles the contours under the cursor; without
 * Ctrl it first clears every other selection, and a click on empty space clears all. Window
 * selection toggles every contour inside the rectangle, and Delete removes the selected contours
 * in one batch command.
 */
using System.Linq;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using System.Windows.Forms;
using ToolTip = System.Windows.Forms.ToolTip;
using SOLSAREL.Models;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;

namespace SOLSAREL.CamViewBase
{
    public class ToolSelectContour : CamViewBaseTool
    {

        public ToolSelectContour(IViewToolContext contex) : base(contex)
        {
            Name = TR.Translate("Select contour's");
        }

        /// <summary>
        /// Over a contour, the hand cursor is set and the event marked handled, so the default
        /// cursor is not restored.
        /// </summary>
        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);

            if (HasSelected(param))
            {
                SetCursor(Cursors.Hand);
                param.Handled = true;
                return;
            }

            SetCursor(Cursors.Default);

        }

        public override void OnViewMouseDown(MouseListenerParams param)
        {
            base.OnViewMouseDown(param);
        }
        bool HasSelected(MouseListenerParams param)
        {
            return GetSelectedContours(param).Length > 0;
        }


        /// <summary>
        /// Delete is consumed only when contours are selected; otherwise the key goes to the base
        /// handling.
        /// </summary>
        public override bool ProcessCmdKey(ref Message msg, Keys keydata)
        {
            if (keydata == Keys.Delete)
            {
                var selectedContours = CamModel.GetSelectedContours();
                if (selectedContours.Count > 0)
                {
                    Execute(RemoveCommand.Batch(selectedContours));
                    return true;
                }

            }
            return base.ProcessCmdKey(ref msg, keydata);
        }

        /// <summary>
        /// Ignores events already handled and any button other than left.
        /// </summary>
        public override void OnViewMouseUp(MouseListenerParams param)
        {
            base.OnViewMouseUp(param);

            if (param.Handled)
            {
                return;
            }

            if (param.MouseButton != MouseButtons.Left)
            {
                return;
            }


            var selectedContours = GetSelectedContours(param);

            View.BeginUpdate();
            if (selectedContours.Length > 0)
            {
                if (!param.Ctrl)
                {
                    //unselect all...
                    CamModel.UnselectAllContours();
                }

                foreach (var selectedContour in selectedContours)
                {
                    // After a non-Ctrl clear, toggling selects the hit contours. With Ctrl held,
                    // an already selected contour becomes unselected.
                    selectedContour.Selected = !selectedContour.Selected;
                }

            }
            else
            {
                if (!param.Ctrl)
                {
                    //unselect all...
                    CamModel.UnselectAllContours();
                }
            }

            View.EndUpdate();
        }

        /// <summary>
        /// Returns the ContourItems the view currently reports as selected under its pick.
        /// </summary>
        private ContourItem[] GetSelectedContours(
            MouseListenerParams param)
        {

            return View.LookupSelectedObjects<ContourItem>().ToArray();
        }


        protected override void OnSelectionManagerChanged()
        {
            base.OnSelectionManagerChanged();
        }

        /// <summary>
        /// Toggles every contour in the rectangle without clearing first, whatever the Ctrl state;
        /// the base handler runs afterwards.
        /// </summary>
        protected override void OnWindowSelect(
            WindowSelectEventArgs args)
        {
            View.BeginUpdate();

            foreach (var selectedContour in
                     View.LookupSelectedObjects<ContourItem>(
                         args.StartPoint,
                         args.EndPoint))
            {
                selectedContour.Selected = !selectedContour.Selected;
            }

            View.EndUpdate();

            base.OnWindowSelect(args);
        }
    }
}
