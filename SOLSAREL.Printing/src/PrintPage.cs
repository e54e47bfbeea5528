/*
 * Collects the contour items that share one printed page, along with the XY bounds of all their
 * path points. A contour is accepted only if the joined X extent stays below the page width. The
 * constructor always adds the first contour, so every page holds at least one item and has bounds.
 */
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Models;
using System.Collections.Generic;

namespace SOLSAREL.Printing
{
    public class PrintPage
    {
        public List<ContourPrintItem> Items { get; } = new List<ContourPrintItem>();
        /// <summary>
        /// The running union of all added contours' points; it grows with each Add.
        /// </summary>
        private BoundsXYZ bounds;
        private double windingLength;

        public PrintPage(ContourItem contourItem,double windingLength)
        {
            this.windingLength = windingLength;
            Add(contourItem);
        }

        /// <summary>
        /// Tests a contour against a copy of the bounds, so a rejected contour leaves the page
        /// unchanged.
        /// </summary>
        public bool CanAdd(ContourItem contourItem, float pageWidth)
        {
            if (bounds == null)
            {
                return true;
            }
            else
            {
                //Test if new bounds would be less pageWidth
                var b = new BoundsXYZ(bounds);
                b.Join(contourItem.GetPathPoints2D());
                // The test is strict, so a joined extent exactly equal to pageWidth is refused.
                return b.X.Distance < pageWidth;
            }
        }

        /// <summary>
        /// Accepts the contour without checking its width; callers use CanAdd first when the width
        /// matters.
        /// </summary>
        public void Add(ContourItem contourItem)
        {
            if (bounds == null)
            {
                bounds = new BoundsXYZ();
            }
            bounds.Join(contourItem.GetPathPoints2D());
            Items.Add(new ContourPrintItem(contourItem, windingLength));
        }

        /// <summary>
        /// Returns the bounds object itself, so any change the caller makes to it alters the page.
        /// </summary>
        internal BoundsXYZ BoundsXYZ()
        {
            return bounds;
        }
    }
}
