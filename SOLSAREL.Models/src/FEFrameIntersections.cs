using GALRERIO.Cad.CCUtils;

using BELTETRA.OCDotNet;

using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Collects the intersections found for one frame, kept together with that frame.
    /// </summary>
    public sealed class FEFrameIntersections
    {
        public FEFrame OrginalFrame { get; }
        public List<FEFrameIntersectInfo> Intersections { get; } = new List<FEFrameIntersectInfo>();
        public FEFrameIntersections(FEFrame orginalFrame) => OrginalFrame = orginalFrame;
    }

    public sealed class FEFrameIntersectInfo
    {
        /// <summary>
        /// ParamOnEdge1/2 omgerekend naar de object op de frame
        /// vanaf de buigpunt.
        /// </summary>
        public double LengthOnFrame1;
        public double LengthOnFrame2;
        public FEPartIntersection Info;
        public int PartIndex1;
        public int PartIndex2;
    }

    public sealed class FEPartIntersection
    {
        public IntersectEdgesInfo Edges;
        public FETubePart Part1;
        public FETubePart Part2;
    }

    /// <summary>
    /// De info van een intersectie van twee edges
    /// </summary>
    public sealed class IntersectEdgesInfo
    {
        #region Public properties

        /// <summary>
        /// Het snijpunt
        /// </summary>
        public OCgp_Pnt IntersectionPoint { get; }

        /// <summary>
        /// De waarde van de parameter waar het snijpunt ligt op edge1
        /// </summary>
        public double ParamOnEdge1 { get; }

        /// <summary>
        /// waarde van de parmeter waar het snijpunt ligt op edge2
        /// </summary>
        public double ParamOnEdge2 { get; }

        /// <summary>
        /// De eerste edge
        /// </summary>
        public OCTopoDS_Edge Edge1 { get; }

        /// <summary>
        /// De tweede edge
        /// </summary>
        public OCTopoDS_Edge Edge2 { get; }

        /// <summary>
        /// De Curve van de edge1 van deze class
        /// </summary>
        public OCGeom_Curve Curve1 { get; }

        /// <summary>
        /// De curve van de Edge2 van deze class
        /// </summary>
        public OCGeom_Curve Curve2 { get; }

        /// <summary>
        /// De lengte van het gegeven edge1 van deze class
        /// </summary>
        public double Length1 { get; }

        /// <summary>
        /// De lengte van het gegeven edge2 van deze class
        /// </summary>
        public double Length2 { get; }

        #endregion

        #region CTor

        public IntersectEdgesInfo(OCgp_Pnt intersectionPoint,
                                  double paramOnEdge1,
                                  double paramOnEdge2,
                                  OCTopoDS_Edge edge1,
                                  OCTopoDS_Edge edge2)
        {
            IntersectionPoint = intersectionPoint;
            ParamOnEdge1 = paramOnEdge1;
            ParamOnEdge2 = paramOnEdge2;
            Edge1 = edge1;
            Edge2 = edge2;

            // Each length runs from the first parameter of the edge's curve to the intersection
            // parameter. Both lengths are computed once here, so they do not follow later changes
            // to the edges.
            double p1, p2;

            Curve1 = edge1.Curve(out p1, out p2);
            Length1 = FESplitTubeAlgo.Lenght(Curve1, p1, ParamOnEdge1);

            Curve2 = edge2.Curve(out p1, out p2);
            Length2 = FESplitTubeAlgo.Lenght(Curve2, p1, ParamOnEdge2);
        }

        #endregion
    }
}
