/*
 * Adds a vertex at an x,y,z offset from a base vertex taken from the view. LastPoint is set when
 * the cursor passes over a vertex or when a vertex is clicked. Typed text of three numbers is then
 * previewed and, on submit, added as a vertex unless the document already has that point. Closing
 * or deactivating clears the base point.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
    class PointRel : FETool
    {
        /// <summary>
        /// Base point for the offsets; null until a vertex is hovered or clicked.
        /// </summary>
        OCgp_Pnt LastPoint;

        public PointRel(IViewToolContext editor) : base(editor)
        {
            Name = TR.Translate("Point relative");
            Id = "pr";
            ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.PointRelativeTool;
            ToolCategory.PanelName = "Points";
            ToolCategory.TabName = SOLSAREL.AppFrameWork.CategoryNames.Geometry;
            ToolCategory.ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.CategoryPointTool;
        }

        public override bool UseDefaultPanel() => true;

        public override string GetHint()
        {
            if (LastPoint == null)
                return TR.Translate("select a point");

            return TR.Translate("x,y,z and press enter");
        }

        public override void InputChange(string text)
        {
            if (LastPoint == null)
                return;

            var values = ParseToDoubles(text);
            // Input other than exactly three numbers leaves the current visuals unchanged.
            if (values is null || values.Length != 3)
                return;
            var pnt = MakePoint(values);
            if (pnt is null)
                return;
            RemoveAllVisuals();
            RootVisuals.AddVertex(pnt, DefaultAspects.GreenColor, DefaultAspects.RedAspect);
            RootVisuals.Show();
        }

        public override bool SetInput(string text)
        {
            var values = ParseToDoubles(text);
            // Text that is not three numbers returns true without adding anything or calling the
            // base handler.
            if (values is null || values.Length != 3)
                return true;
            var pnt = MakePoint(values);
            if (pnt is null)
                return true;
            if (Document.ContainsPoint(pnt) == false)
            {
                CommandManager.ExecuteCommand(MakeAddShapeCmd(TopoCast.ToVertex(pnt)), false);
            }
            return base.SetInput(text);
        }

        /// <summary>
        /// Adds each offset to the matching base coordinate: base (10,20,0) with "5,0,-2" gives
        /// (15,20,-2).
        /// </summary>
        private OCgp_Pnt MakePoint(double[] values)
        {
            if (values is null || values.Length != 3)
                return null;
            if (LastPoint == null)
                return null;
            return new OCgp_Pnt(values[0] + LastPoint.X(),
                values[1] + LastPoint.Y(), values[2] + LastPoint.Z());
        }

        public override void OnMouseListenerClose()
        {
            LastPoint = null;
            base.OnMouseListenerClose();
        }

        public override void OnMouseListenerDeactivate()
        {
            LastPoint = null;
            base.OnMouseListenerDeactivate();
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            // Hovering alone moves the base point, so the offset applies to the last vertex under
            // the cursor even without a click.
            var hit = GetNearDocumentVertex(param);
            if (hit != null)
            {
                var p = hit.AsVertex().ToPoint();
                // Redraws only when the hovered vertex differs from the current base, which avoids
                // redrawing while the cursor stays over the same vertex.
                if (null == LastPoint || LastPoint.EqualPoint(p) ==false)
                {
                    LastPoint = p;
                    RemoveAllVisuals();
                    RootVisuals.AddVertex(LastPoint, DefaultAspects.GreenColor, DefaultAspects.BlueAspect);
                    RootVisuals.Show();
                }
            }
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            var hit = GetNearDocumentVertex(param);
            if (null != hit)
            {
                // A click sets the base the same way, but draws it in a different color and
                // notifies listeners, since the hint depends on LastPoint.
                LastPoint = hit.AsVertex().ToPoint();
                RemoveAllVisuals();
                RootVisuals.AddVertex(LastPoint, DefaultAspects.BlueColor, DefaultAspects.RedAspect);
                RootVisuals.Show();
                RaiseOptionChanged();
            }
        }
    }
}
