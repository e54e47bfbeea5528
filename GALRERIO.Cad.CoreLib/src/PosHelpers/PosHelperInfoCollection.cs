/*
 * A typed model collection of PosHelperInfo items, optionally owned by a model item; the
 * parameterless form has no owner.
 */
namespace GALRERIO.Cad.CoreLib.PosHelpers
{
    public class PosHelperInfoCollection : TypedModelItemCollection<PosHelperInfo>
    {
        public PosHelperInfoCollection() : base((ModelItem) null)
        {
        }

        public PosHelperInfoCollection(ModelItem owner) : base(owner)
        {
        }
    }
}
