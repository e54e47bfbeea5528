/*
 * Creates empty OCCT containers, adds or removes subshapes, and splits a point sequence into
 * straight runs. Every static helper goes through the single builder in BRepBuilder, and the Make
 * methods give the empty compound, comp-solid, shell, solid or wire that Add expects.
 * ColinearPoints reads the points once. It extends the current run while the run's first point,
 * its last point and the new point stay on a line within 0.001. When a point breaks the run, it
 * closes a PointPair, and the last point of the closed run starts the next one. BuildNewWire turns
 * each pair's end points into one edge and joins the edges into a wire.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class OCCBuilder
    {
        /// <summary>
        /// Every Add, Remove and Make helper in this class uses this one public instance, so
        /// replacing it changes the builder for all of them.
        /// </summary>
        public static OCBRep_Builder BRepBuilder = new OCBRep_Builder();

        public static void Add(this OCTopoDS_Shape S, OCTopoDS_Shape C)
        {
            BRepBuilder.Add(S, C);
        }

        public static void Add(this OCTopoDS_Shape S, IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes) BRepBuilder.Add(S, shape);
        }

        public static OCTopoDS_Compound MakeCompound()
        {
            OCTopoDS_Compound compound = new OCTopoDS_Compound();
            BRepBuilder.MakeCompound(compound);
            return compound;
        }

        public static OCTopoDS_Compound MakeCompound(IEnumerable<OCTopoDS_Shape> shapes)
        {
            OCTopoDS_Compound compound = MakeCompound();
            // This resolves to the IEnumerable Add extension above, which adds each shape in turn.
            compound.Add(shapes);

            return compound;
        }

        public static OCTopoDS_CompSolid MakeCompSolid()
        {
            OCTopoDS_CompSolid compSolid = new OCTopoDS_CompSolid();
            BRepBuilder.MakeCompSolid(compSolid);
            return compSolid;
        }

        public static OCTopoDS_Wire WireFromEdge(this OCTopoDS_Edge edge)
        {
            OCBRepBuilderAPI_MakeWire wireBuilder = new OCBRepBuilderAPI_MakeWire(edge);
            // Returns null instead of throwing when the wire cannot be built, so callers must
            // check the result.
            if (wireBuilder.IsDone())
                return wireBuilder.Wire();
            else
                return null;
        }

        /// <summary>
        /// This and the other collection-based Create methods give the same kind of result. Empty
        /// input yields an empty compound.
        /// </summary>
        public static OCTopoDS_Compound CreateCompoundShape(params OCTopoDS_Shape[] shapes)
        {
            OCTopoDS_Compound ret = OCCBuilder.MakeCompound();

            for (int i = 0; i < shapes.Length; i++)
            {
                OCCBuilder.Add(ret, shapes[i]);
            }
            return ret;
        }

        public static OCTopoDS_Compound CreateCompoundFromShapes(IEnumerable<OCTopoDS_Shape> shapes)
        {
            OCTopoDS_Compound ret = OCCBuilder.MakeCompound();

            foreach (OCTopoDS_Shape shape in shapes)
            {
                OCCBuilder.Add(ret, shape);
            }
            return ret;
        }

        public static OCTopoDS_Compound CreateCompoundShapeFromFaces(params OCTopoDS_Face[] faces)
        {
            OCTopoDS_Compound ret = OCCBuilder.MakeCompound();

            for (int i = 0; i < faces.Length; i++)
            {
                OCCBuilder.Add(ret, faces[i]);
            }
            return ret;
        }

        public static OCTopoDS_Compound CreateCompoundShape(this OCTopTools_ListOfShape shapes)
        {
            return CreateCompoundShape(shapes.Shapes());
        }

        public static OCTopoDS_Compound CreateCompoundShape(this IEnumerable<OCTopoDS_Shape> shapes)
        {
            OCTopoDS_Compound ret = OCCBuilder.MakeCompound();
            foreach (OCTopoDS_Shape item in shapes)
            {
                OCCBuilder.Add(ret, item);
            }

            return ret;
        }

        public static OCTopoDS_Shell MakeShell()
        {
            OCTopoDS_Shell shell = new OCTopoDS_Shell();
            BRepBuilder.MakeShell(shell);
            return shell;
        }

        public static OCTopoDS_Solid MakeSolid()
        {
            OCTopoDS_Solid solid = new OCTopoDS_Solid();
            BRepBuilder.MakeSolid(solid);
            return solid;
        }

        public static OCTopoDS_Wire MakeWire()
        {
            OCTopoDS_Wire wire = new OCTopoDS_Wire();
            BRepBuilder.MakeWire(wire);
            return wire;
        }

        public static void Remove(this OCTopoDS_Shape S, IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var shape in shapes) BRepBuilder.Remove(S, shape);
        }

        public static void Remove(this OCTopoDS_Shape S, OCTopoDS_Shape C)
        {
            BRepBuilder.Remove(S, C);
        }
    }

    public class ColinearPoints
    {
        /// <summary>
        /// This is true only when exactly one pair was built. Fewer than two input points give no
        /// pair at all, so it is false in that case.
        /// </summary>
        public bool IsColinear { get { return SingleLine; } }

        public List<PointPair> Pairs { get; } = new List<PointPair>();
        public bool SingleLine { get { return Pairs.Count == 1; } }

        private List<OCgp_Pnt> points = new List<OCgp_Pnt>();

        public ColinearPoints(IEnumerable<OCgp_Pnt> thePoints)
        {
            points.Clear();
            Pairs.Clear();

            foreach (var point in thePoints)
            {
                // Trace with A(0,0,0), B(1,0,0), C(2,0,0), D(2,1,0). A and B are accepted, and C
                // is collinear, so it is accepted too. D fails, so the pair [A,B,C] is closed and
                // the run restarts as [C,D]. The final AddPair closes [C,D], which gives two
                // pairs.
                if (CanAdd(point))
                    points.Add(point);
                else
                {
                    AddPair();
                    // Carrying the previous run's last point over keeps consecutive segments
                    // joined end to end.
                    var associated = points.Last();
                    points.Clear();
                    points.Add(associated);
                    points.Add(point);
                }
            }

            // Closes the run still open when the input ends.
            AddPair();
        }

        public OCTopoDS_Wire BuildNewWire()
        {
            OCBRepBuilderAPI_MakeWire mwire = new OCBRepBuilderAPI_MakeWire();
            foreach (var pair in Pairs)
            {
                OCgp_Pnt P1 = pair.P1;
                OCgp_Pnt P2 = pair.P2;
                // Pairs whose ends coincide within 1e-3 would give a zero-length edge, so they are
                // skipped.
                if (P1.EqualPoint(P2))
                    continue;

                // Only the run's end points are used, so interior points vanish and each straight
                // run becomes a single edge.
                OCTopoDS_Edge edge = P1.MakeEdgeTo(P2);
                mwire.Add(edge);
            }

            // If the wire builder is not done, the method returns null, so callers must check the
            // result.
            if (mwire.IsDone())
            {
                OCTopoDS_Wire ret = mwire.Wire();
                return ret;
            }

            return null;
        }

        private void AddPair()
        {
            // A run with a single point forms no segment and is dropped.
            if (points.Count > 1)
            {
                var pair = new PointPair(points);
                Pairs.Add(pair);
            }
        }

        private bool CanAdd(OCgp_Pnt point)
        {
            // Any two points lie on a line, so the first two points of a run are always accepted.
            if (points.Count < 2) return true;

            // Only the run's first point, its last point and the candidate are tested, not every
            // point in the run.
            OCTColgp_Array1OfPnt lst = new List<OCgp_Pnt>() { points[0], points[points.Count - 1], point }.ToArray1OfPnt();

            double eps = 0.001;
            // If all three points coincide, the classifier reports a point; that case is accepted
            // like a line.
            OCGProp_PEquation pE = new OCGProp_PEquation(lst, eps);
            if (pE.IsPoint()) return true;
            if (pE.IsLinear()) return true;
            return false;
        }

        public static bool IsFlat(IEnumerable<OCgp_Pnt> points)
        {
            var pnts = points.ToArray1OfPnt();
            // Planarity uses a tolerance of 0.1, which is much looser than the 0.001 used for
            // collinearity.
            var eps = 0.1;
            return new OCGProp_PEquation(pnts, eps).IsPlanar();
        }

        public static bool IsFlat(OCTopoDS_Wire wire)
        {
            return IsFlat(wire.SegmentateUniform(1));
        }

        /// <summary>
        /// Keeps the whole run in Points, while P1 and P2 are its first and last points. Direction
        /// is recomputed from P1 to P2 on each access.
        /// </summary>
        public class PointPair
        {
            public PointPair(IEnumerable<OCgp_Pnt> points)
            {
                Points = points.ToList();
                P1 = points.First();
                P2 = points.Last();
            }

            public OCgp_Dir Direction { get { return P1.Direction(P2); } }
            public List<OCgp_Pnt> Points { get; }

            public OCgp_Pnt P1 { get; }
            public OCgp_Pnt P2 { get; }
        }
    }
}
