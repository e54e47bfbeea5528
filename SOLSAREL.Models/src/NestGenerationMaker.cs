/*
 * Builds one NestGeneration greedily from items in the order they arrive. All work runs inside the
 * constructor. The current tube takes, in each pass, the first remaining item that fits after it.
 * An item is pulled back toward the previous item until their polygons almost touch, unless
 * step-and-repeat applies. When nothing fits, a new tube is opened for the first remaining item.
 * Raw lengths are consumed from a private copy of the list. An empty tube that is given up returns
 * its raw length to that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class NestGenerationMaker
    {
        private List<NestItem> nestItems;
        private List<double> rawLengths;
        private double spacing;
        private double rawLengthNewTube;
        /// <summary>
        /// This is the tube receiving placements; MakeNewCurrentTube replaces it and adds it to
        /// Generation.
        /// </summary>
        NestTube currentNestTube;
        /// <summary>
        /// Holds the index the current tube's raw length had in rawLengths, or -1 when the tube
        /// uses rawLengthNewTube or requiredLength. Together with currentRawLength, it lets an
        /// empty tube give its length back.
        /// </summary>
        private int currentRawIndex = -1;
        private double currentRawLength;

        public NestGeneration Generation { get; private set; }

        public NestGenerationMaker(IEnumerable<NestItem> nestItems, 
            IEnumerable<double> rawLengths, 
            double rawLengthNewTube, 
            double spacing, 
            bool forceStepAndRepeat
            )
        {
            // Both inputs are copied with ToList, and placements use copies of the items. Neither
            // the caller's lists nor their NestItems are changed by the nesting.
            this.nestItems = nestItems.ToList();
            this.rawLengths = rawLengths.ToList();
            this.rawLengthNewTube = rawLengthNewTube;
            this.spacing = spacing;
            Generation = new NestGeneration(nestItems);
            StartNesting(forceStepAndRepeat);
        }

        private void StartNesting(bool forceStepAndRepeat)
        {
            MakeNewCurrentTube();
            // Each pass removes exactly one item, so the loop runs once per item.
            while (nestItems.Count > 0)
            {
                bool addPositioned = false;
                // Tries items in list order against the current tube only. The first fit is placed
                // and the scan restarts, so earlier tubes are never revisited.
                foreach(var nestItem in nestItems.ToList())
                {
                    var positionedItem = CanAddToNest(nestItem, forceStepAndRepeat);

                    if (positionedItem != null)
                    {
                        AddToNestAndRemoveOld(nestItem, positionedItem);
                        addPositioned = true;
                        break;
                    }
                }
                // Nothing fits here, so the first remaining item opens a new tube at least as long
                // as that item. If the current tube is still empty, it is dropped and its raw
                // length is put back at its old index for reuse.
                if (!addPositioned)
                {
                    var item = nestItems.First();
                    if (currentNestTube.LastTube == null)
                    {
                        Generation.NestItems.Remove(currentNestTube);
                        if (currentRawIndex >= 0)
                            rawLengths.Insert(currentRawIndex, currentRawLength);
                    }
                    MakeNewCurrentTube(item.Length);
                    // The item goes in as an unmoved copy, so it keeps the Position it already
                    // carries.
                    AddToNestAndRemoveOld(item, item.Copy());
                }
            }
        }

        

        private void AddToNestAndRemoveOld(NestItem oldItem, NestItem newItem)
        {
            nestItems.Remove(oldItem);
            currentNestTube.Add(newItem);
        }

        /// <summary>
        /// Returns a positioned copy, or null when the item doesn't fit. The copy is first set at
        /// NestLength plus spacing (5 when spacing is 0) and tested against the raw length. An
        /// empty tube takes an unmoved copy. If the polygon's width differs from the item length by
        /// more than 0.1, or step-and-repeat is forced, the spaced position is kept. Otherwise the
        /// search below runs.
        /// </summary>
        private NestItem CanAddToNest(NestItem nestItem, bool forceStepAndRepeat)
        {
            var lastNestItem = currentNestTube.LastTube;
            var spacingInMm = (spacing == 0 ? 5 : spacing);
            var rotatedItem = nestItem.Copy();
            double nestLength = currentNestTube.NestLength + spacingInMm;
            rotatedItem.SetPostion(nestLength);

            if (!currentNestTube.Fit(rotatedItem))
            {
                return null;
            }
            else if(lastNestItem == null)
            {
                return nestItem.Copy();
            }
            else if(Math.Abs(rotatedItem.Polygon.GetBounds().Width- rotatedItem.Length) > 0.1 | forceStepAndRepeat)
            {
                return rotatedItem;
            }

            List<List<IntPoint>> intersection = null;
            var stepSize = 0.5;
            spacingInMm = 12;
            var maxEvolutions = 50;
            // Steps back by spacingInMm and tests for overlap with the last item. On overlap, the
            // step is undone and halved. The loop stops once the step is 0.5 or less, or after 50
            // passes. From 100: a step of 12 reaches 88 with no overlap, 76 overlaps, so it
            // returns to 88 and the step becomes 6.
            for (int i = 0; spacingInMm > stepSize && i < maxEvolutions; i++)
            {
                nestLength -= spacingInMm;
                rotatedItem.SetPostion(nestLength);
                if (IntersectWithLast(rotatedItem, out intersection))
                {
                    nestLength += spacingInMm;
                    spacingInMm = 0.5 * spacingInMm;
                }
            }

            // Adds back the spacing and the last remaining step to the closest clear position
            // found, so a gap stays between the items.
            rotatedItem.SetPostion(nestLength + (spacing == 0 ? 5 : spacing) + spacingInMm);
            return rotatedItem;
        }

        /// <summary>
        /// True when the item's polygon overlaps the current tube's last item. This is only called
        /// after CanAddToNest has checked that a last item exists.
        /// </summary>
        private bool IntersectWithLast(NestItem item, out List<List<IntPoint>> intersection)
        {
            var last = currentNestTube.LastTube;

            intersection = last.Intersect(item);
            return intersection != null;

        }

        /// <summary>
        /// Takes the first raw length in list order that is at least requiredLength and removes it
        /// from the list. If none qualifies, rawLengthNewTube is used, raised to requiredLength
        /// when it is shorter. The tube is added to Generation right away.
        /// </summary>
        private void MakeNewCurrentTube(double requiredLength = 0)
        {
            double rawLength = rawLengthNewTube;
            currentRawIndex = -1;
            if(rawLengths.Count > 0)
            {
                foreach(var len in rawLengths.ToList())
                {
                    if(len >= requiredLength)
                    {
                        rawLength = len;
                        currentRawIndex = rawLengths.IndexOf(len);
                        currentRawLength = len;
                        rawLengths.Remove(len);
                        break;
                    }
                }
            }

            if(rawLength < requiredLength)
            {
                rawLength = requiredLength;
            }

            currentNestTube = new NestTube(rawLength);
            Generation.NestItems.Add(currentNestTube);
        }
    }
}
