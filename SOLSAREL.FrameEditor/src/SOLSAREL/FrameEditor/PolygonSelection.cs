/*
 * Lets the user draw a selection polygon over a 3D view by clicking screen points, shown as a
 * dashed outline on a 2D overlay layer. Each mouse-up adds a point unless it lies within
 * SELECT_PIX of the last one; once there are more than two points, a click within SELECT_PIX of
 * the first point passes the point list to the owning tool. Mouse moves draw a rubber-band edge to
 * the cursor and show a hand cursor where the polygon can be closed. Close clears and disposes the
 * layer.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using System;
using System.Collections.Generic;
using System.Linq;

using VelviZa.FrameEditor.Tools;
using System.Drawing;

namespace SOLSAREL.FrameEditor
{
    public class PolygonSelection
    {
        FETool tool;

        public PolygonSelection(FETool tool)
        {
            this.tool = tool;

            view = tool.View;
            // The overlay layer is created once per instance and released by Close.
            layer = PolygonSelection.CreateLayer(view);
        }

        private void SetLayerAspects(Color color, OCAspect_TypeOfLine la)
        {
            var c = GALRERIO.Cad.CCUtils.OCColors.GetOCCColor(color);
            layer.SetColor(c);
            layer.SetLineAttributes(la, 0.5);
            layer.SetTextAttributes("Arial", OCAspect_TypeOfDisplayText.Aspect_TODT_NORMAL, c);
        }

        /// <summary>
        /// Scales the axis along the shorter side by the view's aspect ratio: in an 800 by 400 view
        /// the ratio is 2, so Y is halved; in a 400 by 800 view the ratio is 0.5, so X is halved.
        /// </summary>
        private OCgp_Pnt2d ConvertToLayerPoint(OCgp_Pnt2d p)
        {
            OCgp_Pnt2d p2 = new OCgp_Pnt2d(p);
            double aspectRatio = view.Width / Convert.ToDouble(view.Height);
            if (aspectRatio > 1)
            {
                p2.SetY(p.Y() / aspectRatio);
            }
            else
            {
                p2.SetX(p.X() * aspectRatio);
            }

            return p2;
        }

        private void ClearLayer()
        {
            if (layer != null)
                layer.Clear();
        }

        private void DrawOnLayer(List<OCgp_Pnt2d> points2d)
        {
            ClearLayer();

            // All drawing happens between Begin and End, then the view is redrawn so the overlay
            // appears.
            layer.Begin();
            SetLayerAspects(Color.Black, OCAspect_TypeOfLine.Aspect_TOL_DASH);

            DrawPolygon(points2d);
            // The first point is marked red and, once there are two or more, the last is marked
            // green; while hovering, the last is the cursor position.
            DrawPoint(points2d.FirstOrDefault(), Color.Red);
            if (points2d.Count() > 1)
                DrawPoint(points2d.LastOrDefault(), Color.Green);

            layer.End();

            view.RedrawViewSafe();
        }

        private void DrawPoint(OCgp_Pnt2d pnt, Color color)
        {
            if (pnt == null)
                return;

            SetLayerAspects(color, OCAspect_TypeOfLine.Aspect_TOL_SOLID);

            pnt = ConvertToLayerPoint(pnt);

            // Markers are squares 8 units wide, shifted by half their width so they are centered
            // on the point.
            double w = 0.8 * SELECT_PIX;
            double s = 0.5 * w;
            layer.DrawRectangle(pnt.X() - s, pnt.Y() - s, w, w);
        }

        private void DrawPolygon(IEnumerable<OCgp_Pnt2d> points2d)
        {
            layer.BeginPolyline();
            OCgp_Pnt2d last = null;
            foreach (var p in points2d)
            {
                var pnt = ConvertToLayerPoint(p);
                // The third argument is false only for the first vertex, which starts the
                // polyline; every later vertex extends it.
                layer.AddVertex(pnt.X(), pnt.Y(), last != null);
                last = p;
            }
            layer.ClosePrimitive();
        }

        private static double SELECT_PIX = 10.0;

        public void OnViewMouseMove(MouseListenerParams param)
        {
            var sp = param.ScreenPoint;
            var pnt = new OCgp_Pnt2d(sp.X, sp.Y);
            // Redraws only when the cursor moved by more than 0.001, and the rubber-band edge only
            // once a point exists and the cursor is farther than SELECT_PIX from it.
            if (!hoverPoint.SamePoint(pnt, 0.001) && pnt != null)
            {
                hoverPoint = pnt;

                var lp = GetLastPoint();
                if (lp != null && !hoverPoint.SamePoint(lp, SELECT_PIX))
                {
                    var pts = points.ToList();
                    pts.Add(hoverPoint);
                    DrawOnLayer(pts);
                }

                // Needs more than two points before closing, the same test OnViewMouseUp uses.
                if (points.Count > 2 && IsSameAsFirst(pnt))
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Hand;
                }
                else
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        private List<OCgp_Pnt2d> points = new List<OCgp_Pnt2d>();

        OCgp_Pnt2d hoverPoint;
        OCVisual3d_Layer layer;
        private static OCVisual3d_Layer CreateLayer(GALRERIO.Cad.View.View3D view)
        {
            // An overlay layer spanning the view's width and height with a top-left constraint, so
            // drawing coordinates follow the screen's pixel positions.
            var l = new OCVisual3d_Layer(view.ViewManager, OCAspect_TypeOfLayer.Aspect_TOL_OVERLAY, false);
            l.SetViewport(view.Width, view.Height);
            l.SetOrtho(0, view.Width, view.Height, 0, OCAspect_TypeOfConstraint.Aspect_TOC_TOP_LEFT);
            l.Clear();

            return l;
        }
        GALRERIO.Cad.View.View3D view;

        public void Close()
        {
            CloseLayer();
        }

        private void CloseLayer()
        {
            if (layer!=null)
            {
                layer.Clear();
                layer.Dispose();
                layer = null;
            }
        }

        private OCgp_Pnt2d GetLastPoint()
        {
            if (points.Count == 0)
                return null;
            return points.Last();

        }

        public void OnViewMouseUp(MouseListenerParams param)
        {
            var sp = param.ScreenPoint;
            var pnt = new OCgp_Pnt2d(sp.X, sp.Y);
            if (pnt != null)
            {
                // With more than two points, a click near the first point finishes the polygon;
                // otherwise the click becomes a new vertex unless it repeats the last one within
                // SELECT_PIX.
                if (points.Count > 2 && IsSameAsFirst(pnt))
                {
                    FinishPolygon();
                }
                else
                {
                    if (!IsSameAsLast(pnt))
                        AddPoint(pnt);
                }
            }
        }

        private bool IsSameAsLast(OCgp_Pnt2d pnt)
        {
            if (points.Count == 0)
                return false;

            return points.Last().SamePoint(pnt, SELECT_PIX);
        }
        private bool IsSameAsFirst(OCgp_Pnt2d pnt)
        {
            if (points.Count == 0)
                return false;

            return points.First().SamePoint(pnt, SELECT_PIX);
        }

        public void OnViewMouseDown(MouseListenerParams param)
        {
        }

        private void AddPoint(OCgp_Pnt2d pnt)
        {
            points.Add(pnt);
            DrawOnLayer(points);
        }

        /// <summary>
        /// Passes the live point list itself, not a copy, and leaves it uncleared.
        /// </summary>
        internal void FinishPolygon()
        {
            tool.OnPolygonSelection(points);
        }
    }
}
