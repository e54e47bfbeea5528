/*
 * Converts between world coordinates (double) and Clipper integer coordinates at a fixed scale of
 * 100. Values are rounded through Clipper.Round, so world precision is two decimal places.
 * Extension methods map single values, squared values, points and paths in both directions between
 * IntPoint and the OC point types. Further helpers intersect two closed paths with Clipper and
 * compute bounds via the OC point conversion.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System.Collections.Generic;
using System;
using BELTETRA.OCDotNet;
using System.Linq;

namespace SOLSAREL.Models
{
    class ClipperException : Exception
    {
        public ClipperException(string description) : base(description) //constructor
        {
        }
    }

    public static class ClipperConvert
    {
        /// <summary>
        /// Example: a world value of 1.234 becomes Round(123.4) = 123, and converting 123 back
        /// gives 1.23.
        /// </summary>
        private static readonly double CLIPPER_SCALE = 100.0;
        private static readonly double CLIPPER_SCALE_REV = 1.0 / CLIPPER_SCALE;

        public static Int64 ToClipper(this double worldValue)
        {
             return Clipper.Round(worldValue * CLIPPER_SCALE);
        }

        public static double ToWorld(this Int64 value)
        {
            return value * CLIPPER_SCALE_REV; 
        }

        /// <summary>
        /// Squared quantities such as areas or squared lengths need the factor applied twice; for
        /// example, 10000 in Clipper units is 1.0 in world units.
        /// </summary>
        public static double ToWorldSqr(this Int64 valueSqr)
        {
            return valueSqr * CLIPPER_SCALE_REV * CLIPPER_SCALE_REV;
        }

        public static Int64 ToClipperSqr(this double valueSqr)
        {
            return Clipper.Round(valueSqr * CLIPPER_SCALE * CLIPPER_SCALE);
        }

        public static OCgp_Pnt ToOCC(this IntPoint pnt)
        {
            // Clipper points are planar, so Z is always set to 0.
            return new OCgp_Pnt(ToWorld( pnt.X ),ToWorld( pnt.Y ),0 ) ;
        }

        public static OCgp_Pnt2d ToOCC2D(this IntPoint pnt)
        {
            return new OCgp_Pnt2d(ToWorld(pnt.X), ToWorld(pnt.Y));
        }

        public static IntPoint ToClippPoint(this OCgp_Pnt pnt)
        {
            return new IntPoint(pnt.X().ToClipper(), pnt.Y().ToClipper());
        }

        /// <summary>
        /// The face is built through 3D points with Z = 0, then a wire from those points, then a
        /// face from that wire.
        /// </summary>
        internal static OCTopoDS_Face ToFace(this List<IntPoint> polygon)
        {
            return polygon.ToOccPoints().WireFromPoints().MakeFace();
        }

        public static IntPoint ToClippPoint(this OCgp_Pnt2d pnt)
        {
            return new IntPoint(pnt.X().ToClipper(), pnt.Y().ToClipper());
        }

        public static List<IntPoint> ToClippPath(this IEnumerable<OCgp_Pnt> points)
        {
            List<IntPoint> results = new List<IntPoint>();
            foreach (var pnt in points)
            {
                results.Add(pnt.ToClippPoint());
            }
            return results;
        }

        public static List<IntPoint> ToClippPath(this IEnumerable<OCgp_Pnt2d> points)
        {
            List<IntPoint> results = new List<IntPoint>();
            foreach (var pnt in points)
            {
                results.Add(pnt.ToClippPoint());
            }
            return results;
        }

        public static List<OCgp_Pnt> ToOccPoints(this List<IntPoint> path)
        {
            List<OCgp_Pnt> results = new List<OCgp_Pnt>();
            foreach(IntPoint value in path)
            {
                results.Add(value.ToOCC());
            }
            return results;
        }


        public static List<OCgp_Pnt2d> ToOccPoints2D(this List<IntPoint> path)
        {
            List<OCgp_Pnt2d> results = new List<OCgp_Pnt2d>();
            foreach (var value in path)
            {
                results.Add(ToOCC2D(value));   
            }
            return results;
        }

        /// <summary>
        /// path1 is the subject and path2 the clip, and both are treated as closed. The solution
        /// may hold zero, one or several polygons.
        /// </summary>
        public static List<List<IntPoint>> IntersectionClosedPaths(List<IntPoint> path1, List<IntPoint> path2)
        {
            var clipper = new Clipper();
            clipper.AddPath(path1, PolyType.ptSubject, true);
            clipper.AddPath(path2, PolyType.ptClip, true);
            List<List<IntPoint>> solution = new List<List<IntPoint>>();
            clipper.Execute(ClipType.ctIntersection, solution);
            return solution;
        }

        public static BoundsXYZ GetBounds(this List<IntPoint> path)
        {
            return new BoundsXYZ(path.ToOccPoints());
        }

        public static BoundsXYZ GetBounds(this List<List<IntPoint>> paths)
        {
            // Starts from a default BoundsXYZ and joins the bounds of each path, so an empty list
            // returns that default.
            BoundsXYZ result = new BoundsXYZ();
            foreach(var path in paths)
            {
                result.Join(path.GetBounds());
            }
            return result;
        }
    }
}
