// Blank placeholders for the images of the missing Properties/Resources.resx (the k-factor
// calculator's pictures of the tube length and leg 1).
using System.Drawing;

namespace SOLSAREL.ModelUI.Properties
{
    internal static class Resources
    {
        internal static Bitmap l1 => new Bitmap(16, 16);

        internal static Bitmap length_of_tube => new Bitmap(16, 16);
    }
}
