// Replaces the commercial WW.Cad DXF library (WW.Math part): points, vectors and 4x4 transforms.
using System.Collections.Generic;

namespace WW.Math
{
    public struct Point2D
    {
        public double X, Y;
        public Point2D(double x, double y) { X = x; Y = y; }
    }

    public struct Point3D
    {
        public double X, Y, Z;
        public Point3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        /// <summary>Sets one axis by DXF group code (1x and 21x = X, 2x and 22x = Y, 3x and 23x = Z).</summary>
        internal Point3D With(int code, double v)
        {
            var p = this;
            int axis = code / 10 % 10;
            if (axis == 1) p.X = v; else if (axis == 2) p.Y = v; else p.Z = v;
            return p;
        }
        public static Vector3D operator -(Point3D a, Point3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3D operator +(Point3D a, Vector3D b) => new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }

    public struct Vector3D
    {
        public double X, Y, Z;
        public Vector3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double GetLength() => System.Math.Sqrt(X * X + Y * Y + Z * Z);
        internal Vector3D Unit() { var l = GetLength(); return new Vector3D(X / l, Y / l, Z / l); }
        internal Vector3D With(int code, double v) { var p = new Point3D(X, Y, Z).With(code, v); return new Vector3D(p.X, p.Y, p.Z); }
        internal static Vector3D Cross(Vector3D a, Vector3D b) =>
            new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        public static Vector3D operator *(Vector3D a, double s) => new Vector3D(a.X * s, a.Y * s, a.Z * s);
        public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }

    public struct Vector4D
    {
        public double X, Y, Z, W;
        public Vector4D(double x, double y, double z, double w) { X = x; Y = y; Z = z; W = w; }
        public Point3D ToPoint3D() => new Point3D(X / W, Y / W, Z / W);
    }

    public struct Size2D
    {
        public double X, Y;
        public Size2D(double x, double y) { X = x; Y = y; }
    }

    /// <summary>Row-major 4x4 matrix acting on column vectors.</summary>
    public struct Matrix4D
    {
        readonly double[] m;
        internal Matrix4D(params double[] values) { m = values; }
        /// <summary>
        /// A default Matrix4D, whose array is null, acts here as the identity, while the library's
        /// Matrix4D keeps its sixteen entries as fields, so its default value is all zeros.
        /// </summary>
        double this[int r, int c] => m == null ? (r == c ? 1 : 0) : m[r * 4 + c];

        public static Matrix4D Identity => new Matrix4D(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);

        internal static Matrix4D Translation(double x, double y, double z) =>
            new Matrix4D(1, 0, 0, x, 0, 1, 0, y, 0, 0, 1, z, 0, 0, 0, 1);
        internal static Matrix4D Scaling(double x, double y, double z) =>
            new Matrix4D(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1);
        internal static Matrix4D RotateZ(double a) =>
            new Matrix4D(System.Math.Cos(a), -System.Math.Sin(a), 0, 0, System.Math.Sin(a), System.Math.Cos(a), 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
        /// <summary>Columns are the given axes, e.g. an object coordinate system to world.</summary>
        internal static Matrix4D FromAxes(Vector3D x, Vector3D y, Vector3D z) =>
            new Matrix4D(x.X, y.X, z.X, 0, x.Y, y.Y, z.Y, 0, x.Z, y.Z, z.Z, 0, 0, 0, 0, 1);

        internal Matrix4D Transpose()
        {
            var r = new double[16];
            for (int i = 0; i < 16; i++) r[i] = this[i % 4, i / 4];
            return new Matrix4D(r);
        }

        public static Matrix4D operator *(Matrix4D a, Matrix4D b)
        {
            var r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++) r[i * 4 + j] += a[i, k] * b[k, j];
            return new Matrix4D(r);
        }

        internal Vector4D Transform(double x, double y, double z, double w) => new Vector4D(
            this[0, 0] * x + this[0, 1] * y + this[0, 2] * z + this[0, 3] * w,
            this[1, 0] * x + this[1, 1] * y + this[1, 2] * z + this[1, 3] * w,
            this[2, 0] * x + this[2, 1] * y + this[2, 2] * z + this[2, 3] * w,
            this[3, 0] * x + this[3, 1] * y + this[3, 2] * z + this[3, 3] * w);

        public static Point3D operator *(Matrix4D a, Point3D p) => a.Transform(p.X, p.Y, p.Z, 1).ToPoint3D();
        public static Point3D operator *(Matrix4D a, Point2D p) => a * new Point3D(p.X, p.Y, 0);
        public static Vector3D operator *(Matrix4D a, Vector3D v)
        {
            var r = a.Transform(v.X, v.Y, v.Z, 0);
            return new Vector3D(r.X, r.Y, r.Z);
        }
    }
}

namespace WW.Math.Geometry
{
    public class Polyline4D : List<Vector4D>
    {
        public bool Closed { get; set; }
    }

    public interface IShape4D
    {
        IList<Polyline4D> ToPolylines4D(double epsilon);
    }
}
