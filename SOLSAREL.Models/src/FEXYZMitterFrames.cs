/*
 * Miters frames at their shared XYZ points: for each group from FEXYZShared.SharedPoints, the
 * straight parts meeting a non-reference Mitter point are collected and, when there are at least
 * two, passed to MitterAlgo. On success each tube gets its computed shape and the frames owning
 * the points rebuild their shapes. Every input frame rebuilds once more at the end, whether or not
 * any miter succeeded.
 */
namespace SOLSAREL.Models
{
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class FEXYZMitterFrames
    {
        public static void Miter(IEnumerable<FEFrame> frames)
        {
            new FEXYZMitterFrames(frames);
        }

        private FEXYZMitterFrames(IEnumerable<FEFrame> frames)
        {
            var shared = new FEXYZShared(frames);

            foreach (var xyzPointList in shared.SharedPoints())
            {
                var parts = FindParts(xyzPointList).ToList();

                if (parts.Count > 1)
                {
                    MitterAlgo mitter = new MitterAlgo();

                    var r = mitter.Calculate(parts);

                    if (r.Succes)
                    {
                        foreach (var item in r.Result)
                        {
                            item.Tube.Shape = item.ResultShape;
                        }

                        foreach (var xyz in xyzPointList)
                        {
                            var frame = xyz.AncestorOfType<FEFrame>();
                            frame.UpdateShape(false);
                        }
                    }
                }
            }

            foreach (var frame in frames)
            {
                frame.UpdateShape(false);
            }
        }

        /// <summary>
        /// A part is returned once for each Mitter point it touches at either end, so the same part
        /// can appear more than once.
        /// </summary>
        public static IEnumerable<FETubeStraightPart> FindParts(IEnumerable<FEXYZPoint> xyzPointList)
        {
            var mitters = GetMitters(xyzPointList).ToList();

            foreach (var mit in mitters)
            {
                var frame = mit.AncestorOfType<FEFrame>();

                if (mit.IsReferencePoint)
                    continue;

                foreach (var p in GetParts(mit, frame))
                {
                    yield return p;
                }
            }
        }

        private static IEnumerable<FETubeStraightPart> GetParts(FEXYZPoint xyzPoint, FEFrame frame)
        {
            foreach (var part in frame.AllStraightParts())
            {
                var p = xyzPoint.GetPoint();

                // Endpoints are compared with EqualPoint; a part matching the point at P1 is not
                // checked again at P2.
                if (part.P1.EqualPoint(p))
                    yield return part;
                else if (part.P2.EqualPoint(p))
                    yield return part;
            }
        }

        private static IEnumerable<FEXYZPoint> GetMitters(IEnumerable<FEXYZPoint> xyzPointList)
        {
            return xyzPointList.Where(p => p.ConnectionType == ConnectionType.Mitter);
        }
    }
}
