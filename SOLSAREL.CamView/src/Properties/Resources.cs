using System.Drawing;

namespace SOLSAREL.CamView.Properties
{
    /// <summary>
    /// The panels' tool strip images; blank placeholders for the missing pictures.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap plus => new Bitmap(16, 16);
        internal static Bitmap delete5 => new Bitmap(16, 16);
    }
}
