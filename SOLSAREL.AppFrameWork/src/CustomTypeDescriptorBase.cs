using System;
using System.ComponentModel;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Default descriptor that reports the wrapped component's own metadata. Subclasses override
    /// members such as GetProperties to change what a property grid sees.
    /// </summary>
    public class CustomTypeDescriptorBase : ICustomTypeDescriptor
    {
        private object component;

        public CustomTypeDescriptorBase(object component)
        {
            // Must not be null: the TypeDescriptor calls below throw ArgumentNullException for a
            // null component.
            this.component = component;
        }

        /// <summary>
        /// The instance described by this custom type descriptor
        /// </summary>
        public object Component { get { return component; } }

        /// <summary>
        /// Returns a collection of custom attributes for the object
        /// represented by this instance of the ICustomTypeDescriptor.
        /// </summary>
        /// <returns>
        /// An System.ComponentModel.AttributeCollection containing the attributes
        /// for the object represented by this instance of the
        /// System.ComponentModel.ICustomTypeDescriptor.
        /// </returns>
        public virtual AttributeCollection GetAttributes()
        {
            // The true argument (noCustomTypeDesc) bypasses the component's own
            // ICustomTypeDescriptor. This avoids endless recursion when the component hands out
            // this descriptor for itself.
            return TypeDescriptor.GetAttributes(component, true);
        }

        /// <summary>
        /// Returns the class name of this object represented by this
        /// instance of the ICustomTypeDescriptor.
        /// </summary>
        /// <returns>
        /// The class name of the object, or null if a class
        /// name is not supported.
        /// </returns>
        public virtual string GetClassName()
        {
            // Also bypasses any custom descriptor on the component, for the same recursion reason.
            return TypeDescriptor.GetClassName(component, true);
        }

        /// <summary>
        /// Returns the name of this instance of the component.
        /// </summary>
        /// <returns>
        /// The name of the object represented by this instance
        /// of the ICustomTypeDescriptor, or null if a name
        /// is not supported.
        /// </returns>
        public virtual string GetComponentName()
        {
            // Reads the name straight from the component, without its custom descriptor.
            return TypeDescriptor.GetComponentName(component, true);
        }

        /// <summary>
        /// Returns a type converter for this instance of a component.
        /// </summary>
        /// <returns>
        /// A System.ComponentModel.TypeConverter for the object represented
        /// by this instance of the System.ComponentModel.ICustomTypeDescriptor,
        /// or null if a type converter is not supported.
        /// </returns>
        public virtual TypeConverter GetConverter()
        {
            // The converter comes from the component's type and attributes, not from an override
            // of this class.
            return TypeDescriptor.GetConverter(component, true);
        }

        /// <summary>
        /// Returns the default event for the object represented
        /// by this instance of the ICustomTypeDescriptor.
        /// </summary>
        /// <returns>
        /// An System.ComponentModel.EventDescriptor for the default
        /// event on the object represented by this instance of
        /// the System.ComponentModel.ICustomTypeDescriptor, or null
        /// if there are no events.
        /// </returns>
        public virtual EventDescriptor GetDefaultEvent()
        {
            // As above, this reflects on the component directly.
            return TypeDescriptor.GetDefaultEvent(component, true);
        }

        /// <summary>
        /// Returns the default property for the object represented
        /// by this instance of the ICustomTypeDescriptor.
        /// </summary>
        /// <returns>
        /// A System.ComponentModel.PropertyDescriptor for the default
        /// event on the object represented by this instance of the
        /// System.ComponentModel.ICustomTypeDescriptor, or null if
        /// there are no properties.
        /// </returns>
        public virtual PropertyDescriptor GetDefaultProperty()
        {
            // This is not filtered through an overridden GetProperties, so a subclass that hides
            // properties should also override this.
            return TypeDescriptor.GetDefaultProperty(component, true);
        }

        /// <summary>
        /// Returns an editor of the specified type for this instance of a component.
        /// </summary>
        /// <param name="editorBaseType">  A System.Type that represents the editor for this object.</param>
        /// <returns>
        /// An System.Object of the specified type that is the editor for this
        /// object, or null if the editor cannot be found.
        /// </returns>
        public virtual object GetEditor(Type editorBaseType)
        {
            // The editor lookup uses the component's own attributes, bypassing its custom
            // descriptor.
            return TypeDescriptor.GetEditor(component, editorBaseType, true);
        }

        /// <summary>
        /// Returns the events for this instance of a component.
        /// </summary>
        /// <param name="attributes"> An array of type System.Attribute that is used as a filter.</param>
        /// <returns>
        /// An System.ComponentModel.EventDescriptorCollection that represents
        /// the filtered events for this component instance.
        /// </returns>
        public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            // Events are passed through unchanged. Only the attribute filter applies.
            return TypeDescriptor.GetEvents(component, attributes, true);
        }

        /// <summary>
        /// Returns the events for this instance of a component using the attribute
        /// array as a filter.
        /// </summary>
        /// <returns>
        /// An System.ComponentModel.EventDescriptorCollection that represents the
        /// events for this component instance.
        /// </returns>
        public virtual EventDescriptorCollection GetEvents()
        {
            // Unfiltered variant of the call above.
            return TypeDescriptor.GetEvents(component, true);
        }

        /// <summary>
        /// Returns the properties for this instance of a component.
        /// </summary>
        /// <param name="attributes">An array of type System.Attribute that is used as a filter.</param>
        /// <returns>
        /// An System.ComponentModel.PropertyDescriptorCollection that represents the
        /// filtered properties for this component instance.
        /// </returns>
        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The property grid normally calls this overload. Subclasses replace it to return
            // descriptors such as CustomPropertyDescriptor.
            return TypeDescriptor.GetProperties(component, attributes, true);
        }

        /// <summary>
        /// Returns the properties for this instance of a component using the
        /// attribute array as a filter.
        /// </summary>
        /// <returns>
        /// A System.ComponentModel.PropertyDescriptorCollection that represents the
        /// filtered properties for this component instance.
        /// </returns>
        public virtual PropertyDescriptorCollection GetProperties()
        {
            // Overrides of the filtered overload do not affect this one, so both may need
            // overriding.
            return TypeDescriptor.GetProperties(component, true);
        }

        /// <summary>
        /// Returns an object that contains the property described by the specified
        /// property descriptor.
        /// </summary>
        /// <param name="pd">A System.ComponentModel.PropertyDescriptor that represents the property whose owner is to be found.</param>
        /// <returns>
        /// An System.Object that represents the owner of the specified property.
        /// </returns>
        public virtual object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Returning the wrapped component makes property descriptors receive it, not this
            // wrapper, in GetValue and SetValue. CustomPropertyDescriptor reflects on that
            // object's type.
            return component;
        }
    }
}
