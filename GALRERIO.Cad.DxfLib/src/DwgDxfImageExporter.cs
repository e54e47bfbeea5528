/*
 * Renders a CAD drawing file to a bitmap of the requested size on a white background. The view
 * uses the active viewport's transform when one exists, or the identity otherwise. The library
 * then fits the drawing to that size.
 */
using System;
using System.Drawing;

namespace GALRERIO.Cad.DxfLib
{
    public class DwgDxfImageExporter
    {
        public static Bitmap ExportImage(string path, int width, int height)
        {
            var dxfModel = WW.Cad.IO.CadReader.Read(path);
            var size = new Size(width, height);
            var g3d = new WW.Cad.Drawing.GDI.GDIGraphics3D(WW.Cad.Drawing.GraphicsConfig.WhiteBackgroundCorrectForBackColor);
            var vPort = dxfModel.VPorts.GetActiveVPort();
            var xfm = vPort?.GetTransform(new WW.Math.Size2D(1, 1)) ?? WW.Math.Matrix4D.Identity;
            var bitmap = WW.Cad.IO.ImageExporter.CreateAutoSizedBitmap(dxfModel, g3d, System.Drawing.Drawing2D.SmoothingMode.Default, xfm, Color.White, size);
            return bitmap;
        }
    }
}
