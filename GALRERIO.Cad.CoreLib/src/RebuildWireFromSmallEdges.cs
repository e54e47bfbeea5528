/*
 * Rebuilds a wire from its vertex points by grouping consecutive points into runs and turning each
 * run into a single edge. A collinear or two-point run becomes a straight edge, and other runs
 * become a fitted B-spline. All work happens in the constructor, and currentPoints and isColinear
 * hold the state of the run being built. When a point cannot join the current run, that run is
 * closed and a new run starts at its last point, so consecutive edges share endpoints. NewWire
 * stays null if the wire builder does not finish.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{

    public class RebuildWireFromSmallEdges
    {
        public OCTopoDS_Wire NewWire { get; private set; }

        private OCTopoDS_Wire wire;
        private List<OCgp_Pnt> currentPoints;
        private bool isColinear;

        public RebuildWireFromSmallEdges(OCTopoDS_Wire wire)
        {
            // Collects the edges of every run, in point order, into one wire.
            var makeWire = new OCBRepBuilderAPI_MakeWire();
            this.wire = wire;
            var pnts = wire.PointsOfWire();

            NewPoints();
            foreach (var point in pnts)
            {
                if (!AddPoint(point))
                {
                    // The new run is seeded with the previous run's last point and the rejected
                    // point. This makes the next edge start exactly where the previous one ended.
                    var lastPoint = currentPoints.Last();
                    AddEdge(makeWire);
                    NewPoints();
                    currentPoints.Add(lastPoint);
                    currentPoints.Add(point);
                }
            }
            // Flushes the final run, which the loop never closes itself.
            AddEdge(makeWire);

            if (makeWire.IsDone())
            {
                NewWire = makeWire.Wire();
            }
        }

        private void NewPoints()
        {
            currentPoints = new List<OCgp_Pnt>();
            isColinear = false;
        }

        private void AddEdge(OCBRepBuilderAPI_MakeWire mw)
        {
            if (currentPoints == null) { return; }
            var edge = BuildEdge();
            // If the spline fit fails, the run falls back to straight edges between its
            // consecutive points.
            if (edge == null)
            {
                var wire = currentPoints.WireFromPoints();
                foreach (var edg in wire.EdgesOfWire())
                {
                    mw.Add(edg);
                }
                return;
            }
            mw.Add(edge);
        }

        private OCTopoDS_Edge BuildEdge()
        {
            // Only the first and last points are used here, so the intermediate points of a
            // straight run are dropped.
            if (isColinear || currentPoints.Count == 2)
            {
                var pA = currentPoints.First();
                var pE = currentPoints.Last();

                return pA.MakeEdgeTo(pE);
            }
            else
            {
                var wire = currentPoints.WireFromPoints();
                wire.UniformWholeWireDeflection(1);

                // The fitted spline has a degree between 3 and 8 with C2 continuity. Its edge is
                // trimmed to the run's first and last points.
                var splinegenerator = new OCGeomAPI_PointsToBSpline(currentPoints.ToArray1OfPnt(), 3, 8, OCGeomAbs_Shape.GeomAbs_C2);

                if (splinegenerator.IsDone())
                {
                    var edgemaker = new OCBRepBuilderAPI_MakeEdge(splinegenerator.Curve(), currentPoints[0], currentPoints.Last());


                    return edgemaker.Edge();
                }
                return null;
            }
        }

        /// <summary>
        /// Rules for a point: the first point is accepted, a repeat of the last point is accepted
        /// without being stored, and the second point is always added. A point in line with the
        /// run's first and last points marks the run collinear. Once a run is collinear, an
        /// off-line point ends it. Otherwise a point is accepted only if the direction turns less
        /// than 0.1 rad.
        /// </summary>
        private bool AddPoint(OCgp_Pnt pnt)
        {
            if (currentPoints.Count == 0)
            {
                currentPoints.Add(pnt);
                return true;
            }

            var lastPoint = currentPoints.Last();
            if (lastPoint.EqualPoint(pnt)) { return true; }

            if (currentPoints.Count == 1)
            {
                currentPoints.Add(pnt);
                return true;
            }

            // Collinearity is measured from the run's first point, not from the last segment
            // alone. This keeps a straight run straight as a whole.
            if (IsColinearPoints(currentPoints[0], lastPoint, pnt))
            {
                isColinear = true;
                currentPoints.Add(pnt);
                return true;
            }
            else if (isColinear)
            {
                return false;
            }

            var vec1 = new OCgp_Vec(currentPoints[currentPoints.Count - 2], lastPoint);
            var vec2 = new OCgp_Vec(lastPoint, pnt);

            // Example: after a step along (1,0), a step along (1,0.05) turns about 0.05 rad and is
            // accepted. A step along (1,0.2) turns about 0.197 rad and ends the run.
            if (vec1.Angle(vec2) < 0.1)
            {
                currentPoints.Add(pnt);
                return true;
            }
            return false;
        }

        private bool IsColinearPoints(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt p3)
        {
            return new CCUtils.ColinearPoints(new OCgp_Pnt[] { p1, p2, p3 }).SingleLine;
        }
    }
}
