// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: an image buffer (Image_PixMap) in
// unmanaged memory, rows of SizeRowBytes bytes.
using System;
using System.Runtime.InteropServices;

namespace BELTETRA.OCDotNet
{
    public enum OCtagFormat { RGB_08B }

    public partial class OCImage_PixMap
    {
        private IntPtr data;
        private uint width, height, rowBytes;
        private OCtagFormat format;

        /// <summary>Allocates an uninitialised buffer of the given size.</summary>
        public bool InitTrash(OCtagFormat fmt, uint w, uint h, uint sizeRowBytes)
        {
            if (data != IntPtr.Zero) Marshal.FreeHGlobal(data);
            format = fmt; width = w; height = h; rowBytes = sizeRowBytes;
            data = Marshal.AllocHGlobal((int)Math.Max(1, rowBytes * height));
            return true;
        }

        ~OCImage_PixMap() { if (data != IntPtr.Zero) Marshal.FreeHGlobal(data); }

        public uint Width() => width;
        public uint Height() => height;
        public uint SizeRowBytes() => rowBytes;
        public OCtagFormat Format() => format;
        public IntPtr Row(uint i) => data + (int)(i * rowBytes);
    }
}
