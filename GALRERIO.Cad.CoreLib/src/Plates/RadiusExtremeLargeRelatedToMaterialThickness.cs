/*
 * Item check raised when a bend radius is very large compared with the material thickness.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class RadiusExtremeLargeRelatedToMaterialThickness : ItemCheckError
    {
        /// <summary>
        /// Warning level, unlike the small-radius check which is Error; the text says the radius
        /// will be adjusted but may cause geometric problems.
        /// </summary>
        private RadiusExtremeLargeRelatedToMaterialThickness() : base(
            TR.Scan(
                "Radius is extreme large related to material thickness.{nl}This will be changed conform the Bending Design Rules, but could cause geometric problems."),
            TR.Scan("PlateRadius too big"), ErrorLevel.Warning)
        {

        }
        public static RadiusExtremeLargeRelatedToMaterialThickness Exception
            => new RadiusExtremeLargeRelatedToMaterialThickness();
    }
}
