/*
 * Builds one straight edge segment per loft point, spanning the shell thickness plus an overlap at
 * each end, and groups the segments per source edge. Make stores the thickness, overlap, shell and
 * both point sets in fields that the private builders read, then routes by loft type: Inner walks
 * the inner points, while Outer and Combined walk the outer points. For Combined, each point's
 * angle against maxAangle decides whether the segment follows the point's own direction, a tilted
 * outer normal, or a target found on the inner curves through a fallback chain of search methods.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;
using System.Linq;

using GALRERIO.Cad.Utils;

namespace GALRERIO.Cad.CoreLib
{
    public class LoftEdge
    {
        public LoftPoint LoftPoint;
        public OCTopoDS_Edge Edge;
    }

    public class LoftEdges
    {
        public List<LoftEdge> Edges;
    }

    public class LoftEdgesMakerResult
    {
        public List<LoftEdges> Edges;

    }

    public class LoftEdgesMaker
    {
        /// <summary>
        /// These fields are set at the start of each Make call and read by the builders, so the
        /// instance carries the state of the last call only.
        /// </summary>
        double Thickness;
        double Overlapp;
        LoftPointsMakerResult InnerPoints;
        OCTopoDS_Shape ShellNoHoles;
        LoftPointsMakerResult OuterPoints;

        public LoftEdgesMakerResult Make(OCTopoDS_Shape shell, LoftPointsMakerResult outerPoints, LoftPointsMakerResult innerPoints, LoftType loftType, double maxAangle, double thick, double overlapp)
        {
            Thickness = thick;
            Overlapp = overlapp;
            InnerPoints = innerPoints;
            ShellNoHoles = shell;
            OuterPoints = outerPoints;

            LoftEdgesMakerResult result = null;

            if (loftType == LoftType.Inner)
            {
                result = MakeInnerResult(innerPoints);
            }
            else
            {
                result = MakeOuterOrCombinedResult(outerPoints, loftType, maxAangle);
            }

            return result;
        }

        /// <summary>
        /// Yields one LoftEdges per group of outer points and one LoftEdge per point in that group,
        /// in the same order.
        /// </summary>
        private LoftEdgesMakerResult MakeOuterOrCombinedResult(LoftPointsMakerResult outer, LoftType loftType, double maxAangle)
        {
            LoftEdgesMakerResult result = new LoftEdgesMakerResult()
            {
                Edges = new List<LoftEdges>(),
            };

            foreach (var pointsOnEdge in outer.Points) // Loop over ouer shape only
            {
                LoftEdges serie = new LoftEdges()
                {
                    Edges = new List<LoftEdge>()
                };

                result.Edges.Add(serie);

                foreach (var point in pointsOnEdge.LoftPoints)
                {
                    if (loftType == LoftType.Combined)
                    {
                        LoftEdge edge = MakeCombinedEdge(pointsOnEdge, point, maxAangle);
                        serie.Edges.Add(edge);
                    }
                    else if (loftType == LoftType.Outer)
                    {
                        // The Outer type reuses the outer builder with angle 0: the normal is not
                        // rotated, and the thickness stays unscaled because sin(π/2) is 1.
                        LoftEdge edge = MakeCombinedFromOuter(pointsOnEdge, point, 0);
                        serie.Edges.Add(edge);
                    }
                    else
                    {
                        // Reached only for types other than Inner, Outer and Combined, since Make
                        // sends Inner elsewhere.
                        throw new Exception("Invalid loft type");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same grouping as the outer walk, but every inner point goes through MakeInner.
        /// </summary>
        private LoftEdgesMakerResult MakeInnerResult(LoftPointsMakerResult innerPoints)
        {
            LoftEdgesMakerResult result = new LoftEdgesMakerResult()
            {
                Edges = new List<LoftEdges>(),
            };

            foreach (var pointOnEdge in innerPoints.Points)
            {
                LoftEdges serie = new LoftEdges()
                {
                    Edges = new List<LoftEdge>()
                };

                result.Edges.Add(serie);

                foreach (var point in pointOnEdge.LoftPoints)
                {
                    LoftEdge edge = MakeInner(point);
                    serie.Edges.Add(edge);
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses the builder from the point's signed angle. With maxAangle 0.5, angle 0 gives a
        /// straight segment, 0.3 or -0.3 keeps the point's own angle, -0.8 tilts from the outer
        /// side, and 0.8 searches the inner curves.
        /// </summary>
        private LoftEdge MakeCombinedEdge(PointsOnEdge pointOnEdge, LoftPoint point, double maxAangle)
        {
            LoftEdge edge = null;

            if (OCUtils.IsZero(Math.Abs(point.Angle)))
            {
                edge = MakeCombinedRespectAngle(point, 0.0);
            }
            else if (Math.Abs(point.Angle) <= maxAangle)
            {
                edge = MakeCombinedRespectAngle(point, point.Angle);
            }
            else // point.Angle > maxAngle || Angle < -maxAngle
            {
                if (point.Angle <= 0.0)
                {
                    edge = MakeCombinedFromOuter(pointOnEdge, point, maxAangle);
                }
                else
                {
                    edge = MakeCombinedFromInner(pointOnEdge, point, maxAangle);
                }
            }

            return edge;
        }

        /// <summary>
        /// Starts at the inner point, steps thickness plus two overlaps along the reversed shell
        /// normal, and looks for the shell surface near that far point along the line back to the
        /// inner point. For example, thickness 2 and overlap 0.5 give a step of 3 units.
        /// </summary>
        LoftEdge MakeInner(LoftPoint innerPoint)
        {
            double thickness = Thickness;

            var translation = 2.0 * Overlapp + thickness;

            OCgp_Vec translatedVector = OCUtils.GetVec(innerPoint.NormalToShell.Reversed(), translation);
            OCgp_Pnt outerPoint = innerPoint.Location.Translated(translatedVector);
            OCgp_Pnt innerPnt = innerPoint.Location;

            var fr = FindIntersectionNearP1.Find(this.ShellNoHoles, outerPoint, innerPnt, 0.1);

            OCgp_Pnt outer1 = null;

            // A hit within 0.1 of the far point replaces it; otherwise the far point itself is
            // used.
            if (fr.IsDone)
            {
                outer1 = fr.Intersection;
            }
            else
            {
                outer1 = outerPoint;
                DebugShapes r = new DebugShapes("intersectionResult");

                r.AddPoint("pOuter", outerPoint, 0.2, System.Drawing.Color.Blue);
                r.AddPoint("pInner", innerPnt, 0.2, System.Drawing.Color.Green);
                r.AddShape("ShellNoHoles", this.ShellNoHoles, System.Drawing.Color.Gray, 0.6);
                r.AddSubShape(LoftEdgeMakerResultDebug.MakeDebugShapes(this.InnerPoints, "InnerPoints"));
                r.AddSubShape(LoftEdgeMakerResultDebug.MakeDebugShapes(this.OuterPoints, "OuterPoints"));
            }

            OCgp_Pnt p1 = outer1;
            OCgp_Pnt p2 = innerPoint.Location;

            OCgp_Dir normal = innerPoint.NormalToShell.Reversed();

            // Both ends are pushed out by one overlap, so the segment reaches past the outer hit
            // and past the inner location.
            outerPoint = p1.Translated(normal.ToVec(Overlapp));
            innerPnt = p2.Translated(normal.Reversed().ToVec(Overlapp));

            var edge = new OCBRepBuilderAPI_MakeEdge(outerPoint, innerPnt).Edge();

            // The stored point sits on the outer end before the overlap push, with angle 0 and the
            // reversed normal as both direction and normal.
            LoftPoint point = new LoftPoint()
            {
                Angle = 0.0,
                Direction = normal,
                Location = p1,
                NormalToShell = normal,
                NormalToSide = innerPoint.NormalToSide,
                Tangent = innerPoint.Tangent,
                ParamOnEdge = innerPoint.ParamOnEdge,
            };

            LoftEdge result = new LoftEdge()
            {
                Edge = edge,
                LoftPoint = point
            };

            return result;
        }

        /// <summary>
        /// Handles points tilted past the limit on the positive side. It tilts the shell normal by
        /// -maxAngle about an axis perpendicular to that normal and shoots a probe point inward. It
        /// then snaps the inner end to the nearest inner curve before rebuilding the outer end from
        /// it.
        /// </summary>
        LoftEdge MakeCombinedFromInner(PointsOnEdge pointsOnEdge, LoftPoint lp, double maxAngle)
        {
            double missingAngle = Math.PI / 2.0 - maxAngle;
            double thickness = Thickness;

            if (!OCUtils.IsZero((missingAngle)))
            {
                // Thickness is stretched for the slanted path: maxAngle π/6 leaves π/3, and
                // sin(π/3) ≈ 0.866, so thickness 2 becomes about 2.31. At maxAngle π/2 the
                // remaining angle is zero and the stretch is skipped.
                thickness = Thickness / Math.Sin(missingAngle);
            }

            var isOp = lp.NormalToSide.IsOpposite(lp.NormalToShell, 0.01);
            var isEqual = lp.NormalToSide.IsEqual(lp.NormalToShell, 0.01);

            // For a unit normal N, (N × T) × N is the part of the tangent T perpendicular to N, so
            // rotating N about this axis tilts it toward or away from T.
            var axisDirection = lp.NormalToShell.Crossed(lp.Tangent).Crossed(lp.NormalToShell);

            var axis = new OCgp_Ax1(lp.Location, axisDirection);
            // Reversing the axis for a reversed edge flips the sense of the rotation, so the tilt
            // follows the edge's orientation.
            if (pointsOnEdge.Edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                axis.Reverse();
            }

            var innerPointDir = lp.NormalToShell.Rotated(axis, -maxAngle);
            double angleBetween = Math.PI / 2.0;

            var angRef = lp.Angle;

            var dirOfEdge = lp.NormalToShell;

            var p1 = lp.Location.Translated(innerPointDir.Reversed().ToVec(thickness + Overlapp));
            var method = FindMethod.ByCurve;
            // The probe first meets the inner curves along the shell-normal line; if nothing in
            // range is found, it falls back to orthogonal projection onto each inner curve.
            var res = Find(p1, dirOfEdge, this.InnerPoints, method);

            if (res == null)
            {
                res = Find(p1, dirOfEdge, this.InnerPoints, FindMethod.ByProjection);
            }


            // With no result, or one farther than six stretched thicknesses (about 13.9 for 2.31),
            // the probe moves one overlap closer and the nearest existing inner loft point is
            // taken instead.
            if (res == null || (res.Distance > 6.0 * thickness))
            {
                p1 = lp.Location.Translated(innerPointDir.Reversed().ToVec(thickness));
                res = Find(p1, dirOfEdge, this.InnerPoints, FindMethod.ByPoint);
            }

            if (res == null)
            {
                throw new Exception("Could not find the inner edge");
            }

            // Even the fallback result must lie within six stretched thicknesses; anything else
            // aborts the whole build.
            if (res.Distance > 6.0 * thickness)
            {
                throw new Exception("Found inner edge distance to big");
            }

            // p2 ist der Punkt, an dem die innere Kurve mit der kanten Loftrichtung geschnitten wird
            var p2 = res.LoftEdge.EdgeOnShell.Curve.Value(res.Parameter);

            // p2 wird noch überlappt
            p2 = p2.Translated(innerPointDir.Reversed().ToVec(Overlapp));

            // p1 ergibt sich aus p2
            p1 = p2.Translated(innerPointDir.ToVec(thickness + 2.0 * Overlapp));

            OCgp_Pnt intersection = null;
            // Location stays null when the shell is not met within 0.9 of p1.
            var fr = FindIntersectionNearP1.Find(this.ShellNoHoles, p1, p2, 0.9);
            if (fr.IsDone)
            {
                intersection = fr.Intersection;
            }

            var edge = new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge();

            // Angle records the complement of maxAngle rather than the point's own angle.
            LoftPoint point = new LoftPoint()
            {
                Angle = missingAngle,
                Direction = innerPointDir,
                Location = intersection,
                NormalToShell = lp.NormalToShell,
                NormalToSide = lp.NormalToSide,
                Tangent = lp.Tangent,
                ParamOnEdge = lp.ParamOnEdge,
            };

            LoftEdge result = new LoftEdge()
            {
                Edge = edge,
                LoftPoint = point
            };

            return result;
        }

        /// <summary>
        /// Handles points tilted past the limit on the negative side, and also the Outer type with
        /// maxAngle 0. The shell normal is rotated by maxAngle about the tangent. The segment
        /// starts one overlap beyond the location along that direction and runs back thickness plus
        /// two overlaps. For example, with thickness 2, overlap 0.5 and maxAngle 0, it goes from
        /// 0.5 outside to 2.5 inside the location.
        /// </summary>
        LoftEdge MakeCombinedFromOuter(PointsOnEdge pointsOnEdge, LoftPoint lp, double maxAngle)
        {
            double missingAngle = Math.PI / 2.0 - maxAngle;
            double thickness = Thickness;

            if (!OCUtils.IsZero((missingAngle)))
            {
                thickness = Thickness / Math.Sin(missingAngle);
            }

            var axis = new OCgp_Ax1(lp.Location, lp.Tangent);

            if (pointsOnEdge.Edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                axis.Reverse();
            }

            var rotatedNormalToP = lp.NormalToShell.Rotated(axis, maxAngle);

            var p1 = lp.Location.Translated(rotatedNormalToP.ToVec(Overlapp));
            var p2 = p1.Translated(rotatedNormalToP.Reversed().ToVec(thickness + 2.0 * Overlapp));

            var edge = new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge();

            LoftPoint point = new LoftPoint()
            {
                Angle = missingAngle,
                Direction = rotatedNormalToP,
                Location = lp.Location,
                NormalToShell = lp.NormalToShell,
                NormalToSide = lp.NormalToSide,
                Tangent = lp.Tangent,
                ParamOnEdge = lp.ParamOnEdge,
            };

            LoftEdge result = new LoftEdge()
            {
                Edge = edge,
                LoftPoint = point
            };

            return result;
        }

        /// <summary>
        /// Builds the segment along the point's stored direction, with thickness stretched by
        /// 1/sin(π/2 - angle). Angle 0 leaves it unchanged, and angle π/6 stretches 2 to about
        /// 2.31; the point's own angle is recorded.
        /// </summary>
        LoftEdge MakeCombinedRespectAngle(LoftPoint outerPoint, double angleOfPoint)
        {
            double missingAngle = Math.PI / 2.0 - angleOfPoint;

            var dir = outerPoint.Direction;

            double thickness = Thickness;

            if (!OCUtils.IsZero((missingAngle)))
            {
                thickness = Thickness / Math.Sin(missingAngle);
            }

            var p1 = outerPoint.Location.Translated(dir.ToVec(Overlapp));
            var p2 = p1.Translated(dir.Reversed().ToVec(thickness + 2.0 * Overlapp));

            var edge = new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge();

            LoftPoint point = new LoftPoint()
            {
                Angle = angleOfPoint,
                Direction = dir,
                Location = outerPoint.Location,
                NormalToShell = outerPoint.NormalToShell,
                NormalToSide = outerPoint.NormalToSide,
                Tangent = outerPoint.Tangent,
                ParamOnEdge = outerPoint.ParamOnEdge,
            };

            LoftEdge result = new LoftEdge()
            {
                Edge = edge,
                LoftPoint = point
            };

            return result;
        }

        enum FindMethod
        {
            ByPoint,
            ByCurve,
            ByProjection
        }

        /// <summary>
        /// Candidate target: the inner point group, a parameter on its curve, and the distance from
        /// the query point.
        /// </summary>
        class FindInnerLoftEdgeResult
        {
            public PointsOnEdge LoftEdge;
            public double Parameter;
            public double Distance;
        }

        /// <summary>
        /// Keeps the nearest candidate over all inner groups and returns null when none is found. A
        /// candidate replaces the current best only if its parameter is within the edge's range up
        /// to PConfusion, so a nearer but out-of-range hit is dropped rather than compared further.
        /// </summary>
        FindInnerLoftEdgeResult Find(OCgp_Pnt point, OCgp_Dir direction, LoftPointsMakerResult inner, FindMethod methodType)
        {
            FindInnerLoftEdgeResult lowerDistance = null;
            foreach (var le in inner.Points)
            {
                FindInnerLoftEdgeResult current = FindEdge(point, direction, le, methodType);

                if (current != null)
                {
                    if (lowerDistance == null || (current.Distance < lowerDistance.Distance))
                    {
                        // avoid points out of range of the edge, project may results outo of range param
                        if (current.LoftEdge.EdgeOnShell.IsInRange(current.Parameter, OCPrecision.PConfusion()))
                        {
                            lowerDistance = current;
                        }
                    }
                }
            }

            return lowerDistance;
        }

        FindInnerLoftEdgeResult FindEdge(OCgp_Pnt point, OCgp_Dir direction, PointsOnEdge le, FindMethod methodType)
        {
            FindInnerLoftEdgeResult r = null;

            if (methodType == FindMethod.ByPoint)
            {
                r = FindNearestPoint(point, le);
            }
            else if (methodType == FindMethod.ByCurve)
            {
                r = FindWithCurve(point, direction, le);
            }
            else if (methodType == FindMethod.ByProjection)
            {
                r = FindWithProjection(point, le);
            }
            else
            {
                // Unreachable with the three defined methods; guards against other enum values.
                throw new Exception("Invalid FindMethod");
            }

            return r;
        }

        private static FindInnerLoftEdgeResult FindWithProjection(OCgp_Pnt point, PointsOnEdge le)
        {
            OCGeomAPI_ProjectPointOnCurve proj = new OCGeomAPI_ProjectPointOnCurve(point, le.EdgeOnShell.Curve);

            // The reported parameter is the nearest projection and may fall outside the edge
            // range; Find filters that out.
            if (proj.NbPoints() > 0)
            {
                FindInnerLoftEdgeResult current = new FindInnerLoftEdgeResult() { Distance = proj.LowerDistance(), Parameter = proj.LowerDistanceParameter(), LoftEdge = le };
                return current;
            }

            return null;
        }

        private static FindInnerLoftEdgeResult FindWithCurve(OCgp_Pnt point, OCgp_Dir direction, PointsOnEdge le)
        {
            FindInnerLoftEdgeResult lowerDistance = null;
            OCgp_Lin line = new OCgp_Lin(point, direction);
            OCGeom_Line geomLine = new OCGeom_Line(line);

            // Each extremum pair gives a parameter on the inner curve; the distance is measured
            // from the probe point to that curve point, not between the curve and the line.
            OCGeomAPI_ExtremaCurveCurve extrema = new OCGeomAPI_ExtremaCurveCurve(le.EdgeOnShell.Curve, geomLine);
            for (int i = 1; i <= extrema.NbExtrema(); ++i)
            {
                double p1 = 0.0;
                double p2 = 0.0;
                extrema.Parameters(i, ref p1, ref p2);

                OCgp_Pnt clPnt = le.EdgeOnShell.Curve.Value(p1);
                double distance = point.Distance(clPnt);

                FindInnerLoftEdgeResult current = new FindInnerLoftEdgeResult() { Distance = distance, Parameter = p1, LoftEdge = le };

                if (lowerDistance == null || (current.Distance < lowerDistance.Distance))
                {
                    // avoid points out of range of the edge
                    if (current.LoftEdge.EdgeOnShell.IsInRange(current.Parameter, OCPrecision.PConfusion()))
                    {
                        lowerDistance = current;
                    }
                }
            }

            return lowerDistance;
        }

        private static FindInnerLoftEdgeResult FindNearestPoint(OCgp_Pnt point, PointsOnEdge le)
        {
            FindInnerLoftEdgeResult lowerDistance = null;
            foreach (var p in le.LoftPoints)
            {
                // Uses the stored parameter of an existing loft point; an empty group returns
                // null, and ties keep the first point.
                FindInnerLoftEdgeResult current = new FindInnerLoftEdgeResult() { Distance = p.Location.Distance(point), Parameter = p.ParamOnEdge, LoftEdge = le };

                if (lowerDistance == null || (current.Distance < lowerDistance.Distance))
                {
                    lowerDistance = current;
                }
            }
            return lowerDistance;
        }
    }
}
