/*
 * Builds an FEBendedTube from a solid: detection supplies profile information and the ordered
 * parts, and Make turns each detected part into a model part. An up direction (dirx) is carried
 * along the tube and rotated at every bend about the bend's center axis, so each later part
 * inherits the turned direction. Bend tools come from the tool library by profile and radius. The
 * tube is built fused, and its unbent shape is computed before it is returned.
 */
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Import;

namespace SOLSAREL.Models
{
    public static class FEBendedTubeMaker
    {
        public static FEBendedTube MakeBendedTubeFromShape(BELTETRA.OCDotNet.OCTopoDS_Shape tubeShape)
        {
            // Only the first solid of the shape is detected.
            var detectResult = BendedTubeDetection.Detect(tubeShape.Solids().First());
            var profile = FeatureMake.CreateMaterialProfileFromInformation(detectResult.ProfileInformation)
                .Profile;

            return Make(
                profile,
                detectResult.Parts);
        }



        public static FEBendedTube Make(
            Profile2D profile,
            IEnumerable<BendedTubeDetection.TubePart> tubeparts)
        {
            var resultParts = new List<FETubePart>();

            var tubeList = tubeparts.ToList();
            // Set from the first part only: a bend's axis direction or a straight part's detected
            // UpDir. Straight parts never change it afterwards.
            BELTETRA.OCDotNet.OCgp_Dir dirx = null;
            foreach (var item in tubeList)
            {
                FETubePart newPart = null;
                if (item is BendedTubeDetection.TubeBendPart)
                {
                    var bendPart = item as BendedTubeDetection.TubeBendPart;
                    if (dirx == null)
                        dirx = bendPart.AxisOnCenter.Direction();
                    var fullBend = new FETubeBendPart(
                        item.P1,
                        item.P2,
                        dirx,
                        item.Shape,
                        profile,
                        bendPart.AxisOnCenter,
                        bendPart.Radius);
                    fullBend.BendTool =
                        BendToolsLibrary.Instance.GetOrCreateToolByProfile(profile, bendPart.Radius);
                    var trsf = new BELTETRA.OCDotNet.OCgp_Trsf();

                    // A 90 degree bend turns dirx by 90 degrees about the bend's center axis; the
                    // parts that follow use the turned direction.
                    trsf.SetRotation(bendPart.AxisOnCenter.Axis(), fullBend.GetAngle());

                    dirx = dirx.Transformed(trsf);
                    newPart = fullBend;
                }
                else
                {
                    BendedTubeDetection.TubeStraightPart straightPart =
                        item as BendedTubeDetection.TubeStraightPart;
                    if (dirx == null)
                        dirx = straightPart.UpDir;

                    var straightTube = new FETubeStraightPart(item.P1, item.P2, dirx, item.Shape, profile);
                    newPart = straightTube;
                }

                resultParts.Add(newPart);
            }

            // The parts are fused into one solid.
            var fuse = true;
            var fTube = new FEBendedTube(resultParts, fuse);
            fTube.EnsureUnbendedShape();
            return fTube;

        }
    }
}
