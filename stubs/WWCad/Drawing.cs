// Replaces the commercial WW.Cad DXF library (drawing part): wireframe drawing of entities and a GDI
// bitmap export.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Drawing;
using WW.Math;
using WW.Math.Geometry;

namespace WW.Drawing
{
    public struct ArgbColor
    {
        public ArgbColor(int argb) { Argb = argb; }
        public int Argb { get; }
        public static explicit operator System.Drawing.Color(ArgbColor c) => System.Drawing.Color.FromArgb(c.Argb);
    }
}

namespace WW.Cad.Drawing
{
    public class GraphicsConfig
    {
        /// <summary>Largest distance between a curved shape and the polylines that stand for it.</summary>
        public double ShapeFlattenEpsilon { get; set; } = 0.01;
        internal ArgbColor BackColor { get; set; } = new ArgbColor(unchecked((int)0xFF000000));
        /// <summary>Draws colours equal to the background (white on white) in its inverse.</summary>
        internal bool CorrectColorForBackgroundColor { get; set; }
        public static GraphicsConfig AcadLikeWithBlackBackground => new GraphicsConfig();
        public static GraphicsConfig WhiteBackgroundCorrectForBackColor =>
            new GraphicsConfig { BackColor = new ArgbColor(-1), CorrectColorForBackgroundColor = true };
    }

    public class TransformConfig { }

    /// <summary>What drawing needs: the model, the configuration and the transform to the target.</summary>
    public abstract class DrawContext
    {
        protected DrawContext(DxfModel model, GraphicsConfig config, Matrix4D transform)
        {
            Model = model;
            Config = config;
            Transform = transform;
        }
        public DxfModel Model { get; }
        public GraphicsConfig Config { get; }
        public Matrix4D Transform { get; }

        public abstract class Wireframe : DrawContext
        {
            protected Wireframe(DxfModel model, GraphicsConfig config, Matrix4D transform) : base(model, config, transform) { }

            public class ModelSpace : Wireframe
            {
                public ModelSpace(DxfModel model, GraphicsConfig config, Matrix4D transform) : base(model, config, transform) { }
            }
        }
    }

    /// <summary>Receives the lines, paths and shapes that entities draw themselves as.</summary>
    public abstract class BaseWireframeGraphicsFactory
    {
        public abstract void CreateLine(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D start, Vector4D end);
        public abstract void CreatePath(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText,
            IList<Polyline4D> polylines, bool fill, bool correctForBackgroundColor);
        public abstract void CreatePathAsOne(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText,
            IList<Polyline4D> polylines, bool fill, bool correctForBackgroundColor);
        public abstract void CreateShape(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape);
    }
}

namespace WW.Cad.Drawing.GDI
{
    /// <summary>Collects the drawn polylines with their colours for painting with GDI.</summary>
    public class GDIGraphics3D : BaseWireframeGraphicsFactory
    {
        internal readonly List<KeyValuePair<ArgbColor, Polyline4D>> Polylines = new List<KeyValuePair<ArgbColor, Polyline4D>>();
        public GDIGraphics3D(GraphicsConfig config) { Config = config; }
        public GraphicsConfig Config { get; }

        public override void CreateLine(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, Vector4D start, Vector4D end) =>
            Polylines.Add(new KeyValuePair<ArgbColor, Polyline4D>(color, new Polyline4D { start, end }));

        /// <summary>
        /// In this stub the fill flag is ignored, so a path that asks to be filled is only
        /// outlined. The correctForBackgroundColor argument is ignored too; only the config's
        /// CorrectColorForBackgroundColor decides whether a colour equal to the background is
        /// inverted when the bitmap is painted.
        /// </summary>
        public override void CreatePath(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText,
            IList<Polyline4D> polylines, bool fill, bool correctForBackgroundColor)
        {
            foreach (var p in polylines) Polylines.Add(new KeyValuePair<ArgbColor, Polyline4D>(color, p));
        }

        public override void CreatePathAsOne(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText,
            IList<Polyline4D> polylines, bool fill, bool correctForBackgroundColor) =>
            CreatePath(entity, drawContext, color, forText, polylines, fill, correctForBackgroundColor);

        public override void CreateShape(DxfEntity entity, DrawContext.Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape) =>
            CreatePath(entity, drawContext, color, forText, shape.ToPolylines4D(drawContext.Config.ShapeFlattenEpsilon), false, true);
    }
}

namespace WW.Cad.IO
{
    public static class ImageExporter
    {
        /// <summary>
        /// Draws the model-space entities through the transform and scales the drawing to fill the
        /// bitmap of the given size (5 % margin), Y up.
        /// </summary>
        public static Bitmap CreateAutoSizedBitmap(DxfModel model, GDIGraphics3D graphics, SmoothingMode smoothingMode,
            Matrix4D transform, System.Drawing.Color backColor, Size size)
        {
            graphics.Polylines.Clear();
            DxfEntity.DrawAll(model.Entities, new DrawContext.Wireframe.ModelSpace(model, graphics.Config, transform), graphics);
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var p in graphics.Polylines)
                foreach (var v in p.Value)
                {
                    var q = v.ToPoint3D();
                    minX = System.Math.Min(minX, q.X); maxX = System.Math.Max(maxX, q.X);
                    minY = System.Math.Min(minY, q.Y); maxY = System.Math.Max(maxY, q.Y);
                }
            double scale = System.Math.Min(size.Width * 0.9 / System.Math.Max(maxX - minX, 1e-9), size.Height * 0.9 / System.Math.Max(maxY - minY, 1e-9));
            double offX = size.Width / 2.0 - (minX + maxX) / 2 * scale, offY = size.Height / 2.0 + (minY + maxY) / 2 * scale;
            var bitmap = new Bitmap(size.Width, size.Height);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(backColor);
                g.SmoothingMode = smoothingMode;
                foreach (var p in graphics.Polylines)
                {
                    var argb = p.Key.Argb | unchecked((int)0xFF000000);
                    if (graphics.Config.CorrectColorForBackgroundColor && argb == (graphics.Config.BackColor.Argb | unchecked((int)0xFF000000)))
                        argb ^= 0xFFFFFF;
                    var points = new List<PointF>();
                    foreach (var v in p.Value)
                    {
                        var q = v.ToPoint3D();
                        points.Add(new PointF((float)(offX + q.X * scale), (float)(offY - q.Y * scale)));
                    }
                    if (p.Value.Closed && points.Count > 2) points.Add(points[0]);
                    using (var pen = new Pen(System.Drawing.Color.FromArgb(argb)))
                    {
                        if (points.Count > 1) g.DrawLines(pen, points.ToArray());
                        else if (points.Count == 1) g.FillRectangle(pen.Brush, points[0].X, points[0].Y, 1, 1);
                    }
                }
            }
            return bitmap;
        }
    }
}
