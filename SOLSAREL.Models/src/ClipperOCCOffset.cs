/*
 * Offsets an OC wire by a distance using Clipper. The wire's points are taken as 2D and scaled to
 * Clipper integers, then offset as an open path with miter joins and butt ends. A tail of the
 * first resulting polygon is converted back into a wire. Any failure, empty result or too-short
 * result returns null.
 */
using System;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Linq;
using static GALRERIO.Cad.CCUtils.CompareExtensions;

namespace SOLSAREL.Models
{
    public static class ClipperOCCOffset
    {
        /// <summary>
        /// i.e. Zuruecksetzen einer TCP-Projektion
        /// </summary>
        public static OCTopoDS_Wire Offset(OCTopoDS_Wire wire, double offset)
        {
            try
            {
                List<IntPoint> path = wire.PointsOfWire().To2D().ToClippPath();
                // The ClipperOffset arguments are the miter limit (2) and the arc tolerance
                // (0.25).
                ClipperOffset offsetPath = new ClipperOffset(2, 0.25);
                offsetPath.AddPath(path, JoinType.jtMiter, EndType.etOpenButt);
                List<List<IntPoint>> offsetPaths= new List<List<IntPoint>>();
                // The distance is scaled by the same factor of 100 as the points.
                offsetPath.Execute( ref offsetPaths, offset.ToClipper());
                if (offsetPaths.Count == 0)
                {
                    return null;
                }
                var offsetPoints = offsetPaths.First().ToOccPoints();
                if (offsetPoints.Count < 2)
                {
                    return null;
                }
                offsetPoints.EnsureClosed();
                // The returned wire starts at index path.Count − 1 of the closed offset points;
                // for example, a 3-point input keeps the offset points from index 2 to the end.
                int start = path.Count - 1;
                int count = offsetPoints.Count - start;
                return offsetPoints.GetRange(start, count).WireFromPoints();
            }
            catch
            {
            }
            return null;
        }

    }
}
