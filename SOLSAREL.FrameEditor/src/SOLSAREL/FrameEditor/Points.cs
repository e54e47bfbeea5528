/*
 * Adds a single vertex to the document, either from typed XYZ values or by copying the coordinates
 * of an existing vertex the user clicks. A PointsPanel supplies the coordinates. Its Changed event
 * redraws a preview vertex and its Add event runs the add-shape command. The panel is created
 * lazily on the first GetPanel call and is unhooked in Dispose.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using VelviZa.FrameEditor.Tools;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TR = GALRERIO.Cad.Translator.TR;

namespace SOLSAREL.FrameEditor
{

    internal class Points : VelviZa.FrameEditor.Tools.FETool
    {
        PointsPanel editor;

        public Points(IViewToolContext editor) : base(editor)
        {
            Name = TR.Translate("Point absolute");
            Id = "p";
            ImageIndex = ImageIndices.PointTool;
            ToolCategory.PanelName = TR.Translate("Points");
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.ImageIndex = ImageIndices.CategoryPointTool;
        }
        /// <summary>
        /// The panel is created and wired only once, so repeated calls return the same control with
        /// one subscription each.
        /// </summary>
        public override Control GetPanel()
        {
            if (editor == null)
            {
                editor = new PointsPanel();
                editor.Changed += new System.Action(Editor_Changed);
                editor.Add += new System.Action(Editor_Add);
            }
            return editor;
        }
        /// <summary>
        /// Unsubscribing with new delegates works because C# delegates compare equal by target and
        /// method.
        /// </summary>
        public override void Dispose()
        {
            if (editor != null)
            {
                editor.Changed -= new System.Action(Editor_Changed);
                editor.Add -= new System.Action(Editor_Add);
                editor = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Adds the point only when all three fields hold values. It then clears the preview and
        /// empties the fields for the next point.
        /// </summary>
        private void Editor_Add()
        {
            if (editor.Valid)
            {
                var p = GetEditorPoint();
                CommandManager.ExecuteCommand(MakeAddShapeCmd(p.ToVertex()), false);
                RemoveAllVisuals();
                editor.MakeEmpty();
            }
        }
        /// <summary>
        /// Clicking near an existing document vertex copies its coordinates into the panel. This
        /// does not add the point; Add does that.
        /// </summary>
        public override void OnViewMouseClick(GALRERIO.Cad.View.MouseListenerParams param)
        {
            Models.FEItem clicked = GetNearDocumentVertex(param);
            if (clicked != null)
            {
                SetEditorPoints(clicked.Shape.AsVertex().ToPoint());
            }
            base.OnViewMouseClick(param);
        }
        private void SetEditorPoints(OCgp_Pnt p)
        {
            editor.Set(p.X(), p.Y(), p.Z());
        }
        /// <summary>
        /// The old preview is always removed first, so an incomplete input leaves nothing drawn.
        /// </summary>
        private void Editor_Changed()
        {
            RemoveAllVisuals();
            if (editor.Valid)
            {
                RootVisuals.AddVertex(GetEditorPoint(), DefaultAspects.GreenColor, DefaultAspects.RedAspect);
                RootVisuals.Show();
            }
        }
        private OCgp_Pnt GetEditorPoint()
        {
            return OC.Pnt(editor.X, editor.Y, editor.Z);
        }

        public override string GetHint()
        {
            StringBuilder mess = new StringBuilder();
            mess.AppendLine(TR.Translate("Input xyz"));
            mess.AppendLine(TR.Translate("Or select a points"));
            mess.AppendLine(TR.Translate("Press Add to add the point"));
            mess.AppendLine(TR.Translate("ESC to exit the tool"));
            return mess.ToString();
        }

    }
}
