/*
 * Moves a selection of XYZ points and rebuilds the frames that own them, leaving the original
 * frames unchanged. Apply groups the points by their FEFrame ancestor. For each frame it
 * deep-clones the point set, moves the selected points in index order by a displacement from
 * FEXYZDisplacementInfo, and makes a new frame from the clone. The result maps each old frame to
 * its replacement; any exception yields null instead.
 */
using BELTETRA.OCDotNet;
using SOLSAREL.AppFrameWork;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    public class FEDisplacePoints
    {
        List<FEXYZPoint> points;
        FEXYZDisplacementInfo displacementInfo;

        /// <summary>
        /// Returns null when any step throws, so callers must check for null rather than catch.
        /// </summary>
        public static FEXYZItemUpdateResult Apply(List<FEXYZPoint> points, FEXYZDisplacementInfo displacementInfo)
        {
            try
            {
                FEDisplacePoints fep = new FEDisplacePoints(points, displacementInfo);
                return fep.Perform();
            }
            catch
            {
                return null;
            }
        }

        private FEDisplacePoints(List<FEXYZPoint> points, FEXYZDisplacementInfo displacementInfo)
        {
            this.points = points;
            this.displacementInfo = displacementInfo;
        }

        /// <summary>
        /// Frames whose rebuild returns null are left out of the result.
        /// </summary>
        public FEXYZItemUpdateResult Perform()
        {
            FEXYZItemUpdateResult result = new FEXYZItemUpdateResult();
            Dictionary<FEFrame, List<FEXYZPoint>> fd = this.SortFrames();
            foreach (var f in fd)
            {
                FEFrame nf = this.MakeNewFrame(f.Value, f.Key);
                if (nf != null)
                {
                    result.Add(f.Key, nf);
                }
            }

            return result;
        }

        /// <summary>
        /// Points are looked up in the clone by their index in the old frame, so the original
        /// points are never moved. Sorting makes lower indices move first, so each later point's
        /// previous point definition already reflects the earlier moves.
        /// </summary>
        private FEFrame MakeNewFrame(List<FEXYZPoint> points, FEFrame oldFrame)
        {
            List<int> indices = this.GetIndices(points, oldFrame);
            indices.Sort();
            FEXYZPoints newP = oldFrame.XyzPoints.DeepClone();
            foreach (int idx in indices)
            {
                FEXYZPoint pnt = newP.GetPointByIndex(idx);

                OCgp_Pnt previousPointDef = newP.GetPreviousPointDef(pnt);
                OCgp_Vec displacement = this.GetDisplacement(pnt);

                pnt.Move(displacement, previousPointDef);
            }
            newP.UpdatePoints();
            return FEFrameMaker.MakeFrame(newP, null, null, false, oldFrame, null);
        }

        /// <summary>
        /// A relative component is added per axis only when it is checked, valid and non-zero. An
        /// absolute component then replaces that axis with its difference from the point's current
        /// coordinate. Relative X 5 plus absolute X 100 on a point at x 30 gives X 70.
        /// </summary>
        private OCgp_Vec GetDisplacement(FEXYZPoint pnt)
        {
            OCgp_Vec result = new OCgp_Vec(0, 0, 0);
            FEXZYRow r = this.displacementInfo.Relative;
            if (r.X.IsChecked && !r.X.Value.EqualValue(0) && r.X.IsValid)
            {
                result = new OCgp_Vec(result.X() + r.X.Value, result.Y(), result.Z());
            }

            if (r.Y.IsChecked && !r.Y.Value.EqualValue(0) && r.Y.IsValid)
            {
                result = new OCgp_Vec(result.X(), result.Y() + r.Y.Value, result.Z());
            }

            if (r.Z.IsChecked && !r.Z.Value.EqualValue(0) && r.Z.IsValid)
            {
                result = new OCgp_Vec(result.X(), result.Y(), result.Z() + r.Z.Value);
            }

            FEXZYRow a = this.displacementInfo.Absolute;

            OCgp_Pnt pp = pnt.GetPoint();
            if (a.X.IsChecked && a.X.IsValid)
            {
                result = new OCgp_Vec(a.X.Value - pp.X(), result.Y(), result.Z());
            }

            if (a.Y.IsChecked && a.Y.IsValid)
            {
                result = new OCgp_Vec(result.X(), a.Y.Value - pp.Y(), result.Z());
            }

            if (a.Z.IsChecked && a.Z.IsValid)
            {
                result = new OCgp_Vec(result.X(), result.Y(), a.Z.Value - pp.Z());
            }

            return result;
        }

        private List<int> GetIndices(List<FEXYZPoint> points, FEFrame oldFrame)
        {
            List<int> result = new List<int>();
            foreach (FEXYZPoint pnt in points)
            {
                result.Add(oldFrame.XyzPoints.IndexOfPoint(pnt));
            }

            return result;

        }

        /// <summary>
        /// Groups points under their FEFrame ancestor; points without one are dropped.
        /// </summary>
        private Dictionary<FEFrame, List<FEXYZPoint>> SortFrames()
        {
            Dictionary<FEFrame, List<FEXYZPoint>> result = new Dictionary<FEFrame, List<FEXYZPoint>>();
            foreach (FEXYZPoint pnt in this.points)
            {
                FEFrame f = pnt.AncestorOfType<FEFrame>();
                if (f != null)
                {
                    if (!result.ContainsKey(f))
                    {
                        result.Add(f, new List<FEXYZPoint>());
                    }

                    result[f].Add(pnt);
                }
            }
            return result;
        }
    }
}
