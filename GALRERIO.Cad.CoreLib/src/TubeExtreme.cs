/*
 * Measures how far a shape reaches along a tube's axis and whether that reach differs from the
 * tube itself. Edge sample points are reduced to signed distances from the plane through the axis
 * origin, normal to the axis. ShapeExtremeInfo turns the resulting range into min and max points,
 * and the constructor runs the whole calculation at once.
 */
using BELTETRA.OCDotNet;
using static GALRERIO.Cad.CCUtils.OCIt;
using static GALRERIO.Cad.CCUtils.OCUtils;
using static GALRERIO.Cad.CCUtils.EdgeExtensions;
using static GALRERIO.Cad.CCUtils.TopoExtensions;
using static GALRERIO.Cad.CCUtils.OCGP;
using static GALRERIO.Cad.CCUtils.CompareExtensions;

namespace GALRERIO.Cad.CoreLib
{
    public class TubeExtreme
    {
        TubeData tubeData;
        OCTopoDS_Shape shape;

        public TubeExtreme(TubeData tubeData, OCTopoDS_Shape shape)
        {
            this.tubeData = tubeData;
            this.shape = shape;
            CalculateExtreme();
        }

        public OCgp_Pnt ExtremeMax { get; private set; }
        public OCgp_Pnt ExtremeMin { get; private set; }
        public double ExtremeLength { get; private set; }
        public double ExtremeOffset { get; private set; }
        public bool HasExtreme { get; private set; }
        public TubeData ExtremTubeData { get; private set; }

        private void CalculateExtreme()
        {
            OCgp_Pnt minPnt = new OCgp_Pnt();
            OCgp_Pnt maxPnt = new OCgp_Pnt();
            const double deflection = 0.1;
            GetExtremePointsUseEdgeDeflection(tubeData.Axis2.Axis(), shape, out minPnt, out maxPnt, deflection);
            ExtremeMin = minPnt;
            ExtremeMax = maxPnt;
            ExtremeLength = (ExtremeMin.Distance(ExtremeMax));
            OCgp_Vec offsetVec = new OCgp_Vec(tubeData.Axis2.Location(), ExtremeMin);
            // The projection of origin-to-min onto the tube direction, negative when the shape
            // starts behind the tube origin.
            ExtremeOffset = (offsetVec.Dot(tubeData.Axis2.Direction().ToVec()));
            // False only when the shape starts at the tube origin and spans exactly the tube
            // length; ExtremTubeData then stays null. Example: a tube of length 1000 and min and
            // max points on the axis at -5 and 1010 give offset -5, length 1015, HasExtreme true
            // and a new tube starting at the min point.
            HasExtreme = !(ExtremeOffset.IsZero() && ExtremeLength.EqualValue(tubeData.Length));
            if (HasExtreme)
            {
                ExtremTubeData = new TubeData(tubeData.Axis2.Located(ExtremeMin), ExtremeLength, tubeData.Profile);
            }
        }

        public static ShapeExtremeInfo GetExtremePointsUseEdgeDeflection(OCgp_Ax1 axis, OCTopoDS_Shape shape, double deflection = 0.1)
        {
            Bounds b = new Bounds();
            OCgp_Pln pln = new OCgp_Pln(axis.Location(), axis.Direction());
            // Edges are segmented with the given deflection, so a coarser deflection can miss the
            // true extreme between sample points.
            foreach (OCTopoDS_Edge ed in shape.MapEdges().Edges())
            {
                foreach (OCgp_Pnt pt in ed.SegementateEdge(deflection, 0, true).Points)
                {
                    double ext = SignedDistance(pt, pln);
                    b.Join(ext);
                }
            }
            double minEx = b.Min;
            double maxEx = b.Max;
            ShapeExtremeInfo info = new ShapeExtremeInfo(axis, shape, minEx, maxEx);
            return info;
        }

        public static void GetExtremePointsUseEdgeDeflection(OCgp_Ax1 axis, OCTopoDS_Shape shape, out OCgp_Pnt minPoint, out OCgp_Pnt maxPoint, double deflection = 0.1)
        {
            ShapeExtremeInfo info = GetExtremePointsUseEdgeDeflection(axis, shape, deflection);
            minPoint = info.MinPoint;
            maxPoint = info.MaxPoint;
        }
    }
}
