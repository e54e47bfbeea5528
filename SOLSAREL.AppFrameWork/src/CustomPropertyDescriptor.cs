/*
 * Exposes a property to TypeDescriptor consumers such as property grids, converting length and
 * area values between the internal unit and the display unit of GlobalUnitSystem. GetValue and
 * SetValue find the property by Name on the component's runtime type through reflection. The
 * descriptor therefore works for any component that has a public property of that name. The
 * CustomPropertyInfo given at construction only decides whether a conversion applies and supplies
 * PropertyType.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using SOLSAREL.Units;

namespace SOLSAREL.AppFrameWork
{
    public sealed class CustomPropertyDescriptor : PropertyDescriptor
    {
        public CustomPropertyInfo PropertyInfo { get; private set; }

        /// <summary>
        /// Name comes from info and must match a public property on each component passed to
        /// GetValue and SetValue.
        /// </summary>
        public CustomPropertyDescriptor(CustomPropertyInfo info, Attribute[] attributes) : base(info.Name, attributes)
        {
            PropertyInfo = info;
        }

        public override Type ComponentType
        {
            get { return null; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return PropertyInfo.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override object GetValue(object component)
        {
            var pi = component.GetType().GetProperty(Name);
            // If the component has no property of that name, GetValue returns null and SetValue
            // does nothing.
            if (pi != null)
            {
                var value = pi.GetValue(component);
                // Both unit paths cast the value to double, so these flags must only be set on
                // double properties; any other boxed type throws InvalidCastException.
                if (PropertyInfo.IsLengthUnit)
                {
                    value = GlobalUnitSystem.ToDisplayLength((double)value, 3);
                }
                else if (PropertyInfo.IsAreaUnit)
                {
                    // An area is converted through its side: an internal area of 4 has side 2,
                    // which is converted and squared. The area therefore scales by the square of
                    // the length factor.
                    var side = GlobalUnitSystem.ToDisplayLength(Math.Sqrt((double)value));
                    value = side * side;
                }
                return value;
            }
            return null;
        }

        public override void SetValue(object component, object value)
        {
            var pi = component.GetType().GetProperty(Name);
            if (pi != null)
            {
                if (PropertyInfo.IsLengthUnit)
                {
                    value = GlobalUnitSystem.ToInternalLength((double)value);
                }
                else if (PropertyInfo.IsAreaUnit)
                {
                    // This reverses the area path in GetValue: the side is converted back to
                    // internal units and squared before the property is written.
                    var side = GlobalUnitSystem.ToInternalLength(Math.Sqrt((double)value));
                    value = side * side;
                }
                pi.SetValue(component, value);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
