/*
 * Measures positions along a wire by length. Each curve here is an OCBRepAdaptor_CompCurve over
 * the wire with true passed, so its parameter ranges are laid out by edge length. GetWindingPoint
 * turns a distance into a point, and LengthOfWire measures the whole curve.
 * GetWindingLengthsOfWire gives running totals of edge lengths that match those distances at the
 * edge joints.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class WindingCoordinates
    {
        // 获取指定长度位置的Pnt，如果reverse是true则从末端向前找。
        public static OCgp_Pnt GetWindingPoint(OCTopoDS_Wire wire, double windingLength, bool reverse)
        {
            // Reversing the wire first makes windingLength count back from the wire's end.
            if (reverse)
            {
                wire = OCTopoDS.Wire(wire.Reversed());
            }
            
            OCBRepAdaptor_CompCurve curve = new(wire, true);
            var pnt = curve.Value(windingLength);
            return pnt;
        }
        
        //获取Wire的整体计算长度
        public static double LengthOfWire(this OCTopoDS_Wire wire)
        {
            OCBRepAdaptor_CompCurve curve = new (wire, true);
            return OCGCPnts_AbscissaPoint.Length(curve);
        }
        /// <summary>
        /// Returns one more entry than the wire has edges, starting at 0, in WireExplorer's
        /// connection order. For example, edges of length 2 and 3 give [0, 2, 5], and an empty wire
        /// gives [0].
        /// </summary>
        public static double[] GetWindingLengthsOfWire(this OCTopoDS_Wire wire)
        {
            var lengths = new System.Collections.Generic.List<double>();
            OCBRepTools_WireExplorer wireExp = new OCBRepTools_WireExplorer(wire);
            double windingLength = 0;
            lengths.Add(windingLength);
            while (wireExp.More())
            {
                var edge = wireExp.Current();
                windingLength += OCUtils.GetEdgeLength(edge);

                lengths.Add(windingLength);
                wireExp.Next();
            }

            return lengths.ToArray();
        }
    }
}
