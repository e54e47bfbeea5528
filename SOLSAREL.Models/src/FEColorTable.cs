/*
 * Hands out colors in turn from a fixed list of ten, with the index kept in static state shared by
 * every caller.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SOLSAREL.Models
{
    public static class FEColorTable
    {

        private static List<Color> _colors;
        private static int _colorIndex ;


        static FEColorTable()
        {
            _colors = new List<Color>();
            _colorIndex = 0 ;
            _colors.Add(Color.FromArgb(100, 69, 54));
            _colors.Add(Color.FromArgb(178, 103, 94));
            _colors.Add(Color.FromArgb(196, 163, 129));
            _colors.Add(Color.FromArgb(187, 214, 134));
            _colors.Add(Color.FromArgb(238, 241, 189));
            _colors.Add(Color.FromArgb(53, 20, 49));
            _colors.Add(Color.FromArgb(119, 82, 83));
            _colors.Add(Color.FromArgb(189, 198, 150));
            _colors.Add(Color.FromArgb(209, 211, 196));
            _colors.Add(Color.FromArgb(223, 224, 220));
        }

        public static Color GetColor()
        {
            // The index wraps after the last entry, so the eleventh call returns the first color
            // again.
            if (_colorIndex >= _colors.Count)
                _colorIndex = 0;

            return _colors[_colorIndex++];
        }
    }
}
