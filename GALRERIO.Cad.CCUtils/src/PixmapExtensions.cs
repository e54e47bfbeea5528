using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class PixmapExtensions
    {
        public static Bitmap ToBitmap(this OCImage_PixMap pixmap)
        {
            int width = (int)pixmap.Width();
            int height = (int)pixmap.Height();
            uint rowBytes = pixmap.SizeRowBytes();

            OCtagFormat ocFormat = pixmap.Format();

            // The bitmap is written as 24-bit RGB rows padded to 4 bytes, e.g. width 5 gives a
            // stride of 16.
            var bmp = new Bitmap(width, height);
            int pixelSize = 3; //if size == 3 then PixelFormat must be PixelFormat.Format24bppRgb...
            var stride = 4 * ((width * pixelSize + 3) / 4);

            BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, width, height),
                                                ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            //need to set the right stride
            bmpData.Stride = stride; //For GDI+ every line starts at a 4 bytes boundary, so extra bytes (padding) need to be added if the width is not a multiple of 4. 
            var pixels = new byte[stride * height];
            //fast copy
            int size = (int)pixmap.SizeRowBytes();
            // Each source row is copied into its padded slot; this assumes the pixmap's row size
            // fits within the stride.
            for (int i = 0; i < height; i++)
                Marshal.Copy((System.IntPtr)pixmap.Row((uint)i), pixels, stride * i, size);

            Marshal.Copy(pixels, 0, bmpData.Scan0, pixels.Length);

            bmp.UnlockBits(bmpData);
            return bmp;
        }
        /// <summary>
        /// Reads the bitmap as 24-bit RGB whatever its own format, and builds an RGB pixmap whose
        /// row size equals the padded stride.
        /// </summary>
        public static OCImage_PixMap ToPixmap(this Bitmap bitmap)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            int pixelSize = 3;
            var stride = 4 * ((width * pixelSize + 3) / 4);
            var pixelFormat = bitmap.PixelFormat;

            BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, width, height),
                                                ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            // the padded bytes also need padding to 4 byte boundary 
            bmpData.Stride = stride;
            var source = new byte[stride * height];
            Marshal.Copy(bmpData.Scan0, source, 0, source.Length);

            OCImage_PixMap image = new OCImage_PixMap();
            image.InitTrash(OCtagFormat.RGB_08B, (uint)width, (uint)height, (uint)stride);


            //fast copy
            int size = (int)image.SizeRowBytes();
            for (int i = 0; i < height; i++)
            {
                System.IntPtr ptr = (System.IntPtr)image.Row((uint)i);
                // Copies by the pixmap's row size, so source rows and pixmap rows must line up at
                // the same stride.
                Marshal.Copy(source, stride * i, ptr, size);
            }

            // The pixmap holds its own copy, so unlocking the bitmap afterwards does not affect
            // it.
            bitmap.UnlockBits(bmpData);
            return image;
        }
    }
}
