/*
 * Collects one closed polyline outline. Each GDI point is kept as given for point-in-polygon
 * tests, and also converted with Y negated into an OpenCASCADE point. That point extends the
 * bounding box and adds a straight edge from the previous point. CloseShape joins the last point
 * back to the first, after which CreateFace and CreateWire build geometry from the edge list.
 * Edges stays null until the first point arrives.
 */
namespace GALRERIO.Cad.CoreLib.Text2D
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public class SubShape
    {
        /// <summary>
        /// Raw GDI points, without the Y flip, including near-duplicate points that are left out of
        /// the edge list.
        /// </summary>
        private List<PointF> _points = new List<PointF>();
        private OCgp_Pnt _first;
        private OCgp_Pnt _prev;
        private double _left;
        private double _top;
        private double _bottom;
        private double _right;

        public SubShape()
        {
            this.Edges = null;
        }

        /// <summary>
        /// Winding-angle test: sums the signed angles that consecutive polygon edges make at p. A
        /// total of about 2*pi in magnitude means inside, about 0 means outside. For the square
        /// (1,1), (3,1), (3,3), (1,3) and p = (2,2), the four quarter turns add up to 2*pi, so p is
        /// inside. A p equal to a vertex is reported as outside.
        /// </summary>
        public static bool Inside(IEnumerable<PointF> poly, PointF p)
        {
            double a = 0.0;
            PointF empty = PointF.Empty;
            PointF q = PointF.Empty;
            foreach (PointF tf3 in poly)
            {
                if (p.Equals(tf3))
                {
                    return false;
                }
                if (q == PointF.Empty)
                {
                    q = tf3;
                }
                if (empty != PointF.Empty)
                {
                    a += GetAngle(p, empty, tf3);
                }
                empty = tf3;
            }
            // Adds the closing segment from the last vertex back to the first, unless the polygon
            // already ends on its first point.
            if (!empty.Equals(q))
            {
                a += GetAngle(p, empty, q);
            }
            // Abs makes the result the same whether the points run clockwise or counter-clockwise.
            return OCUtils.EqualValue(6.2831853071795862, Math.Abs(a));
        }

        /// <summary>
        /// Signed angle between the direction from p to p1 and the direction from p to p2.
        /// </summary>
        private static double GetAngle(PointF p, PointF p1, PointF p2)
        {
            OCgp_Dir2d pc = new OCgp_Dir2d((double) (p1.X - p.X), (double) (p1.Y - p.Y));
            return new OCgp_Dir2d((double) (p2.X - p.X), (double) (p2.Y - p.Y)).Angle(pc);
        }

        public void AddPoint(PointF point)
        {
            this._points.Add(point);
            // GDI Y grows downward, so it is negated to get the model's upward Y.
            this.AddPoint(new OCgp_Pnt((double) point.X, (double) -point.Y, 0.0));
        }

        public void AddPoint(OCgp_Pnt point)
        {
            // A point within 0.1 of the previous one adds no edge, though it is still kept in
            // _points.
            if ((this._prev != null) && this._prev.IsEqual(point, 0.1))
            {
                return;
            }
            // The first point only sets the initial bounds and the start point; edges begin with
            // the second point.
            if (this.Edges == null)
            {
                this._left = this._right = point.X();
                this._top = this._bottom = point.Y();
                this.Edges = new List<OCTopoDS_Edge>();
                this._first = point;
            }
            else
            {
                this.UpdateBounds(point);
                this.AddEdge(this._prev, point);
            }
            this._prev = point;
        }

        public void CloseShape()
        {
            // At least one point must have been added. The closing edge is skipped when the last
            // point is already within 0.1 of the first.
            if (!this._first.IsEqual(this._prev, 0.1))
            {
                this.AddEdge(this._prev, this._first);
            }
            // With _prev reset to the start, a later AddPoint continues from the start point.
            this._prev = this._first;
        }

        /// <summary>
        /// Bounding-box test only, so outlines whose boxes intersect count as overlapping even when
        /// the outlines do not cross.
        /// </summary>
        public bool Overlaps(SubShape other) => 
            this.Bounds.IntersectsWith(other.Bounds);

        /// <summary>
        /// True only when every raw point of other lies inside this outline by the winding test; an
        /// other with no points counts as contained.
        /// </summary>
        public bool Contains(SubShape other)
        {
            using (List<PointF>.Enumerator enumerator = other._points.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PointF p = enumerator.Current;
                    if (!Inside(this._points, p))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public OCTopoDS_Face CreateFace()
        {
            bool Orientated = false;
            return new OCBRepBuilderAPI_MakeFace(CreateWire(this.Edges).Wire(), Orientated).Face();
        }

        private void UpdateBounds(OCgp_Pnt point)
        {
            if (point.X() > this._right)
            {
                this._right = point.X();
            }
            if (point.X() < this._left)
            {
                this._left = point.X();
            }
            // Because Y is negated, _top holds the smallest and _bottom the largest flipped Y, so
            // Height is never negative.
            if (point.Y() > this._bottom)
            {
                this._bottom = point.Y();
            }
            if (point.Y() < this._top)
            {
                this._top = point.Y();
            }
        }

        public static OCgp_Pnt Point3D(PointF p) => 
            new OCgp_Pnt((double) p.X, (double) p.Y, 0.0);

        private void AddEdge(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            this.Edges.Add(new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge());
        }

        public OCTopoDS_Wire CreateWire()
        {
            if (!this.HasEdges)
            {
                return null;
            }
            return CreateWire(this.Edges).Wire();
        }

        private static OCBRepBuilderAPI_MakeWire CreateWire(IEnumerable<OCTopoDS_Edge> edges)
        {
            OCBRepBuilderAPI_MakeWire mw = new OCBRepBuilderAPI_MakeWire();
            foreach (OCTopoDS_Edge edge in edges)
            {
                mw.Add(edge);
            }
            return mw;
        }

        public List<OCTopoDS_Edge> Edges { get; private set; }

        public double Width =>
            (this._right - this._left);

        public double Height =>
            (this._bottom - this._top);

        /// <summary>
        /// The rectangle is in the Y-negated model coordinates, narrowed to float.
        /// </summary>
        public RectangleF Bounds =>
            new RectangleF((float) this._left, (float) this._top, (float) this.Width, (float) this.Height);

        public bool HasEdges =>
            ((this.Edges != null) && (this.Edges.Count > 0));
    }
}
