// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: bounding boxes (Bnd_Box, BRepBndLib),
// global properties (GProp_GProps, BRepGProp: areas and volumes of planar faces, 0 for other
// surfaces) and point-set analysis (GProp_PEquation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace BELTETRA.OCDotNet
{
    public partial class OCBnd_Box
    {
        internal double xmin = double.MaxValue, ymin = double.MaxValue, zmin = double.MaxValue;
        internal double xmax = double.MinValue, ymax = double.MinValue, zmax = double.MinValue;
        internal double gap;
        public bool IsVoid() => xmin > xmax;
        public void Add(OCgp_Pnt p)
        {
            xmin = Math.Min(xmin, p.X()); ymin = Math.Min(ymin, p.Y()); zmin = Math.Min(zmin, p.Z());
            xmax = Math.Max(xmax, p.X()); ymax = Math.Max(ymax, p.Y()); zmax = Math.Max(zmax, p.Z());
        }
        public OCgp_Pnt CornerMin() => new OCgp_Pnt(xmin - gap, ymin - gap, zmin - gap);
        public OCgp_Pnt CornerMax() => new OCgp_Pnt(xmax + gap, ymax + gap, zmax + gap);
    }

    public static partial class OCBRepBndLib
    {
        /// <summary>Adds the vertices and points along the edges of the shape.</summary>
        public static void Add(OCTopoDS_Shape shape, OCBnd_Box box, bool useTriangulation = true)
        {
            foreach (var p in OCBRepTools.Samples(shape, 64)) box.Add(p);
            if (!box.IsVoid()) box.gap = Math.Max(box.gap, 1e-7);
        }
    }

    public partial class OCGProp_GProps
    {
        internal double mass;
        public double Mass() => mass;
    }

    public static partial class OCBRepGProp
    {
        /// <summary>
        /// The signed area of a planar wire in its face's plane, from points along its edges in
        /// connection order (counter-clockwise around the face normal is positive).
        /// </summary>
        private static double WireArea(OCTopoDS_Wire w, OCGeom_Plane plane)
        {
            var pts = new List<OCgp_XY>();
            foreach (var e in new OCBRepTools_WireExplorer(w).All())
            {
                double f = 0, l = 0;
                var c = OCBRep_Tool.Curve(e, ref f, ref l);
                if (c == null) continue;
                bool rev = e.Ori == OCTopAbs_Orientation.TopAbs_REVERSED;
                for (int i = 0; i < 64; i++) pts.Add(plane.ParametersOf(c.Value(rev ? l - (l - f) * i / 64 : f + (l - f) * i / 64)));
            }
            double a = 0;
            for (int i = 0; i < pts.Count; i++) a += pts[i].Crossed(pts[(i + 1) % pts.Count]);
            return a / 2;
        }

        /// <summary>The area of a planar face: its first wire less the others (0 for other surfaces).</summary>
        internal static double FaceArea(OCTopoDS_Face face)
        {
            if (!(OCBRep_Tool.Surface(face) is OCGeom_Plane plane)) return 0;
            var areas = face.SubShapes().Select(w => Math.Abs(WireArea(OCTopoDS.Wire(w), plane))).ToList();
            return areas.Count == 0 ? 0 : areas[0] - areas.Skip(1).Sum();
        }

        public static void SurfaceProperties(OCTopoDS_Shape shape, OCGProp_GProps props)
        {
            props.mass = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_FACE).All().Sum(f => FaceArea(OCTopoDS.Face(f)));
        }

        /// <summary>The enclosed volume from the planar faces: the sum of area times the distance of each face plane from the origin, over 3.</summary>
        public static void VolumeProperties(OCTopoDS_Shape shape, OCGProp_GProps props, bool onlyClosed = false)
        {
            double v = 0;
            foreach (var f in new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_FACE).All())
            {
                if (!(OCBRep_Tool.Surface(OCTopoDS.Face(f)) is OCGeom_Plane plane)) continue;
                var n = plane.pos.z.c.Multiplied(f.Ori == OCTopAbs_Orientation.TopAbs_REVERSED ? -1 : 1);
                v += FaceArea(OCTopoDS.Face(f)) * plane.pos.loc.c.Dot(n) / 3;
            }
            props.mass = v;
        }
    }

    /// <summary>
    /// Whether points lie (within the tolerance) on one point, one line or one plane, found from
    /// their barycenter, the points farthest apart and the point farthest from their line.
    /// </summary>
    public partial class OCGProp_PEquation
    {
        private readonly bool isPoint, isLinear, isPlanar;
        private readonly OCgp_Pnt bary;
        private readonly OCgp_Dir dir;

        public OCGProp_PEquation(OCTColgp_Array1OfPnt points, double tolerance)
        {
            var pts = points.items.Where(p => p != null).ToList();
            if (pts.Count == 0) { isPoint = true; bary = new OCgp_Pnt(); return; }
            var sum = new OCgp_XYZ();
            foreach (var p in pts) sum = sum.Added(p.c);
            bary = new OCgp_Pnt(sum.Divided(pts.Count));
            var far1 = pts.OrderByDescending(p => p.Distance(bary)).First();
            if (far1.Distance(bary) <= tolerance) { isPoint = true; return; }
            var far2 = pts.OrderByDescending(p => p.Distance(far1)).First();
            dir = new OCgp_Dir(new OCgp_Vec(far1, far2));
            // Measured from the line through the two points farthest apart, so a point off it
            // spans a plane with them.
            var line = new OCgp_Lin(far1, dir);
            var off = pts.OrderByDescending(p => line.Distance(p)).First();
            if (line.Distance(off) <= tolerance) { isLinear = true; return; }
            var normal = new OCgp_Vec(far1, far2).Crossed(new OCgp_Vec(far1, off));
            var plane = new OCgp_Pln(bary, new OCgp_Dir(normal));
            isPlanar = pts.All(p => plane.Distance(p) <= tolerance);
        }

        public bool IsPoint() => isPoint;
        public bool IsLinear() => isLinear;
        public bool IsPlanar() => isPlanar;
        public OCgp_Pnt Point() => new OCgp_Pnt(bary);
        public OCgp_Lin Line() => new OCgp_Lin(bary, dir ?? new OCgp_Dir(1, 0, 0));
    }
}
