/*
 * Cuts frames against a single tool shape built from the other frames together with the frames
 * being cut. Each frame to cut is deep-cloned and its parts are cut. The clone is then recorded in
 * Result against the original frame, which stays unchanged.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public sealed class FEXYZCutWithOthers
    {
        public static FEXYZItemUpdateResult Cut(IEnumerable<FEFrame> toCut, IEnumerable<FEFrame> others)
        {
            var maker = new FEXYZCutWithOthers(toCut, others);
            return maker.Result;
        }
        public FEXYZItemUpdateResult Result { get; } = new FEXYZItemUpdateResult();

        private FEXYZCutWithOthers(IEnumerable<FEFrame> toCut, IEnumerable<FEFrame> others)
        {
            var toCutList = toCut.ToList(); //(localsubformer cut by subFormer)
            var otherFrames = others.ToList(); //累计subformers
            // One tool shape serves every frame in the loop, so it is built only once.
            var toolShape = FEXYZCut.MakeToolShape(otherFrames, toCutList);

            foreach (var c in toCutList)
            {
                var newFrame = Cut(c, toolShape, true);
                if (newFrame != null)
                {
                    Result.Add(c, newFrame);
                }
            }
        }

        public static FEFrame Cut(FEFrame frame, OCTopoDS_Shape toolShape, bool makeClone)
        {
            var f = frame;
            if (makeClone)
            {
                f = frame.DeepClone();
            }
            foreach (var part in f.Parts)
            {
                // A bent tube is cut child by child, and every other part is cut as a whole.
                if (part is FEBendedTube bendTube)
                {
                    foreach (var child in bendTube.Parts)
                    {
                        var newShape = FEXYZCut.Cut(child.Shape, toolShape);
                        // Only the largest solid of the cut result is kept. A null result leaves
                        // the part's previous shape in place.
                        newShape = OCUtils.GetLargestSolid(newShape);
                        if (newShape != null)
                        {
                            child.Shape = newShape;
                        }
                    }
                }
                else
                {
                    var newShape = FEXYZCut.Cut(part.Shape, toolShape);
                    newShape = OCUtils.GetLargestSolid(newShape);
                    if (newShape != null)
                    {
                        part.Shape = newShape;
                    }
                }
            }
            // After the parts change, the frame's XYZ points are marked as cut and the frame shape
            // is refreshed.
            f.XyzPoints.SetCut(true);
            f.UpdateShape(false);
            return f;
        }
    }
}
