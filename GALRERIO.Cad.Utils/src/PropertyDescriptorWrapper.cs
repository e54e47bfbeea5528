using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GALRERIO.Cad.Utils
{
    /// <summary>
    /// In .NET 4 they changed the way the reset...() and shouldSerialize...()
    /// properties must be resolved. So a lot of code has to be changed because
    /// a lot of classes are based on the old method.
    /// This class fixes this problem for propertygrid
    /// </summary>
    public class PropertyDescriptorWrapper : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor. Every override below forwards to it, so behaviour matches the
        /// wrapped property except where a subclass overrides a member.
        /// </summary>
        protected PropertyDescriptor _pd;
        /// <summary>
        /// base(pd) copies the wrapped descriptor's name and attributes into this MemberDescriptor.
        /// _pd is used with no null checks, so pd must not be null.
        /// </summary>
        public PropertyDescriptorWrapper(PropertyDescriptor pd)
            : base(pd)
        {
            _pd = pd;
        }

        public override AttributeCollection Attributes
        {
            get
            {

                // Returns the wrapped descriptor's own collection, not the copy taken by the base
                // constructor.
                return _pd.Attributes;
            }
        }

        /// <summary> 
        /// Adds this instance to the given list of attributes.
        /// </summary>
        /// <param name="attributeList">The IList to which to add the attributes.</param>
        protected override void FillAttributes(IList attributeList)
        {
          
            // Adds the attributes copied from the wrapped descriptor at construction. Subclasses
            // call this first and then add their own.
            base.FillAttributes(attributeList);
        }








        #region Implementation PropertyDescriptorWrapper

        /// <summary>
        /// When overridden in a derived class, gets the type of the component this property is bound to.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// A <see cref="T:System.Type"/> that represents the type of component this property is bound to. 
        /// When the <see cref="M:System.ComponentModel.PropertyDescriptor.GetValue(System.Object)"/> or 
        /// <see cref="M:System.ComponentModel.PropertyDescriptor.SetValue(System.Object,System.Object)"/> methods 
        /// are invoked, the object specified might be an instance of this type.
        /// </returns>
        public override Type ComponentType
        {
            get { return _pd.ComponentType; }
        }

        /// <summary>
        /// Gets the type converter of the wrapped property.
        /// </summary>
        public override TypeConverter Converter
        {
            get { return _pd.Converter; }
        }
        /// <summary>
        /// When overridden in a derived class, gets an editor of the specified type.
        /// </summary>
        /// <param name="editorBaseType">A Type that represents the editor for this object.</param>
        /// <returns>An instance of the requested editor type, or null if an editor cannot be found.</returns>
        public override object GetEditor(Type editorBaseType)
        {
            return _pd.GetEditor(editorBaseType);
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether this property is read-only.
        /// </summary>
        /// <value></value>
        /// <returns>true if the property is read-only; otherwise, false.
        /// </returns>
        public override bool IsReadOnly
        {
            get { return _pd.IsReadOnly; }
        }

        /// <summary>
        /// When overridden in a derived class, gets the type of the property.
        /// </summary>
        /// <value></value>
        /// <returns>A <see cref="T:System.Type"/> that represents the type of the property.
        /// </returns>
        public override Type PropertyType
        {
            get { return _pd.PropertyType; }
        }



        /// <summary>
        /// When overridden in a derived class, returns whether resetting an object changes its value.
        /// </summary>
        /// <param name="component">The component to test for reset capability.</param>
        /// <returns>
        /// true if resetting the component changes its value; otherwise, false.
        /// </returns>
        public override bool CanResetValue(object component)
        {
            return _pd.CanResetValue(component);
        }
        /// <summary>
        /// When overridden in a derived class, gets the current value of the property on a component.
        /// </summary>
        /// <param name="component">The component with the property for which to retrieve the value.</param>
        /// <returns>
        /// The value of a property for a given component.
        /// </returns>
        public override object GetValue(object component)
        {
            return _pd.GetValue(component);
        }
        /// <summary>
        /// When overridden in a derived class, resets the value for this property of the component to the default value.
        /// </summary>
        /// <param name="component">The component with the property value that is to be reset to the default value.</param>
        public override void ResetValue(object component)
        {
            _pd.ResetValue(component);
        }
        /// <summary>
        /// When overridden in a derived class, sets the value of the component to a different value.
        /// </summary>
        /// <param name="component">The component with the property value that is to be set.</param>
        /// <param name="val">The new value.</param>
        public override void SetValue(object component, object val)
        {
            _pd.SetValue(component, val);
        }

        /// <summary>
        /// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
        /// </summary>
        /// <param name="component">The component to test for persistence.</param>
        /// <returns>
        /// true if the property should be persisted; otherwise, false.
        /// </returns>
        public override bool ShouldSerializeValue(object component)
        {
            return _pd.ShouldSerializeValue(component);
        }
        #endregion


        /// <summary>
        /// Appends one or more new Attributes to an existing AttributeCollection
        /// </summary>
        public static AttributeCollection AppendAttributeCollection(AttributeCollection existing, params Attribute[] newAttrs)
        {
            // Returns a new collection and leaves existing unchanged.
            return new AttributeCollection(AppendAttributes(existing, newAttrs));
        }

        /// <summary>
        /// Creates a new AttributeCollection by appending one or more Attributes to an existing 
        /// AttributeList, overriding Attributes of the same type.
        /// </summary>
        public static Attribute[] AppendAttributes(AttributeCollection existing, params Attribute[] newAttrs)
        {
            // Cannot add to an AttributeCollection, so we'll do it the hard way
            if (existing == null)
            {
                // existing is required. A null newAttrs counts as empty, but a null entry inside
                // it throws.
                throw new ArgumentNullException("existing");
            }
            if (newAttrs == null)
            {
                newAttrs = new Attribute[] { };
            }

            Attribute[] returnAttrs;

            // Allocate a new Attribute array for the collection
            Attribute[] attrs = new Attribute[existing.Count + newAttrs.Length];
            // count is the next free slot. A replacement does not advance it, so each replaced
            // attribute leaves one unused slot at the end.
            int count = existing.Count;

            // Copy existing Attribute collection
            existing.CopyTo(attrs, 0);

            // Add the new attributes
            for (int idx = 0; idx < newAttrs.Length; idx++)
            {
                if (newAttrs[idx] == null)
                {
                    throw new ArgumentNullException("newAttrs");
                }
                bool match = false;
                // Only the original slots are searched, so new attributes are matched against what
                // was already there, not against each other.
                for (int extIdx = 0; extIdx < existing.Count; extIdx++)
                {
                    // Matching is by TypeId, which for most attributes is the attribute type. A
                    // new ReadOnlyAttribute therefore overwrites the old one at its original
                    // position.
                    if (attrs[extIdx].TypeId.Equals(newAttrs[idx].TypeId))
                    {
                        match = true;
                        attrs[extIdx] = newAttrs[idx];
                        break;
                    }
                }
                if (!match)
                {
                    attrs[count++] = newAttrs[idx];
                }
            }

            // If we didn't overwrite any existing Attribute, we need to shrink the array size
            if (count < attrs.Length)
            {
                // Example: existing [A, B, ReadOnly(false)] and new [ReadOnly(true), C] give 5
                // slots. Index 2 is replaced, C goes to index 3, count is 4, and a 4-element array
                // is returned.
                returnAttrs = new Attribute[count];
                Array.Copy(attrs, 0, returnAttrs, 0, count);
            }
            else
            {
                returnAttrs = attrs;
            }
            return returnAttrs;
        }
    }

}
