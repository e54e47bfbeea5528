/*
 * Maps a hole's cut points to 2D winding coordinates. The periodic Y coordinate is unwrapped so
 * the path stays continuous across the seam of the profile. Repeated consecutive points are
 * dropped, and bounds are grown from the unwrapped points. For start and end contours, the list is
 * then reversed when needed so that Y runs in a fixed direction from first to last point.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using System.Collections.Generic;
using System.Linq;
using System;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    /// <summary>
    /// Creates the winding points from the flatt hole cutpoints
    /// </summary>
    public class MakeWindingPoints
    {
        public MakeWindingPointsResult Make(FlattHole flattHole, Tube tube, bool close)
        {
            TubeHole tubeHole = flattHole.TubeHole;
            List<CutPoint> cutPoints = flattHole.CutPointMakerResult.CutPoints;

            MakeWindingPointsResult result = new MakeWindingPointsResult();

            // The winding Y repeats with this period, which is the basis for the seam detection
            // below.
            double period = tube.Profile.OuterContour.Period;
            double offset = 0.0;
            double? previousV = null;

            OCgp_Pnt2d prevPoint = null;
            foreach (var cutpoint in cutPoints)
            {
                var windingCutPoint = new WindingCutPoint();

                OCgp_Pnt2d p2d = tube.GetWindingCoordinate(cutpoint.Point);
                p2d = new OCgp_Pnt2d(p2d);
                double v = p2d.Y();

                if (prevPoint != null)
                {
                    // prevPoint holds the previous raw Y, not the unwrapped one, so duplicates are
                    // detected in raw coordinates. A duplicate is skipped and leaves the bounds
                    // and offset untouched.
                    if(OCUtils.EqualPoint(prevPoint, p2d))
                    {
                        prevPoint = p2d;
                        continue;
                    }

                    if (previousV.HasValue)
                    {
                        var delta = previousV.Value - v;
                        // A jump larger than 0.8 of the period is read as a seam crossing. With a
                        // period of 100, going from 98 to 3 gives a delta of 95, so the offset
                        // grows by 100 and the point is stored at 103. Going from 2 to 97 lowers
                        // the offset by 100, giving -3.
                        if (Math.Abs(delta) > 0.8 * period)
                        {
                            if (delta > 0.0) offset += period;
                            else if (delta < 0.0) offset -= period;
                        }

                    }
                }

                p2d = new OCgp_Pnt2d(p2d.X(), p2d.Y() + offset);

                result.BoundX.Join(p2d.X());
                result.BoundY.Join(p2d.Y());

                windingCutPoint.P2d = p2d;
                windingCutPoint.CutPoint = cutpoint;
                result.WindingCutPoints.Add(windingCutPoint);

                // Stores the raw Y so the next delta compares raw values, while the offset keeps
                // accumulating the unwrapping.
                prevPoint = new OCgp_Pnt2d(p2d.X(), v);
                previousV = v;
            }

            var points3D = result.WindingCutPoints.ConvertAll(pp => pp.P2d.To3D());

            // At least one point must survive the loop, because First() and Last() throw on an
            // empty list.
            var p1 = result.WindingCutPoints.First().P2d;
            var p2 = result.WindingCutPoints.Last().P2d;

            double lowestY1 = p1.Y();
            double lowestY2 = p2.Y();

            // A StartContour keeps the first Y at or below the last Y, and an EndContour keeps it
            // at or above. Any other hole type keeps its order. Reversing changes neither the
            // bounds nor the coordinates.
            if (tubeHole.HoleType == HoleType.StartContour)
            {
                if (lowestY1 > lowestY2)
                {
                    result.Reversed = true;
                    result.WindingCutPoints.Reverse();
                }
            }
            else if(tubeHole.HoleType == HoleType.EndContour)
            {
                if (lowestY1 < lowestY2)
                {
                    result.Reversed = true;
                    result.WindingCutPoints.Reverse();
                }
            }

            return result;
        }

        private void ShiftPoints(List<WindingCutPoint> windingCutPoints, double offset)
        {
            foreach (var p in windingCutPoints)
            {
                // Shifts Y in place on each point's existing P2d object.
                p.P2d.SetY(p.P2d.Y() + offset);
            }
        }

        /// <summary>
        /// Finds the smallest Y, with the first point winning ties. An empty input gives null.
        /// </summary>
        private WindingCutPoint FindLowestPoint(IEnumerable<WindingCutPoint> windingCutPoints)
        {
            WindingCutPoint lowest = null;
            foreach (var p in windingCutPoints)
            {
                if(lowest == null || p.P2d.Y() < lowest.P2d.Y())
                {
                    lowest = p;
                }
            }

            return lowest;
        }
       
    }
}
