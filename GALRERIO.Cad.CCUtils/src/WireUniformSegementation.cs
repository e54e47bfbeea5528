/*
 * Turns a wire into sample points: evenly spaced in parameter per edge or over the whole composite
 * curve, or chosen by a deflection limit. The whole-wire sampler also adds points where
 * consecutive edges turn by more than 25 degrees, and the point-list overloads build a wire from
 * their points before sampling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class WireUniformSegementation
    {
        /// <summary>
        /// Delegates to UniformWholeWire, so a zero length falls back to 2.5 and corner points are
        /// added.
        /// </summary>
        public static List<OCgp_Pnt> SegmentateUniform(this OCTopoDS_Wire wire, double segmentLengt)
        {
            return UniformWholeWire(wire, segmentLengt);
        }


        /// <summary>
        /// Samples each edge on its own with both ends included, so a vertex shared by two edges
        /// appears twice.
        /// </summary>
        public static List<OCgp_Pnt> UniformPerEdge(this OCTopoDS_Wire wire, double segmentLengt)
        {
            var pointsAll = new List<OCgp_Pnt>();

            foreach (var edge in OCIt.EdgesOfWire(wire))
            {
                var firstParam = 0.0; var lastParam = 0.0;
                var cer = edge.Curve(out firstParam, out lastParam);

                var len = edge.Length();
                if (edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                {
                    var tmp = firstParam;
                    firstParam = lastParam;
                    lastParam = tmp;
                }
                // Example: length 11 with segment 2.5 gives round(4.9)+1 = 6 points, while length
                // 10 gives round(4.5) = 4 by banker's rounding, so 5 points.
                var N = (int)Math.Round(len / segmentLengt + 0.5) + 1;
                if (N < 2)
                    N = 2;
                var deltaParam = (lastParam - firstParam) / (N - 1);
                for (int i = 0; i < N; i++)
                {
                    var param = firstParam + deltaParam * i;
                    pointsAll.Add(cer.Value(param));
                }
            }
            return pointsAll;
        }



        public static List<OCgp_Pnt> UniformWholeWireDeflection(this OCTopoDS_Wire wire, double deflection)
        {
            var needreverse = wire.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED;
            var pointsAll = new List<OCgp_Pnt>();

            var adWire = new OCBRepAdaptor_CompCurve(wire, false);
            var ucd = new OCGCPnts_UniformDeflection(adWire, deflection, true);

            var NN = ucd.NbPoints();

            var pars = new List<double>();
            // Parameters are read 1-based, then sorted ascending and reversed for a reversed wire,
            // so the points follow the wire's orientation.
            for (var i = 1; i <= NN; i++)
            {
                var par = ucd.Parameter(i);
                pars.Add(par);

            }

            pars.Sort();

            if (needreverse)
                pars.Reverse();

            foreach (var par in pars)
            {
                pointsAll.Add(adWire.Value(par));
            }
            return pointsAll;

        }

        public static List<OCgp_Pnt> UniformWholeWire(this OCTopoDS_Wire wire, double segmentLengt)
        {
            double conAngle = ConvertExtensions.ToRadians(25); // kąt po którym podzielimy na odcinki ...

            var pointsAll = new List<OCgp_Pnt>();

            // Passing true makes the adaptor place knots by curvilinear abscissa, which the corner
            // step below depends on when it uses a running length as a parameter.
            var adWire = new OCBRepAdaptor_CompCurve(wire, true);

            var lenwire = wire.LengthOfWire();
            if (segmentLengt.IsZero())
                segmentLengt = 2.5;
            var firstParam = adWire.FirstParameter();
            var lastParam = adWire.LastParameter();
            var needreverse = wire.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED;
            if (needreverse)
            {
                var tmp = firstParam;
                firstParam = lastParam;
                lastParam = tmp;
            }
            // Example: length 10 with segment 2.5 yields N = 5 evenly spaced parameters including
            // both ends. Any N below 3 is raised, so both ends and a midpoint are always sampled.
            var N = (int)Math.Round(lenwire / segmentLengt + 0.5) + 1;
            if (N < 3)
                N = 3;
            var deltaParam = (lastParam - firstParam) / (N - 1);
            var pars = new List<double>();
            for (int i = 0; i < N; i++)
            {
                var param = firstParam + deltaParam * i;
                pars.Add(param);
            }
            var wires = OCIt.EdgesOfWire(wire).ToList();
            var lenWire = 0.0;
            // Only consecutive edges in list order are compared, so the junction between the last
            // and first edge of a closed wire is not tested.
            for (var i = 0; i < wires.Count - 1; i++)
            {
                var w = wires[i];
                var nw = wires[i + 1];
                lenWire += w.Length();
                var d1 = GetDirOfEdge(w);
                var d2 = GetDirOfEdge(nw);
                var ang = d1.Angle(d2);

                if (ang > conAngle)
                {
                    // The running length up to the end of edge i becomes an extra composite
                    // parameter.
                    pars.Add(lenWire);
                }
            }
            // Sorting merges the corner parameters with the even ones, and the reversal lists a
            // reversed wire's points in descending parameter order.
            pars.Sort();

            if (needreverse)
                pars.Reverse();

            foreach (var par in pars)
            {
                pointsAll.Add(adWire.Value(par));
            }
            return pointsAll;
        }
        /// <summary>
        /// Uses the chord from the first to the last vertex, so curvature inside an edge does not
        /// affect the corner test.
        /// </summary>
        private static OCgp_Dir GetDirOfEdge(OCTopoDS_Edge e1)
        {
            OCgp_Pnt P1 = e1.FirstVertex().ToPoint();
            OCgp_Pnt Pn = e1.LastVertex().ToPoint();
            return P1.Direction(Pn);
        }
        public static OCTopoDS_Wire SegmentateUniformToWire(this OCTopoDS_Wire wire, double segmentLengt)
        {
            return SegmentateUniform(wire, segmentLengt).WireFromPoints();
        }

        public static List<OCgp_Pnt> SegmentateUniformToWire(this IEnumerable<OCgp_Pnt> points, double segmentLengt)
        {
            return SegmentateUniform(points.WireFromPoints(), segmentLengt);
        }

        public static List<OCgp_Pnt2d> SegmentateUniformToWire(this IEnumerable<OCgp_Pnt2d> points, double segmentLengt)
        {
            // 2D points are converted to 3D to build and sample the wire, then converted back to
            // 2D.
            return SegmentateUniform(points.To3D().WireFromPoints(), segmentLengt).To2D().ToList();
        }
    }
}
