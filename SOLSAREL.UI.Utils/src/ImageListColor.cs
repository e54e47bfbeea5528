/*
 * Caches, per colour, the index of a square filled with that colour and outlined in black, so a
 * colour always maps to the same index in ImageList.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// An image list of plain colour squares; each colour gets its square on first use.
    /// </summary>
    public class ImageListColor
    {
        private readonly Dictionary<Color, int> indices = new Dictionary<Color, int>();

        public ImageList ImageList { get; } = new ImageList();

        public int GetColorIndex(Color color)
        {
            if (!indices.TryGetValue(color, out int index))
            {
                var size = ImageList.ImageSize;
                var bitmap = new Bitmap(size.Width, size.Height);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(color);
                    // The outline is inset one pixel so every edge lies inside the bitmap; a 16x16
                    // square gets a rectangle from 0,0 to 15,15.
                    g.DrawRectangle(Pens.Black, 0, 0, size.Width - 1, size.Height - 1);
                }
                index = ImageList.Images.Count;
                ImageList.Images.Add(bitmap);
                indices[color] = index;
            }
            return index;
        }
    }
}
