/*
 * Wraps one shape of type T; its hash stays the default, reference-based one.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class ShapePartnerItem<T> where T : OCTopoDS_Shape
    {
        public T Shape;

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
