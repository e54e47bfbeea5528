/*
 * Pairs a point on an edge with a corresponding point on a line.
 */
using BELTETRA.OCDotNet;

namespace VelviZa.FrameEditor.Tools
{
    public class ProjectEdgeResult
    {
        public OCgp_Pnt PointOnEdge;
        public OCgp_Pnt PointOnLine;



    }
}
