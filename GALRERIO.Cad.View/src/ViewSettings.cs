/*
 * Holds a view's background, triedron, grid flag and camera as plain fields and converts them to
 * and from a DataDictionary, one key per value, with Proj and At split into three indexed keys
 * each. FromDataDictionary starts from a default instance, so any key the dictionary lacks leaves
 * that value at its default.
 */
using System.Drawing;
using WindMill.Archive;

namespace GALRERIO.Cad.View
{
    /// <summary>What a View3D shows besides its objects: background, triedron, grid and camera.</summary>
    public class ViewSettings
    {
        public Color BackColor = SystemColors.Control;
        public bool HasGradientBackGround;
        public Color GradientBackTopColor = Color.LightGray;
        public Color GradientBackBottomColor = Color.White;
        public bool TriedronVisible;
        public bool GridVisible;
        /// <summary>The direction from the point looked at towards the eye.</summary>
        public double[] Proj = { 1, 1, 1 };
        /// <summary>The point looked at.</summary>
        public double[] At = { 0, 0, 0 };
        /// <summary>Pixels per model unit.</summary>
        public double Scale = 1;

        /// <summary>
        /// Colours are stored as ARGB integers; Proj and At need at least three elements, or the
        /// loop below throws.
        /// </summary>
        public DataDictionary ToDataDictioanry()
        {
            var dd = new DataDictionary(1, 0, 0);
            dd.AddValue("BackColor", BackColor.ToArgb());
            dd.AddValue("HasGradientBackGround", HasGradientBackGround);
            dd.AddValue("GradientBackTopColor", GradientBackTopColor.ToArgb());
            dd.AddValue("GradientBackBottomColor", GradientBackBottomColor.ToArgb());
            dd.AddValue("TriedronVisible", TriedronVisible);
            dd.AddValue("GridVisible", GridVisible);
            // Keys come out as Proj0, At0, Proj1, At1, Proj2, At2; FromDataDictionary reads them
            // back under the same names.
            for (int i = 0; i < 3; i++)
            {
                dd.AddValue("Proj" + i, Proj[i]);
                dd.AddValue("At" + i, At[i]);
            }
            dd.AddValue("Scale", Scale);
            return dd;
        }

        /// <summary>Values missing from the dictionary keep their defaults.</summary>
        public static ViewSettings FromDataDictionary(DataDictionary dd)
        {
            // A new instance gives each value its field default and its own Proj and At arrays, so
            // filling their elements below touches no other instance.
            var s = new ViewSettings();
            if (dd.Contains("BackColor")) s.BackColor = Color.FromArgb(dd.GetInt32("BackColor"));
            if (dd.Contains("HasGradientBackGround")) s.HasGradientBackGround = dd.GetBoolean("HasGradientBackGround");
            if (dd.Contains("GradientBackTopColor")) s.GradientBackTopColor = Color.FromArgb(dd.GetInt32("GradientBackTopColor"));
            if (dd.Contains("GradientBackBottomColor")) s.GradientBackBottomColor = Color.FromArgb(dd.GetInt32("GradientBackBottomColor"));
            if (dd.Contains("TriedronVisible")) s.TriedronVisible = dd.GetBoolean("TriedronVisible");
            if (dd.Contains("GridVisible")) s.GridVisible = dd.GetBoolean("GridVisible");
            for (int i = 0; i < 3; i++)
            {
                // Each coordinate is read on its own, so a dictionary holding only Proj1 keeps the
                // default 1 for Proj0 and Proj2.
                if (dd.Contains("Proj" + i)) s.Proj[i] = dd.GetDouble("Proj" + i);
                if (dd.Contains("At" + i)) s.At[i] = dd.GetDouble("At" + i);
            }
            if (dd.Contains("Scale")) s.Scale = dd.GetDouble("Scale");
            return s;
        }
    }
}
