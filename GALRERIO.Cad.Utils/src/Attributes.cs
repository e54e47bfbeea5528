/*
 * Attribute types for property-grid display: a browsable flag, plus description, display-name and
 * category attributes. The three text attributes pass their stored text through the translator
 * each time it is read, so the key written in code stays untranslated.
 */
using System;
using GALRERIO.Cad.Translator;


namespace GALRERIO.Cad.Utils
{
    public class GALRERIOCadBrouwsableAttribute : Attribute
    {
        /// <summary>
        /// Public and mutable. PropertySorter drops a property when this is false, and
        /// BrowsableVisibleHelper changes it at runtime by reflection.
        /// </summary>
        public bool Brouwsable = true;

        public GALRERIOCadBrouwsableAttribute()
        {
        }
        public GALRERIOCadBrouwsableAttribute(bool brouwsable)
        {
            Brouwsable = brouwsable;
        }
    }

    public class GALRERIOCadCadVisualAspectAttribute : Attribute
    {

        public GALRERIOCadCadVisualAspectAttribute ()
        {
        }

    }

    public class GALRERIOCadDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        public GALRERIOCadDescriptionAttribute(string description)
            : base(description)
        { }

        public override string Description
        {
            get { return Translator.TR.Translate(DescriptionValue); }
        }
    }

    public class GALRERIOCadDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public GALRERIOCadDisplayNameAttribute(string displayName)
            : base(displayName)
        { }

        public override string DisplayName
        {
            get { return Translator.TR.Translate(DisplayNameValue); }
        }
    }

    public class GALRERIOCadCategoryAttribute : System.ComponentModel.CategoryAttribute
    {
        public GALRERIOCadCategoryAttribute(string category)
            : base(category)
        { }

        protected override string GetLocalizedString(string value)
        {
            return Translator.TR.Translate(base.Category);
        }

        /// <summary>
        /// Declared with new, so it hides the base property; the translation here applies only when
        /// the attribute is accessed as this type, as PropertySorter does.
        /// </summary>
        public new string Category
        {
            get { return Translator.TR.Translate(base.Category); }

        }
    }
}
