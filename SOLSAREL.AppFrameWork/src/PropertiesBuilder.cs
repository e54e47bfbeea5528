/*
 * Collects property entries for one component and turns them into a PropertyDescriptorCollection
 * for a property grid. AddProp reads each property's type by reflection and records a
 * CustomPropertyInfo. The length and area variants mark that entry so that Build appends the
 * current unit name to its label. Build wraps each entry in a CustomPropertyDescriptor with
 * display name, description and category attributes, plus ActionTypeEditor when a callback is set.
 * Entries added after Build are not in the collection it returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using SOLSAREL.Units;

namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// <see cref="PropertiesBuilder"/> is a helper class for building a collection of properties displayed in <see cref="PropertyGridEx"/> control's property grid.
    /// </summary>
    public sealed class PropertiesBuilder
    {
        private List<CustomPropertyInfo> props = new List<CustomPropertyInfo>();
        public PropertiesBuilder(object component)
        {
            this.Component = component;
        }

        public CustomPropertyInfo AddProp(string propName, string displayName, string description, string category)
        {
            Type valueType = typeof(object);
            // If no public property has this name, the entry keeps object as its type instead of
            // failing.
            PropertyInfo pi = Component.GetType().GetProperty(propName);
            if (pi != null)
            {
                valueType = pi.PropertyType;
            }
            CustomPropertyInfo info = new CustomPropertyInfo(Component, propName, displayName, description, category, valueType, false);
            
            props.Add(info);
            // The entry is returned so that callers can set further members such as ActionCallback
            // after adding it.
            return info;
        }

        public void AddLengthProp(string propName, string displayName, string description, string category)
        {
            AddProp(propName, displayName, description, category).IsLengthUnit = true;
        }
        public void AddAreaProp(string propName, string displayName, string description, string category)
        {
            AddProp(propName, displayName, description, category).IsAreaUnit = true;
        }

        public PropertyDescriptorCollection Build()
        {
            var col = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
            var names = new List<string>();
            foreach (var info in props)
            {
                var displayName = info.DisplayName;
                if (info.IsLengthUnit)
                {
                    // The unit name is read when Build runs, so a later unit change needs a
                    // rebuild. For example, if the length name were m, "Width" would become "Width
                    // [m]" and an area entry "Area [m²]".
                    displayName += " [" + GlobalUnitSystem.LengthName() + "]";
                }
                else if (info.IsAreaUnit)
                {
                    displayName += " [" + GlobalUnitSystem.LengthName() + "²]";
                }
                var attributes = new List<Attribute>()
                {
                     new DisplayNameAttribute(displayName),
                     new DescriptionAttribute(info.Description),
                     new CategoryAttribute(info.Category),
                };

                // A callback gives the property the modal editor button, and that editor runs the
                // callback and returns null instead of editing the value.
                if (info.ActionCallback != null)
                {
                    EditorAttribute editorAttribute = new EditorAttribute(typeof(ActionTypeEditor), typeof(UITypeEditor));
                    attributes.Add(editorAttribute);
                }

                var pd = new CustomPropertyDescriptor(info, attributes.ToArray());
                col.Add(pd);
                names.Add(info.Name);
            }
            // The names array, collected in adding order, is passed as the sort order for the
            // collection.
            return col.Sort(names.ToArray());
        }
        public object Component { get; private set; }
    }
    public sealed class CustomPropertyInfo
    {
        public CustomPropertyInfo(object component, string name, string displayName, string description, string category, Type propertyType, bool isLengthUnit = false)
        {
            Component = component;
            Name = name;
            Description = description;
            DisplayName = displayName;
            Category = category;
            PropertyType = propertyType;
            IsLengthUnit = isLengthUnit;
        }

        public object Component { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string DisplayName { get; private set; }
        public string Category { get; private set; }
        public Type PropertyType { get; private set; }
        /// <summary>
        /// Set by AddLengthProp and AddAreaProp. If both are true, Build uses only the length
        /// suffix.
        /// </summary>
        public bool IsLengthUnit { get; internal set; }
        public bool IsAreaUnit { get; internal set; }
        public Action ActionCallback { get; set; }
    }
}
