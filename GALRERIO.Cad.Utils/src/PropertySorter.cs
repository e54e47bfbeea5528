using System;
using System.Collections;
using System.Linq;
using System.ComponentModel;

namespace GALRERIO.Cad.Utils
{
    /// <summary>
    /// Type converter that limits a property grid to properties whose GALRERIOCadBrouwsableAttribute
    /// is true. They are ordered by translated category, then by PropertyOrderAttribute.
    /// </summary>
    public class PropertySorter : TypeConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return GetSorted(TypeDescriptor.GetProperties(value, attributes));
        }

        private static PropertyDescriptorCollection GetSorted(PropertyDescriptorCollection pdc)
        {
            // create an array list to store the PropertyDescriptors
            // using an array list for easy manipulation

            ArrayList orderArrayList = new ArrayList();

            foreach (PropertyDescriptor pd in pdc)
            {
                // Properties without GALRERIOCadBrouwsableAttribute are left out entirely rather
                // than shown by default.
                GALRERIOCadBrouwsableAttribute attr = pd.Attributes[typeof(GALRERIOCadBrouwsableAttribute)] as GALRERIOCadBrouwsableAttribute;
                if (attr != null && attr.Brouwsable)
                {
                    Attribute attribute = pd.Attributes[typeof(PropertyOrderAttribute)];
                    GALRERIOCadCategoryAttribute cat = pd.Attributes[typeof(GALRERIOCadCategoryAttribute)] as GALRERIOCadCategoryAttribute;
                    string strCategory = null;
                    if (cat != null)
                    {
                        strCategory = cat.Category;
                    }

                    // A property without an order gets 1000, which puts it after lower orders in
                    // the same category.
                    if (attribute != null)
                    {
                        PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
                        orderArrayList.Add(new PropertyOrderPair(strCategory, poa.Order, pd));
                    }
                    else
                    {
                        // parameter missing order attribute... add to end
                        orderArrayList.Add(new PropertyOrderPair(strCategory, 1000, pd));
                    } 
                }
            }

            // sort the PropertyOrderPair objects in the array list
            orderArrayList.Sort();

            // ArrayList.Sort is not stable, so properties with equal category and order may come
            // out in any sequence.
            PropertyDescriptorCollection retPDC = new PropertyDescriptorCollection(null);

            foreach(PropertyOrderPair pop in orderArrayList)
            {
                retPDC.Add(pop.Descriptor);
            }

            return retPDC;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        // stores the order
        public int Order { get; private set; }

        // constructor to set the order
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }
    }

    public class PropertyOrderPair : IComparable
    {
        /// <summary>
        /// Holds the category text passed in by GetSorted, not the property name. Null sorts before
        /// any category.
        /// </summary>
        public string Name { get; private set; }
        public PropertyDescriptor Descriptor;
        private int _order;

        public PropertyOrderPair(string name, int order, PropertyDescriptor descriptor)
        {
            _order = order;
            Name = name;
            Descriptor = descriptor;
        }

        public int CompareTo(object obj)
        {
            // obj must be a PropertyOrderPair. Any other type throws InvalidCastException, and
            // null throws NullReferenceException.
            int otherOrder = ((PropertyOrderPair)obj)._order;
            string otherName = ((PropertyOrderPair)obj).Name;


            // Category is compared first, using the current culture; order only breaks ties.
            // Example: ("Size", 1) sorts after ("Color", 5).
            var i = string.Compare(Name, otherName);
            if (i == 0)
            {
                i = _order.CompareTo(otherOrder);
            }

            return i;
        }
    }
}
