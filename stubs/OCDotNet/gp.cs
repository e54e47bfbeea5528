// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: the gp_* geometric primitives
// (coordinates, points, vectors, directions, axes, transforms, planes, lines, circles and their
// 2d counterparts). This math is real.
using System;

namespace BELTETRA.OCDotNet
{
    public partial class OCgp_XYZ
    {
        internal double x, y, z;
        public OCgp_XYZ() { }
        public OCgp_XYZ(double X, double Y, double Z) { x = X; y = Y; z = Z; }
        public double X() => x;
        public double Y() => y;
        public double Z() => z;
        public void SetCoord(double X, double Y, double Z) { x = X; y = Y; z = Z; }
        internal double Modulus() => Math.Sqrt(x * x + y * y + z * z);
        internal double SquareModulus() => x * x + y * y + z * z;
        public OCgp_XYZ Added(OCgp_XYZ o) => new OCgp_XYZ(x + o.x, y + o.y, z + o.z);
        public OCgp_XYZ Subtracted(OCgp_XYZ o) => new OCgp_XYZ(x - o.x, y - o.y, z - o.z);
        public OCgp_XYZ Multiplied(double s) => new OCgp_XYZ(x * s, y * s, z * s);
        public OCgp_XYZ Divided(double s) => new OCgp_XYZ(x / s, y / s, z / s);
        public OCgp_XYZ Crossed(OCgp_XYZ o) => new OCgp_XYZ(y * o.z - z * o.y, z * o.x - x * o.z, x * o.y - y * o.x);
        public double Dot(OCgp_XYZ o) => x * o.x + y * o.y + z * o.z;
        internal OCgp_XYZ Normalized() => Divided(Modulus());
        public bool IsEqual(OCgp_XYZ o, double tolerance) => Math.Abs(x - o.x) <= tolerance && Math.Abs(y - o.y) <= tolerance && Math.Abs(z - o.z) <= tolerance;
        internal static double[] Arr(OCgp_XYZ v) => new[] { v.x, v.y, v.z };
    }

    public partial class OCgp_XY
    {
        internal double x, y;
        public OCgp_XY() { }
        public OCgp_XY(double X, double Y) { x = X; y = Y; }
        public double X() => x;
        public double Y() => y;
        public void SetCoord(double X, double Y) { x = X; y = Y; }
        internal double Modulus() => Math.Sqrt(x * x + y * y);
        public OCgp_XY Added(OCgp_XY o) => new OCgp_XY(x + o.x, y + o.y);
        public OCgp_XY Subtracted(OCgp_XY o) => new OCgp_XY(x - o.x, y - o.y);
        public OCgp_XY Multiplied(double s) => new OCgp_XY(x * s, y * s);
        public double Crossed(OCgp_XY o) => x * o.y - y * o.x;
        public double Dot(OCgp_XY o) => x * o.x + y * o.y;
    }

    public partial class OCgp_Pnt
    {
        internal OCgp_XYZ c;
        public OCgp_Pnt() { c = new OCgp_XYZ(); }
        public OCgp_Pnt(double x, double y, double z) { c = new OCgp_XYZ(x, y, z); }
        public OCgp_Pnt(OCgp_XYZ xyz) { c = new OCgp_XYZ(xyz.x, xyz.y, xyz.z); }
        public OCgp_Pnt(OCgp_Pnt p) : this(p.c) { }
        public double X() => c.x;
        public double Y() => c.y;
        public double Z() => c.z;
        public OCgp_XYZ XYZ() => new OCgp_XYZ(c.x, c.y, c.z);
        public void SetCoord(double x, double y, double z) => c.SetCoord(x, y, z);
        public void SetX(double x) => c.x = x;
        public void SetY(double y) => c.y = y;
        public void SetZ(double z) => c.z = z;
        public double Distance(OCgp_Pnt o) => Math.Sqrt(SquareDistance(o));
        public double SquareDistance(OCgp_Pnt o) => c.Subtracted(o.c).SquareModulus();
        public bool IsEqual(OCgp_Pnt o, double linearTolerance) => Distance(o) <= linearTolerance;
        /// <summary>The vector from this point to the other one.</summary>
        public OCgp_Vec GetVec(OCgp_Pnt to) => new OCgp_Vec(this, to);
        public OCgp_Pnt Translated(OCgp_Vec v) => new OCgp_Pnt(c.Added(v.c));
        public OCgp_Pnt Translated(OCgp_Pnt from, OCgp_Pnt to) => new OCgp_Pnt(c.Added(to.c).Subtracted(from.c));
        public void Translate(OCgp_Vec v) => c = c.Added(v.c);
        public OCgp_Pnt Transformed(OCgp_Trsf t) => new OCgp_Pnt(t.Apply(c));
        public void Transform(OCgp_Trsf t) => c = t.Apply(c);
        public OCgp_Pnt Rotated(OCgp_Ax1 axis, double angle) { var t = new OCgp_Trsf(); t.SetRotation(axis, angle); return Transformed(t); }
        public OCgp_Pnt Scaled(OCgp_Pnt p, double s) { var t = new OCgp_Trsf(); t.SetScale(p, s); return Transformed(t); }
        public OCgp_Pnt Mirrored(OCgp_Ax2 plane) { var t = new OCgp_Trsf(); t.SetMirror(plane); return Transformed(t); }
    }

    public partial class OCgp_Pnt2d
    {
        internal OCgp_XY c;
        public OCgp_Pnt2d() { c = new OCgp_XY(); }
        public OCgp_Pnt2d(double x, double y) { c = new OCgp_XY(x, y); }
        public OCgp_Pnt2d(OCgp_XY xy) { c = new OCgp_XY(xy.x, xy.y); }
        public OCgp_Pnt2d(OCgp_Pnt2d p) : this(p.c) { }
        public double X() => c.x;
        public double Y() => c.y;
        public OCgp_XY XY() => new OCgp_XY(c.x, c.y);
        public void SetCoord(double x, double y) => c.SetCoord(x, y);
        public void SetX(double x) => c.x = x;
        public void SetY(double y) => c.y = y;
        public double Distance(OCgp_Pnt2d o) => c.Subtracted(o.c).Modulus();
        public double SquareDistance(OCgp_Pnt2d o) { var d = c.Subtracted(o.c); return d.Dot(d); }
        public bool IsEqual(OCgp_Pnt2d o, double linearTolerance) => Distance(o) <= linearTolerance;
        public OCgp_Vec2d GetVec(OCgp_Pnt2d to) => new OCgp_Vec2d(this, to);
        public OCgp_Pnt2d Translated(OCgp_Vec2d v) => new OCgp_Pnt2d(c.Added(v.c));
    }

    public partial class OCgp_Vec
    {
        internal OCgp_XYZ c;
        public OCgp_Vec() { c = new OCgp_XYZ(); }
        public OCgp_Vec(double x, double y, double z) { c = new OCgp_XYZ(x, y, z); }
        public OCgp_Vec(OCgp_XYZ xyz) { c = new OCgp_XYZ(xyz.x, xyz.y, xyz.z); }
        public OCgp_Vec(OCgp_Dir d) : this(d.c) { }
        public OCgp_Vec(OCgp_Pnt from, OCgp_Pnt to) { c = to.c.Subtracted(from.c); }
        public double X() => c.x;
        public double Y() => c.y;
        public double Z() => c.z;
        public OCgp_XYZ XYZ() => new OCgp_XYZ(c.x, c.y, c.z);
        public void SetCoord(double x, double y, double z) => c.SetCoord(x, y, z);
        public double Magnitude() => c.Modulus();
        public OCgp_Vec Added(OCgp_Vec o) => new OCgp_Vec(c.Added(o.c));
        public OCgp_Vec Subtracted(OCgp_Vec o) => new OCgp_Vec(c.Subtracted(o.c));
        public OCgp_Vec Multiplied(double s) => new OCgp_Vec(c.Multiplied(s));
        public OCgp_Vec Divided(double s) => new OCgp_Vec(c.Divided(s));
        public OCgp_Vec Crossed(OCgp_Vec o) => new OCgp_Vec(c.Crossed(o.c));
        public double Dot(OCgp_Vec o) => c.Dot(o.c);
        /// <summary>
        /// Normalized and Normalize divide a zero vector by its zero length, so they give NaN
        /// coordinates here, unlike gp_Vec, which throws for a vector with null magnitude.
        /// </summary>
        internal OCgp_Vec Normalized() => new OCgp_Vec(c.Normalized());
        public void Normalize() => c = c.Normalized();
        public void Add(OCgp_Vec o) => c = c.Added(o.c);
        public void Multiply(double s) => c = c.Multiplied(s);
        public OCgp_Vec Reversed() => Multiplied(-1);
        public void Reverse() => c = c.Multiplied(-1);
        public double Angle(OCgp_Vec o) => new OCgp_Dir(this).Angle(new OCgp_Dir(o));
        public double AngleWithRef(OCgp_Vec o, OCgp_Vec vRef) => new OCgp_Dir(this).AngleWithRef(new OCgp_Dir(o), new OCgp_Dir(vRef));
        public bool IsParallel(OCgp_Vec o, double angularTolerance) { var a = Angle(o); return a <= angularTolerance || Math.PI - a <= angularTolerance; }
        public bool IsNormal(OCgp_Vec o, double angularTolerance) => Math.Abs(Math.PI / 2 - Angle(o)) <= angularTolerance;
        public bool IsOpposite(OCgp_Vec o, double angularTolerance) => Math.PI - Angle(o) <= angularTolerance;
        public bool IsEqual(OCgp_Vec o, double linearTolerance, double angularTolerance)
        {
            double m1 = Magnitude(), m2 = o.Magnitude();
            if (Math.Abs(m1 - m2) > linearTolerance) return false;
            if (m1 <= linearTolerance || m2 <= linearTolerance) return true;
            return Angle(o) <= angularTolerance;
        }
        public OCgp_Vec Transformed(OCgp_Trsf t) => new OCgp_Vec(t.ApplyLinear(c));
        public void Transform(OCgp_Trsf t) => c = t.ApplyLinear(c);
        public OCgp_Vec Rotated(OCgp_Ax1 axis, double angle) { var t = new OCgp_Trsf(); t.SetRotation(axis, angle); return Transformed(t); }
    }

    public partial class OCgp_Vec2d
    {
        internal OCgp_XY c;
        public OCgp_Vec2d() { c = new OCgp_XY(); }
        public OCgp_Vec2d(double x, double y) { c = new OCgp_XY(x, y); }
        public OCgp_Vec2d(OCgp_XY xy) { c = new OCgp_XY(xy.x, xy.y); }
        public OCgp_Vec2d(OCgp_Dir2d d) : this(d.c) { }
        public OCgp_Vec2d(OCgp_Pnt2d from, OCgp_Pnt2d to) { c = to.c.Subtracted(from.c); }
        public double X() => c.x;
        public double Y() => c.y;
        public OCgp_XY XY() => new OCgp_XY(c.x, c.y);
        public double Magnitude() => c.Modulus();
        public OCgp_Vec2d Added(OCgp_Vec2d o) => new OCgp_Vec2d(c.Added(o.c));
        public OCgp_Vec2d Multiplied(double s) => new OCgp_Vec2d(c.Multiplied(s));
        public OCgp_Vec2d Reversed() => Multiplied(-1);
        public double Crossed(OCgp_Vec2d o) => c.Crossed(o.c);
        public double Dot(OCgp_Vec2d o) => c.Dot(o.c);
        /// <summary>Signed angle from this vector to the other, in ]-PI, PI].</summary>
        public double Angle(OCgp_Vec2d o) => Math.Atan2(c.Crossed(o.c), c.Dot(o.c));
    }

    public partial class OCgp_Dir
    {
        internal OCgp_XYZ c;
        public OCgp_Dir() { c = new OCgp_XYZ(1, 0, 0); }
        public OCgp_Dir(double x, double y, double z) : this(new OCgp_XYZ(x, y, z)) { }
        public OCgp_Dir(OCgp_Vec v) : this(v.c) { }
        public OCgp_Dir(OCgp_XYZ xyz)
        {
            var m = xyz.Modulus();
            if (m <= 1e-290) throw new InvalidOperationException("gp_Dir() - input vector has zero norm");
            c = xyz.Divided(m);
        }
        public double X() => c.x;
        public double Y() => c.y;
        public double Z() => c.z;
        public OCgp_XYZ XYZ() => new OCgp_XYZ(c.x, c.y, c.z);
        public void SetCoord(double x, double y, double z) => c = new OCgp_Dir(x, y, z).c;
        public double Dot(OCgp_Dir o) => c.Dot(o.c);
        public OCgp_Dir Crossed(OCgp_Dir o) => new OCgp_Dir(c.Crossed(o.c));
        public void Cross(OCgp_Dir o) => c = Crossed(o).c;
        public double Angle(OCgp_Dir o)
        {
            var cos = c.Dot(o.c);
            var sin = c.Crossed(o.c).Modulus();
            return Math.Atan2(sin, cos);
        }
        /// <summary>Angle in ]-PI, PI], positive when the cross product points along vRef.</summary>
        public double AngleWithRef(OCgp_Dir o, OCgp_Dir vRef)
        {
            var cr = c.Crossed(o.c);
            var a = Math.Atan2(cr.Modulus(), c.Dot(o.c));
            return cr.Dot(vRef.c) >= 0 ? a : -a;
        }
        public bool IsEqual(OCgp_Dir o, double angularTolerance) => Angle(o) <= angularTolerance;
        public bool IsOpposite(OCgp_Dir o, double angularTolerance) => Math.PI - Angle(o) <= angularTolerance;
        public bool IsNormal(OCgp_Dir o, double angularTolerance) => Math.Abs(Math.PI / 2 - Angle(o)) <= angularTolerance;
        public bool IsParallel(OCgp_Dir o, double angularTolerance) { var a = Angle(o); return a <= angularTolerance || Math.PI - a <= angularTolerance; }
        public OCgp_Dir Reversed() => new OCgp_Dir(c.Multiplied(-1));
        public void Reverse() => c = c.Multiplied(-1);
        public OCgp_Dir Transformed(OCgp_Trsf t) => new OCgp_Dir(t.ApplyLinear(c));
        public void Transform(OCgp_Trsf t) => c = new OCgp_Dir(t.ApplyLinear(c)).c;
        public OCgp_Dir Rotated(OCgp_Ax1 axis, double angle) { var t = new OCgp_Trsf(); t.SetRotation(axis, angle); return Transformed(t); }
    }

    public partial class OCgp_Dir2d
    {
        internal OCgp_XY c;
        public OCgp_Dir2d() { c = new OCgp_XY(1, 0); }
        public OCgp_Dir2d(double x, double y) : this(new OCgp_XY(x, y)) { }
        public OCgp_Dir2d(OCgp_Vec2d v) : this(v.c) { }
        public OCgp_Dir2d(OCgp_XY xy)
        {
            var m = xy.Modulus();
            if (m <= 1e-290) throw new InvalidOperationException("gp_Dir2d() - input vector has zero norm");
            c = xy.Multiplied(1 / m);
        }
        public double X() => c.x;
        public double Y() => c.y;
        public OCgp_XY XY() => new OCgp_XY(c.x, c.y);
        /// <summary>Signed angle from this direction to the other, in ]-PI, PI].</summary>
        public double Angle(OCgp_Dir2d o) => Math.Atan2(c.Crossed(o.c), c.Dot(o.c));
        public OCgp_Dir2d Reversed() => new OCgp_Dir2d(-c.x, -c.y);
    }

    public partial class OCgp_Ax1
    {
        internal OCgp_Pnt loc;
        internal OCgp_Dir dir;
        public OCgp_Ax1() { loc = new OCgp_Pnt(); dir = new OCgp_Dir(0, 0, 1); }
        public OCgp_Ax1(OCgp_Pnt p, OCgp_Dir d) { loc = new OCgp_Pnt(p); dir = new OCgp_Dir(d.c); }
        public OCgp_Pnt Location() => new OCgp_Pnt(loc);
        public OCgp_Dir Direction() => new OCgp_Dir(dir.c);
        public void SetLocation(OCgp_Pnt p) => loc = new OCgp_Pnt(p);
        public void SetDirection(OCgp_Dir d) => dir = new OCgp_Dir(d.c);
        public OCgp_Ax1 Reversed() => new OCgp_Ax1(loc, dir.Reversed());
        public OCgp_Ax1 Transformed(OCgp_Trsf t) => new OCgp_Ax1(loc.Transformed(t), dir.Transformed(t));
    }

    public partial class OCgp_Ax2
    {
        internal OCgp_Pnt loc;
        internal OCgp_Dir z, x, y;
        public OCgp_Ax2() : this(new OCgp_Pnt(), new OCgp_Dir(0, 0, 1), new OCgp_Dir(1, 0, 0)) { }
        public OCgp_Ax2(OCgp_Ax2 o) : this(o.loc, o.z, o.x) { }
        public OCgp_Ax2(OCgp_Pnt p, OCgp_Dir n, OCgp_Dir vx)
        {
            loc = new OCgp_Pnt(p);
            z = new OCgp_Dir(n.c);
            x = new OCgp_Dir(vx.c.Subtracted(z.c.Multiplied(vx.c.Dot(z.c))));
            y = z.Crossed(x);
        }
        /// <summary>The X direction is chosen from the main direction as gp_Ax2 does.</summary>
        public OCgp_Ax2(OCgp_Pnt p, OCgp_Dir v) : this(p, v, DefaultX(v)) { }
        internal static OCgp_Dir DefaultX(OCgp_Dir v)
        {
            double A = v.X(), B = v.Y(), C = v.Z();
            double aa = Math.Abs(A), ba = Math.Abs(B), ca = Math.Abs(C);
            if (ba <= aa && ba <= ca) return aa > ca ? new OCgp_Dir(-C, 0, A) : new OCgp_Dir(C, 0, -A);
            if (aa <= ba && aa <= ca) return ba > ca ? new OCgp_Dir(0, -C, B) : new OCgp_Dir(0, C, -B);
            return aa > ba ? new OCgp_Dir(-B, A, 0) : new OCgp_Dir(B, -A, 0);
        }
        public OCgp_Pnt Location() => new OCgp_Pnt(loc);
        public OCgp_Dir Direction() => new OCgp_Dir(z.c);
        public OCgp_Dir XDirection() => new OCgp_Dir(x.c);
        public OCgp_Dir YDirection() => new OCgp_Dir(y.c);
        public OCgp_Ax1 Axis() => new OCgp_Ax1(loc, z);
        public void SetLocation(OCgp_Pnt p) => loc = new OCgp_Pnt(p);
        public void SetDirection(OCgp_Dir d) { var a = new OCgp_Ax2(loc, d, x.IsParallel(d, 1e-12) ? DefaultX(d) : x); z = a.z; x = a.x; y = a.y; }
        /// <summary>
        /// The transformed main and X directions are kept and Y is recomputed as their cross
        /// product. gp_Ax2::Transform instead keeps the transformed X and Y and recomputes the main
        /// direction, so under a mirror the two give opposite main directions.
        /// </summary>
        public OCgp_Ax2 Transformed(OCgp_Trsf t) => new OCgp_Ax2(loc.Transformed(t), z.Transformed(t), x.Transformed(t));
        public OCgp_Ax2 Translated(OCgp_Vec v) => new OCgp_Ax2(loc.Translated(v), z, x);
    }

    public partial class OCgp_Ax3
    {
        internal OCgp_Pnt loc;
        internal OCgp_Dir z, x, y;
        public OCgp_Ax3() : this(new OCgp_Ax2()) { }
        public OCgp_Ax3(OCgp_Ax2 a) { loc = new OCgp_Pnt(a.loc); z = new OCgp_Dir(a.z.c); x = new OCgp_Dir(a.x.c); y = new OCgp_Dir(a.y.c); }
        public OCgp_Ax3(OCgp_Ax3 a) { loc = new OCgp_Pnt(a.loc); z = new OCgp_Dir(a.z.c); x = new OCgp_Dir(a.x.c); y = new OCgp_Dir(a.y.c); }
        public OCgp_Ax3(OCgp_Pnt p, OCgp_Dir n) : this(new OCgp_Ax2(p, n)) { }
        public OCgp_Ax3(OCgp_Pnt p, OCgp_Dir n, OCgp_Dir vx) : this(new OCgp_Ax2(p, n, vx)) { }
        public OCgp_Pnt Location() => new OCgp_Pnt(loc);
        public OCgp_Dir Direction() => new OCgp_Dir(z.c);
        public OCgp_Dir XDirection() => new OCgp_Dir(x.c);
        public OCgp_Dir YDirection() => new OCgp_Dir(y.c);
        public OCgp_Ax1 Axis() => new OCgp_Ax1(loc, z);
        /// <summary>True when the frame is right-handed.</summary>
        public bool Direct() => x.c.Crossed(y.c).Dot(z.c) > 0;
        public void YReverse() => y = y.Reversed();
        public void ZReverse() => z = z.Reversed();
        public void SetLocation(OCgp_Pnt p) => loc = new OCgp_Pnt(p);
        /// <summary>The right-handed Ax2 of this frame: same location, main and X directions.</summary>
        public OCgp_Ax2 Ax2() => new OCgp_Ax2(loc, z, x);
        public OCgp_Ax3 Transformed(OCgp_Trsf t)
        {
            var r = new OCgp_Ax3(this);
            r.loc = loc.Transformed(t); r.z = z.Transformed(t); r.x = x.Transformed(t); r.y = y.Transformed(t);
            return r;
        }
    }

    /// <summary>
    /// An affine transform kept as a 3x4 matrix (the linear part with the scale folded in, and
    /// the translation column). Value(row, col) is 1-based like gp_Trsf.
    /// </summary>
    public partial class OCgp_Trsf
    {
        internal double[,] m = { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 } };
        public OCgp_Trsf() { }
        internal OCgp_Trsf(double[,] mat) { m = (double[,])mat.Clone(); }

        internal OCgp_XYZ Apply(OCgp_XYZ p) => new OCgp_XYZ(
            m[0, 0] * p.x + m[0, 1] * p.y + m[0, 2] * p.z + m[0, 3],
            m[1, 0] * p.x + m[1, 1] * p.y + m[1, 2] * p.z + m[1, 3],
            m[2, 0] * p.x + m[2, 1] * p.y + m[2, 2] * p.z + m[2, 3]);
        internal OCgp_XYZ ApplyLinear(OCgp_XYZ p) => new OCgp_XYZ(
            m[0, 0] * p.x + m[0, 1] * p.y + m[0, 2] * p.z,
            m[1, 0] * p.x + m[1, 1] * p.y + m[1, 2] * p.z,
            m[2, 0] * p.x + m[2, 1] * p.y + m[2, 2] * p.z);

        internal bool IsIdentity()
        {
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 4; c++)
                    if (Math.Abs(m[r, c] - (r == c ? 1 : 0)) > 1e-15) return false;
            return true;
        }

        private void SetLinear(double[,] a, OCgp_XYZ fixedPoint)
        {
            m = new double[3, 4];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    m[r, c] = a[r, c];
            var p = OCgp_XYZ.Arr(fixedPoint);
            for (int r = 0; r < 3; r++)
                m[r, 3] = p[r] - (a[r, 0] * p[0] + a[r, 1] * p[1] + a[r, 2] * p[2]);
        }

        public void SetTranslation(OCgp_Vec v) { m = new double[,] { { 1, 0, 0, v.c.x }, { 0, 1, 0, v.c.y }, { 0, 0, 1, v.c.z } }; }
        public void SetTranslation(OCgp_Pnt from, OCgp_Pnt to) => SetTranslation(new OCgp_Vec(from, to));

        public void SetRotation(OCgp_Ax1 axis, double angle)
        {
            var k = OCgp_XYZ.Arr(axis.dir.c);
            double cs = Math.Cos(angle), sn = Math.Sin(angle);
            var a = new double[3, 3];
            double[,] kx = { { 0, -k[2], k[1] }, { k[2], 0, -k[0] }, { -k[1], k[0], 0 } };
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    a[r, c] = (r == c ? cs : 0) + sn * kx[r, c] + (1 - cs) * k[r] * k[c];
            SetLinear(a, axis.loc.c);
        }

        /// <summary>
        /// A zero factor is accepted here and collapses every point onto p, unlike
        /// gp_Trsf::SetScale, which throws for a null scale factor.
        /// </summary>
        public void SetScale(OCgp_Pnt p, double s) => SetLinear(new double[,] { { s, 0, 0 }, { 0, s, 0 }, { 0, 0, s } }, p.c);

        /// <summary>Point symmetry.</summary>
        public void SetMirror(OCgp_Pnt p) => SetLinear(new double[,] { { -1, 0, 0 }, { 0, -1, 0 }, { 0, 0, -1 } }, p.c);

        /// <summary>Axial symmetry.</summary>
        public void SetMirror(OCgp_Ax1 axis)
        {
            var k = OCgp_XYZ.Arr(axis.dir.c);
            var a = new double[3, 3];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    a[r, c] = 2 * k[r] * k[c] - (r == c ? 1 : 0);
            SetLinear(a, axis.loc.c);
        }

        /// <summary>Symmetry in the plane through the Ax2 location, normal to its main direction.</summary>
        public void SetMirror(OCgp_Ax2 plane)
        {
            var n = OCgp_XYZ.Arr(plane.z.c);
            var a = new double[3, 3];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    a[r, c] = (r == c ? 1 : 0) - 2 * n[r] * n[c];
            SetLinear(a, plane.loc.c);
        }

        /// <summary>The frame matrix: local coordinates in the frame to global ones.</summary>
        internal static OCgp_Trsf FromFrame(OCgp_Ax3 f) => new OCgp_Trsf(new double[,] {
            { f.x.c.x, f.y.c.x, f.z.c.x, f.loc.c.x },
            { f.x.c.y, f.y.c.y, f.z.c.y, f.loc.c.y },
            { f.x.c.z, f.y.c.z, f.z.c.z, f.loc.c.z } });

        /// <summary>Moves the frame "from" onto the frame "to" (and everything with it).</summary>
        public void SetDisplacement(OCgp_Ax3 from, OCgp_Ax3 to) => m = FromFrame(to).Multiplied(FromFrame(from).Inverted()).m;

        /// <summary>Global coordinates to coordinates in the frame "to".</summary>
        public void SetTransformation(OCgp_Ax3 to) => m = FromFrame(to).Inverted().m;

        /// <summary>Coordinates in the frame "from" to coordinates in the frame "to".</summary>
        public void SetTransformation(OCgp_Ax3 from, OCgp_Ax3 to) => m = FromFrame(to).Inverted().Multiplied(FromFrame(from)).m;

        public void SetValues(double a11, double a12, double a13, double a14, double a21, double a22, double a23, double a24, double a31, double a32, double a33, double a34)
        {
            // The twelve values are stored without any check, unlike gp_Trsf::SetValues, which
            // throws when the linear part has a null determinant.
            m = new double[,] { { a11, a12, a13, a14 }, { a21, a22, a23, a24 }, { a31, a32, a33, a34 } };
        }

        public double Value(int row, int col) => m[row - 1, col - 1];
        internal double ScaleFactor()
        {
            var det = m[0, 0] * (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1]) - m[0, 1] * (m[1, 0] * m[2, 2] - m[1, 2] * m[2, 0]) + m[0, 2] * (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]);
            var s = Math.Pow(Math.Abs(det), 1.0 / 3.0);
            return det < 0 ? -s : s;
        }

        /// <summary>this * t: t is applied first, then this.</summary>
        public OCgp_Trsf Multiplied(OCgp_Trsf t)
        {
            var r = new double[3, 4];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double s = j == 3 ? m[i, 3] : 0;
                    for (int k = 0; k < 3; k++) s += m[i, k] * t.m[k, j];
                    r[i, j] = s;
                }
            }
            return new OCgp_Trsf(r);
        }
        public void Multiply(OCgp_Trsf t) => m = Multiplied(t).m;
        public void PreMultiply(OCgp_Trsf t) => m = t.Multiplied(this).m;

        public OCgp_Trsf Inverted()
        {
            double a = m[0, 0], b = m[0, 1], c = m[0, 2], d = m[1, 0], e = m[1, 1], f = m[1, 2], g = m[2, 0], h = m[2, 1], k = m[2, 2];
            double det = a * (e * k - f * h) - b * (d * k - f * g) + c * (d * h - e * g);
            if (Math.Abs(det) < 1e-300) throw new InvalidOperationException("gp_Trsf::Invert() - transformation has zero scale");
            var inv = new double[3, 4];
            inv[0, 0] = (e * k - f * h) / det; inv[0, 1] = (c * h - b * k) / det; inv[0, 2] = (b * f - c * e) / det;
            inv[1, 0] = (f * g - d * k) / det; inv[1, 1] = (a * k - c * g) / det; inv[1, 2] = (c * d - a * f) / det;
            inv[2, 0] = (d * h - e * g) / det; inv[2, 1] = (b * g - a * h) / det; inv[2, 2] = (a * e - b * d) / det;
            for (int i = 0; i < 3; i++)
                inv[i, 3] = -(inv[i, 0] * m[0, 3] + inv[i, 1] * m[1, 3] + inv[i, 2] * m[2, 3]);
            return new OCgp_Trsf(inv);
        }
        public void Invert() => m = Inverted().m;
    }

    public partial class OCgp_Pln
    {
        internal OCgp_Ax3 pos;
        public OCgp_Pln() { pos = new OCgp_Ax3(); }
        public OCgp_Pln(OCgp_Ax3 a) { pos = new OCgp_Ax3(a); }
        public OCgp_Pln(OCgp_Pnt p, OCgp_Dir n) { pos = new OCgp_Ax3(p, n); }
        public OCgp_Ax3 Position() => new OCgp_Ax3(pos);
        public OCgp_Pnt Location() => pos.Location();
        public OCgp_Ax1 Axis() => pos.Axis();
        public OCgp_Ax1 XAxis() => new OCgp_Ax1(pos.loc, pos.x);
        internal double Signed(OCgp_Pnt p) => p.c.Subtracted(pos.loc.c).Dot(pos.z.c);
        public double Distance(OCgp_Pnt p) => Math.Abs(Signed(p));
        public double SquareDistance(OCgp_Pnt p) { var d = Signed(p); return d * d; }
        public bool Contains(OCgp_Pnt p, double linearTolerance) => Distance(p) <= linearTolerance;
        public OCgp_Pln Transformed(OCgp_Trsf t) => new OCgp_Pln(pos.Transformed(t));
    }

    public partial class OCgp_Lin
    {
        internal OCgp_Ax1 pos;
        public OCgp_Lin() { pos = new OCgp_Ax1(); }
        public OCgp_Lin(OCgp_Ax1 a) { pos = new OCgp_Ax1(a.loc, a.dir); }
        public OCgp_Lin(OCgp_Pnt p, OCgp_Dir d) { pos = new OCgp_Ax1(p, d); }
        public OCgp_Pnt Location() => pos.Location();
        public OCgp_Dir Direction() => pos.Direction();
        public OCgp_Ax1 Position() => new OCgp_Ax1(pos.loc, pos.dir);
        public double Distance(OCgp_Pnt p) => p.c.Subtracted(pos.loc.c).Crossed(pos.dir.c).Modulus();
        public bool Contains(OCgp_Pnt p, double linearTolerance) => Distance(p) <= linearTolerance;
        public OCgp_Lin Transformed(OCgp_Trsf t) => new OCgp_Lin(pos.Transformed(t));
    }

    public partial class OCgp_Circ
    {
        internal OCgp_Ax2 pos;
        internal double radius;
        /// <summary>
        /// The default radius is 0 here, whereas a default gp_Circ has the largest real value as
        /// its radius.
        /// </summary>
        public OCgp_Circ() { pos = new OCgp_Ax2(); }
        /// <summary>
        /// A negative radius is stored as given, unlike gp_Circ, which throws for a radius below
        /// zero.
        /// </summary>
        public OCgp_Circ(OCgp_Ax2 a, double r) { pos = new OCgp_Ax2(a); radius = r; }
        public OCgp_Pnt Location() => pos.Location();
        public double Radius() => radius;
        public OCgp_Ax2 Position() => new OCgp_Ax2(pos);
        public OCgp_Ax1 Axis() => pos.Axis();
        public double Length() => 2 * Math.PI * radius;
        public OCgp_Circ Transformed(OCgp_Trsf t) => new OCgp_Circ(pos.Transformed(t), radius * Math.Abs(t.ScaleFactor()));
    }

    public partial class OCgp_Sphere
    {
        internal OCgp_Ax3 pos;
        internal double radius;
        /// <summary>
        /// A negative radius is stored as given, unlike gp_Sphere, which throws for a radius below
        /// zero.
        /// </summary>
        public OCgp_Sphere(OCgp_Ax3 a, double r) { pos = new OCgp_Ax3(a); radius = r; }
        public OCgp_Pnt Location() => pos.Location();
        public double Radius() => radius;
        public OCgp_Ax3 Position() => new OCgp_Ax3(pos);
    }

    /// <summary>The circle through three points.</summary>
    public partial class OCgce_MakeCirc
    {
        private readonly OCgp_Circ circ;
        public OCgce_MakeCirc(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt p3)
        {
            var a = p1.c.Subtracted(p3.c);
            var b = p2.c.Subtracted(p3.c);
            var axb = a.Crossed(b);
            var den = 2 * axb.SquareModulus();
            if (den <= 1e-24) return;
            var center = b.Multiplied(a.SquareModulus()).Subtracted(a.Multiplied(b.SquareModulus())).Crossed(axb).Divided(den).Added(p3.c);
            var cp = new OCgp_Pnt(center);
            circ = new OCgp_Circ(new OCgp_Ax2(cp, new OCgp_Dir(axb), new OCgp_Dir(p1.c.Subtracted(center))), cp.Distance(p1));
        }
        public bool IsDone() => circ != null;
        /// <summary>
        /// When IsDone is false (collinear or coincident points), Value gives null, unlike
        /// gce_MakeCirc, whose Value throws StdFail_NotDone.
        /// </summary>
        public OCgp_Circ Value() => circ;
    }

    public static partial class OCgp
    {
        public static OCgp_Pnt Origin() => new OCgp_Pnt(0, 0, 0);
        public static OCgp_Dir DX() => new OCgp_Dir(1, 0, 0);
        public static OCgp_Dir DY() => new OCgp_Dir(0, 1, 0);
        public static OCgp_Dir DZ() => new OCgp_Dir(0, 0, 1);
        public static OCgp_Ax1 OX() => new OCgp_Ax1(Origin(), DX());
        public static OCgp_Ax1 OZ() => new OCgp_Ax1(Origin(), DZ());
        public static OCgp_Ax2 XOY() => new OCgp_Ax2(Origin(), DZ(), DX());
        public static OCgp_Ax2 YOZ() => new OCgp_Ax2(Origin(), DX(), DY());
        public static OCgp_Ax2 ZOX() => new OCgp_Ax2(Origin(), DY(), DZ());
    }
}
