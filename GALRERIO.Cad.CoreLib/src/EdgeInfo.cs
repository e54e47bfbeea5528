/*
 * Wraps an edge with lazily built geometry. The first read of Param1, Param2 or Curve runs
 * MakeCurve, which fills the 3D curve, its parameter range and both VertexOnEdge ends in one step.
 * When the edge is built with a FaceInfo it also exposes its 2D curve on that face's surface, and
 * UVBounds samples that curve, while Bounds samples the 3D curve. Length, adaptor and both boxes
 * are computed on first read and then cached. FaceBounds is a plain holder of four parameter
 * values.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using System;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;

namespace GALRERIO.Cad.CoreLib
{
    public class EdgeInfo
    {

        /// <summary>
        /// Valid only after MakeCurve has run, so read them through Param1 and Param2, which
        /// trigger it.
        /// </summary>
        double _param1;
        double _param2;
        OCGeom_Curve _curve;
        CurveOnSurface _curveOnSurface;

        public OCTopoDS_Edge Edge { get; private set; }

        public EdgeInfo(OCTopoDS_Edge edge, FaceInfo faceInfo) :
            this(edge)
        {
            FaceInfo = faceInfo;
        }

        /// <summary>
        /// Both stay null until MakeCurve runs through a first read of Param1, Param2 or Curve.
        /// </summary>
        public VertexOnEdge V1 { get; private set; }
        public VertexOnEdge V2 { get; private set; }

        public FaceInfo FaceInfo { get; private set; }

        public double Param1
        {
            get
            {
                if (_curve == null) MakeCurve();
                return _param1;
            }
        }

        /// <summary>
        /// Endpoints within tolerance count first, so a value a hair outside the range still
        /// passes. For a periodic curve p is then moved up by whole periods before the check is
        /// repeated. Example: period 6.283 and range [6.5, 7.0]. p = 0.6 fails the first checks.
        /// (int)(7.0 / 6.283) is 1, so p becomes 6.883, which is inside the range.
        /// </summary>
        public bool IsInRange(double p, double tolerance)
        {
            double pMin = Math.Min(Param1, Param2);
            double pMax = Math.Max(Param1, Param2);

            if (OCUtils.EqualValue(p, pMin, tolerance) || OCUtils.EqualValue(p, pMax, tolerance)) return true;
            if (p >= pMin && p <= pMax) return true;
            if (Curve.IsPeriodic())
            {
                double per = Curve.Period();
                // The int cast truncates, so a range below one period gives zero shift and the
                // second check repeats the first.
                double periods = (int)(pMax / per) * per;
                p += periods;
            }
            if (OCUtils.EqualValue(p, pMin, tolerance) || OCUtils.EqualValue(p, pMax, tolerance)) return true;
            if (p >= pMin && p <= pMax) return true;
            return false;
        }

        public OCGeomLProp_CLProps GetPropsAt(double p, int N = 2, double Resolution = 0.001)
        {
            return new OCGeomLProp_CLProps(Curve, p, N, Resolution);
        }

        public OCGeomLProp_CLProps GetPropsAtMid(int N = 2, double Resolution = 0.001)
        {
            // The midpoint is taken in parameter space, not by arc length.
            return GetPropsAt((Param1 + Param2) * 0.5, N, Resolution);
        }

        public double Param2
        {
            get
            {
                if (_curve == null) MakeCurve();
                return _param2;
            }
        }

        private void MakeCurve()
        {
            // The curve, the parameter range and the two ends are set together, so no one of them
            // is ever available without the others.
            _curve = OCUtils.GetCurveFromEdge(Edge, out _param1, out _param2);
            V1 = new VertexOnEdge(OCUtils.GetFirstVertex(Edge), this);
            V2 = new VertexOnEdge(OCUtils.GetLastVertex(Edge), this);
        }

        public OCGeom_Curve Curve
        {
            get
            {
                if (_curve == null) MakeCurve();
                return _curve;
            }
        }

        /// <summary>
        /// On a reversed edge this calls Swap on the 2D curve and returns true. Each call swaps
        /// again. It needs a FaceInfo, because CurveOnSurface is null without one.
        /// </summary>
        public bool HandleOrientation()
        {
            bool reversed = Edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED;
            if (reversed)
            {
                CurveOnSurface.Swap();
            }
            return reversed;
        }

        /// <summary>
        /// NaN marks the length as not yet computed.
        /// </summary>
        double _length = double.NaN;

        public EdgeInfo(OCTopoDS_Edge edge)
        {
            Edge = edge;
        }

        /// <summary>
        /// Null when the edge has no face. Otherwise the object is created once for each EdgeInfo
        /// and then reused.
        /// </summary>
        public CurveOnSurface CurveOnSurface
        {
            get
            {
                if (FaceInfo == null)
                {
                    return null;
                }
                if (_curveOnSurface == null)
                {
                    _curveOnSurface = new CurveOnSurface(Edge, FaceInfo.Face);
                }
                return _curveOnSurface;
            }
        }

        public double EdgeLength
        {
            get
            {
                if (double.IsNaN(_length))
                {
                    double pMax = Math.Max(Param1, Param2);
                    double pMin = Math.Min(Param1, Param2);
                    // The range is ordered first, so Param1 > Param2 still gives a positive
                    // length.
                    _length = OCGCPnts_AbscissaPoint.Length(Adaptor_Curve, pMin, pMax);
                }
                return _length;
            }
        }

        OCGeomAdaptor_Curve _adaptor_Curve;

        public OCGeomAdaptor_Curve Adaptor_Curve

        {
            get
            {
                if (_adaptor_Curve == null)
                {
                    // The adaptor is bounded by Param1 and Param2 in their stored order.
                    _adaptor_Curve = new OCGeomAdaptor_Curve(Curve, Param1, Param2);
                }
                return _adaptor_Curve;
            }
        }

        #region Bounds

        public OCGeom_Line Line
        {
            get
            {
                return Curve as OCGeom_Line;
            }
        }

        /// <summary>
        /// True only when the Curve object itself is an OCGeom_Line.
        /// </summary>
        public bool IsLine => Line != null;

        OCBnd_Box2d _uvBounds;

        public OCBnd_Box2d UVBounds
        {
            get
            {
                if (_uvBounds == null)
                {
                    _uvBounds = new OCBnd_Box2d();
                    AddUVBounds(_uvBounds);
                }
                return _uvBounds;
            }
        }

        OCBnd_Box _bounds;
        public OCBnd_Box Bounds
        {
            get
            {
                if (_bounds == null)
                {
                    _bounds = new OCBnd_Box();
                    AddBounds(_bounds);
                }
                return _bounds;
            }
        }

        /// <summary>
        /// Adds 100 evenly spaced curve points to the box, or 2 (the ends) for a line. For the
        /// range [0, 1], step is 1/99. The box comes only from samples, so it can miss extremes
        /// that fall between them.
        /// </summary>
        private void AddBounds(OCBnd_Box bb)
        {
            OCGeom_Curve curve = Curve;
            if (curve == null)
            {
                return;
            }
            double p0 = Param1;
            double p1 = Param2;
            if (p0 > p1)
            {
                TCUtils.Swap(ref p0, ref p1);
            }
            int n = 100;
            if (IsLine)
            {
                n = 2;
            }
            double step = (p1 - p0) / (n - 1);
            double p = 0;
            for (int i = 0; i < n; i++)
            {
                p = p0 + i * step;
                var p3d = curve.Value(p);
                bb.Add(p3d);
            }
        }

        /// <summary>
        /// Uses the same sampling on the 2D curve over cs.p1 to cs.p2. The two-point case follows
        /// IsLine, a test of the 3D curve, not of the 2D one.
        /// </summary>
        private void AddUVBounds(OCBnd_Box2d bb)
        {
            CurveOnSurface cs = this.CurveOnSurface;
            if (cs == null)
            {
                return;
            }
            OCGeom2d_Curve curve = cs.Curve;
            if (curve == null)
            {
                return;
            }
            double p0 = cs.p1;
            double p1 = cs.p2;
            if (p0 > p1)
            {
                TCUtils.Swap(ref p0, ref p1);
            }
            int n = 100;
            if (IsLine)
            {
                n = 2;
            }
            double step = (p1 - p0) / (n - 1);
            double p = 0;
            for (int i = 0; i < n; i++)
            {
                p = p0 + i * step;
                var p3d = curve.Value(p);
                bb.Add(p3d);
            }
        }
        #endregion
    }

    public class FaceBounds
    {
        public double U1;
        public double U2;
        public double V1;
        public double V2;
    }
}
