/*
 * Samples one edge lying between a side face and an out face into ParamOnEdge points, ordered
 * along the edge's orientation. The constructor stores the edge and faces and runs Calculate at
 * once. Calculate fetches the 3D curve, its adaptor, both surfaces and the edge's 2D curves on
 * each face, then fills the parameter list. Straight edges get evenly spaced parameters roughly
 * every 2 units; other curves get a uniform-deflection sampling using the parent contour's
 * deflection.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

using System;
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    public class EdgeOnFaces
    {
        List<ParamOnEdge> paramsOnEdges = new List<ParamOnEdge>();
        public IEnumerable<ParamOnEdge> Params => paramsOnEdges; 
        public EdgeOnFaces(TopoCountourData parent, OCTopoDS_Edge edge, OCTopoDS_Face faceOnSide, OCTopoDS_Face faceOnOut)
        {
            CountourData = parent;
            Edge = edge;
            FaceOnSide = faceOnSide;
            FaceOnOut = faceOnOut;
            Calculate();
        }
        public OCGeom_Curve Curve { get; private set; }
        public OCGeomAdaptor_Curve ACurve { get; private set; }

        public OCGeom2d_Curve CurveOnSide { get; private set; }
        public OCGeom2d_Curve CurveOnOutface { get; private set; }
        public TopoCountourData CountourData { get; }
        public OCTopoDS_Edge Edge { get; }
        public OCTopoDS_Face FaceOnSide { get; }
        public OCTopoDS_Face FaceOnOut { get; }
        public OCGeom_Surface SideSurface { get; private set; }
        public OCGeom_Surface OutSurface { get; private set; }

        static void Swap(ref double v1, ref double v2)
        {
            var tempValue = v1;
            v1 = v2; v2 = tempValue;
        }

        private void Calculate()
        {
            var faceS = FaceOnSide;
            var faceO = FaceOnOut;



            SideSurface = FaceOnSide.Surface();
            OutSurface = FaceOnOut.Surface();
            _ = CountourData.Resolution;
            var deflectionUniform = CountourData.Deflection;
            double first1 = 0.0;
            double last1 = 0.0;
            double FirstLength =  0.0;
            double LastLength =  0.0;

            var edge = Edge;
            Curve = edge.Curve(out first1, out last1);
            
            ACurve = new OCGeomAdaptor_Curve(Curve, first1, last1);
           
            // Both calls share FirstLength and LastLength, so the second overwrites the first's
            // range; neither value is read afterwards.
            var  curveOnFace1 = OCBRep_Tool.CurveOnSurface(edge, faceS, ref FirstLength, ref LastLength);
            var  curveOnFace2 = OCBRep_Tool.CurveOnSurface(edge, faceO, ref FirstLength, ref LastLength);
            CurveOnSide = curveOnFace1;
            CurveOnOutface = curveOnFace2;
            var useFirstAsStart = true;
            var maxDist = 2.0;
            var isReversed = edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED;
            if (Curve is OCGeom_Line)
            { // Curve is Line - extremal points are the bounds

                // Swapping the bounds makes the parameters run from last to first, matching the
                // reversed edge.
                if (isReversed)
                {
                    Swap(ref first1, ref last1);
                }

                // Example: length 10 gives Round(5) + 0.5 = 5.5, truncated to 5, plus 1 = 6 points
                // with step (last1 - first1) / 5. Length 0.5 gives 1 point, raised to 2 so both
                // ends are still included.
                var count = (int)(Math.Round(OCGCPnts_AbscissaPoint.Length(ACurve) / maxDist) + 0.5) + 1;
                if (count < 2)
                {
                    count = 2;
                }
                var step = (last1 - first1) / (count - 1);

                for (int i = 0; i < count; i++)
                {
                    var param = first1 + step * i;
                    var point = new ParamOnEdge(this, param);
                    paramsOnEdges.Add(point);
                }
            }
            else
            { // General case of curve
                var tool = new OCGCPnts_UniformDeflection(ACurve, deflectionUniform, useFirstAsStart);
                var num = tool.NbPoints();
                {
                    for (int j = 1; j <= num; j++)
                    {
                        var index = j;
                        // GCPnts indices are 1-based; for a reversed edge they are read from num
                        // down to 1 so the order follows the edge.
                        if (isReversed) index = num - j + 1;
                        var param = tool.Parameter(index);
                        var point = new ParamOnEdge(this, param);
                          paramsOnEdges.Add(point);
                    }
                }

            }




        }
    }
}
