using System.ComponentModel;

namespace GALRERIO.Cad.Utils
{
    public static class BrowsableVisibleHelper
    {
        /// <summary>
        /// Changes the Brouwsable field of the property's GALRERIOCadBrouwsableAttribute, which
        /// PropertySorter reads. The attribute is shared by all objects of that type. A property
        /// lacking the attribute, or any other failure, is silently ignored.
        /// </summary>
        public static void SetBrowsable(object container, string name, bool value)
        {
            try
            {
                GALRERIOCadBrouwsableAttribute ro =
                    (GALRERIOCadBrouwsableAttribute)
                        TypeDescriptor.GetProperties(container.GetType())[name].
                            Attributes[typeof(GALRERIOCadBrouwsableAttribute)];


                ro.GetType().GetField("Brouwsable",
                              System.Reflection.BindingFlags.Instance
                              | System.Reflection.BindingFlags.Public
                              | System.Reflection.BindingFlags.NonPublic).SetValue(ro, value);
            }
            catch
            { }
        }
    }
}
