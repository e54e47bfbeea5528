/*
 * Builds the flat layout of a tube's holes. Make creates holes if needed, detects the inner and
 * outer shells, and then runs a chain for each hole. The chain samples shell points along the hole
 * wires, pairs inner and outer points, derives cut points offset by the wall thickness, maps them
 * to 2D winding coordinates, and builds a 2D wire. Each hole's bounds widen the overall X/Y
 * bounds. One transformation, anchored at the lowest-Y winding point of the first hole, then
 * places every hole wire and the bounding rectangle in 3D. The Result field is shared state: Make
 * creates it before MakeHoles and MakeTransformation read it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using static GALRERIO.Cad.CCUtils.OCUtils;
using static GALRERIO.Cad.CCUtils.TopoExtensions;
using GALRERIO.Cad.CCUtils;
using static GALRERIO.Cad.CCUtils.OCIt;
using static GALRERIO.Cad.CCUtils.TopoCast;
using static System.Math;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    public class FlattHole
    {
        public TubeHole TubeHole;
        public PointsOnShellResult Outers;
        public PointsOnShellResult Inners;
        public CombineInnerAndOuterResult CombinedPoints;
        public CutPointMakerResult CutPointMakerResult;
        public MakeWindingPointsResult WindingPoints;
        public MakeWindingWireResult WindingWireResult;

        public List<OCTopoDS_Wire> Wires3D = new List<OCTopoDS_Wire>();
    }
    public class FlattMakerResult
    {

        public Tube Tube;
        public ShellsDetection Detection;

        /// <summary>
        /// Maps the flat z=0 plane onto the tube in 3D. It is set by MakeTransformation.
        /// </summary>
        public OCgp_Trsf Transformation;

        public List<FlattHole> FlatHoles = new List<FlattHole>();


        /// <summary>
        /// Union of every hole's winding bounds, used for the rectangle in BoundedWire2D.
        /// </summary>
        public Bounds BoundX = new Bounds();
        public Bounds BoundY = new Bounds();

        public WindingCutPoint FirstPoint;

        public OCTopoDS_Wire BoundedWire2D;
        public OCTopoDS_Wire BoundedWire3D;

    }

    public static class FlattMakerResultExtension
    {
        /// <summary>
        /// Lifts the 2D point to z=0 and then applies Transformation.
        /// </summary>
        public static OCgp_Pnt To3D(this FlattMakerResult r, OCgp_Pnt2d p)
        {
            return p.To3D().Transformed(r.Transformation);
        }

        /// <summary>
        /// Places the shape with a location built from Transformation rather than transforming its
        /// geometry.
        /// </summary>
        public static OCTopoDS_Shape To3D(this FlattMakerResult r, OCTopoDS_Shape s)
        {
            OCTopLoc_Location loc = new OCTopLoc_Location(r.Transformation);

            return s.Located(loc);
        }
    }
    public class FlattMaker
    {
        FlattMakerResult Result;
        /// <summary>
        /// Returns null when no holes can be created. MakeTransformation reads FlatHoles[0] and its
        /// winding points, so it must run after MakeHoles has filled them.
        /// </summary>
        public FlattMakerResult Make(Tube tube, ShellMakerInputParams inputParams)

        {
            if (!EnsureTubeHoles(tube))
                return null;

            // A 3D line through the surface point at winding coordinate (0,0), running along the
            // tube direction. It is the common reference for sampling points on every hole.
            var zeroLine = MakeZeroLine(tube);
            Result = new FlattMakerResult();
            Result.Tube = tube;
            Result.Detection = ShellsDetect.Detect(tube.Shape, false);
            MakeHoles(tube, tube.TubeHoles, tube.WallThickness, zeroLine, inputParams);

            Result.Transformation = MakeTransformation();
            OCTopLoc_Location loc = new OCTopLoc_Location(Result.Transformation);
            foreach (var fl in Result.FlatHoles)
            {
                fl.Wires3D.Add((fl.WindingWireResult.Wire2D.Located(loc)).AsWire());
            }


            // The rectangle runs (minX,minY) → (minX,maxY) → (maxX,maxY) → (maxX,minY) → back. For
            // X from 0 to 10 and Y from 0 to 5, its corners are (0,0), (0,5), (10,5), (10,0).
            Result.BoundedWire2D = MakeFace(Result.BoundX, Result.BoundY);
            Result.BoundedWire3D = (Result.BoundedWire2D.Located(loc)).AsWire();
            return Result;
        }

        static OCGeom_Line MakeZeroLine(Tube tube)
        {
            var p = new OCgp_Pnt2d(0, 0);
            OCgp_Pnt point = new OCgp_Pnt();
            OCgp_Dir dir = new OCgp_Dir();
            tube.GetSurfaceCoordinate(p, out point, out dir);
            return new OCGeom_Line(new OCgp_Lin(point, tube.Dir));
        }
        /// <summary>
        /// Creates the holes lazily and stores them on the tube, so later calls reuse them.
        /// </summary>
        bool EnsureTubeHoles(Tube tube)
        {
            if (tube.TubeHoles == null)
                tube.TubeHoles = TubeHoles.CreateHoles(tube);

            return tube.TubeHoles != null;
        }
        static OCTopoDS_Wire MakeFace(Bounds boundX, Bounds boundY)
        {
            var e1 = MakeEdge(boundX.Min, boundY.Min, boundX.Min, boundY.Max);
            var e2 = MakeEdge(boundX.Min, boundY.Max, boundX.Max, boundY.Max);
            var e3 = MakeEdge(boundX.Max, boundY.Max, boundX.Max, boundY.Min);
            var e4 = MakeEdge(boundX.Max, boundY.Min, boundX.Min, boundY.Min);
            OCBRepBuilderAPI_MakeWire mkWire = new OCBRepBuilderAPI_MakeWire();
            mkWire.Add(e1);
            mkWire.Add(e2);
            mkWire.Add(e3);
            mkWire.Add(e4);
            return mkWire.Wire();

        }
        static OCTopoDS_Edge MakeEdge(double x1, double y1, double x2, double y2)
        {
            var mk = new OCBRepBuilderAPI_MakeEdge(new OCgp_Pnt(x1, y1, 0), new OCgp_Pnt(x2, y2, 0));
            return mk.Edge();
        }
        /// <summary>
        /// Sets a displacement from a frame at the flat point (Z normal, X axis) to a frame at the
        /// matching cut point. The target frame has the cut normal as its main axis and the tube
        /// direction as its X axis. As a result, that winding point lands on its 3D cut point, flat
        /// X follows the tube, and flat Z follows the surface normal. The transformation also
        /// stores the anchor in FirstPoint.
        /// </summary>
        OCgp_Trsf MakeTransformation()
        {
            var hole = Result.FlatHoles[0];
            var wp = FindMinimumY(hole.WindingPoints.WindingCutPoints);

            Result.FirstPoint = wp;
            OCgp_Trsf tr = new OCgp_Trsf();
            OCgp_Ax3 a1 = new OCgp_Ax3(wp.P2d.To3D(), OCgp.DZ(), OCgp.DX());
            OCgp_Ax3 a2 = new OCgp_Ax3(wp.CutPoint.Point, wp.CutPoint.Normal, Result.Tube.Dir);
            tr.SetDisplacement(a1, a2);
            return tr;
        }
        /// <summary>
        /// Finds the smallest Y, with the first point winning ties. An empty list gives null.
        /// </summary>
        WindingCutPoint FindMinimumY(List<WindingCutPoint> windingPoints)
        {
            double yMin = double.MaxValue;
            WindingCutPoint first = null;
            foreach (var p in windingPoints)
            {
                var y = p.P2d.Y();
                if (first == null || y < yMin)
                {
                    first = p;
                    yMin = y;
                }

            }
            return first;
        }
        void MakeHoles(Tube tube, TubeHoles tubeHoles, double wallThickness, OCGeom_Line zeroLine, ShellMakerInputParams inputParams)
        {

            var ds = Result.Detection;
            var inn_d = ds.ShellFeature.InnerShell;
            var out_d = ds.ShellFeature.OuterShell;
            var innerShell = inn_d.Shell;
            var outerShell = out_d.Shell;

            // Iterates tube.TubeHoles, not the tubeHoles argument.
            foreach (var hole in tube.TubeHoles)
            {
                FlattHole fl = new FlattHole() { TubeHole = hole };
                Result.FlatHoles.Add(fl);

                PointsOnShellMaker pintsMaker = new PointsOnShellMaker();
                fl.Outers = pintsMaker.Make(hole.OuterWire, hole.SideFacesCompound, outerShell, zeroLine, inputParams);
                // Inner points are sampled only when the hole has an inner wire. Otherwise Inners
                // stays null and the cut points come from the outer shell alone.
                if (hole.InnerWire != null)
                {
                    fl.Inners = pintsMaker.Make(hole.InnerWire, hole.SideFacesCompound, innerShell, zeroLine, inputParams);
                }

                CombineInnerAndOuter combiner = new CombineInnerAndOuter();
                fl.CombinedPoints = combiner.Make(fl.Inners, fl.Outers);

                CutPointMaker cutPointMaker = new CutPointMaker();
                fl.CutPointMakerResult = cutPointMaker.Make(fl.CombinedPoints, wallThickness);


                // Only HoleType.Hole holes are passed as closed to MakeWindingPoints.
                bool closed = hole.HoleType == HoleType.Hole;
                MakeWindingPoints maker = new MakeWindingPoints();
                fl.WindingPoints = maker.Make(fl, tube, closed);
                MakeWindingWire wire = new MakeWindingWire();

                fl.WindingWireResult = wire.Make(fl.WindingPoints.Windings);

                Result.BoundX.Join(fl.WindingPoints.BoundX);
                Result.BoundY.Join(fl.WindingPoints.BoundY);

            }


        }

        /// <summary>
        /// Returns 0 for circular material. Otherwise it returns the winding Y of the mid point of
        /// the first cylindrical outer face, or 0 when there is none.
        /// </summary>
        private double FindOffset(Tube tube)
        {
            if (tube.MaterialDescription.IsCicular)
                return 0;

            foreach (var face in tube.TubeShapeSorter.OuterShellInfo.Faces)
            {

                if (face.IsCylindrical)
                {
                    var p = face.GetPropsAtMid();
                    return tube.GetWindingCoordinate(p.Value()).Y();
                }
            }
            return 0;
        }

        /// <summary>
        /// Adds empty "Outer" and "Inner" sub-shapes, the cut-point strokes, a red marker at the
        /// first winding point, and the 2D wire, all placed by tr. It requires at least one winding
        /// point, because First() throws otherwise.
        /// </summary>
        public static DebugShapes MakeDebugShapes(FlattHole flattHole, OCgp_Trsf tr, string name)
        {
            OCTopLoc_Location loc = new OCTopLoc_Location(tr);
            DebugShapes debugShapes = new DebugShapes(name);
            debugShapes.AddSubShape("Outer");
            debugShapes.AddSubShape("Inner");
            debugShapes.AddSubShape(flattHole.CutPointMakerResult.MakeDebugShapes("cut points"));
            var p = flattHole.WindingPoints.WindingCutPoints.First();
            debugShapes.AddPoint("p0", p.P2d.To3D().Transformed(tr), 0.5, Color.Red, 0.6);
            debugShapes.AddShape("wire", flattHole.WindingWireResult.Wire2D.Located(loc), DebugShapes.GetRandomColor());
            return debugShapes;
        }
    }
}
