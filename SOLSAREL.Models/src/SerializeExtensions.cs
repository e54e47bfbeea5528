/*
 * Adds DataDictionary helpers that store a color as four byte entries and a Profile2D as one byte
 * array.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

using System.Drawing;
using System.IO;

using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public static class SerializeExtensions
    {

        public static void AddColor(this DataDictionary dd, string name, Color c)
        {
            // A name of "Fill" gives the keys Fill.R, Fill.G, Fill.B and Fill.A, which GetColor
            // reads back.
            dd.AddValue(name + ".R", c.R);
            dd.AddValue(name + ".G", c.G);
            dd.AddValue(name + ".B", c.B);
            dd.AddValue(name + ".A", c.A);
        }

        public static Color GetColor(this DataDictionary dd, string name)
        {
            byte r = dd.GetByte(name + ".R");
            byte g = dd.GetByte(name + ".G");
            byte b = dd.GetByte(name + ".B");
            byte a = dd.GetByte(name + ".A");
            // FromArgb takes alpha first, so the stored channels are reordered here.
            return Color.FromArgb(a, r, g, b);
        }

        public static void AddProfile(this DataDictionary dd, string name, Profile2D profile)
        {
            MemoryStream stream = new MemoryStream();
            profile.StoreToStream(stream);
            // The profile's stream content is stored as one byte array under the plain name.
            dd.AddValue(name, stream.ToArray());
        }

        public static Profile2D GetProfile(this DataDictionary dd, string name)
        {
            Profile2D profile = new Profile2D();
            // Reads the array written by AddProfile into a new stream for the profile to load
            // from.
            MemoryStream stream = new MemoryStream(dd.GetValue<byte[]>(name));
            profile.LoadFromStream(stream);
            return profile;
        }
    }
}
