/*
 * Computes winding lines for a tube. Points sampled along shell edges are mapped into the tube's
 * 2D winding coordinates, joined into straight 2D segments, and placed in 3D with one rigid
 * transform. Calculate first builds one winding per tube hole, whose 2D edges are gathered in
 * Wire2D, then one winding per edge of the tube's shell; those shell-based windings are what end
 * up in WindingEdges2D and WindingEdges3D. In 3D, edges are sorted into cut, seam and bound
 * compounds by the continuity flag of each winding's first point and whether all its points sit on
 * the overall Y bounds.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    public class WindingWires
    {
        public WindingWiresResult Calculate(Tube tube)
        {
            WindingWiresResult result = new WindingWiresResult();
            // Holes are created on demand and stored on the tube; if creation still gives null,
            // the result goes back with nothing filled in.
            if (tube.TubeHoles == null) tube.TubeHoles = TubeHoles.CreateHoles(tube);
            if (tube.TubeHoles == null) return result;

            result.WindingEdges2D = new List<WindingEdges>(); //Wires per hole
            result.Wire2D = OCCBuilder.MakeCompound(); //all wires
            foreach (TubeHole hole in tube.TubeHoles)
            {
                WindingEdges wires2D = MakeWindingEdges(hole);
                result.WindingEdges2D.Add(wires2D);
                OCCBuilder.Add(result.Wire2D, wires2D.Edges2D);
            }

            // MakeWindingEdges3D reads index 0 of its list, so at least one winding is needed; an
            // empty list throws.
            result.WindingEdges3D = MakeWindingEdges3D(result.WindingEdges2D, tube);

            // Each shell edge is sampled on its own, so every winding here covers exactly one
            // edge, with points in that edge's orientation.
            OCTopoDS_Shell shell = tube.TubeShapeSorter.GetInnerOrOuterShellOfShape(true);
            List<OCTopoDS_Edge> edgesOnShell = new List<OCTopoDS_Edge>(OCIt.Edges(shell));
            result.EdgesOnShel = edgesOnShell;

            // The outer contour period is the full Y span that MakeEdge uses to drop segments
            // jumping across it.
            double totLength = tube.Profile.OuterContour.Period;

            bool closed = false;
            List<WindingEdges> wEdges = new List<WindingEdges>();
            foreach (OCTopoDS_Edge edge in edgesOnShell)
            {
                List<PointOnFace> facePoints = GetFacePoints(shell, new OCTopoDS_Edge[] { edge });
                List<WindingPoint> windingPoints = MakeWindingPoints(facePoints, tube, closed);
                WindingEdges windingEdges = MakeWindingEdges(windingPoints, totLength);
                wEdges.Add(windingEdges);
            }
            result.WindingEdges3D = MakeWindingEdges3D(wEdges, tube);
            result.WindingEdges2D = wEdges;

            return result;
        }

        private WindingEdges3D MakeWindingEdges3D(List<WindingEdges> seamWindins, Tube tube)
        {
            WindingEdges3D windingEdges3D = new WindingEdges3D();
            windingEdges3D.CutEdges = OCCBuilder.MakeCompound();
            windingEdges3D.SeamEdges = OCCBuilder.MakeCompound();
            windingEdges3D.BoundEdges = OCCBuilder.MakeCompound();

            // The transform maps a frame at the first point's 2D position (Z up, X along X) onto a
            // frame at its 3D position, with the surface normal as Z and the tube direction as X,
            // so all flat edges are laid into the tangent plane at that point.
            WindingPoint p1 = seamWindins[0].FirstPoint;
            OCgp_Dir normal = p1.PntOnFace.GetNormal();

            OCgp_Trsf to = new OCgp_Trsf();
            OCgp_Ax3 f1 = new OCgp_Ax3(p1.Point2D.To3D(), new OCgp_Dir(0, 0, 1), new OCgp_Dir(1, 0, 0));
            OCgp_Ax3 f2 = new OCgp_Ax3(p1.PntOnFace.Point, normal, tube.Dir);
            to.SetDisplacement(f1, f2);
            OCTopLoc_Location loc = new OCTopLoc_Location(to);

            // Bounds are joined over all windings first, so the min/max test below checks each
            // winding against the extent of the whole set.
            Bounds bounds = new Bounds();
            foreach (WindingEdges seamWind in seamWindins)
            {
                bounds.Join(seamWind.GetBounds());
            }

            foreach (WindingEdges seamWind in seamWindins)
            {
                seamWind.Edges3D = new List<OCTopoDS_Edge>();
                bool allOnMaxMin = IsAllOnMaxMin(seamWind.Points2D, bounds);
                foreach (OCTopoDS_Edge c in seamWind.Edges2D)
                {
                    OCTopoDS_Edge edge = ((OCTopoDS_Shape)c).Located(loc).AsEdge();
                    seamWind.Edges3D.Add(edge);
                    // The first point's continuity decides for the whole winding: without it every
                    // edge is a cut edge; with it, a winding lying fully on the minimum or maximum
                    // Y goes to bound edges and any other to seam edges.
                    if (seamWind.FirstPoint.PntOnFace.HasContinuity)
                    {
                        if (allOnMaxMin)
                        {
                            OCCBuilder.Add(windingEdges3D.BoundEdges, edge);
                        }
                        else
                        {
                            OCCBuilder.Add(windingEdges3D.SeamEdges, edge);
                        }
                    }
                    else
                        OCCBuilder.Add(windingEdges3D.CutEdges, edge);
                }
            }

            return windingEdges3D;
        }
        private bool IsAllOnMaxMin(List<WindingPoint> points2D, Bounds b)
        {
            foreach (WindingPoint p in points2D)
            {
                // A point is on the bounds when its Y lies within 0.1 of Min or Max; one point
                // elsewhere makes the result false.
                if (!p.Point2D.Y().EqualValue(b.Min, 0.1) && !p.Point2D.Y().EqualValue(b.Max, 0.1))
                    return false;
            }
            return true;
        }
        private Bounds GetBoundsY(List<WindingEdges> edges)
        {
            Bounds b = new Bounds();
            foreach (WindingEdges wind3D in edges)
            {
                foreach (WindingPoint pb in wind3D.Points2D)
                {
                    b.Join(pb.Point2D.Y());
                }

            }
            return b;
        }
        private List<PointOnFace> GetHolePoints(TubeHole hole)
        {
            OCTopoDS_Shell shell = hole.Tube.TubeShapeSorter.GetInnerOrOuterShellOfShape(true);
            IEnumerable<OCTopoDS_Edge> edgesOnShell = hole.OuterWire.EdgesOfWire();
            return GetFacePoints(shell, edgesOnShell);
        }

        private List<PointOnFace> GetFacePoints(OCTopoDS_Shell shell, IEnumerable<OCTopoDS_Edge> edgesOnShell)
        {
            //findes surface loc on edge
            OCTopTools_IndexedDataMapOfShapeListOfShape edgeFaceMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();

            // Maps each edge of the shell to the faces that contain it, which is what the
            // continuity test and the face lookup below rely on.
            OCTopExp.MapShapesAndAncestors(shell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, edgeFaceMap);
            List<PointOnFace> retval = new List<PointOnFace>();
            double deflection = 0.005;


            foreach (OCTopoDS_Edge edge in edgesOnShell)
            {
                // Only the first ancestor face supplies the surface for projection; the full face
                // list is used for the continuity flag.
                OCTopTools_ListOfShape faces = edgeFaceMap.FindFromKey(edge);
                bool hasContinuity = HasContinuity(faces, edge);
                OCTopoDS_Face face = faces.First().AsFace();

                OCGeom_Surface surface = face.Surface();
                bool reverseEdge = edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED;

                OCBRepAdaptor_Curve adapter = new OCBRepAdaptor_Curve(edge);
                // Points are spaced so each chord stays within 0.005 of the curve.
                OCGCPnts_UniformDeflection discretizer = new OCGCPnts_UniformDeflection(adapter, deflection);

                int nb = discretizer.NbPoints();
                for (int i = 1; i <= nb; i++)
                {
                    int index = i;
                    // A reversed edge is read backwards, e.g. with 5 points i=1 gives index 5, so
                    // points follow the edge's orientation in the shell.
                    if (reverseEdge)
                    {
                        index = discretizer.NbPoints() - i + 1;
                    }
                    OCgp_Pnt p = adapter.Value(discretizer.Parameter(index));
                    // (u, v) are the surface parameters of the nearest projection of the sampled
                    // point.
                    OCGeomAPI_ProjectPointOnSurf crv = new OCGeomAPI_ProjectPointOnSurf(p, surface);
                    double u = 0;
                    double v = 0;
                    crv.LowerDistanceParameters(ref u, ref v);
                    PointOnFace pf = new PointOnFace
                    {
                        HasContinuity = hasContinuity,
                        ParamOnSurface = new OCgp_Pnt2d(u, v),
                        SurfaceOfFace = surface,
                        CurveOfEdge = adapter,
                        ParamOnEdge = discretizer.Parameter(index),
                        Edge = edge,
                        Face = face,
                        Point = p,
                    };
                    retval.Add(pf);
                }
            }
            return retval;
        }

        private bool HasContinuity(OCTopTools_ListOfShape faces, OCTopoDS_Edge edge)
        {
            List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>(faces.Shapes());
            // An edge not shared by exactly two faces counts as having no continuity; otherwise
            // BRep_Tool reports whether a continuity is stored for the edge.
            if (shapes.Count != 2)
                return false;

            OCTopoDS_Face face1 = shapes[0].AsFace();
            OCTopoDS_Face face2 = shapes[0].AsFace();
            return OCBRep_Tool.HasContinuity(edge);
        }

        private WindingEdges MakeWindingEdges(TubeHole hole)
        {
            List<PointOnFace> facePoints = GetHolePoints(hole);
            double totLength = hole.Tube.Profile.OuterContour.Period;
            // Holes that are not a start or end contour are marked closed.
            bool closed = !hole.IsStartOrEndContour();
            List<WindingPoint> windingPoints = MakeWindingPoints(facePoints, hole.Tube, closed);

            return MakeWindingEdges(windingPoints, totLength);
        }

        private WindingEdges MakeWindingEdges(List<WindingPoint> points2D, double totLength)
        {
            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
            WindingPoint prev = null;
            WindingPoint first = null;
            double startLenght = 0;
            foreach (WindingPoint p in points2D)
            {
                // startLenght is the Y of the first point in input order, taken before the rewind
                // below.
                if (first == null)
                {
                    first = p;
                    startLenght = p.Point2D.Y();
                }
                // Edges join consecutive points in input order; MakeEdge may drop some, so edges
                // and points need not pair up one to one.
                if (prev != null)
                {
                    AddEdge(edges, prev.Point2D, p.Point2D, startLenght, totLength);
                }
                prev = p;
            }
            // Points are rotated after the edges are built, so FirstPoint and LastPoint come from
            // the rotated list; an empty list makes First throw.
            points2D = RewindToMin(points2D);
            return new WindingEdges() { Edges2D = edges, Points2D = points2D, FirstPoint = points2D.First(), LastPoint = points2D.Last(), StartLenght = startLenght, TotLength = totLength };
        }

        private List<WindingPoint> RewindToMin(List<WindingPoint> points2D)
        {
            List<WindingPoint> retval = new List<WindingPoint>();
            double lst = double.NaN;
            int first = -1;
            for (int i = 0; i < points2D.Count; i++)
            {
                WindingPoint p = points2D[i];
                // The scan keeps the index of the largest Y, the earliest one on ties because the
                // comparison is strict; Y values 3, 7, 7, 1 pick index 1.
                if (first == -1 || p.Point2D.Y() > lst)
                {
                    first = i;
                    lst = p.Point2D.Y();
                }
            }
            int index = first;
            for (int i = 0; i < points2D.Count; i++)
            {
                // The wrap to 0 happens past the last index. With 4 points and a start
                // of 1, the order is 1, 2, 3, 0.
                if (index == points2D.Count)
                {
                    index = 0;
                }
                retval.Add(points2D[index]);
                index++;
            }
            return retval;
        }

        private void AddEdge(List<OCTopoDS_Edge> edges, OCgp_Pnt2d p1, OCgp_Pnt2d p2, double startLenght, double totLength)
        {
            if (p1 == null || p2 == null)
                return;
            // Segments whose Y difference exceeds 90% of the period are skipped: with a period of
            // 100, points at Y 98 and Y 2 differ by 96 > 90 and get no edge.
            double minDistance = 0.9 * totLength;
            AddTheEdge(edges, p1, p2, minDistance, totLength);
        }

        private static void AddTheEdge(List<OCTopoDS_Edge> edges, OCgp_Pnt2d p1, OCgp_Pnt2d p2, double minDistance, double totLength)
        {
            OCTopoDS_Edge edge = MakeEdge(p1, p2, minDistance, totLength);
            if (edge != null)
                edges.Add(edge);
        }

        private static OCTopoDS_Edge MakeEdge(OCgp_Pnt2d p1, OCgp_Pnt2d p2, double minDistance, double totLength)
        {
            if (p1 == null || p2 == null)
                return null;
            // Points within 0.00001 of each other give no edge, as no edge can be built between
            // coincident points.
            if (p1.EqualPoint(p2, 0.00001))
                return null;

            if (Math.Abs(p1.Y() - p2.Y()) > minDistance)
            {
                return null;
            }
            if (p1.EqualPoint(p2, 0.00001))
                return null;
            // Both ends go through To3D, the same mapping that gives the origin of the source
            // frame in MakeWindingEdges3D.
            return new OCBRepBuilderAPI_MakeEdge(p1.To3D(), p2.To3D()).Edge();
        }

        private List<WindingPoint> MakeWindingPoints(List<PointOnFace> facePoints, Tube tube, bool closed)
        {
            List<WindingPoint> retval = new List<WindingPoint>();
            foreach (PointOnFace p in facePoints)
            {
                // The tube turns each sampled 3D point into its 2D winding coordinate, and the
                // face sample is kept with it for continuity and normal lookups later.
                OCgp_Pnt2d windingCoord = tube.GetWindingCoordinate(p.Point);
                WindingPoint windingPoint = new WindingPoint { PntOnFace = p, Point2D = windingCoord };
                retval.Add(windingPoint);
            }
            return retval;
        }

        public WindingWires()
        {
        }
    }
}
