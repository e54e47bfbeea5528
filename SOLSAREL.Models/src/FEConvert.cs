/*
 * Converts imported items and CAM models into model items and documents. Tubes, frames and parts
 * are cloned from their source, plates are wrapped from the plate shape, and unknown shapes become
 * generic items with their shape and name.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
    public class FEConvert
    {
        public static List<FEItem> MakeFrameItems(ImportItem item)
        {
            return MakeFrameItems(new[] { item });
        }

        public static FEDocument ToDocument(ImportModel importModel)
        {
            var document = new FEDocument() { Name = importModel.Name };
            document.AddChilds(FEConvert.MakeFrameItems(importModel.Children));
            // Frame names are updated only after all items have been added.
            document.UpdateFrameNames();
            return document;
        }

        public static List<FEItem> MakeFrameItems(IEnumerable<ImportItem> importItems)
        {


            var feItems = new List<FEItem>();
            foreach (var item in importItems)
            {
                // A tube item with neither a bent tube nor a straight part adds nothing.
                var tubeItem = item as TubeItem;
                if (tubeItem != null)
                {
                    if (tubeItem.BendedTube != null)
                    {
                        var bentTubeItem = tubeItem.BendedTube.Clone() as FEBendedTube;
                        // A converted bent tube always has its unbent shape computed.
                        bentTubeItem.EnsureUnbendedShape();
                        feItems.Add(bentTubeItem);
                    }
                    else if (tubeItem.StraightPart != null)
                    {
                        var straightTubeItem = tubeItem.StraightPart.Clone();
                        feItems.Add(straightTubeItem);
                    }
                }

                var frameItem = item as FrameItem;
                if (frameItem != null)
                {

                    // Frames are deep-cloned.
                    var item1 = frameItem.Frame.DeepClone();
                    feItems.Add(item1);
                }
                else
                {
                    var plateItem = item as PlateItem;
                    if (plateItem != null)
                    {
                        var feplate = MakeFEPlate(plateItem);
                        feItems.Add(feplate);
                    }
                    else if (item is UnknownShape)
                    {
                        var feItem = FEConvert.FromItem(item);
                        feItems.Add(feItem);
                    }

                }
            }

            return feItems;

        }

        private static FEPlate MakeFEPlate(PlateItem plateItem)
        {
            return new FEPlate(plateItem.Plate.Shape);
        }

        public static FEItem FromItem(ImportItem item)
        {
            return new FEItem() { Shape = item.GetShape(),Name = item.Name};

        }

        public static FETubeStraightPart ToStraightTube(Tube tube)
        {
            // The constructor's shape is set again in the initializer, along with the name and the
            // uniform-profile flag.
            var feTube = new FETubeStraightPart(tube.Point(0),tube.Point(1),tube.UpVector,tube.Shape,tube.Profile)
            {
                Shape = tube.Shape,
                Name = tube.Name,
                HasUniformProfile = tube.HasUniformProfile,
            };

            return feTube;
        }

        public static FEDocument CamModelToDocument(TubeCamModel camModel)
        {
            var result = new FEDocument();
            result.Name = camModel.Name;
            // Items with neither a bent tube nor a straight part are skipped.
            foreach (var item in camModel.Tubes.Children)
            {
                if (item.BendedTube != null)
                {
                    result.AddChild(item.BendedTube.Clone());
                }
                else if (item.StraightPart != null)
                {
                    result.AddChild(item.StraightPart.Clone());
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null for a null item. Otherwise the bent tube is used when present, and the
        /// straight part in every other case.
        /// </summary>
        public static FEDocument CamItemToDocument(TubeCamItem camItem)
        {
            if (camItem == null)
                return null;

            var result = new FEDocument();
            if (camItem.BendedTube != null)
            {
                result.AddChild(camItem.BendedTube.Clone());
            }
            else
            {
                result.AddChild(camItem.StraightPart.Clone());
            }
            result.Name = camItem.Name;

            return result;

        }

    }
}
