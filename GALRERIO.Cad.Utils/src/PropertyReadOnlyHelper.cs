/*
 * Toggles the ReadOnlyAttribute of a named property at runtime by writing its private field
 * through reflection. This changes the attribute instance shared by all objects of that type. Any
 * failure, such as an unknown property name, is swallowed.
 */
using System.ComponentModel;

namespace GALRERIO.Cad.Utils
{
   public static class PropertyReadOnlyHelper
    {
        public static void SetReadOnly(object container, string name, bool value)
        {
            try
            {
                ReadOnlyAttribute ro =
                    (ReadOnlyAttribute)
                        TypeDescriptor.GetProperties(container.GetType())[name].
                            Attributes[typeof(ReadOnlyAttribute)];

                // The static Default, Yes and No instances are shared across properties, so they
                // are never modified.
                if (ReferenceEquals(ro, ReadOnlyAttribute.Default)
                    || ReferenceEquals(ro, ReadOnlyAttribute.Yes)
                    || ReferenceEquals(ro, ReadOnlyAttribute.No))
                    return;

                ro.GetType().
                    GetField("isReadOnly",
                              System.Reflection.BindingFlags.NonPublic
                              | System.Reflection.BindingFlags.Instance).
                    SetValue(ro, value);
            }
            catch
            { }
        }
    }
}
