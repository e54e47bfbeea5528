/*
 * Holds an edge, its curve, a parameter on that curve and the curve properties evaluated at that
 * parameter.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class PointOnCurve
    {
        public OCTopoDS_Edge Edge;
        public OCGeom_Curve Curve;
        /// <summary>
        /// parameter along curve
        /// </summary>
        public double Parameter;
        public OCGeomLProp_CLProps CurveProps;
    }
}
