/*
 * Wraps a contour item together with the drawable paths made from its 2D path points. The paths
 * are built once, in the constructor, and are split wherever the contour jumps in Y by more than
 * half the winding length.
 */
using SOLSAREL.Models;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;

namespace SOLSAREL.Printing
{
    public class ContourPrintItem
    {
        private List<GraphicsPath> graphicsPaths = new List<GraphicsPath>();

        public ContourItem ContourItem { get; }
        public IEnumerable<GraphicsPath> GraphicsPaths => graphicsPaths;

        public ContourPrintItem(ContourItem contourItem,double windingLength)
        {
            ContourItem = contourItem;
            MakeGraphicsPath(windingLength);
        }

        void MakeGraphicsPath(double windingLength)
        {
            var gp = new GraphicsPathMaker(ContourItem.GetPathPoints2D(), windingLength);
            graphicsPaths = gp.GraphicsPaths.ToList();
        }
        
    }
}
