/*
 * Hands out marker fonts cached per size, so each size is created once and the same Font object is
 * returned afterwards. For a new size it tries a TrueType file from a Fonts folder beside the
 * executing assembly, and falls back to Arial when that fails for any reason.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.Reflection;

namespace SOLSAREL.Models
{
    public static class MarkerFont
    {
        static Dictionary<float, Font> fonts = new Dictionary<float, Font>();
        static PrivateFontCollection collection = new PrivateFontCollection();

        public static Font GetFont(float size)
        {
            if (!fonts.ContainsKey(size))
            {
                fonts.Add(size, GetDefaultFont(size));
            }
            return fonts[size];
        }

        static Font GetDefaultFont(float size)
        {
            try
            {
                return TryGetDefaultFont(size);
            }
            catch
            {
                // Any exception ends here, including a missing folder or no font files.
                return new Font("Arial", size);
            }
        }

        static Font TryGetDefaultFont(float size)
        {
            string p = Assembly.GetExecutingAssembly().Location;
            string d = System.IO.Path.GetDirectoryName(p);
            string pf = System.IO.Path.Combine(d, "Fonts");
            if (!Directory.Exists(pf))
            {
                throw new Exception("No Font path");
            }

            var fs = Directory.GetFiles(pf, "*ttf");
            if (fs == null || fs.Length == 0)
            {
                throw new Exception("No Font files");
            }
            string fileName = fs[0];
            // cnc_v.ttf wins when present; otherwise the first file matching the pattern is used.
            string ctrlFilename = System.IO.Path.Combine(pf, "cnc_v.ttf");
            if (File.Exists(ctrlFilename))
            {
                fileName = ctrlFilename;
            }
            string familyName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            // Each newly requested size adds the file to the shared collection again, and the Font
            // is built from the collection's first family.
            collection.AddFontFile(fileName);
            return new Font(collection.Families[0], size);
        }
    }
}
