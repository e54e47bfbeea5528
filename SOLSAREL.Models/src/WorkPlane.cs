/*
 * A drawing plane kept as an axis together with the matching Ax3, geometric plane and square face,
 * all rebuilt together by SetAxis, which then raises Changed. SetOrigin moves the location while
 * keeping the axis directions. ToLocal, ToGlobal, Project and GetIntersection map points between
 * 3D space and the plane's 2D parameters.
 */
using BELTETRA.OCDotNet;

namespace SOLSAREL.Models
{
    public delegate void WorkPlaneChanged();

    public class WorkPlane
    {
        /// <summary>
        /// These fields are public but are only kept consistent by SetAxis. Assigning Axis directly
        /// leaves Axis3, Plane and Face describing the old axis.
        /// </summary>
        public OCgp_Ax2 Axis;
        public OCgp_Ax3 Axis3;
        public OCTopoDS_Face Face;
        public OCGeom_Plane Plane;
        /// <summary>
        /// Size is the half-width of the face, which is read only inside SetAxis. With the default
        /// of 1000, the face spans from -1000 to 1000 in both U and V. Changing Size has no effect
        /// until the next SetAxis.
        /// </summary>
        public double Size = 1000.0;
        private bool _visible = true;

        public event WorkPlaneChanged Changed;

        public WorkPlane()
        {
            SetAxis(new OCgp_Ax2());
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                // Changed fires only on an actual change, so setting the same value twice raises
                // it once.
                if(value != _visible)
                {
                    _visible = value;
                    if(Changed != null) Changed();
                }
            }
        }

        public void SetAxis(OCgp_Ax2 ax2)
        {
            Axis = ax2;
            Axis3 = new OCgp_Ax3(ax2);
            Plane = new OCGeom_Plane(new OCgp_Ax3(ax2));
            var bp = new OCBRepBuilderAPI_MakeFace(Plane, -Size, Size, -Size, Size, 0.001);
            Face = bp.Face();
            if(Changed != null) Changed();
        }

        public void SetOrigin(OCgp_Pnt p)
        {
            // The copy of Axis keeps the current directions, so only the location moves before
            // every field is rebuilt.
            var ax = new OCgp_Ax2(Axis);
            ax.SetLocation(p);
            SetAxis(ax);
        }

        public OCgp_Pnt GetIntersection(OCGeom_Line line)
        {
            var InterSection = new OCGeomAPI_IntCS(line, Plane);
            // Returns a point only when exactly one intersection is found. A line parallel to the
            // plane gives no point, and the method returns null.
            if(InterSection.IsDone() && InterSection.NbPoints() == 1) {
                return new OCgp_Pnt(InterSection.Point(1).XYZ());
            }

            return null;
        }

        public OCgp_Pnt2d ToLocal(OCgp_Pnt p)
        {
            return OCProjLib.Project(Plane.Pln(), p);
        }

        public OCgp_Pnt Project(OCgp_Pnt p)
        {
            var pp = new OCGeomAPI_ProjectPointOnSurf(p, Plane);
            if(pp.IsDone())
            {
                return pp.NearestPoint();
            }

            return null;
        }

        public OCgp_Pnt ToGlobal(OCgp_Pnt2d p2d)
        {
            // The plane's U and V parameters map straight to the 2D point's X and Y, so
            // ToGlobal(ToLocal(p)) gives the foot of p on the plane.
            return Plane.Value(p2d.X(), p2d.Y());
        }

        public OCgp_Pnt ToGlobal(double x, double y)
        {
            return Plane.Value(x, y);
        }
        
        /// <summary>
        /// This is true when p lies within the tolerance (0.001 by default) of its own projection
        /// onto the plane.
        /// </summary>
        public bool IsOn(OCgp_Pnt p, double tolerance = 0.001)
        {
            var p2 = Project(p);

            return p2.IsEqual(p, tolerance);
        }
    }
}
