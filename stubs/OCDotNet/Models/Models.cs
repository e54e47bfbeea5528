// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper, members 022 SOLSAREL.Models calls: gp math
// (planes turned, three planes cut, a default 2d frame) and shapes built from what they were given
// (a vertex swept to an edge, a shell of one face) are real; booleans, sections, volume making,
// extrema, projections, point sampling and analytic tangents need the kernel and give a plain
// result (done, empty, no solution, the input shape).
using System;
using System.Collections.Generic;

namespace BELTETRA.OCDotNet
{
    public partial class OCgp_Dir
    {
        public bool IsParallel(OCgp_Dir o) => IsParallel(o, 1e-12);
    }

    public partial class OCgp_Pln
    {
        public OCgp_Pln Rotated(OCgp_Ax1 axis, double angle) { var t = new OCgp_Trsf(); t.SetRotation(axis, angle); return Transformed(t); }
    }

    public partial class OCgp_Ax22d
    {
        public OCgp_Ax22d() : this(new OCgp_Pnt2d(0, 0), new OCgp_Dir2d(1, 0)) { }
    }

    public abstract partial class OCGeom_Curve
    {
        public OCGeom_Curve Rotated(OCgp_Ax1 axis, double angle) { var t = new OCgp_Trsf(); t.SetRotation(axis, angle); return Moved(t); }
        public OCGeom_Curve Translated(OCgp_Vec v) { var t = new OCgp_Trsf(); t.SetTranslation(v); return Moved(t); }
    }

    /// <summary>The point common to three planes; empty when two of them are parallel.</summary>
    public partial class OCIntAna_Int3Pln
    {
        private readonly OCgp_Pnt point;
        public OCIntAna_Int3Pln(OCgp_Pln p1, OCgp_Pln p2, OCgp_Pln p3)
        {
            OCgp_XYZ n1 = p1.pos.z.c, n2 = p2.pos.z.c, n3 = p3.pos.z.c;
            var det = n1.Dot(n2.Crossed(n3));
            if (Math.Abs(det) < 1e-12)
                return;
            double d1 = n1.Dot(p1.pos.loc.c), d2 = n2.Dot(p2.pos.loc.c), d3 = n3.Dot(p3.pos.loc.c);
            var xyz = n2.Crossed(n3).Multiplied(d1).Added(n3.Crossed(n1).Multiplied(d2)).Added(n1.Crossed(n2).Multiplied(d3)).Divided(det);
            point = new OCgp_Pnt(xyz);
        }
        public bool IsDone() => true;
        public bool IsEmpty() => point == null;
        public OCgp_Pnt Value() => new OCgp_Pnt(point);
    }

    public partial class OCBRepBuilderAPI_MakeEdge
    {
        public OCBRepBuilderAPI_MakeEdge(OCgp_Lin l, double u1, double u2) : this(new OCGeom_Line(l), u1, u2) { }
    }

    public partial class OCBRepBuilderAPI_MakeWire
    {
        public OCBRepBuilderAPI_MakeWire(OCTopoDS_Edge e1, OCTopoDS_Edge e2, OCTopoDS_Edge e3, OCTopoDS_Edge e4) : this() { Add(e1); Add(e2); Add(e3); Add(e4); }
    }

    public partial class OCBRepBuilderAPI_MakeFace
    {
        public OCBRepBuilderAPI_MakeFace(OCgp_Pln p, OCTopoDS_Wire w, bool inside = true) : this(new OCGeom_Plane(p), w, inside) { }
    }

    /// <summary>A shell holding the face of the surface within the parameter bounds.</summary>
    public partial class OCBRepBuilderAPI_MakeShell
    {
        public OCBRepBuilderAPI_MakeShell(OCGeom_Surface s, double u1, double u2, double v1, double v2) : this()
        {
            new OCBRep_Builder().Add(result, new OCBRepBuilderAPI_MakeFace(s, u1, u2, v1, v2, 1e-7).Face());
        }
        public OCTopoDS_Shell Shell() => OCTopoDS.Shell(result);
    }

    /// <summary>A vertex swept along the vector gives the edge between the two points; other shapes
    /// need the kernel and come back as they are.</summary>
    public partial class OCBRepSweep_Prism : OCBRepBuilderAPI_MakeShape
    {
        public OCBRepSweep_Prism(OCTopoDS_Shape s, OCgp_Vec v)
        {
            result = s;
            if (s.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_VERTEX)
            {
                var p = OCBRep_Tool.Pnt(OCTopoDS.Vertex(s));
                result = new OCBRepBuilderAPI_MakeEdge(p, p.Translated(v)).Edge();
            }
        }
    }

    public partial class OCBRepAlgoAPI_Section
    {
        public OCBRepAlgoAPI_Section(OCTopoDS_Shape s, OCgp_Pln p, bool performNow = true) { result = EmptyCompound(); }
        public OCTopTools_ListOfShape SectionEdges() => new OCTopTools_ListOfShape();
    }

    public partial class OCBRepAlgo_Section
    {
        public OCBRepAlgo_Section(OCTopoDS_Shape s, OCGeom_Surface g, bool performNow = true) { result = OCBRepAlgoAPI_Section.EmptyCompound(); }
    }

    public partial class OCBRepAlgoAPI_Cut
    {
        public void RefineEdges() { }
    }

    /// <summary>Needs the kernel: no volume is made, nothing is modified.</summary>
    public partial class OCBOPAlgo_MakerVolume
    {
        public void SetFuzzyValue(double v) { }
        public void SetArguments(OCTopTools_ListOfShape l) { }
        public void Perform() { }
        public bool HasModified() => false;
        public bool HasGenerated() => false;
        public OCTopTools_ListOfShape Modified(OCTopoDS_Shape s) => new OCTopTools_ListOfShape();
    }

    public partial class OCBRepExtrema_ExtCC
    {
        public OCBRepExtrema_ExtCC(OCTopoDS_Edge e1, OCTopoDS_Edge e2) { }
        public bool IsDone() => true;
        public bool IsParallel() => false;
        public int NbExt() => 0;
        public OCgp_Pnt PointOnE1(int i) => new OCgp_Pnt();
        public OCgp_Pnt PointOnE2(int i) => new OCgp_Pnt();
        public double ParameterOnE1(int i) => 0;
        public double ParameterOnE2(int i) => 0;
    }

    public partial class OCExtrema_ExtPC
    {
        public OCExtrema_ExtPC(OCgp_Pnt p, OCAdaptor3d_Curve c, double tolerance) { }
    }

    public partial class OCGeomAPI_ProjectPointOnCurve
    {
        public OCgp_Pnt Point(int i) => new OCgp_Pnt(point);
    }

    /// <summary>The points of a 3d curve are those of the uniform deflection (Adaptor.cs).</summary>
    public partial class OCGCPnts_QuasiUniformDeflection
    {
        private readonly OCGCPnts_UniformDeflection points;
        public OCGCPnts_QuasiUniformDeflection(OCAdaptor3d_Curve c, double deflection, double u1, double u2) { points = new OCGCPnts_UniformDeflection(c, deflection, u1, u2); }
        public double Parameter(int i) => points.Parameter(i);
    }

    public enum OCGccEnt_Position { GccEnt_unqualified, GccEnt_enclosing, GccEnt_enclosed, GccEnt_outside, GccEnt_noqualifier }

    public partial class OCGccEnt_QualifiedCirc
    {
        public OCGccEnt_QualifiedCirc(OCgp_Circ2d c, OCGccEnt_Position position) { }
    }

    /// <summary>Needs the kernel: no tangent line is found.</summary>
    public partial class OCGccAna_Lin2d2Tan
    {
        public OCGccAna_Lin2d2Tan(OCGccEnt_QualifiedCirc c, OCgp_Pnt2d p, double tolerance) { }
        public bool IsDone() => true;
        public int NbSolutions() => 0;
        public void Tangency1(int i, ref double parSol, ref double parArg, OCgp_Pnt2d p) { }
    }
}
