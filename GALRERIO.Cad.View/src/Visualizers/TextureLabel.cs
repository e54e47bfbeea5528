using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.View.Visualizers
{
    /// <summary>
    /// Labels shown in the 3D view as a picture on a rectangle: the text is drawn into a bitmap
    /// (back colour, a frame, the text centred line by line) that is the texture of a rectangular
    /// face in the plane of a placement. Sizes are in model units.
    /// </summary>
    public static class TextureLabel
    {
        /// <summary>
        /// A label width wide (along the placement's X direction) and height high (along its Y
        /// direction), centred on its location; the text is textHeight high, smaller if it would
        /// not fit, inside a frame frame wide.
        /// </summary>
        public static OCAIS_TexturedShape AddTextureLabel(VisualNode node, string text, OCgp_Ax2 position, int height, int width, int textHeight,
            int frame, Color backColor, Color frameColor, Color textColor)
        {
            return AddLabel(node, new[] { text }, position, width, height, textHeight, frame, backColor, frameColor, textColor);
        }

        /// <summary>
        /// A block with one line per entry ("key value", the key alone when the value is empty),
        /// width wide and height high, centred y above the placement's location along its Y
        /// direction; the lines share the height.
        /// </summary>
        public static OCAIS_TexturedShape AddTextureLabel(Dictionary<string, string> block, VisualNode node, OCgp_Ax2 position, int y, int width, int height,
            int frame, Color backColor, Color frameColor, Color textColor)
        {
            var lines = block.Select(e => string.IsNullOrEmpty(e.Value) ? e.Key : e.Key + " " + e.Value).ToArray();
            var location = position.Location().Translated(new OCgp_Vec(position.YDirection()).Multiplied(y));
            var at = new OCgp_Ax2(location, position.Direction(), position.XDirection());
            return AddLabel(node, lines, at, width, height, 0.6 * height / Math.Max(1, lines.Length), frame, backColor, frameColor, textColor);
        }

        private static OCAIS_TexturedShape AddLabel(VisualNode node, string[] lines, OCgp_Ax2 position, double width, double height, double textHeight,
            int frame, Color backColor, Color frameColor, Color textColor)
        {
            width = Math.Max(width, 1);
            height = Math.Max(height, 1);
            var face = new OCBRepBuilderAPI_MakeFace(new OCgp_Pln(new OCgp_Ax3(position)), -width / 2, width / 2, -height / 2, height / 2).Face();
            var label = new OCAIS_TexturedShape(face);
            using (var bitmap = DrawLabel(lines, width, height, textHeight, frame, backColor, frameColor, textColor))
                label.SetTexturePixMap(bitmap.ToPixmap());
            label.SetTextureMapOn();
            label.DisableTextureModulate();
            label.SetMaterial(AisHelpers.NonReflectMaterial());
            node.AddAisShape(label);
            return label;
        }

        /// <summary>The label's picture, 256 pixels along its longer side.</summary>
        private static Bitmap DrawLabel(string[] lines, double width, double height, double textHeight, int frame, Color backColor, Color frameColor, Color textColor)
        {
            var pixels = 256 / Math.Max(width, height);
            var bitmap = new Bitmap(Math.Max(1, (int)(width * pixels)), Math.Max(1, (int)(height * pixels)));
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(backColor);
                var border = (float)(frame * pixels);
                if (border > 0)
                    using (var pen = new Pen(frameColor, border))
                        g.DrawRectangle(pen, border / 2, border / 2, bitmap.Width - border, bitmap.Height - border);
                var text = string.Join("\n", lines);
                var size = (float)Math.Max(1, textHeight * pixels);
                using (var font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Pixel))
                {
                    var measured = g.MeasureString(text, font);
                    var fit = Math.Min(1, Math.Min((bitmap.Width - 2 * border) / Math.Max(1, measured.Width), (bitmap.Height - 2 * border) / Math.Max(1, measured.Height)));
                    using (var fitted = new Font(FontFamily.GenericSansSerif, Math.Max(1, size * fit), GraphicsUnit.Pixel))
                    using (var brush = new SolidBrush(textColor))
                    using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        g.DrawString(text, fitted, brush, new RectangleF(0, 0, bitmap.Width, bitmap.Height), format);
                }
            }
            return bitmap;
        }
    }
}
