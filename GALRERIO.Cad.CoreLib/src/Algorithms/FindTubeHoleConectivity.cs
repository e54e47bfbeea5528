/*
 * Finds pairs of holes on different tubes that share a boundary wire, meaning the two openings
 * coincide. Each unordered tube pair is checked once, and pairs are skipped when either tube has
 * no holes or when IsOut reports them apart. A hole pair qualifies only if at least one of the two
 * holes is HoleType.Hole. Their outer and inner wires are then compared in all four combinations.
 * Two wires match when their lengths agree under OCUtils.EqualValue and every vertex of the first
 * lies within 0.2 of some edge curve of the second.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;
using static GALRERIO.Cad.CCUtils.TopoCast;
using static System.Math;
using static GALRERIO.Cad.CCUtils.TopoExtensions;
using static GALRERIO.Cad.CCUtils.OCUtils;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    public class TubeHoleConnection
    {
        public TubeHole Hole1;
        public TubeHole Hole2;

        public TubeHoleConnection(TubeHole h1, TubeHole h2)
        {
            Hole1 = h1;
            Hole2 = h2;
        }
    }

    public class FindTubeHoleConectivityResult
    {
        /// <summary>
        /// Compares by reference identity; the casts to object bypass any overloaded operator. The
        /// check is a linear scan of Connections.
        /// </summary>
        public bool ContainsHole(TubeHole h)
        {
            foreach (var con in Connections)
            {
                if ((object)h == (object)con.Hole1 || (object)h == (object)con.Hole2)
                    return true;
            }
            return false;
        }

        public List<TubeHoleConnection> Connections = new List<TubeHoleConnection>();
    }
    public static class FindTubeHoleConectivity
    {

        /// <summary>
        /// The input is enumerated once into a list. Hole1 always comes from the tube that appears
        /// earlier in that list. A hole can occur in several connections.
        /// </summary>
        public static FindTubeHoleConectivityResult FindConnectivity(IEnumerable<Tube> tubes)
        {
            var ts = new List<Tube>(tubes);
            var re = new FindTubeHoleConectivityResult();
            for (int i = 0; i < ts.Count; i++)
            {
                var tube1 = ts[i];
                if (tube1.TubeHoles == null)
                    continue;
                for (int j = i + 1; j < ts.Count; j++)
                {
                    var tube2 = ts[j];
                    if (tube2.TubeHoles == null)
                        continue;
                    if (tube1.IsOut(tube2))
                        continue;
                    for (int k = 0; k < tube1.TubeHoles.Count; k++)
                    {
                        var hole1 = tube1.TubeHoles[k];
                        for (int l = 0; l < tube2.TubeHoles.Count; l++)
                        {
                            var hole2 = tube2.TubeHoles[l];
                            if (hole2.HoleType == HoleType.Hole || hole1.HoleType == HoleType.Hole)
                            {
                                if (SharewWire(hole1, hole2))
                                    re.Connections.Add(new TubeHoleConnection(hole1, hole2));
                            }
                        }
                    }
                }
            }
            return re;
        }

        /// <summary>
        /// The test runs one way only: vertices of w1 are checked against w2, but not the reverse.
        /// Either wire being null gives false. The length check, with 2 passed to EqualValue, runs
        /// first and rejects most pairs cheaply before any projection.
        /// </summary>
        static bool SameWire(OCTopoDS_Wire w1, OCTopoDS_Wire w2)
        {

            if (w1 == null || w2 == null)
                return false;

            var l1 = w1.LengthOfWire();
            var l2 = w2.LengthOfWire();
            if (!OCUtils.EqualValue(l1, l2, 2))
                return false;
            foreach (var p1 in w1.VerticesPoints())
            {
                if (!PointOnWire(w2, p1))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true on the first of the four wire combinations that matches. A null inner wire
        /// just makes its combinations fail.
        /// </summary>
        static bool SharewWire(TubeHole hole1, TubeHole hole2)
        {
            if (SameWire(hole1.OuterWire, hole2.OuterWire))
                return true;
            if (SameWire(hole1.OuterWire, hole2.InnerWire))
                return true;
            if (SameWire(hole1.InnerWire, hole2.OuterWire))
                return true;
            if (SameWire(hole1.InnerWire, hole2.InnerWire))
                return true;
            return false;
        }
        /// <summary>
        /// Projects the point onto each edge's underlying curve. It returns true as soon as a
        /// projection lies within 0.2 of the point. Edges without a curve, and failed projections,
        /// are skipped.
        /// </summary>
        static bool PointOnWire(OCTopoDS_Wire wire, OCgp_Pnt p)
        {
            foreach (var edge in wire.EdgesOfWire())
            {
                var c = OCUtils.CurveFromEdge(edge);
                if (c != null)
                {
                    var p2 = OCUtils.ProjectPointOnCurve(p, c);
                    if (p2 != null)
                    {
                        if (p.EqualPoint(p2, 0.2))
                            return true;
                    }
                }

            }
            return false;
        }
    }
}
