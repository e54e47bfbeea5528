// Part of the BELTETRA.OCDotNet stand-in: the V3d viewer and view. Rendering draws nothing and
// never throws. The view keeps an orthographic camera (the point looked at, the projection
// direction towards the eye, the up direction and the scale in pixels per unit) so that
// conversions between screen and model points, rotation, panning, zoom and FitAll answer as a
// real view would; background, triedron and grid settings are only held.
using System;
using System.Collections.Generic;

namespace BELTETRA.OCDotNet
{
    public enum OCV3d_TypeOfOrientation
    {
        V3d_Xpos, V3d_Zpos, V3d_Yneg, V3d_XposYposZpos
    }
    public enum OCAspect_FillMethod { Aspect_FM_STRETCH }

    public partial class OCV3d_Viewer
    {
        internal readonly List<OCAIS_InteractiveContext> contexts = new List<OCAIS_InteractiveContext>();
        public OCV3d_Viewer() { }
        public OCV3d_View CreateView() => new OCV3d_View(this);
        public void SetDefaultLights() { }
        public void SetLightOn() { }
    }

    public partial class OCV3d_View
    {
        internal readonly OCV3d_Viewer viewer;
        internal double[] at = { 0, 0, 0 };
        internal double[] proj = { 0, 0, 1 };
        internal double[] up = { 0, 1, 0 };
        internal double scale = 1;
        internal int width = 1, height = 1;
        internal int rotX, rotY;
        internal OCQuantity_Color background, gradient1, gradient2;
        internal string backgroundImage;
        internal OCAspect_FillMethod backgroundFill;
        internal bool triedron;

        public OCV3d_View(OCV3d_Viewer viewer) { this.viewer = viewer; }

        /// <summary>Stand-in only: the size of the window the view draws into, in pixels.</summary>
        public void SetWindowSize(int width, int height) { this.width = Math.Max(1, width); this.height = Math.Max(1, height); }
        public void MustBeResized() { }
        public void Redraw() { }
        public void SetBackgroundColor(OCQuantity_Color color) { background = color; }
        public void SetBgGradientColors(OCQuantity_Color color1, OCQuantity_Color color2, bool update = false) { gradient1 = color1; gradient2 = color2; }
        public void SetBackgroundImage(string fileName, OCAspect_FillMethod fill, bool update = true) { backgroundImage = fileName; backgroundFill = fill; }
        public void TriedronDisplay() { triedron = true; }
        public void TriedronErase() { triedron = false; }

        public void SetProj(OCV3d_TypeOfOrientation orientation)
        {
            switch (orientation)
            {
                case OCV3d_TypeOfOrientation.V3d_Xpos: SetProj(1, 0, 0); break;
                case OCV3d_TypeOfOrientation.V3d_Zpos: SetProj(0, 0, 1); break;
                case OCV3d_TypeOfOrientation.V3d_Yneg: SetProj(0, -1, 0); break;
                case OCV3d_TypeOfOrientation.V3d_XposYposZpos: SetProj(1, 1, 1); break;
            }
        }

        /// <summary>The direction from the point looked at towards the eye; Z is up unless looking along Z.</summary>
        public void SetProj(double vx, double vy, double vz)
        {
            proj = Norm(new[] { vx, vy, vz });
            up = Math.Abs(proj[2]) > 0.999 ? new double[] { 0, 1, 0 } : new double[] { 0, 0, 1 };
            up = Norm(Cross(proj, Cross(up, proj)));
        }
        public void Proj(ref double vx, ref double vy, ref double vz) { vx = proj[0]; vy = proj[1]; vz = proj[2]; }
        public void SetAt(double x, double y, double z) { at = new[] { x, y, z }; }
        public void At(ref double x, ref double y, ref double z) { x = at[0]; y = at[1]; z = at[2]; }
        public void SetScale(double value) { if (value > 0) scale = value; }
        public double Scale() => scale;
        public void SetZoom(double coefficient, bool start = true) { if (coefficient > 0) scale *= coefficient; }

        public void Pan(int dx, int dy)
        {
            var r = Right();
            for (int i = 0; i < 3; i++) at[i] -= (r[i] * dx - up[i] * dy) / scale;
        }

        public void StartRotation(int x, int y) { rotX = x; rotY = y; }

        /// <summary>Turns the eye about the point looked at, 0.01 radian per pixel moved.</summary>
        public void Rotation(int x, int y)
        {
            double a = -(x - rotX) * 0.01, b = -(y - rotY) * 0.01;
            rotX = x; rotY = y;
            var r = Right();
            proj = Rotate(proj, up, a);
            r = Rotate(r, up, a);
            proj = Norm(Rotate(proj, r, b));
            up = Norm(Cross(proj, r));
        }

        /// <summary>Centres and scales the view on all shapes displayed in the viewer's contexts.</summary>
        public void FitAll(double margin = 0.01, bool update = true)
        {
            double[] min = null, max = null;
            foreach (var context in viewer.contexts)
                foreach (var obj in context.displayed)
                {
                    var ais = obj as OCAIS_Shape;
                    if (ais == null || ais.Shape() == null || ais.Shape().IsNull()) continue;
                    var shape = ais.HasTransformation() ? ais.Shape().Moved(new OCTopLoc_Location(ais.LocalTransformation())) : ais.Shape();
                    for (var ex = new OCTopExp_Explorer(shape, OCTopAbs_ShapeEnum.TopAbs_VERTEX); ex.More(); ex.Next())
                    {
                        var p = OCBRep_Tool.Pnt(OCTopoDS.Vertex(ex.Current()));
                        var c = new[] { p.X(), p.Y(), p.Z() };
                        if (min == null) { min = (double[])c.Clone(); max = (double[])c.Clone(); }
                        for (int i = 0; i < 3; i++) { min[i] = Math.Min(min[i], c[i]); max[i] = Math.Max(max[i], c[i]); }
                    }
                }
            if (min == null) return;
            for (int i = 0; i < 3; i++) at[i] = 0.5 * (min[i] + max[i]);
            var r = Right();
            double w = 0, h = 0;
            for (int k = 0; k < 8; k++)
            {
                var d = new[] { ((k & 1) == 0 ? min[0] : max[0]) - at[0], ((k & 2) == 0 ? min[1] : max[1]) - at[1], ((k & 4) == 0 ? min[2] : max[2]) - at[2] };
                w = Math.Max(w, 2 * Math.Abs(Dot(d, r)));
                h = Math.Max(h, 2 * Math.Abs(Dot(d, up)));
            }
            var f = 1 - Math.Max(0, Math.Min(0.9, margin));
            scale = Math.Min(w > 1e-9 ? width * f / w : double.MaxValue, h > 1e-9 ? height * f / h : double.MaxValue);
            if (double.IsInfinity(scale) || scale == double.MaxValue) scale = 1;
        }

        /// <summary>The model point shown at the pixel, on the plane through the point looked at.</summary>
        public void Convert(int x, int y, ref double X, ref double Y, ref double Z)
        {
            var r = Right();
            double u = (x - 0.5 * width) / scale, v = (0.5 * height - y) / scale;
            X = at[0] + r[0] * u + up[0] * v;
            Y = at[1] + r[1] * u + up[1] * v;
            Z = at[2] + r[2] * u + up[2] * v;
        }

        /// <summary>As Convert, with the projection direction (towards the eye) of the line of sight.</summary>
        public void ConvertWithProj(int x, int y, ref double X, ref double Y, ref double Z, ref double vx, ref double vy, ref double vz)
        {
            Convert(x, y, ref X, ref Y, ref Z);
            vx = proj[0]; vy = proj[1]; vz = proj[2];
        }

        /// <summary>The pixel at which the model point is shown.</summary>
        public void Convert(double X, double Y, double Z, ref int x, ref int y)
        {
            var d = new[] { X - at[0], Y - at[1], Z - at[2] };
            x = (int)Math.Round(0.5 * width + Dot(d, Right()) * scale);
            y = (int)Math.Round(0.5 * height - Dot(d, up) * scale);
        }

        internal double[] Right() => Norm(Cross(up, proj));
        static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        static double[] Cross(double[] a, double[] b) => new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        static double[] Norm(double[] a) { var m = Math.Sqrt(Dot(a, a)); return m < 1e-300 ? a : new[] { a[0] / m, a[1] / m, a[2] / m }; }
        static double[] Rotate(double[] v, double[] axis, double angle)
        {
            // Rodrigues' rotation of v about the unit axis.
            double c = Math.Cos(angle), s = Math.Sin(angle), k = Dot(axis, v) * (1 - c);
            var x = Cross(axis, v);
            return new[] { v[0] * c + x[0] * s + axis[0] * k, v[1] * c + x[1] * s + axis[1] * k, v[2] * c + x[2] * s + axis[2] * k };
        }
    }
}
