/*
 * Turns wires into point lists according to SegmentationParameters and maps those points between
 * 3D and 2D through an ISurfaceCoordCalculator. The static methods segment wires edge by edge, and
 * the instance methods apply the stored parameters and calculator. Debug summaries are produced
 * only when the static flag is set.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib.WindingMaking
{
    public class WindingMaker
    {
        /// <summary>
        /// SegmentateWire and To2D call the point-summary helpers only when this flag is true.
        /// </summary>
        private static bool DebugLogWindingConversion = false;
        private SegmentationParameters segmentationParams;

        private ISurfaceCoordCalculator calculator;

        public WindingMaker(ISurfaceCoordCalculator calculator, SegmentationParameters segmentationParams)
        {
            this.segmentationParams = segmentationParams;
            this.calculator = calculator;
        }


        /// <summary>
        /// 计算内部分割点 
        /// </summary>
        public OCTopoDS_Wire GetProjectedInnerWire(OCTopoDS_Wire innerWire)
        {
            // If the inner wire yields no points, the result is null and no wire is built.
            List<OCgp_Pnt> projectedInnerPoints = GetProjectedInnerPoints(innerWire);
            if (projectedInnerPoints.Count == 0)
            {
                return null;
            }

            return TopoCast.WireFromPoints(projectedInnerPoints);
        }

        public static List<OCgp_Pnt> GetSegementatedWire(OCTopoDS_Wire wire, SegmentationParameters segmentationParameters)
        {
            var result = new List<OCgp_Pnt>();
            // The points of each edge are appended in the wire's edge order, so the result follows
            // the wire's path.
            var edges = wire.EdgesOfWire().ToList();
            foreach (var edge in edges)
            {
                result.AddRange(GetSegementatedEdge(edge, segmentationParameters));
            }

            return result;
        }

        public static IEnumerable<OCgp_Pnt> GetSegementatedEdges(IEnumerable<OCTopoDS_Edge> edges, SegmentationParameters segmentationParameters)
        {
            foreach (var edge in edges)
            {
                foreach (var p in GetSegementatedEdge(edge, segmentationParameters))
                {
                    yield return p;
                }
            }
        }

        public static IEnumerable<OCgp_Pnt> GetSegementatedEdge(OCTopoDS_Edge edge, SegmentationParameters segmentationParameters)
        {
            // The deflection, the maximum straight segment length and the WithControl option are
            // passed straight to the edge-level segmentation.
            return edge.GetSegementatedEdge(
                segmentationParameters.Deflection,
                segmentationParameters.MaximumStraightSegmentLength,
                segmentationParameters.WithControl);
        }
        
        public List<OCgp_Pnt> GetSegementatedWire(OCTopoDS_Wire wire)
        {
            return GetSegementatedWire(wire, segmentationParams);
        }

        /// <summary>
        /// 对内部线分割并投影到面上
        /// </summary>
        /// <param name="innerWire"></param>
        /// <returns></returns>
        public List<OCgp_Pnt> GetProjectedInnerPoints(OCTopoDS_Wire innerWire)
        {
            var innerSegementatedPoints = GetSegementatedWire(innerWire, segmentationParams);

            var projectedInnerPoints = new List<OCgp_Pnt>();
            // Each point goes to 2D and back to 3D, which places it on the calculator's surface.
            // The 3D point is taken from the Point of the returned value.
            foreach (var p in innerSegementatedPoints)
            {
                var p2d = calculator.To2D(p);
                var re = calculator.To3D(p2d);
                projectedInnerPoints.Add(re.Point);
            }

            // The projected points, drawn as arrows, and the original inner wire are added to a
            // DebugShapes collection named "debug".
            DebugShapes ds = new DebugShapes("debug");
            ds.AddShape("pointsOnInner", DebugShapes.MakeArrows(projectedInnerPoints));
            ds.AddShape("inner wire", innerWire);

            return projectedInnerPoints;
        }

        public List<OCgp_Pnt> SegmentateWire(OCTopoDS_Wire w)
        {
            var r = GetSegementatedWire(w);
            if (DebugLogWindingConversion)
            {
                LogPointSummary3D("WindingMaker.SegmentateWire", r);
            }
            return r;
        }

        public List<OCgp_Pnt2d> To2D(List<OCgp_Pnt> points3D)
        {
            // The whole list is converted in one call to the calculator. The input and output
            // summaries are logged only when the debug flag is set.
            var r = calculator.To2D(points3D);
            if (DebugLogWindingConversion)
            {
                LogPointSummary3D("WindingMaker.To2D.input3D", points3D);
                LogPointSummary2D("WindingMaker.To2D.output2D", r);
            }
            return r;
        }

        private static void LogPointSummary3D(string stage, List<OCgp_Pnt> points)
        {
            if (points == null)
            {
                return;
            }
            if (points.Count == 0)
            {
                return;
            }

            var bounds = points.Bounds();
            var first = points.First();
            var last = points.Last();
        }

        private static void LogPointSummary2D(string stage, List<OCgp_Pnt2d> points)
        {
            if (points == null)
            {
                return;
            }
            if (points.Count == 0)
            {
                return;
            }

            var bounds = points.Bounds();
            var first = points.First();
            var last = points.Last();
        }
    }
}
