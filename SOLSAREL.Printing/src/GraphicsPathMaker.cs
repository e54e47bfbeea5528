/*
 * Turns a sequence of 2D points into polylines, one GraphicsPath per connected run. Consecutive
 * points are joined by lines. A repeated point is skipped. A step in Y larger than half the
 * winding length starts a new path, and no line is drawn across that jump. All the work happens in
 * the constructor, so GraphicsPaths is complete as soon as the object exists.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace SOLSAREL.Printing
{
    public class GraphicsPathMaker
    {
        /// <summary>
        /// The path that receives new segments; it is null until the first segment is added.
        /// </summary>
        private GraphicsPath currentPath;
        private List<GraphicsPath> graphicsPaths = new List<GraphicsPath>();

        public IEnumerable<GraphicsPath> GraphicsPaths => graphicsPaths;
        /// <summary>
        /// The previously accepted point, against which each new point is compared.
        /// </summary>
        OCgp_Pnt2d last;

        double windingLength;

        public GraphicsPathMaker(IEnumerable<OCgp_Pnt2d> points,double windingLength)
        {
            this.windingLength = windingLength;
            foreach (var pnt in points)
            {
                Add(pnt);
            }
        }

        private void Add(OCgp_Pnt2d p)
        {
            // The first point only becomes the start for the first segment.
            if (last == null)
            {
                last = p;
                return;
            }

            // Dropping a point equal to the last one keeps zero-length segments out of the paths.
            if (last.EqualPoint(p))
            {
                return;
            }

            // With a winding length of 100, a step from Y 95 to Y 3 is 92, which is more than 50,
            // so a new path is started and the step is not drawn.
            if (Math.Abs(last.Y() - p.Y()) > 0.5 * windingLength)
            {
                // The new path stays empty until the next point adds a line, so it begins at p.
                MakeNewPath();
            }
            else
            {
                // The first segment creates the first path.
                if (currentPath == null)
                {
                    MakeNewPath();
                }

                currentPath.AddLine(last.ToPointF(), p.ToPointF());
            }

            last = p;
        }

        private void MakeNewPath()
        {
            currentPath  = new GraphicsPath();
            graphicsPaths.Add(currentPath);
        }
    }
}
