/*
 * Builds an integer (Clipper) polygon from the contours of a TubeCamItem. GetStartAndEnd picks the
 * contour items whose 2D path bounds reach the overall smallest and largest X and collects their
 * outer wire points. The constructor converts both point sets to Clipper paths and optionally
 * shifts them in Y by a rotation given as a fraction of the outer contour period. It then joins
 * them into one closed ring, optionally mirrors it about half the length and half the period, and
 * optionally moves it along X. If no start or end points are found, the result is an empty list.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Linq; 

namespace SOLSAREL.Models
{
    public class ClippPathMaker
    {
        /// <summary>
        /// Set only in the constructor; it is an empty list when GetStartAndEnd fails, so callers
        /// get no null.
        /// </summary>
        List<IntPoint> Polygon { get; }
        TubeCamItem camItem;

        /// <summary>
        /// Erzeugt einen polygonalen Weg aus Start und End-Pfad eines Centerline-Contours.
        /// Die Punkte sind ccw im Sinne der Umlaufzahl und niemals die Schlussecke dopliziert.
        /// </summary>
        public static List<IntPoint> MakePolygon(TubeCamItem camItem, bool isFlipped = false, double rotationRad = 0.0, double position = 0.0)
        {
            var polygon = new ClippPathMaker(camItem, isFlipped, rotationRad, position);
            return polygon.Polygon;
        }

        private ClippPathMaker(TubeCamItem camItem, bool isFlipped = false, double rotationRad = 0.0, double position = 0.0)
        {
            this.camItem = camItem;
            List<OCgp_Pnt2d> startPoints = new List<OCgp_Pnt2d>();
            List<OCgp_Pnt2d> endPoints = new List<OCgp_Pnt2d>();
            if (!GetStartAndEnd(camItem, startPoints, endPoints))
            {
                Polygon = new List<IntPoint>();
                return;
            }
            List<IntPoint> startPath = startPoints.ToClippPath();
            List<IntPoint> endPath = endPoints.ToClippPath();
            // The outer contour period is the Y range used both for the rotation shift and as the
            // mirror axis when flipped.
            var scale = camItem.Profile.OuterContour.Period;
            if (!rotationRad.IsZero())
            {
                // The rotation becomes a Y offset as a share of one period; for example, a period
                // of 100 and a quarter turn (π/2) give 100 · 0.25 = 25.
                var offset = scale * rotationRad / (2 * Math.PI);
                startPath.EnsureUpward();
                startPath = startPath.PermutateY( offset, scale);
                endPath.EnsureUpward();
                endPath = endPath.PermutateY(offset, scale); 
            }
            Polygon = MakePolygon(startPath, endPath);
            // Flipping mirrors about both centre lines, so the ring stays within the same length
            // and period bounds.
            if (isFlipped)
            {
                Polygon.MirrorX( 0.5 * camItem.Length);
                Polygon.MirrorY( 0.5 * scale);
            }
            if (!position.IsZero())
            {
                Polygon.Move( position, 0.0);
            }
            
        }

        /// <summary>
        /// Directing the start path upward and the end path downward makes the concatenation run up
        /// one side and back down the other; re-adding the first start point closes the ring.
        /// </summary>
        static private List<IntPoint> MakePolygon(List<IntPoint> startPath, List<IntPoint> endPath)
        {
            startPath.EnsureUpward();
            endPath.EnsureDownward();
            List<IntPoint> results = new List<IntPoint>();
            results.AddRange(startPath);
            results.AddRange(endPath);
            results.Add( startPath.First());
            return results;
        }

        /// <summary>
        /// Fills start and end from the contour items at the extreme X bounds and returns false
        /// when none can be found. The first pass considers only items with a non-null Path when
        /// finding minX and maxX. The second pass visits every child; an item whose bounds throw is
        /// silently skipped. Several items can match the same extreme, and their points are
        /// appended in child order.
        /// </summary>
        static private bool GetStartAndEnd(TubeCamItem camItem, List<OCgp_Pnt2d> start, List<OCgp_Pnt2d> end)
        {
            double? minX = null;
            double? maxX = null;
            foreach (var contourItem in camItem.Contours.Children)
            {
                if (contourItem.Path != null)
                {
                    var pathBounds = contourItem.GetPathBounds2D();
                    if (minX == null || pathBounds.X.Min < minX.Value)
                    {
                        minX = pathBounds.X.Min;
                    }
                    if (maxX == null || pathBounds.X.Max > maxX.Value)
                    {
                        maxX = pathBounds.X.Max;
                    }
                }
            }
            // No child has a Path, so no extremes exist.
            if (minX == null || maxX == null)
            {
                return false;
            }
            List<ContourItem> startItem = new List<ContourItem>();
            List<ContourItem> endItem = new List<ContourItem>();
            foreach (var contourItem in camItem.Contours.Children)
            {
                try
                {
                    var pathBounds = contourItem.GetPathBounds2D();
                    // EqualValue is used instead of ==, so an item matches only if its bound
                    // compares equal to the stored extreme under that comparison.
                    if (pathBounds.X.Min.EqualValue(minX.Value))
                    {
                        startItem.Add(contourItem);
                    }
                    if (pathBounds.X.Max.EqualValue(maxX.Value))
                    {
                        endItem.Add(contourItem);
                    }
                }
                catch
                {

                }
            }
            foreach (var item in startItem)
            {
                start.AddRange(item.BaseWires.OuterWire2D.PointsOfWire().To2D());
            }
            foreach (var item in endItem)
            {
                end.AddRange(item.BaseWires.OuterWire2D.PointsOfWire().To2D()); 
            }
            // Both sides must contribute points; otherwise the constructor falls back to an empty
            // polygon.
            return start.Count != 0 && end.Count != 0;
        }


        
    }
}
