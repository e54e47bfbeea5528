/*
 * A property type converter that, on each call, sets which plate properties are read-only or shown
 * before it returns the sorted descriptors from PropertySorter. Silk and cut technology become
 * read-only when the plate disallows changing them. For bended plates, the order-as-flat option
 * follows a static switch, and the K-factor properties appear only when the plate is ordered as
 * flat.
 */
namespace GALRERIO.Cad.CoreLib.Plates
{
    using System;
    using System.ComponentModel;

    using GALRERIO.Cad.Utils;

    /// <summary>
    /// Type converter that sets the read-only and browsable state of plate properties.
    /// </summary>
    public class PlateTypeConverter : PropertySorter
    {
        /// <summary>
        /// Static, so it applies to every bended plate shown after it is changed.
        /// </summary>
        public static bool AllowOrderAsFlatPlate = true;

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            Plate plate = value as Plate;

            PropertyReadOnlyHelper.SetReadOnly(value, "SilkTechnology", !plate.CanChangeSilk(plate));

            PropertyReadOnlyHelper.SetReadOnly(value, "CutTechnologieType", !plate.CanChangeCutTechnologie());

            if ( plate is BendedPlate )
            {
                BendedPlate bendedPlate = plate as BendedPlate;
                BrowsableVisibleHelper.SetBrowsable(value, "OrderAsFlatPlate", AllowOrderAsFlatPlate);
                BrowsableVisibleHelper.SetBrowsable(value, "KFactorTableName", bendedPlate.OrderAsFlatPlate);
                BrowsableVisibleHelper.SetBrowsable(value, "KFactorInfo", bendedPlate.OrderAsFlatPlate);
            }
            
            // Called after the read-only and browsable states are set, so the descriptors it
            // returns reflect them.
            return base.GetProperties(context, value, attributes);
        }
    }
}
