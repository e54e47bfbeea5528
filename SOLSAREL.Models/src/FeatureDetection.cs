/*
 * Classifies imported unknown shapes into known item types. Each unknown whose shape is a solid is
 * analysed as a FeatureCandidate and tested in a fixed order: straight tube, bent tube, flat
 * plate, then bent plate. The first kind that matches is rebuilt as a feature and converted into
 * an import item named after the unknown shape. Non-solids and solids that match no kind produce
 * no pair. The result can therefore be shorter than the input, or empty.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Import;
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    public class FeatureDetection
    {
        public static List<DetectionPair> Detect(IEnumerable<UnknownShape> unknowns)
        {
            List<DetectionPair> result = new List<DetectionPair>();
            foreach (var unknown in unknowns)
            {
                if (unknown.Shape.IsSolid())
                {
                    FeatureCandidate candidate = new FeatureCandidate(unknown.Shape.AsSolid(), true);

                    if (candidate.IsTube)
                    {
                        var tube = FeatureMake.MakeTube(candidate);
                        var tubeItem = ModelConvert.MakeTubeItem(tube, unknown.Name);
                        result.Add(new DetectionPair(unknown, tubeItem));
                    }
                    else if (candidate.IsBendedTube)
                    {
                        var bendedTube = FeatureMake.MakeBendedTube(candidate);
                        var bendedTubeItem = ImportModel.MakeBentTubeItem(bendedTube, unknown.Name);
                        // A bent tube whose conversion returns null is dropped from the result
                        // instead of being paired.
                        if (bendedTubeItem != null)
                        {
                            result.Add(new DetectionPair(unknown, bendedTubeItem));
                        }
                    }
                    else if (candidate.IsFlatPlate)
                    {
                        var flatPlate = FeatureMake.MakeFlatPLate(candidate);
                        var flatPlateItem = ImportModel.MakePlateItem(flatPlate, unknown.Name);
                        result.Add(new DetectionPair(unknown, flatPlateItem));
                    }
                    else if (candidate.IsBendedPlate)
                    {
                        var bendedPlate = FeatureMake.MakeBendedPlate(candidate);
                        // Bent plates go through the same MakePlateItem conversion as flat plates;
                        // only the feature building differs.
                        var bendedPlateItem = ImportModel.MakePlateItem(bendedPlate, unknown.Name);
                        result.Add(new DetectionPair(unknown, bendedPlateItem));
                    }
                }
            }

            return result;
        }
    }
}
