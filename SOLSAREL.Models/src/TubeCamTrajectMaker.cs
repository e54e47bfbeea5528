/*
 * Turns one nested tube into a CAM trajectory. MakeTubeTraject works on a deep clone of the model
 * and builds a cloned TubeCamItem for each nest reference. It moves each item into its place on
 * the tube, then passes the contours of each enabled operation to TrajectHelpers.AddContours. Item
 * and contour order follow the model's ContourOrder and are reversed for the second part of a
 * split tube. For split tubes, contours that land at negative X are removed, and the part holding
 * the split location gets a red split-marker sketch.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SOLSAREL.Models
{
    public class TubeCamTrajectMaker
    {
        public static CamTraject  MakeTubeTraject(
            TubeCamNestTube nestTube,
            TubeCamModel orginalModel
            )
        {

            // Working on a clone keeps the caller's model unchanged while contours are unselected
            // and items are transformed.
            var model = orginalModel.DeepClone();
            model.UnselectAllContours();


            int machineOrderId = 0;
            ContourOrderMethod order = model.ContourOrder;
            var allCamItems = MakeCamItems(nestTube, model);


            // A dictionary's Keys and Values enumerate in the same order, so index i pairs each
            // item with its nest reference, also after both are reversed.
            List<TubeCamItem> camItems = allCamItems.Values.ToList();
            List<TubeCamItemNestRef> camitemRef = allCamItems.Keys.ToList();

            if(order == ContourOrderMethod.FromHighToLow)
            {
                camItems.Reverse();
                camitemRef.Reverse();
            }

            // The first item's profile is used for the whole tube. First throws when no reference
            // resolved to a part.
            var profile = camItems.First().Profile;
            TubeCamTraject trajects = new TubeCamTraject(model, nestTube, profile);
            
            for (int i = 0; i < camItems.Count; i++)
            {
                var nestRef = camitemRef[i];
                var item = camItems[i];
                item.Transform(nestRef.Transformation);

                foreach (Operation operation in model.Operations.Children)
                {
                    if (operation.Enabled)
                    {
                        var contours = item.GetContoursByOperation(operation).ToList();

                        // FromLowToHigh reverses each operation's contours, and Part2 of a split
                        // tube reverses them again, so both together keep the original order.
                        if(order == ContourOrderMethod.FromLowToHigh)
                        {
                            contours.Reverse();
                        }
                         
                        if (nestTube.IsSPlitTube() && nestTube.SplitInfo.SplitPart == SplitPart.Part2)
                        {
                            contours.Reverse();
                        }

                        // AddContours returns the next machine order id, so numbering carries
                        // across items and operations.
                        machineOrderId = TrajectHelpers.AddContours(machineOrderId, trajects, contours);
                    }
                }

            }
            return trajects;
        }

        /// <summary>
        /// Returns null when the model has no tube with the reference id. Otherwise the clone's
        /// contours are rebuilt from the model's layers and operations. For a split tube, contours
        /// are filtered, and the reference found at SplitLocation gets a split sketch at the
        /// split's distance from its own start; split 1500 with the reference at 1200 gives 300.
        /// </summary>
        public static TubeCamItem MakeCamItem(
            TubeCamNestTube nestTube,
            TubeCamItemNestRef refTube,
            TubeCamModel model
            )
        {
            var MachinePart = model.Tubes.GetFirstById(refTube.RefId);
            if (MachinePart != null)
            {
                var newPart = MachinePart.DeepClone();
                newPart.UpdateContours(model.Layers, model.Operations);
                if (nestTube.IsSPlitTube())
                {
                    FilterContoursForSplit(newPart, nestTube, refTube);
                    var p1RefTube = nestTube.LookupTube(nestTube.SplitInfo.SplitLocation);
                    if (p1RefTube == refTube)
                    {
                        var localSplit = nestTube.SplitInfo.SplitLocation - p1RefTube.Position;
                        var clSketch = SplitSketchMaker.Make(
                            newPart.SurfaceCalculator,
                            newPart.SegmentationParameters,
                            nestTube.SplitInfo,
                            localSplit
                            );

                        var layerName = SplitSketchMaker.SplitMarkerLayerName;
                        newPart.Contours.AddSketches(clSketch, newPart.SurfaceCalculator, Color.Red, 3, null, layerName);

                    }
                }
                return newPart;
            }
            return null;
        }

        private static Dictionary<TubeCamItemNestRef, TubeCamItem> MakeCamItems(
            TubeCamNestTube nestTube,
            TubeCamModel model)
        {
            Dictionary<TubeCamItemNestRef, TubeCamItem> camItems = new Dictionary<TubeCamItemNestRef, TubeCamItem>();
            var nestTubes = nestTube.Tubes.ToList();
            // For Part2 of a split tube, items are built in reverse reference order. References
            // whose id isn't found are skipped.
            if(nestTube.IsSPlitTube() && nestTube.SplitPart == SplitPart.Part2)
            {
                nestTubes.Reverse();
            }

            foreach (var refTube in nestTubes)
            {

                TubeCamItem camItem = MakeCamItem(nestTube, refTube, model);

                if (camItem != null)
                {
                    camItem.UnselectAllContours();
                    camItems.Add(refTube, camItem);
                }

            }
            return camItems;
        }

        private static void FilterContoursForSplit(
            TubeCamItem newPart,
            TubeCamNestTube nestTube,
            TubeCamItemNestRef refTube)
        {

            foreach (ContourItem contour in newPart.Contours.Children.ToList())
            {
                FilterContoursForSplit(newPart, nestTube, refTube, contour);
            }
        }

        /// <summary>
        /// Takes the contour's largest local X and moves that point with the reference's
        /// transformation. The contour is removed from the part when the point lands at negative X.
        /// </summary>
        private static void FilterContoursForSplit(
            TubeCamItem newPart,
            TubeCamNestTube NestTube,
            TubeCamItemNestRef nestTubeRef,
            ContourItem contour)
        {
            var startCenter = nestTubeRef.Position;



            var split = NestTube.SplitInfo;
            var length = NestTube.Length;
            var bnds = contour.GetPathBounds2D();

            var contourFirstPoint = new BELTETRA.OCDotNet.OCgp_Pnt(bnds.X.Max, 0, 0).Transformed(nestTubeRef.Transformation);

            if (contourFirstPoint.X() < 0)
            {
                newPart.Contours.RemoveChild(contour);
            }
        }
    }
}
