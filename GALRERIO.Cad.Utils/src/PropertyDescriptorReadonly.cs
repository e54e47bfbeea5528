using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace GALRERIO.Cad.Utils
{
    /// <summary>
    /// Wraps a descriptor and forces it read-only: IsReadOnly is always true, and a
    /// ReadOnlyAttribute(true) takes the place of any ReadOnlyAttribute the wrapped descriptor
    /// carries.
    /// </summary>
    public class PropertyDescriptorReadOnly : PropertyDescriptorWrapper
    {
        public PropertyDescriptorReadOnly(PropertyDescriptor pd)
            : base(pd)
        {

        }

        public override string Category
        {
            get { return base.Category; }
        }

        public override bool IsBrowsable
        {
            get { return _pd.IsBrowsable; }
        }

        public override AttributeCollection Attributes
        {
            get
            {
                // A new collection is built on every read. AppendAttributeCollection overwrites an
                // existing ReadOnlyAttribute in place instead of adding a second one.
                return AppendAttributeCollection(_pd.Attributes, new System.Attribute[] { new ReadOnlyAttribute(true) });
            }
        }

        /// <summary> 
        /// Adds this instance to the given list of attributes.
        /// </summary>
        /// <param name="attributeList">The IList to which to add the attributes.</param>
        protected override void FillAttributes(IList attributeList)
        {
            base.FillAttributes(attributeList);

            attributeList.Add(ReadOnlyAttribute.Yes);
        }


        public override bool IsReadOnly
        {
            get { return true; }
        } 


        /// <summary> 
        /// Returns whether the property has been changed or not. 
        /// </summary> 
        /// <param name="component">The component to test.</param>
        /// <returns>true if the property has been changed from the assigned 
        /// default value; otherwise false.</returns>
        public override bool ShouldSerializeValue(object component)
        {
            bool boo = _pd.ShouldSerializeValue(component);
            if (boo == false)
            {
                // If the PropertyDescriptor does not indicate that it needs to  
                // be serialized, then we should use the assigned DefaultValueAttribute 
                // to determine whether to serialize.

                DefaultValueAttribute attrib =
                    (DefaultValueAttribute)
                        _pd.Attributes[typeof(DefaultValueAttribute)];

                if (attrib != null)
                {
                    // Example: with DefaultValue(0), a current value of 0 gives false and a value
                    // of 5 gives true.
                    boo = !object.Equals(_pd.GetValue(component), attrib.Value);
                }
                else
                {
                    // With no DefaultValueAttribute, the value is always reported as needing
                    // serialization.
                    boo = true;
                }
            }
            return boo;
        }
    }
}
