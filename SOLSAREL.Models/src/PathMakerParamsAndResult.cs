/*
 * Input settings and output data for building CAM paths. PathMakerInputParams carries the
 * segmentation tolerance and the lead-in, lead-out, overcut and wire offset lengths, and turns the
 * tolerance and maximum segment length into SegmentationParameters. A PathMakerResult holds
 * CamPath parts. Each CamPath owns an ordered list of PathPoint values, each tagged with a
 * MotionType, and works out its maximum curvature once, at construction. Transforming a path moves
 * every point's 3D position, normal and 2D point in place, plus the centre point when one is set.
 */
using System.Collections.Generic;
using System.Linq;

using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    public class PathMakerInputParams
    {
        /// <summary>
        /// When creating path the edges are subdivided, this determines the maximum allowed length
        /// </summary>
        public double MaximumStraightSegmentLength;

        public double Deflection = 0.1;

        public double LeadInLength = 3.0;
        public double WireOffset = 0.2;
        public double OvercutLength = 3.0;
        public double LeadOutLength = 3.0;

        public PathMakerInputParams()
        {
            ;
        }

        /// <summary>
        /// Clone copies all six settings; a new setting must be added here too, or clones fall back
        /// to its default.
        /// </summary>
        public PathMakerInputParams Clone()
        {
            return new PathMakerInputParams()
            {
                Deflection = this.Deflection,
                LeadInLength = this.LeadInLength,
                WireOffset = this.WireOffset,
                LeadOutLength = this.LeadOutLength,
                OvercutLength = this.OvercutLength,
                MaximumStraightSegmentLength = this.MaximumStraightSegmentLength
            };
        }

        public SegmentationParameters MakeSegmentParam()
        {
            // Deflection is always passed as an absolute tolerance.
            bool absolute = true;

            return new SegmentationParameters(Deflection, absolute,
                MaximumStraightSegmentLength);
        }
    }

    public class PathMakerResult
    {
        public List<CamPath> Parts { get; } = new List<CamPath>();
    }

    public class CamPath
    {
        /// <summary>
        /// Filled once from the constructor input. Points exposes it read-only, but Transform still
        /// changes the PathPoint objects it holds.
        /// </summary>
        private List<PathPoint> _points;

        public IReadOnlyList<PathPoint> Points => _points;
        public double MaxCurvature { get; }
        public PathPoint CenterPoint { get; set; }

        public CamPath(IEnumerable<PathPoint> points)
        {
            _points = points.ToList();
            // Only positive, non-zero curvatures count. Curvatures 0, 0.2 and 0.05 give 0.2;
            // all-zero or negative values leave 0. Later changes to a point's Curvature are not
            // reflected.
            MaxCurvature = 0;
            foreach (var item in _points)
            {
                if (!item.Curvature.IsZero() && item.Curvature > MaxCurvature)
                {
                    MaxCurvature = item.Curvature;
                }
            }
        }

        public bool HasLeadIn => HasAny(MotionType.LeadIn);
        public bool HasLeadOut => HasAny(MotionType.LeadOut);
        public bool HasOvercut => HasAny(MotionType.Overcut);
        /// <summary>
        /// Only code in the same assembly can set these; until then they stay 0 and false.
        /// </summary>
        public double Length { get; internal set; }
        public bool IsCircle { get; internal set; }
        public bool IsPlaner { get; internal set; }

        public IEnumerable<PathPoint> ByMotionType(MotionType motionType)
        {
            return Points.Where(p => motionType == p.MotionType);
        }

        public bool HasAny(MotionType motionType)
        {
            return Points.Any(p => p.MotionType == motionType);
        }

        public IEnumerable<OCgp_Pnt> PointsByMotionType(MotionType type)
        {
            return ByMotionType(type).Select(p => p.Point);
        }

        public IEnumerable<OCgp_Pnt> AllPoints()
        {
            return Points.Select(p => p.Point);
        }

        public IEnumerable<OCgp_Pnt2d> Points2DByMotionType(MotionType type)
        {
            return ByMotionType(type).Select(p => p.Point2D);
        }

        /// <summary>
        /// An empty path gives null here rather than throwing.
        /// </summary>
        public PathPoint FirstPoint => Points.Count == 0 ? null : Points[0];
        public PathPoint LastPoint => Points.Count == 0 ? null : Points[Points.Count - 1];
        
        /// <summary>
        /// Builds a new list on each call, in path order.
        /// </summary>
        public List<OCgp_Pnt2d> GetPoints2D()
        {
            return _points.ConvertAll(p => p.Point2D);
        }

        public List<OCgp_Pnt> GetPoints3D()
        {
            return _points.ConvertAll(p => p.Point);
        }

        public int Count => Points.Count;

        public void Transform(OCgp_Trsf transform)
        {
            foreach (var p in Points)
            {
                p.Transform(transform);
            }

            // The optional centre point gets the same transform, so it stays consistent with the
            // path points.
            if (CenterPoint != null)
            {
                CenterPoint.Transform(transform);
            }
        }
    }

    /// <summary>
    /// 3D point of the curb
    /// </summary>
    public class PathPoint
    {
        /// <summary>
        /// The Feed default is overridden because the constructor always sets MotionType.
        /// </summary>
        public MotionType MotionType { get; internal set; } = MotionType.Feed;

        public PathPoint(OCgp_Pnt point, OCgp_Dir normal, OCgp_Pnt2d point2D, MotionType motionType, double curvature)
        {
            Point = point;
            Normal = normal;
            MotionType = motionType;
            Point2D = point2D;
            Curvature = curvature;
        }
        public OCgp_Pnt Point { get; private set; }
        public OCgp_Dir Normal { get; private set; }
        public OCgp_Pnt2d Point2D { get; private set; }
        
        public double Curvature { get; internal set; }

        /// <summary>
        /// Returns a copy with only the 3D point replaced; normal, 2D point, motion type and
        /// curvature are kept.
        /// </summary>
        public PathPoint Located(OCgp_Pnt pnt)
        {
            var res = this.Clone();
            res.Point = pnt;
            return res;
        }

        public PathPoint Clone()
        {
            // New point, direction and 2D point objects are built, so transforming the copy leaves
            // the source unchanged.
            return new PathPoint(new OCgp_Pnt(Point), new OCgp_Dir(Normal), new OCgp_Pnt2d(Point2D), 
                this.MotionType, Curvature);
        }

        public PathPoint Clone(MotionType motionType)
        {
            var res = this.Clone();
            res.MotionType = motionType;
            return res;
        }

        internal void Transform(OCgp_Trsf transform)
        {
            Point = Point.Transformed(transform);
            Normal = Normal.Transformed(transform);
            // The 2D point is lifted to 3D, transformed and converted back with To2D, so it
            // follows the same transform as the 3D point.
            Point2D = (Point2D.To3D().Transformed(transform)).To2D();
        }
    }
}
