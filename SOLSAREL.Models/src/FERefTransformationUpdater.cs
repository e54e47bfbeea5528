/*
 * Builds one undoable batch that refreshes the shapes of FERefTransformation items whose inputs
 * have changed. The constructor does all the work. For each item it takes the newest "Modified"
 * stamp among the two points and the referenced items, following nested transformations
 * recursively, and compares it with the item's "Calculated" stamp. When an input is newer, it
 * builds a new shape and queues a time stamp change and an FEChangeShapeCommand. The new shape is
 * a compound of translated copies of each referenced shape. Update returns null when nothing
 * changed, so callers only get a command when there is work to do.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class FERefTransformationUpdater
    {
        private FEDocument document;
        private BatchCommand batchCommand;

        public static BatchCommand Update(FEDocument document)
        {
            var updater = new FERefTransformationUpdater(document);
            if (!updater.HasUpdates)
            {
                return null;
            }
            return updater.Command;
        }

        public BatchCommand Command => this.batchCommand;

        /// <summary>
        /// Each updated item adds two commands, so the count is zero exactly when no item was
        /// updated.
        /// </summary>
        public bool HasUpdates => batchCommand.Count > 0;

        List<FERefTransformation> inProgressItems = new List<FERefTransformation>();

        public FERefTransformationUpdater(FEDocument document)
        {
            this.batchCommand = new BatchCommand();
            this.document = document;
            var refItems = document.ItemsOfType<FERefTransformation>().ToList();
            MakeUpdates(refItems);
        }

        private void MakeUpdates(List<FERefTransformation> refItems)
        {
            foreach (var item in refItems)
            {
                var modifiedStamp = GetModifiedStamp(item);
                var calculatedStamp = item.GetTimeStamp(FERefTransformation.TimeStampNames.Calculated);
                // Items whose Calculated stamp is at least as new as every input are left
                // untouched.
                if (modifiedStamp > calculatedStamp)
                {
                    // Update
                    var newShape = GetShape(item);
                    // A null shape (missing points, coincident points or no usable referenced
                    // shape) skips the item without changing its stamp, so it is checked again on
                    // the next update.
                    if (newShape != null)
                    {
                        // Both commands go into the same batch, so running or undoing the batch
                        // changes the stamp and the shape together.
                        batchCommand.AddCommand(new ChangeTimestampCommand(item, FERefTransformation.TimeStampNames.Calculated, -1));
                        batchCommand.AddCommand(new FEChangeShapeCommand(item, newShape));
                    }
                }
            }
        }

        private long GetModifiedStamp(FERefTransformation refItem)
        {
            // Starting from DateTime.MinValue ticks means unresolved IDs add nothing; if nothing
            // resolves, that minimum is returned.
            long maxTicks = DateTime.MinValue.Ticks;
            // An ID that finds nothing or finds a non-point leaves null after the cast, and that
            // point is ignored.
            FEXYZPoint point1 = document.ByIdDeep(refItem.Point1RefID).FirstOrDefault() as FEXYZPoint;
            FEXYZPoint point2 = document.ByIdDeep(refItem.Point2RefID).FirstOrDefault() as FEXYZPoint;

            if (point1 != null)
            {
                maxTicks = Math.Max(maxTicks, point1.GetTimeStamp("Modified"));
            }
            if (point2 != null)
            {
                maxTicks = Math.Max(maxTicks, point2.GetTimeStamp("Modified"));
            }

            // Example: points stamped 100 and 200 and a referenced item stamped 300 give 300,
            // which triggers an update when Calculated is below 300.
            foreach (var item in refItem.RefItems)
            {
                FEItem feItem = document.ByIdDeep(item).FirstOrDefault() as FEItem;
                if (feItem != null)
                {
                    // A nested transformation contributes the newest stamp of its own inputs, not
                    // its own Modified stamp, so changes deep in a chain reach the top item.
                    FERefTransformation refTransform = feItem as FERefTransformation;
                    if (refTransform != null)
                    {
                        // Recursive call
                        maxTicks = Math.Max(maxTicks, GetModifiedStamp(refTransform));
                    }
                    else
                    {
                        maxTicks = Math.Max(maxTicks, feItem.GetTimeStamp("Modified"));
                    }
                }
            }
            return maxTicks;
        }

        private OCTopoDS_Shape GetShape(FERefTransformation refItem)
        {
            List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>();                 
            inProgressItems.Add(refItem);

            FEXYZPoint point1 = document.ByIdDeep(refItem.Point1RefID).FirstOrDefault() as FEXYZPoint;
            FEXYZPoint point2 = document.ByIdDeep(refItem.Point2RefID).FirstOrDefault() as FEXYZPoint;
            if (point1 != null && point2 != null)
            {
                foreach (var id in refItem.RefItems)
                {
                    FEItem feItem = document.ByIdDeep(id).FirstOrDefault() as FEItem;
                    if (feItem != null)
                    {
                        OCTopoDS_Shape shape = null;
                        // Nested transformations are rebuilt from their inputs rather than taken
                        // from their stored shape, so a whole chain is brought up to date in one
                        // pass.
                        FERefTransformation childRefTransform = feItem as FERefTransformation;
                        if (childRefTransform != null)
                        {
                            // Recursive call
                            shape = GetShape(childRefTransform);
                        }
                        else
                        {
                            shape = feItem.Shape;
                        }
                        // Each referenced shape becomes its own compound of copies; a null shape
                        // or a null result is skipped.
                        var transShape = GetTransformedShape(shape, refItem);
                        if (transShape != null)
                        {
                            shapes.Add(transShape);
                        }
                    }
                }
            }

            // Returns null rather than an empty compound when nothing was produced, and
            // MakeUpdates treats that as no update.
            if (shapes.Count != 0)
            {
                return shapes.ToCompound();
            }
            return null;
        }

        private OCTopoDS_Shape GetTransformedShape(OCTopoDS_Shape shape, FERefTransformation refItem)
        {
            if (shape == null)
            {
                return null;
            }
            FEXYZPoint point1 = document.ByIdDeep(refItem.Point1RefID).FirstOrDefault() as FEXYZPoint;
            FEXYZPoint point2 = document.ByIdDeep(refItem.Point2RefID).FirstOrDefault() as FEXYZPoint;

            if (point1 != null && point2 != null)
            {
                // A count of zero or less leaves the loop empty, so an empty compound is returned.
                int number = refItem.NumberOfItems;
                double distance = refItem.Distance;
                var dir = GetDirection(point1.GetPoint(), point2.GetPoint());

                if (dir != null)
                {
                    var comp = OCCBuilder.MakeCompound();
                    for (int i = 0; i < number; i++)
                    {
                        OCgp_Trsf trsf = new OCgp_Trsf();
                        // Copy i is shifted by distance*(i+1), so the referenced shape itself is
                        // not among the copies. With 3 items and distance 50, the copies sit 50,
                        // 100 and 150 along the point1-to-point2 direction.
                        trsf.SetTranslation(dir.ToVec(distance * (i + 1)));
                        var transformedShape = shape.Transformed(trsf, false);
                        OCCBuilder.Add(comp, transformedShape);
                    }
                    return comp;
                }
            }

            return null;
        }

        private static OCgp_Dir GetDirection(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            // Coincident points give no direction, which makes GetTransformedShape return null for
            // every referenced shape.
            if (p1.EqualPoint(p2))
            {
                return null;
            }
            else
            {
                return p1.Direction(p2);
            }
        }
    }
}
