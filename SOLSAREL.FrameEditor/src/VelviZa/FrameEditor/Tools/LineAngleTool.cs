/*
 * Line tool driven by an angle and a length: a clicked first point anchors the line, and typed
 * "angle,length" text places the other end. First, Second and visualPoint hold the state. Reset
 * clears all three on close, on deactivate and after a line is added. Mouse moves snap to the work
 * plane, show a red marker and, once First is set, a green rubber-band edge. InputChange previews
 * the typed end point and SetInput commits it. GetInput reports a clicked First-Second segment
 * back in the same "angle,length" form.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using GALRERIO.Cad.View.Visualizers;

namespace VelviZa.FrameEditor.Tools
{
    public class LineAngleTool : FETool
    {
        private OCgp_Pnt First;
        private OCgp_Pnt Second;
        /// <summary>
        /// Remembers the last drawn marker, so ShowPoint only redraws when the cursor point moves
        /// by more than 0.001.
        /// </summary>
        private OCgp_Pnt visualPoint;
        public LineAngleTool(IViewToolContext editor)
            : base(editor)
        {
            this.Name = "Line angle";
            this.Id = "lan";
            this.ToolCategory.PanelName = "Lines";
            this.ToolCategory.ImageIndex = 1;
            this.ToolCategory.TabName = CategoryNames.Geometry;
            this.ImageIndex = ImageIndices.LineAngle;
        }

        public override string GetHint()
        {
            if (First == null)
            {
                return GALRERIO.Cad.Translator.TR.Translate("Select first point");
            }
            else
            {
                return GALRERIO.Cad.Translator.TR.Translate("Select second point");
            }
        }
        public override bool UseDefaultPanel()
        {
            return true;
        }

        public override void OnMouseListenerDeactivate()
        {
            Reset();
            base.OnMouseListenerDeactivate();
        }
        public override void OnMouseListenerClose()
        {
            Reset();
            base.OnMouseListenerClose();
        }

        private void Reset()
        {
            First = null;
            Second = null;
            visualPoint = null;
        }

        public override string GetInput()
        {
            if (First == null || Second == null)
            {
                return "";
            }
            var xdir = Grid.Axis.XDirection();
            var dir = OCUtils.GetDir(First, Second);
            // Signed angle from the grid X direction to the line, measured about the grid normal.
            // For First (0,0) and Second (0,10) in the grid, this gives π/2, which becomes 90, and
            // the text is "90,10".
            var angle = xdir.AngleWithRef(dir, Grid.Axis.Direction());
            var angles = Math.Round(angle * 180 / Math.PI, 1);
            var lengths = Math.Round(First.Distance(Second), 1);
            return string.Format("{0},{1}", angles, lengths);
        }

        public override bool SetInput(string text)
        {
            var pnt = MakeSecondPoint(text);
            if (pnt != null)
            {
                var edge = MakeEdge(First, pnt);
                AddEdgeToDoc(edge);
                RemoveAllVisuals();
                // The edge is added before Reset; Reset must come last because MakeEdge reads
                // First. SetInput returns true even when the text was rejected.
                Reset();
                RaiseOptionChanged();
            }
            return true;
        }

        public override void InputChange(string text)
        {
            var pnt = MakeSecondPoint(text);
            if (pnt != null)
            {
                ShowEdge(pnt);
            }
        }

        private OCgp_Pnt MakeSecondPoint(string text)
        {
            if (First == null)
            {
                return null;
            }
            var values = ParseToDoubles(text);
            // Exactly two numbers are needed. Any other count gives null, and so does a length
            // that IsZero.
            if (values.Length == 2)
            {
                var angle = values[0] * Math.PI / 180;
                // The absolute value is used, so "30,-10" gives the same point as "30,10".
                var length = Math.Abs(values[1]);
                if (!length.IsZero())
                {
                    var lp = Grid.ToLocal(First);
                    // With First at local (0,0), "30,10" gives x ≈ 8.66 and y = 5, and
                    // Grid.ToGlobal maps that back to world space. Only x and y are passed, so
                    // First's local height is not carried over.
                    var x = lp.X() + length * Math.Cos(angle);
                    var y = lp.Y() + length * Math.Sin(angle);

                    var second = Grid.ToGlobal(x, y);

                    return second;
                }

            }
            return null;
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            var pnt = GetNearPointOnWorkPlane(param);

            if (pnt == null)
            {
                return;
            }
            // Once a second point is clicked, mouse moves stop updating the markers and the
            // preview.
            if (First != null)
            {
                if (Second == null)
                {
                    ShowPoint(pnt);
                    ShowEdge(pnt);
                }
            }
            else
            {
                ShowPoint(pnt);
            }
        }

        private void ShowPoint(OCgp_Pnt point)
        {
            if (point == null)
            {
                return;
            }
            if (visualPoint == null || !visualPoint.IsEqual(point, 0.001))
            {
                PointNode.Clear();
                visualPoint = point;
                PointNode.AddPoint(point, DefaultAspects.RedAspect);
                PointNode.Show();
            }
        }
        /// <summary>
        /// Nodes are named "Edge" and "Point", created on first access and reused, so clearing one
        /// affects only that part of the preview.
        /// </summary>
        public VisualNode EdgeNode
        {
            get { return RootVisuals.GetOrCreateNodeByName("Edge"); }
        }
        public VisualNode PointNode
        {
            get { return RootVisuals.GetOrCreateNodeByName("Point"); }
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            var pnt = GetNearPointOnWorkPlane(param);
            if (pnt != null)
            {
                if (First == null)
                {
                    First = pnt;
                    // The first vertex goes into RootVisuals directly, not into PointNode, so it
                    // stays visible while PointNode is redrawn.
                    RootVisuals.AddVertex(First, System.Drawing.Color.Green, DefaultAspects.RedAspect);
                }
                else if (Second == null)
                {
                    // A click within 0.001 of First is ignored, which prevents a zero-length line.
                    if (!pnt.IsEqual(First, 0.001))
                    {
                        Second = pnt;
                        ShowEdge(pnt);
                        RaiseOptionChanged();
                    }

                }
            }
        }

        private void ShowEdge(OCgp_Pnt point)
        {
            EdgeNode.Clear();
            var edge = MakeEdge(First, point);
            if (edge != null)
            {
                EdgeNode.AddEdge(edge, System.Drawing.Color.Green, 3);
                EdgeNode.Show();
            }
        }




    }
}
