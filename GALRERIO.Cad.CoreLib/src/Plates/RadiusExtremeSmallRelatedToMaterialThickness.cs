/*
 * Error-level item check raised when a bend radius is very small compared with the material
 * thickness.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class RadiusExtremeSmallRelatedToMaterialThickness : ItemCheckError
    {
        private RadiusExtremeSmallRelatedToMaterialThickness() : base(
            TR.Scan(
                "Radius is extreme small related to material thickness."),
            TR.Scan("PlateRadius too small"), ErrorLevel.Error)
        {

        }

        /// <summary>
        /// Each read returns a new instance; the private constructor allows no other way to create
        /// one.
        /// </summary>
        public static RadiusExtremeSmallRelatedToMaterialThickness Exception
            => new RadiusExtremeSmallRelatedToMaterialThickness();
    }
}
