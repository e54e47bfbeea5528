/*
 * A hole on a plate that reaches its plate through the owning PlateHoles, so Parent must be set
 * before ParentPlate or ChangeAttribute is used.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Plates;

namespace GALRERIO.Cad.CoreLib
{
    public class PlateHole : ItemHole
    {
        public PlateHoleType PlateHoleType;
        public PlateHoles Parent;
        public Plate ParentPlate {
            get
            {
                return Parent.ParentPlate;
            }
        }

        public override void ChangeAttribute(HoleCuttingAttribute attribute)
        {
            // The attribute is set first so that the rebuilt compounds use it.
            CuttingAttribute = attribute;
            ParentPlate.InvalidateAsBuildShapes();
            ParentPlate.SetCompoundsFromHoles();
            ParentPlate.InvalidateItemCheckResult();
            ParentPlate.RaiseChanged("HoleCuttingAttributeChanged");
        }
    }
}
