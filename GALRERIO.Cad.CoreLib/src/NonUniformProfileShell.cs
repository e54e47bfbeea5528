/*
 * Describes one shell of a non-uniform tube as surface sections ordered along the parent's axis.
 * It maps between 3D points and unrolled (axial position, arc length) coordinates. The constructor
 * turns every face into a section spanning an axial range, sorts the sections and collects the
 * shell's closed free boundary wires. LookupSection and GetRadius give the radius at an axial
 * position, which To3D uses to place points. To2D goes the other way through a cached axis
 * projection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class NonUniformProfileShell
    {
        public OCTopoDS_Shape Shell { get; }

        List<OCTopoDS_Wire> freeboundWires;

        public OCgp_Ax2 Axis => Parent.Axis;

        public OCgp_Pnt P1 => Parent.P1;
        public OCgp_Pnt P2 => Parent.P2;

        public IReadOnlyList<OCTopoDS_Wire> FreeboundWires => freeboundWires;

        List<NonUniformSurfaceSection> surfaceSections = new List<NonUniformSurfaceSection>();

        public IReadOnlyList<NonUniformSurfaceSection> SurfaceSections => surfaceSections;

        public NonUniformProfileSurfaceCalculator Parent { get; }

        public NonUniformProfileShell(OCTopoDS_Shape shell, NonUniformProfileSurfaceCalculator parent)
        {
            // Parent must be set before the faces are added, because Axis reads it.
            Parent = parent;
            Shell = shell;

            foreach (OCTopoDS_Face face in shell.Faces())
            {
                AddFace(face);
            }

            SortSections();
            freeboundWires = OCUtils.GetClosedFreeBoudedWires(shell, 0.001);
        }

        private void AddFace(OCTopoDS_Face face)
        {
            OCGeom_Surface s = face.Surface();

            var bounded = s as OCGeom_RectangularTrimmedSurface;

            if (bounded != null) s = bounded.BasisSurface();

            double u1 = 0;
            double u2 = 0;
            double v1 = 0;
            double v2 = 0;

            face.UVBounds(ref u1, ref u2, ref v1, ref v2);

            // Three UV corners are projected onto the axis line and measured as unsigned distances
            // from the axis origin. If moving in V keeps the axial position, the face runs along
            // the axis in U and spans d1 to d3; otherwise it runs in V and spans d3 to d2.
            var l = new OCGeom_Line(Axis.Axis());

            var O = Axis.Location();
            var p1 = s.Value(u1, v1);
            var p2 = s.Value(u1, v2);
            var p3 = s.Value(u2, v1);

            p1 = OCUtils.ProjectPointOnLine(p1, l);
            p2 = OCUtils.ProjectPointOnLine(p2, l);
            p3 = OCUtils.ProjectPointOnLine(p3, l);

            double d1 = O.Distance(p1);
            double d2 = O.Distance(p2);
            double d3 = O.Distance(p3);

            if (d1.EqualValue(d2))
            {
                var ss = new NonUniformSurfaceSection(face, Axis, d1, d3, NonUniformSurfaceSection.XType.U, u1, u2, v1, v2);
                surfaceSections.Add(ss);
            }
            else
            {
                var ss = new NonUniformSurfaceSection(face, Axis, d3, d2, NonUniformSurfaceSection.XType.V, u1, u2, v1, v2);
                surfaceSections.Add(ss);
            }
        }

        private void SortSections()
        {
            surfaceSections.Sort(
                                (s1, s2) =>
                                {
                                    if (s1.X1 < s2.X1) return -1;
                                    if (s1.X1 > s2.X1) return +1;
                                    return 0;
                                }
                            );
        }

        /// <summary>
        /// Needs at least one section, since First throws on an empty list. Positions before the
        /// first section or past the last one clamp to the end sections. In between, the first
        /// section with X1 &lt;= x &lt;= X2 (within EqualValue tolerance) is returned, and a
        /// position in a gap falls back to the last section.
        /// </summary>
        public NonUniformSurfaceSection LookupSection(double x)
        {
            var first = surfaceSections.First();

            if (x <= first.X1) return first;

            var last = surfaceSections.Last();
            if (x >= last.X2) return last;

            foreach (var s in surfaceSections)
            {
                if (x.EqualValue(s.X1) || x >= s.X1)
                {
                    if (x.EqualValue(s.X2) || x <= s.X2)
                    {
                        return s;
                    }
                }
            }

            return surfaceSections.Last();
        }

        public PointOnNonUniformShell GetRadius(double x)
        {
            var s = LookupSection(x);
            double r = s.GetRadius(x);
            // The point lies x along the axis from P1 and r along the axis Y direction.
            var pp = P1.Translated(Axis.Direction().ToVec(x)).Translated(Axis.YDirection().ToVec(r));
            var pon = new PointOnNonUniformShell(x, pp, r);
            return pon;
        }

        public SurfaceCoordinatePair To3D(OCgp_Pnt2d p2d)
        {
            var u = p2d.X();
            var v = p2d.Y();

            var pon = GetRadius(u);
            double r = pon.Radius;
            var pin = pon.PoinOnNeutralLine;
            // Arc length v becomes the angle -v/r; e.g. r 10 and v 5*pi rotate by -pi/2 about the
            // axis.
            double a = -v / r;

            var p3d = pin.Rotated(Axis.Axis(), a);

            var dir = P1.Translated(Axis.Direction().ToVec(u)).Direction(p3d);

            var coord = new SurfaceCoordinatePair(p2d, p3d, dir);

            return coord;
        }

        public OCgp_Pnt2d To2D(OCgp_Pnt point3D)
        {
            OCgp_Pnt p0 = ProjectOnAxis(point3D);
            var dx = OCUtils.SignedDistance(p0, Parent.AxisPlane);
            var rv = point3D.Distance(p0);

            var k = p0.Direction(point3D);

            var Y = Axis.YDirection();
            var pydir = Axis.Direction().Reversed();

            // The angle from the Y direction is measured around the reversed axis direction and
            // shifted into [0, 2*pi), so -pi/2 becomes 3*pi/2. It is then multiplied by the radial
            // distance to give an arc length.
            double a = Y.AngleWithRef(k, pydir);
            if (a < 0.0) a = 2 * Math.PI + a;

            var dy = a * rv;

            var p2d = new OCgp_Pnt2d(dx, dy);

            return p2d;
        }

        OCGeomAPI_ProjectPointOnCurve axisProjector = null;

        private OCgp_Pnt ProjectOnAxis(OCgp_Pnt point3D)
        {
            // The projector is built on the first call with a line through P1 along the axis and
            // only re-run for each later point, so later changes to Parent's P1 or axis aren't
            // seen.
            if (axisProjector == null)
            {
                var line = new OCGeom_Line(P1, Axis.Direction());
                axisProjector = new OCGeomAPI_ProjectPointOnCurve(point3D, line);
            }

            axisProjector.Perform(point3D);
            return axisProjector.NearestPoint();
        }

    }
}
