/*
 * Samples an edge's replacement edges into 2D points and maps those points to 3D through a surface
 * coordinate calculator. The original 2D edge is kept alongside both point lists. Make puts the
 * replacement edges in the original edge's direction before sampling them. MakeEdges builds 3D
 * edges from the sampled points, and Transform moves both point lists together.
 */
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.WindingMaking;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class SketchOfEdge
    {
        public static SketchOfEdge Make(OCTopoDS_Edge edge2D, IEnumerable<OCTopoDS_Edge> newEdges2D, ISurfaceCoordCalculator calc, SegmentationParameters segmentationParameters)
        {
            // For a reversed original edge, the replacement edges are reversed and reordered. The
            // sampled points then run in the same direction as the original edge within its wire.
            if (edge2D.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                var reversedEdges = new List<OCTopoDS_Edge>();
                foreach (var newEdge in newEdges2D)
                {
                    reversedEdges.Insert(0, newEdge.Reversed().AsEdge()); //Reverse every new edge and change also the order of the new edges
                }
                newEdges2D = reversedEdges;
            }

            var pointsOfEdge2D = WindingMaker.GetSegementatedEdges(newEdges2D, segmentationParameters).ToList();
            // The 2D samples are first converted by To2D and then mapped to surface 3D coordinates
            // by the calculator.
            var pointsOfEdge3D = calc.To3D(pointsOfEdge2D.To2D()).ToList();

            return new SketchOfEdge(edge2D, pointsOfEdge2D, pointsOfEdge3D);
        }

        public OCTopoDS_Edge OrginalEdge2D { get; private set; }
        public List<OCgp_Pnt> PointsOfEdge2D { get; private set; }
        public List<OCgp_Pnt> PointsOfEdge3D { get; private set; }

        public SketchOfEdge(OCTopoDS_Edge orginalEdge2D, List<OCgp_Pnt> pointsOfEdge2D, List<OCgp_Pnt> pointsOfEdge3D)
        {
            OrginalEdge2D = orginalEdge2D;
            PointsOfEdge2D = pointsOfEdge2D;
            PointsOfEdge3D = pointsOfEdge3D;
        }

        /// <summary>
        /// Edges are rebuilt from the current 3D points, so they reflect any earlier Transform.
        /// </summary>
        public IEnumerable<OCTopoDS_Edge> MakeEdges()
        {
            return PointsOfEdge3D.EdgesFromPoints();
        }

        /// <summary>
        /// Applies the same transform to both point lists and replaces each list with a new one. A
        /// null list is left as it is.
        /// </summary>
        public void Transform(OCgp_Trsf tr)
        {
            if (PointsOfEdge3D != null)
            {
                PointsOfEdge3D = PointsOfEdge3D.TransFormed(tr).ToList();
            }
            if (PointsOfEdge2D != null)
            {
                PointsOfEdge2D = PointsOfEdge2D.TransFormed(tr).ToList();
            }
        }
    }
}
