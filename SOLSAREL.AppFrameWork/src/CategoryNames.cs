/*
 * Translated category captions. Each is computed once by TR.Translate when the class initializes
 * and stays fixed for the rest of the process. They are static readonly rather than const because
 * their values come from a run-time call.
 */
namespace SOLSAREL.AppFrameWork
{
    using GALRERIO.Cad.Translator;

public static class CategoryNames
    {
        public  static readonly string Cam = TR.Translate("Cam");

        public static readonly string AddTube = TR.Translate("Add Tube");
        public static readonly string ModifyTube = TR.Translate("Add or Modify Tube");
        /// <summary>
        /// Workplane here and WorkPlane below are separate fields translated from different source
        /// strings, "Workplane tools" and "WorkPlane".
        /// </summary>
        public static readonly string Workplane = TR.Translate("Workplane tools");
        public static readonly string Geometry = TR.Translate("Geometry");
        public static readonly string Tube = TR.Translate("Tube");
        public static readonly string Selection = TR.Translate("Selection");
        public static readonly string CategoryTransform = TR.Translate("Transform");
        public static readonly string Grid = TR.Translate("Grid");
        public static readonly string WorkPlane = TR.Translate("WorkPlane");
        public static readonly string Measure = TR.Translate("Measure");
        public static readonly string PlanerGeometry = TR.Translate("Planer Geometry");
        public static readonly string ShapeGeometry = TR.Translate("Shape Geometry");
        public static readonly string Lines = TR.Translate("Lines");
        public static readonly string Transparency = TR.Translate("Transparency");
        public static readonly string Frame = TR.Translate("Frame");
        public static readonly string SpecialTubes = TR.Translate("Special tubes");
        public static readonly string CutTubes = TR.Translate("Cut Tubes");
        public static readonly string ExportToStepfile = TR.Translate("Export to Stepfile");
        public static readonly string Contours = TR.Translate("Contours");

    }
}
