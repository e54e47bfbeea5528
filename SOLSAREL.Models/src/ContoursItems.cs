/*
 * Collection of contour items that can transform every contour in place and create contours from
 * tube sketches. A sketch contour gets its path built from the surface calculator at creation, and
 * a fixed fallback layer ID is used when none is given.
 */
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.PlasmaTech;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SOLSAREL.Models
{
    public class ContoursItems : JD2ModelSameChildType<ContourItem>
    {
        /// <summary>
        /// Bestehende Contours im zweidimensionalen raum transformieren
        /// </summary>
        internal void Transform(BELTETRA.OCDotNet.OCgp_Trsf transForm)
        {
            // Each child contour applies the transform itself; the collection's membership is
            // unchanged.
            foreach (var contour in Children)
            {
                contour.Transform(transForm);
            }
        }



        public void AddSketches(SketchesOnTube sketches, ISurfaceCoordCalculator calculator, Color? color = null, double? lineWidth = 1,
            string sourceId = null, string layerId = null)
        {
            // ToList builds all contours before any insertion. Because each contour is inserted at
            // index 0, the new contours end up in reverse order ahead of the existing ones:
            // sketches A, B give B, A, then the old contours.
            foreach (var contour in MakeContoursFromSketches(sketches, calculator, color, lineWidth, sourceId, layerId).ToList())
            {
                InsertChild(0, contour);
            }
        }

        public static IEnumerable<ContourItem> MakeContoursFromSketches(SketchesOnTube sketches, ISurfaceCoordCalculator calculator,
                       Color? color = null, double? lineWidth = 1,
                   string sourceId = null, string layerId = null)
        {
            foreach (var sketch in sketches.Sketches)
            {
                yield return MakeCountourFromSketch(sketch, calculator, color, lineWidth, sourceId, layerId);
            }
        }

        public static ContourItem MakeCountourFromSketch(SketchesOfWire sketch, ISurfaceCoordCalculator calculator,
                      Color? color = null, double? lineWidth = 1,
                  string sourceId = null, string layerId = null)
        {
            var path = PathMaker.MakeFromSketch(sketch, calculator);
            var contour = new ContourItem(path, sketch, color, lineWidth);
            // A null layerId falls back to a fixed layer ID string, so every sketch contour has a
            // layer ID.
            contour.LayerID = layerId == null? "DBEA0AE6-9334-4EBC-838C-A25A192B2F6F" : layerId;
            return contour;
        }
    }
}
