// Replaces the commercial WW.Cad DXF library (entities part): the DXF entities with their group codes,
// transforms and wireframe outlines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using WW.Cad.Base;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;

namespace WW.Cad.Model.Entities
{
    public abstract class DxfEntity
    {
        public DxfLayer Layer { get; set; }
        /// <summary>Null means by layer.</summary>
        public DxfLineType LineType { get; set; }
        public EntityColor Color { get; set; } = EntityColor.ByLayer;
        /// <summary>-1 by layer, -2 by block, -3 default, else hundredths of a millimetre.</summary>
        public short LineWeight { get; set; } = -1;
        public bool Visible { get; set; } = true;
        /// <summary>Normal of the entity's plane (DXF extrusion direction).</summary>
        public Vector3D ZAxis { get; set; } = new Vector3D(0, 0, 1);

        public DxfLayer GetLayer(DrawContext context) => Layer ?? context.Model.Layers["0"];

        public DxfLineType GetLineType(DrawContext context) =>
            LineType == null || LineType.Name.Equals("ByLayer", StringComparison.OrdinalIgnoreCase) || LineType.Name.Equals("ByBlock", StringComparison.OrdinalIgnoreCase)
                ? GetLayer(context).LineType : LineType;

        public short GetLineWeight(DrawContext context) => LineWeight == -1 ? GetLayer(context).LineWeight : LineWeight == -2 ? (short)-3 : LineWeight;

        /// <summary>By-layer colours take the layer's colour; by-block ones draw white (index 7).</summary>
        public EntityColor GetEntityColor(DrawContext context) =>
            Color.IsByLayer ? EntityColor.CreateFrom(GetLayer(context).Color) : Color.IsByBlock ? new EntityColor { Index = 7 } : Color;

        /// <summary>A deep copy that shares the layer, line type and block.</summary>
        public object Clone(CloneContext context)
        {
            var copy = (DxfEntity)MemberwiseClone();
            copy.CopyLists();
            return copy;
        }

        internal virtual void CopyLists() { }

        public abstract void TransformMe(TransformConfig config, Matrix4D matrix);

        /// <summary>
        /// Line type and line weight play no part in this stub's drawing: every outline goes out as
        /// a solid path in the entity's colour, whereas DXF line types describe dash patterns.
        /// </summary>
        public virtual void Draw(DrawContext.Wireframe context, BaseWireframeGraphicsFactory factory)
        {
            var polylines = new List<Polyline4D>();
            foreach (var outline in Outlines())
            {
                var polyline = new Polyline4D { Closed = outline.Value };
                polyline.AddRange(outline.Key.Select(p => context.Transform.Transform(p.X, p.Y, p.Z, 1)));
                polylines.Add(polyline);
            }
            factory.CreatePath(this, context, GetColor(context), false, polylines, false, true);
        }

        internal WW.Drawing.ArgbColor GetColor(DrawContext context) => GetEntityColor(context).ToArgbColor(DxfIndexedColorSet.AcadClassicIndexedColors);

        /// <summary>World points of each drawn polyline, with whether it is closed.</summary>
        internal virtual IEnumerable<KeyValuePair<IList<Point3D>, bool>> Outlines() { yield break; }

        /// <summary>Draws the entities that are visible on a layer that is on and thawed.</summary>
        internal static void DrawAll(IEnumerable<DxfEntity> entities, DrawContext.Wireframe context, BaseWireframeGraphicsFactory factory)
        {
            foreach (var e in entities)
            {
                var layer = e.GetLayer(context);
                if (e.Visible && !layer.Frozen && (layer.Enabled || e is DxfInsert)) e.Draw(context, factory);
            }
        }

        /// <summary>Takes one group code of the entity's record.</summary>
        internal virtual void Set(int code, string value) { }
        internal virtual void AddVertex(Point3D position, double bulge, int flags) { }
        /// <summary>The DXF record name and body, or null for entities that are read only.</summary>
        internal virtual string DxfName => null;
        internal virtual void WriteBody(DxfWriter w) { }

        internal static double D(string value) => double.Parse(value.Trim(), CultureInfo.InvariantCulture);
        internal static int I(string value) => (int)D(value);

        internal static int Segments(double sweep) => System.Math.Max(2, (int)System.Math.Ceiling(System.Math.Abs(sweep) / (2 * System.Math.PI) * 72));

        /// <summary>The unit normal of the plane the transform takes the entity's plane to.</summary>
        internal static Vector3D NewZAxis(Matrix4D m, Matrix4D toWcs) =>
            Vector3D.Cross(m * (toWcs * new Vector3D(1, 0, 0)), m * (toWcs * new Vector3D(0, 1, 0))).Unit();

        internal static KeyValuePair<IList<Point3D>, bool> Outline(IList<Point3D> points, bool closed) => new KeyValuePair<IList<Point3D>, bool>(points, closed);
    }

    public class DxfLine : DxfEntity
    {
        public DxfLine() { }
        public DxfLine(Point3D start, Point3D end) { Start = start; End = end; }
        public Point3D Start { get; set; }
        public Point3D End { get; set; }

        public override void TransformMe(TransformConfig config, Matrix4D matrix) { Start = matrix * Start; End = matrix * End; }
        public override void Draw(DrawContext.Wireframe context, BaseWireframeGraphicsFactory factory) =>
            factory.CreateLine(this, context, GetColor(context), false, context.Transform.Transform(Start.X, Start.Y, Start.Z, 1), context.Transform.Transform(End.X, End.Y, End.Z, 1));

        internal override void Set(int code, string value)
        {
            if (code % 10 == 0 && code >= 10 && code <= 30) Start = Start.With(code, D(value));
            else if (code % 10 == 1 && code >= 11 && code <= 31) End = End.With(code, D(value));
        }
        internal override string DxfName => "LINE";
        internal override void WriteBody(DxfWriter w) { w.Point(10, Start); w.Point(11, End); }
    }

    public class DxfPoint : DxfEntity
    {
        public DxfPoint() { }
        public DxfPoint(Point3D position) { Position = position; }
        public Point3D Position { get; set; }

        public override void TransformMe(TransformConfig config, Matrix4D matrix) { Position = matrix * Position; }
        public override void Draw(DrawContext.Wireframe context, BaseWireframeGraphicsFactory factory)
        {
            var p = context.Transform.Transform(Position.X, Position.Y, Position.Z, 1);
            factory.CreateLine(this, context, GetColor(context), false, p, p);
        }
        internal override void Set(int code, string value) { if (code == 10 || code == 20 || code == 30) Position = Position.With(code, D(value)); }
        internal override string DxfName => "POINT";
        internal override void WriteBody(DxfWriter w) => w.Point(10, Position);
    }

    /// <summary>A circle; its centre is in the object coordinate system of ZAxis.</summary>
    public class DxfCircle : DxfEntity
    {
        public DxfCircle() { }
        public DxfCircle(Point3D center, double radius) { Center = center; Radius = radius; }
        public Point3D Center { get; set; }
        public double Radius { get; set; }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            var toWcs = DxfUtil.GetToWCSTransform(ZAxis);
            var arc = this as DxfArc;
            double start = arc?.StartAngle ?? 0;
            var startDir = matrix * (toWcs * new Vector3D(System.Math.Cos(start), System.Math.Sin(start), 0));
            var center = matrix * (toWcs * Center);
            ZAxis = NewZAxis(matrix, toWcs);
            var toOcs = DxfUtil.GetToWCSTransform(ZAxis).Transpose();
            Radius *= startDir.GetLength();
            Center = toOcs * center;
            if (arc != null)
            {
                // Similar transforms keep the sweep; mirroring is taken up by the flipped normal.
                var d = toOcs * startDir;
                double sweep = arc.EndAngle - arc.StartAngle;
                arc.StartAngle = System.Math.Atan2(d.Y, d.X);
                arc.EndAngle = arc.StartAngle + sweep;
            }
        }

        internal IList<Point3D> ArcPoints(double start, double sweep)
        {
            var toWcs = DxfUtil.GetToWCSTransform(ZAxis);
            int n = Segments(sweep);
            return Enumerable.Range(0, n + 1).Select(i => start + sweep * i / n)
                .Select(a => toWcs * new Point3D(Center.X + Radius * System.Math.Cos(a), Center.Y + Radius * System.Math.Sin(a), Center.Z)).ToList();
        }

        internal override IEnumerable<KeyValuePair<IList<Point3D>, bool>> Outlines() { yield return Outline(ArcPoints(0, 2 * System.Math.PI), true); }

        internal override void Set(int code, string value)
        {
            if (code == 10 || code == 20 || code == 30) Center = Center.With(code, D(value));
            else if (code == 40) Radius = D(value);
        }
        internal override string DxfName => "CIRCLE";
        internal override void WriteBody(DxfWriter w) { w.Point(10, Center); w.Pair(40, Radius); w.Point(210, ZAxis); }
    }

    /// <summary>A counter-clockwise arc; the angles are in radians.</summary>
    public class DxfArc : DxfCircle
    {
        public DxfArc() { }
        public DxfArc(Point3D center, double radius, double startAngle, double endAngle) : base(center, radius)
        {
            StartAngle = startAngle;
            EndAngle = endAngle;
        }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        internal override IEnumerable<KeyValuePair<IList<Point3D>, bool>> Outlines()
        {
            double sweep = EndAngle - StartAngle;
            while (sweep <= 0) sweep += 2 * System.Math.PI;
            yield return Outline(ArcPoints(StartAngle, sweep), false);
        }

        internal override void Set(int code, string value)
        {
            if (code == 50) StartAngle = D(value) * System.Math.PI / 180;
            else if (code == 51) EndAngle = D(value) * System.Math.PI / 180;
            else base.Set(code, value);
        }
        internal override string DxfName => "ARC";
        internal override void WriteBody(DxfWriter w)
        {
            base.WriteBody(w);
            w.Pair(50, StartAngle * 180 / System.Math.PI);
            w.Pair(51, EndAngle * 180 / System.Math.PI);
        }
    }

    /// <summary>An ellipse in world coordinates; the major axis end point is relative to the centre.</summary>
    public class DxfEllipse : DxfEntity
    {
        public DxfEllipse() { }
        public DxfEllipse(Point3D center, Vector3D majorAxisEndPoint, double minorToMajorRatio, Vector3D zAxis, double startParameter, double endParameter)
        {
            Center = center;
            MajorAxisEndPoint = majorAxisEndPoint;
            MinorToMajorRatio = minorToMajorRatio;
            ZAxis = zAxis;
            StartParameter = startParameter;
            EndParameter = endParameter;
        }
        public Point3D Center { get; set; }
        public Vector3D MajorAxisEndPoint { get; set; }
        public double MinorToMajorRatio { get; set; } = 1;
        public double StartParameter { get; set; }
        public double EndParameter { get; set; } = 2 * System.Math.PI;

        Vector3D MinorAxis => Vector3D.Cross(ZAxis.Unit(), MajorAxisEndPoint) * MinorToMajorRatio;

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            var minor = matrix * MinorAxis;
            Center = matrix * Center;
            MajorAxisEndPoint = matrix * MajorAxisEndPoint;
            ZAxis = Vector3D.Cross(MajorAxisEndPoint, minor).Unit();
            MinorToMajorRatio = minor.GetLength() / MajorAxisEndPoint.GetLength();
        }

        internal override IEnumerable<KeyValuePair<IList<Point3D>, bool>> Outlines()
        {
            double sweep = EndParameter - StartParameter;
            while (sweep <= 0) sweep += 2 * System.Math.PI;
            int n = Segments(sweep);
            var minor = MinorAxis;
            yield return Outline(Enumerable.Range(0, n + 1).Select(i => StartParameter + sweep * i / n)
                .Select(t => Center + MajorAxisEndPoint * System.Math.Cos(t) + minor * System.Math.Sin(t)).ToList(), false);
        }

        internal override void Set(int code, string value)
        {
            if (code == 10 || code == 20 || code == 30) Center = Center.With(code, D(value));
            else if (code == 11 || code == 21 || code == 31) MajorAxisEndPoint = MajorAxisEndPoint.With(code, D(value));
            else if (code == 40) MinorToMajorRatio = D(value);
            else if (code == 41) StartParameter = D(value);
            else if (code == 42) EndParameter = D(value);
        }
        internal override string DxfName => "ELLIPSE";
        internal override void WriteBody(DxfWriter w)
        {
            w.Point(10, Center); w.Point(11, MajorAxisEndPoint); w.Point(210, ZAxis);
            w.Pair(40, MinorToMajorRatio); w.Pair(41, StartParameter); w.Pair(42, EndParameter);
        }
    }

    /// <summary>A 2D vertex in the object coordinate system; the bulge shapes the segment that leaves it.</summary>
    public class DxfVertex2D
    {
        public DxfVertex2D(Point2D position) { Position = position; }
        public Point2D Position { get; set; }
        /// <summary>Tangent of a quarter of the arc's included angle; negative is clockwise.</summary>
        public double Bulge { get; set; }
    }

    public class DxfVertex2DCollection : List<DxfVertex2D>
    {
        public void Add(Point2D position) => Add(new DxfVertex2D(position));
    }

    /// <summary>What 2D polylines share: vertices with bulges in the plane of ZAxis at an elevation.</summary>
    public abstract class DxfPolyline2DBase : DxfEntity
    {
        internal DxfPolyline2DBase() { }
        internal DxfVertex2DCollection Points = new DxfVertex2DCollection();
        public bool Closed { get; set; }
        public double Elevation { get; set; }

        internal override void CopyLists()
        {
            var source = Points;
            Points = new DxfVertex2DCollection();
            Points.AddRange(source.Select(v => new DxfVertex2D(v.Position) { Bulge = v.Bulge }));
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            var toWcs = DxfUtil.GetToWCSTransform(ZAxis);
            var world = Points.Select(v => matrix * (toWcs * new Point3D(v.Position.X, v.Position.Y, Elevation))).ToList();
            ZAxis = NewZAxis(matrix, toWcs);
            var toOcs = DxfUtil.GetToWCSTransform(ZAxis).Transpose();
            for (int i = 0; i < Points.Count; i++)
            {
                var p = toOcs * world[i];
                Points[i].Position = new Point2D(p.X, p.Y);
                Elevation = p.Z;
            }
        }

        internal override IEnumerable<KeyValuePair<IList<Point3D>, bool>> Outlines()
        {
            var toWcs = DxfUtil.GetToWCSTransform(ZAxis);
            var points = new List<Point3D>();
            int n = Points.Count;
            for (int i = 0; i < n; i++)
            {
                var p1 = Points[i].Position;
                points.Add(toWcs * new Point3D(p1.X, p1.Y, Elevation));
                double bulge = Points[i].Bulge;
                if ((i == n - 1 && !Closed) || System.Math.Abs(bulge) < 1e-9) continue;
                var p2 = Points[(i + 1) % n].Position;
                // The included angle is 4·atan(bulge); the centre lies off the chord's midpoint
                // to the left by half the chord over tan(angle/2).
                double angle = 4 * System.Math.Atan(bulge), dx = p2.X - p1.X, dy = p2.Y - p1.Y, chord = System.Math.Sqrt(dx * dx + dy * dy);
                if (chord == 0) continue;
                double off = chord / 2 / System.Math.Tan(angle / 2);
                double cx = (p1.X + p2.X) / 2 - dy / chord * off, cy = (p1.Y + p2.Y) / 2 + dx / chord * off;
                double r = System.Math.Sqrt((p1.X - cx) * (p1.X - cx) + (p1.Y - cy) * (p1.Y - cy)), a1 = System.Math.Atan2(p1.Y - cy, p1.X - cx);
                int segments = Segments(angle);
                for (int j = 1; j < segments; j++)
                {
                    double a = a1 + angle * j / segments;
                    points.Add(toWcs * new Point3D(cx + r * System.Math.Cos(a), cy + r * System.Math.Sin(a), Elevation));
                }
            }
            yield return Outline(points, Closed);
        }

        internal override void Set(int code, string value)
        {
            if (code == 70) Closed = (I(value) & 1) != 0;
            else if (code == 30 || code == 38) Elevation = D(value);
        }
    }

    public class DxfLwPolyline : DxfPolyline2DBase
    {
        public DxfVertex2DCollection Vertices => Points;

        internal override void Set(int code, string value)
        {
            if (code == 10) Points.Add(new Point2D(D(value), 0));
            else if (code == 20) Points[Points.Count - 1].Position = new Point2D(Points[Points.Count - 1].Position.X, D(value));
            else if (code == 42) Points[Points.Count - 1].Bulge = D(value);
            else base.Set(code, value);
        }
    }

    public class DxfPolyline2D : DxfPolyline2DBase
    {
        public DxfVertex2DCollection Vertices => Points;

        /// <summary>Spline frame control points (flag 16) are not part of the outline.</summary>
        internal override void AddVertex(Point3D position, double bulge, int flags)
        {
            if ((flags & 16) == 0) Points.Add(new DxfVertex2D(new Point2D(position.X, position.Y)) { Bulge = bulge });
        }
        internal override string DxfName => "POLYLINE";
        internal override void WriteBody(DxfWriter w)
        {
            w.Pair(66, 1);
            w.Point(10, new Point3D(0, 0, Elevation));
            w.Pair(70, Closed ? 1 : 0);
            w.Point(210, ZAxis);
            foreach (var v in Points)
            {
                w.Pair(0, "VERTEX");
                w.Pair(8, Layer?.Name ?? "0");
                w.Point(10, new Point3D(v.Position.X, v.Position.Y, Elevation));
                if (v.Bulge != 0) w.Pair(42, v.Bulge);
            }
            w.Pair(0, "SEQEND");
            w.Pair(8, Layer?.Name ?? "0");
        }
    }

    /// <summary>A spline-fit 2D polyline; only the vertices the fit produced (flag 8) are kept.</summary>
    public class DxfPolyline2DSpline : DxfPolyline2DBase
    {
        public DxfVertex2DCollection ApproximationPoints => Points;

        internal override void AddVertex(Point3D position, double bulge, int flags)
        {
            if ((flags & 8) != 0) Points.Add(new DxfVertex2D(new Point2D(position.X, position.Y)) { Bulge = bulge });
        }
    }

    public class DxfVertex3D
    {
        public DxfVertex3D(Point3D position) { Position = position; }
        public Point3D Position { get; set; }
    }

    public class DxfPolyline3D : DxfEntity
    {
        public List<DxfVertex3D> Vertices { get; private set; } = new List<DxfVertex3D>();
        public bool Closed { get; set; }

        internal override void CopyLists() { Vertices = Vertices.Select(v => new DxfVertex3D(v.Position)).ToList(); }
        public override void TransformMe(TransformConfig config, Matrix4D matrix) { foreach (var v in Vertices) v.Position = matrix * v.Position; }
        internal override IEnumerable<KeyValuePair<IList<Point3D>, bool>> Outlines() { yield return Outline(Vertices.Select(v => v.Position).ToList(), Closed); }
        internal override void Set(int code, string value) { if (code == 70) Closed = (I(value) & 1) != 0; }
        internal override void AddVertex(Point3D position, double bulge, int flags) { if ((flags & 16) == 0) Vertices.Add(new DxfVertex3D(position)); }
    }

    /// <summary>A NURBS curve given by control points, knots and weights, or by fit points.</summary>
    public class DxfSpline : DxfEntity
    {
        public DxfSpline() { }
        public DxfSpline(int degree) { Degree = degree; }
        public int Degree { get; set; } = 3;
        public List<double> Knots { get; private set; } = new List<double>();
        public List<Point3D> ControlPoints { get; private set; } = new List<Point3D>();
        public List<double> Weights { get; private set; } = new List<double>();
        public List<Point3D> FitPoints { get; private set; } = new List<Point3D>();
        public bool Rational { get; set; }
        public bool Closed { get; set; }
        public bool IsPeriodic { get; set; }

        internal override void CopyLists()
        {
            Knots = Knots.ToList(); ControlPoints = ControlPoints.ToList(); Weights = Weights.ToList(); FitPoints = FitPoints.ToList();
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            ControlPoints = ControlPoints.Select(p => matrix * p).ToList();
            FitPoints = FitPoints.Select(p => matrix * p).ToList();
        }

        /// <summary>
        /// Sets control points and knots of a non-rational spline through the fit points (global
        /// interpolation, chord-length parameters, averaged knots). False when the points cannot
        /// give a curve.
        /// </summary>
        public bool UpdateSplineFromFitPoints()
        {
            var q = FitPoints;
            int n = q.Count, p = System.Math.Min(Degree, n - 1);
            if (n < 2) return false;
            var u = new double[n];
            for (int i = 1; i < n; i++) u[i] = u[i - 1] + (q[i] - q[i - 1]).GetLength();
            if (u[n - 1] == 0) return false;
            for (int i = 1; i < n; i++) u[i] /= u[n - 1];
            var knots = Enumerable.Repeat(0.0, p + 1).ToList();
            for (int j = 1; j < n - p; j++) knots.Add(u.Skip(j).Take(p).Average());
            knots.AddRange(Enumerable.Repeat(1.0, p + 1));
            // Solve Σ N(i,p)(u_k)·P_i = Q_k for x, y and z at once (Gauss with partial pivoting).
            var a = new double[n, n + 3];
            for (int k = 0; k < n; k++)
            {
                for (int i = 0; i < n; i++) a[k, i] = Basis(knots, i, p, u[k], 1);
                a[k, n] = q[k].X; a[k, n + 1] = q[k].Y; a[k, n + 2] = q[k].Z;
            }
            for (int c = 0; c < n; c++)
            {
                int pivot = Enumerable.Range(c, n - c).OrderByDescending(r => System.Math.Abs(a[r, c])).First();
                if (System.Math.Abs(a[pivot, c]) < 1e-12) return false;
                for (int j = 0; j < n + 3; j++) { var t = a[c, j]; a[c, j] = a[pivot, j]; a[pivot, j] = t; }
                for (int r = 0; r < n; r++)
                {
                    if (r == c) continue;
                    double f = a[r, c] / a[c, c];
                    for (int j = c; j < n + 3; j++) a[r, j] -= f * a[c, j];
                }
            }
            Degree = p;
            Knots = knots;
            ControlPoints = Enumerable.Range(0, n).Select(i => new Point3D(a[i, n] / a[i, i], a[i, n + 1] / a[i, i], a[i, n + 2] / a[i, i])).ToList();
            Weights = new List<double>();
            Rational = false;
            return true;
        }

        /// <summary>The B-spline basis function N(i,p) at u; the domain end counts in the last span.</summary>
        static double Basis(List<double> k, int i, int p, double u, double end)
        {
            if (p == 0)
                return u >= k[i] && (u < k[i + 1] || (u == end && k[i + 1] == end && k[i] < k[i + 1])) ? 1 : 0;
            double left = k[i + p] - k[i], right = k[i + p + 1] - k[i + 1];
            return (left == 0 ? 0 : (u - k[i]) / left * Basis(k, i, p - 1, u, end))
                + (right == 0 ? 0 : (k[i + p + 1] - u) / right * Basis(k, i + 1, p - 1, u, end));
        }

        internal override IEnumerable<KeyValuePair<IList<Point3D>, bool>> Outlines()
        {
            if (ControlPoints.Count == 0 && !UpdateSplineFromFitPoints()) yield break;
            int n = ControlPoints.Count, p = Degree;
            if (Knots.Count != n + p + 1) yield break;
            double start = Knots[p], end = Knots[n], samples = (n - p) * 16;
            var points = new List<Point3D>();
            for (int s = 0; s <= samples; s++)
            {
                double u = start + (end - start) * s / samples, x = 0, y = 0, z = 0, w = 0;
                for (int i = 0; i < n; i++)
                {
                    double b = Basis(Knots, i, p, u, end) * (Rational && i < Weights.Count ? Weights[i] : 1);
                    x += b * ControlPoints[i].X; y += b * ControlPoints[i].Y; z += b * ControlPoints[i].Z; w += b;
                }
                if (w != 0) points.Add(new Point3D(x / w, y / w, z / w));
            }
            yield return Outline(points, false);
        }

        internal override void Set(int code, string value)
        {
            switch (code)
            {
                case 70:
                    int flags = I(value);
                    Closed = (flags & 1) != 0; IsPeriodic = (flags & 2) != 0; Rational = (flags & 4) != 0;
                    break;
                case 71: Degree = I(value); break;
                case 40: Knots.Add(D(value)); break;
                case 41: Weights.Add(D(value)); break;
                case 10: ControlPoints.Add(new Point3D(D(value), 0, 0)); break;
                case 20: case 30: ControlPoints[ControlPoints.Count - 1] = ControlPoints[ControlPoints.Count - 1].With(code, D(value)); break;
                case 11: FitPoints.Add(new Point3D(D(value), 0, 0)); break;
                case 21: case 31: FitPoints[FitPoints.Count - 1] = FitPoints[FitPoints.Count - 1].With(code, D(value)); break;
            }
        }
        internal override string DxfName => "SPLINE";
        internal override void WriteBody(DxfWriter w)
        {
            w.Pair(70, (Closed ? 1 : 0) | (IsPeriodic ? 2 : 0) | (Rational ? 4 : 0));
            w.Pair(71, Degree); w.Pair(72, Knots.Count); w.Pair(73, ControlPoints.Count); w.Pair(74, FitPoints.Count);
            foreach (var k in Knots) w.Pair(40, k);
            if (Rational) foreach (var weight in Weights) w.Pair(41, weight);
            foreach (var c in ControlPoints) w.Point(10, c);
            foreach (var f in FitPoints) w.Point(11, f);
        }
    }

    /// <summary>A block placed once or, with rows and columns, as a grid.</summary>
    public class DxfInsert : DxfEntity
    {
        internal string BlockName;
        /// <summary>Transforms applied to the insert after it was read, e.g. from an outer block.</summary>
        Matrix4D applied = Matrix4D.Identity;
        public DxfBlock Block { get; set; }
        internal Point3D InsertionPoint { get; set; }
        internal Vector3D ScaleFactor { get; set; } = new Vector3D(1, 1, 1);
        internal double Rotation { get; set; }
        internal int RowCount { get; set; } = 1;
        internal int ColumnCount { get; set; } = 1;
        internal double RowSpacing { get; set; }
        internal double ColumnSpacing { get; set; }

        /// <summary>
        /// Block to world for every grid cell [row, column]: the grid offset is taken in the
        /// rotated, unscaled insert coordinates, which lie in the plane of ZAxis.
        /// </summary>
        public Matrix4D[,] BlockInsertionTransformations
        {
            get
            {
                var result = new Matrix4D[RowCount, ColumnCount];
                var place = applied * DxfUtil.GetToWCSTransform(ZAxis) * Matrix4D.Translation(InsertionPoint.X, InsertionPoint.Y, InsertionPoint.Z) * Matrix4D.RotateZ(Rotation);
                for (int r = 0; r < RowCount; r++)
                    for (int c = 0; c < ColumnCount; c++)
                        result[r, c] = place * Matrix4D.Translation(c * ColumnSpacing, r * RowSpacing, 0) * Matrix4D.Scaling(ScaleFactor.X, ScaleFactor.Y, ScaleFactor.Z);
                return result;
            }
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix) { applied = matrix * applied; }

        public override void Draw(DrawContext.Wireframe context, BaseWireframeGraphicsFactory factory)
        {
            if (Block == null) return;
            foreach (var m in BlockInsertionTransformations)
                DrawAll(Block.Entities, new DrawContext.Wireframe.ModelSpace(context.Model, context.Config, context.Transform * m * Block.BaseTransformation), factory);
        }

        internal override void Set(int code, string value)
        {
            switch (code)
            {
                case 2: BlockName = value.Trim(); break;
                case 10: case 20: case 30: InsertionPoint = InsertionPoint.With(code, D(value)); break;
                case 41: case 42: case 43: ScaleFactor = ScaleFactor.With((code - 40) * 10, D(value)); break;
                case 50: Rotation = D(value) * System.Math.PI / 180; break;
                case 70: ColumnCount = System.Math.Max(1, I(value)); break;
                case 71: RowCount = System.Math.Max(1, I(value)); break;
                case 44: ColumnSpacing = D(value); break;
                case 45: RowSpacing = D(value); break;
            }
        }
    }

    /// <summary>Single-line text; it is drawn as the outline of a GDI sans-serif font.</summary>
    public class DxfText : DxfEntity
    {
        internal string Text { get; set; } = "";
        internal Point3D Position { get; set; }
        /// <summary>Height of capital letters.</summary>
        internal double Height { get; set; } = 1;
        /// <summary>Radians.</summary>
        internal double Rotation { get; set; }
        /// <summary>Text positions are in the object coordinate system, MText positions in the world.</summary>
        internal virtual bool PositionInOcs => true;

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            var toWcs = DxfUtil.GetToWCSTransform(ZAxis);
            var dir = matrix * (toWcs * new Vector3D(System.Math.Cos(Rotation), System.Math.Sin(Rotation), 0));
            var world = matrix * (PositionInOcs ? toWcs * Position : Position);
            ZAxis = NewZAxis(matrix, toWcs);
            var toOcs = DxfUtil.GetToWCSTransform(ZAxis).Transpose();
            var d = toOcs * dir;
            Position = PositionInOcs ? toOcs * world : world;
            Rotation = System.Math.Atan2(d.Y, d.X);
            Height *= dir.GetLength();
        }

        public override void Draw(DrawContext.Wireframe context, BaseWireframeGraphicsFactory factory)
        {
            var toWcs = DxfUtil.GetToWCSTransform(ZAxis);
            var place = PositionInOcs
                ? toWcs * Matrix4D.Translation(Position.X, Position.Y, Position.Z)
                : Matrix4D.Translation(Position.X, Position.Y, Position.Z) * toWcs;
            factory.CreateShape(this, context, GetColor(context), true, new TextShape(Text, Height, context.Transform * place * Matrix4D.RotateZ(Rotation)));
        }

        /// <summary>
        /// This stub reads only the text, insertion point, height and rotation. DXF alignment (72,
        /// 73 with the second point 11/21/31), width factor (41), oblique angle (51) and style (7)
        /// are ignored, so text is always drawn left-aligned from the first point. In DXF, an
        /// aligned text is placed by its second point instead.
        /// </summary>
        internal override void Set(int code, string value)
        {
            if (code == 1) Text = value;
            else if (code == 10 || code == 20 || code == 30) Position = Position.With(code, D(value));
            else if (code == 40) Height = D(value);
            else if (code == 50) Rotation = D(value) * System.Math.PI / 180;
        }

        /// <summary>The glyph outlines of a text, from GDI, flattened into polylines.</summary>
        class TextShape : IShape4D
        {
            readonly string text;
            readonly double height;
            readonly Matrix4D transform;
            public TextShape(string text, double height, Matrix4D transform) { this.text = text; this.height = height; this.transform = transform; }

            public IList<Polyline4D> ToPolylines4D(double epsilon)
            {
                var result = new List<Polyline4D>();
                var family = FontFamily.GenericSansSerif;
                // Laid out at an em of 100, whose capitals are about 70 high, then scaled down.
                double scale = height / 70, baseline = 100.0 * family.GetCellAscent(FontStyle.Regular) / family.GetEmHeight(FontStyle.Regular);
                using (var path = new GraphicsPath())
                {
                    path.AddString(text, family, 0, 100, PointF.Empty, StringFormat.GenericTypographic);
                    if (path.PointCount == 0) return result;
                    path.Flatten(new Matrix(), (float)System.Math.Max(epsilon / scale, 0.01));
                    var points = path.PathPoints;
                    var types = path.PathTypes;
                    for (int i = 0; i < points.Length; i++)
                    {
                        if ((types[i] & 7) == 0) result.Add(new Polyline4D());
                        var polyline = result[result.Count - 1];
                        polyline.Add(transform.Transform(points[i].X * scale, (baseline - points[i].Y) * scale, 0, 1));
                        if ((types[i] & 0x80) != 0) polyline.Closed = true;
                    }
                }
                return result;
            }
        }
    }

    /// <summary>Multi-line text; "\P" breaks lines, other formatting codes are drawn as written.</summary>
    public class DxfMText : DxfText
    {
        string chunks = "";
        internal override bool PositionInOcs => false;

        /// <summary>
        /// The attachment point (71), reference width (41) and direction vector (11/21/31) are
        /// ignored in this stub. In DXF, the direction vector sets which way the text runs, and the
        /// attachment point decides which corner of the text box lies at the insertion point.
        /// </summary>
        internal override void Set(int code, string value)
        {
            if (code == 3) chunks += value;
            else if (code == 1) Text = (chunks + value).Replace("\\P", "\n");
            else if (code == 50) Rotation = D(value);
            else base.Set(code, value);
        }
    }
}

namespace WW.Cad.Model.InventorDrawing
{
    /// <summary>A block reference of an Inventor drawing; DXF files hold none.</summary>
    public class DxfIDBlockReference : Entities.DxfInsert { }
}
