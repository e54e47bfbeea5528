/*
 * Holds the ordered sample points taken along one edge of a tube hole, together with that edge's
 * curve on the tube surface. AddHolePoint evaluates the 2D curve and the surface at a parameter,
 * builds a HolePoint with position, surface derivatives and a normal set against the tube axis,
 * and appends it through AddPoint. AddPoint clears the cached extents, so Xmin and Xmax are
 * recomputed from the points as signed distances to the tube's PlaneOnMin. Curve, GeomAdaptorCurve
 * and Length are built lazily and cached, so Edge and CurveOnSurface must be set before they are
 * first read. Parent supplies the hole type, tube and outer wire length used by SpeedParam and the
 * curvature properties.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.TubeReconstruction;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    public class EdgePoints : IEnumerable<HolePoint>
    {
        public bool IsMicrojoint { get; set; }
        public OCTopoDS_Edge Edge { get; set; }
        public Curve2DOnSurface CurveOnSurface { get; set; }
        /// <summary>
        /// This is the middle of the parameter range, not the point at half the length: Param1 2
        /// and Param2 6 give 4.
        /// </summary>
        public double ParamAtMid => 0.5 * (CurveOnSurface.Param1 + CurveOnSurface.Param2);

        public TubeHole Parent { get; set; }

        OCGeom_Curve _curve;

        /// <summary>
        /// Resolved from Edge on first read and then kept, so assigning a new Edge later does not
        /// change the cached curve.
        /// </summary>
        public OCGeom_Curve Curve
        {
            get
            {
                if (_curve == null)
                {
                    _curve = OCUtils.GetCurveFromEdge(Edge);
                }

                return _curve;
            }
        }

        /// <summary>
        /// Maps a distance l along the edge linearly onto [Param1, Param2] using Length: Param1 0,
        /// Param2 2 and Length 10 with l 5 give 1. An l of 0 gives Param1 and an l equal to Length
        /// gives Param2.
        /// </summary>
        public double GetParameter(double l)
        {
            return CurveOnSurface.Param1 + l * (CurveOnSurface.Param2 - CurveOnSurface.Param1) / Length;
        }

        public OCgp_Pnt GetPointAtParam(double param)
        {
            var curveOnSurface = CurveOnSurface;
            // The 2D curve yields surface coordinates (u, v), which the surface then turns into
            // the 3D point.
            var uv = curveOnSurface.Curve2D.Value(param);
            var p = curveOnSurface.Surface.Value(uv.X(), uv.Y());            

            return p;
        }

        public OCgp_Pnt GetPointAtParam1()
        { 
            return GetPointAtParam(CurveOnSurface.Param1);
        }

        public OCgp_Pnt GetPointAtParam2()
        {
            return GetPointAtParam(CurveOnSurface.Param2);
        }

        /// <summary>
        /// Appends the new point at the end, so points must be added in the order they occur along
        /// the edge.
        /// </summary>
        public HolePoint AddHolePoint(Tube tube, double param)
        {
            var curveOnSurface = CurveOnSurface;
            var coordinate = curveOnSurface.Curve2D.Value(param);

            var p = new OCgp_Pnt();
            var dU = new OCgp_Vec();
            var dV = new OCgp_Vec();
            // D1 fills p with the point and dU and dV with the surface derivatives along u and v
            // at that point.
            curveOnSurface.Surface.D1(coordinate.X(), coordinate.Y(), p, dU, dV);

            var hp = new HolePoint();
            hp.Point = p;
            hp.DirectionU = dU;
            hp.DirectionV = dV;
            // dU only seeds the normal; the next lines align it against the tube axis with
            // GetNormalAxis and then reverse it.
            hp.NormalToTube = new OCgp_Dir(dU.XYZ());

            var normalMid = new OCgp_Ax1(p, hp.NormalToTube);
            normalMid = TubeReconstructionHelpers.GetNormalAxis(normalMid, tube.Axis3.Axis());
            hp.NormalToTube = normalMid.Direction().Reversed();

            // Corner detection runs only for square and rectangular profiles: a normal parallel to
            // neither the tube Normal nor the UpVector, within a tolerance of 0.01, marks a point
            // on a corner radius. Other profiles keep the default false.
            if (tube.MaterialDescription.IsSquare || tube.MaterialDescription.IsRectangular)
            {
                hp.IsOnCornerRadius = !hp.NormalToTube.IsParallel(tube.Normal, 0.01) &&
                !hp.NormalToTube.IsParallel(tube.UpVector, 0.01);
            }

            AddPoint(hp);

            return hp;
        }

        OCGeomAdaptor_Curve _geomAdaptorCurve;
        public OCGeomAdaptor_Curve GeomAdaptorCurve
        {
            get
            {
                if (_geomAdaptorCurve == null)
                {
                    _geomAdaptorCurve = new OCGeomAdaptor_Curve(Curve);
                }

                return _geomAdaptorCurve;
            }
        }

        /// <summary>
        /// NaN marks a length not yet measured; once measured, the value is never reset.
        /// </summary>
        double _length = double.NaN;
        public double Length
        {
            get
            {
                if (double.IsNaN(_length))
                {
                    // Measured on the 3D curve between the parameters of the curve on surface.
                    _length = OCGCPnts_AbscissaPoint.Length(GeomAdaptorCurve, CurveOnSurface.Param1, CurveOnSurface.Param2);
                }

                return _length;
            }
        }

        public bool ContainsPointsOnRadius()
        {
            foreach (var c in _points)
            {
                if (c.IsOnCornerRadius)
                {
                    return true;
                }
            }

            return false;
        }

        public bool AllEdgePointsValid()
        {
            foreach (var c in _points)
            {
                if (c.NormalToTube == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Iterates over an array copy because removing from the list while enumerating it directly
        /// would throw.
        /// </summary>
        public void RemoveInvalidPoints()
        {
            foreach (var c in _points.ToArray())
            {
                if (c.NormalToTube == null)
                {
                    _points.Remove(c);
                }
            }
        }

        public bool IsLine => Curve is OCGeom_Line;

        /// <summary>
        /// Returns 3 when any point lies on a corner radius or the parent is not of type Hole. For
        /// a Hole, OuterWireLength divided by π (the diameter of a circle with that perimeter) is
        /// divided by the wall thickness: length 31.4 and thickness 5 give about 2, so 2; length
        /// 15.7 gives about 1, so 1.
        /// </summary>
        public int SpeedParam
        {
            get
            {
                var speed = 3;

                if (ContainsPointsOnRadius())
                {
                    speed = 3;
                }
                else
                {
                    if (Parent.HoleType == HoleType.Hole)
                    {
                        var n = (Parent.OuterWireLength / Math.PI) / (Parent.Tube.MaterialDescription.Thickness);
                        if (n <= 1.5)
                        {
                            speed = 1;
                        }
                        else
                        {
                            speed = 2;
                        }
                    }
                    else
                    {
                        speed = 3;
                    }
                }

                return speed;
            }
        }

        public bool HasCurvature
        {
            get
            {
                return ContainsPointsOnRadius() || Parent.Tube.MaterialDescription.IsCicular;
            }
        }

        /// <summary>
        /// Returns the fixed value 1000 when there is no curvature, otherwise the profile curvature
        /// of the parent tube.
        /// </summary>
        public double Curverture
        {
            get
            {
                if (!HasCurvature)
                {
                    return 1000;
                }

                return Parent.Tube.GetProfileCurvature();
            }
        }

        /// <summary>
        /// With no points, CalcMaxMin leaves NaN, so the value is recomputed on every read.
        /// </summary>
        public double Xmin
        {
            get
            {
                if (double.IsNaN(_xmin))
                    CalcMaxMin();
                return _xmin;
            }
        }

        public double Xmax
        {
            get
            {
                if (double.IsNaN(_xmax))
                    CalcMaxMin();
                return _xmax;
            }
        }

        /// <summary>
        /// Both FirstPoint and LastPoint throw ArgumentOutOfRangeException when there are no
        /// points.
        /// </summary>
        public HolePoint FirstPoint
        {
            get { return _points[0]; }
        }

        public HolePoint LastPoint { get { return _points[_points.Count - 1]; } }

        /// <summary>
        /// Sums the chord lengths between consecutive points and returns the first point at which
        /// the sum exceeds distance. With points 1 apart and distance 1.5, the sums are 1 and then
        /// 2, so the third point is returned. The first point is never returned, and the result is
        /// null when the total never exceeds distance.
        /// </summary>
        public HolePoint GetPointNearDistance(double distance)
        {
            HolePoint previous = null;
            double l = 0;
            foreach (var p in _points)
            {
                if (previous != null)
                {
                    l += previous.Point.Distance(p.Point);
                    if (l > distance)
                    {
                        return p;
                    }
                }

                previous = p;
            }

            return null;
        }

        double _edgeLength = double.NaN;

        /// <summary>
        /// Recomputed on every read; empty or single-point lists give 0.
        /// </summary>
        public double ApproxEdgeLength
        {
            get
            {
                HolePoint previous = null;
                _edgeLength = 0d;
                foreach (var p in _points)
                {
                    if (previous != null)
                    {
                        _edgeLength += previous.Point.Distance(p.Point);
                    }
                    previous = p;
                }

                return _edgeLength;
            }
        }
    
        /// <summary>
        /// The first point seeds both bounds; later points only widen them.
        /// </summary>
        private void CalcMaxMin()
        {
            var plane = Parent.Tube.Extreme.PlaneOnMin;


            _xmax = double.NaN;
            _xmin = double.NaN;
            foreach (var p in _points)
            {
                var distance = OCUtils.SignedDistance(p.Point, plane);
                if (double.IsNaN(_xmax))
                {
                    _xmax = distance;
                    _xmin = distance;
                }
                else
                {
                    _xmax = _xmax > distance ? _xmax : distance;
                    _xmin = _xmin < distance ? _xmin : distance;
                }
            }
        }

        /// <summary>
        /// Every append clears the cached extents so that Xmin and Xmax include the new point.
        /// </summary>
        public void AddPoint(HolePoint p)
        {
            _points.Add(p);
            _xmax = double.NaN;
            _xmin = double.NaN;
            _edgeLength = double.NaN;
        }

        public int Count { get { return _points.Count; } }

        public IEnumerator<HolePoint> GetEnumerator()
        {
            return _points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _points.GetEnumerator();
        }

        List<HolePoint> _points = new List<HolePoint>();
        double _xmin = double.NaN;
        double _xmax = double.NaN;

        public void Insert(int index, HolePoint h)
        {
            _points.Insert(index, h);
        }

        /// <summary>
        /// IndexOf compares by reference, since HolePoint does not override Equals. The result is
        /// null for the last point or for a point not in the list.
        /// </summary>
        public HolePoint GetNextPoint(HolePoint p)
        {
            var index = _points.IndexOf( p );
            if (index == -1 || index == _points.Count - 1)
            {
                return null;
            }

            return _points[index + 1];
        }

        /// <summary>
        /// Adds the start point first and then the end point, after any points already present.
        /// </summary>
        internal void AddHolePointOnStartAndEnd(Tube t)
        {
            this.AddHolePoint(t, CurveOnSurface.Param1);
            this.AddHolePoint(t, CurveOnSurface.Param2);
        }
    }
}
