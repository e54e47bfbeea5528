/*
 * Holds a translation key and shows its text in the current language wherever the item is
 * displayed.
 */
namespace GALRERIO.Cad.Translator
{
    public class TranslatedComboBoxItem
    {
        public string Value { get; set; }

        public TranslatedComboBoxItem(string value)
        {
            Value = value;
        }

        public override string ToString()
        {
            // Translated on each call, so a new language shows on the next redraw; an unknown key
            // is added with itself as text.
            return TR.Translate(Value);
        }
    }
}
