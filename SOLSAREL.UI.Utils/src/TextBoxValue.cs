using System.Globalization;

namespace System.Windows.Forms
{
    /// <summary>
    /// A text box holding a number. ReplaceCtrl puts it in the place of a designer placeholder.
    /// </summary>
    public class TextBoxValueDouble : TextBox
    {
        /// <summary>
        /// Text that is no number reads as 0.
        /// </summary>
        public double Value
        {
            get => double.TryParse(Text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0;
            set => Text = value.ToString(CultureInfo.InvariantCulture);
        }

        public void ReplaceCtrl(Control placeholder)
        {
            TextBoxValueInt.Replace(this, placeholder);
        }
    }

    public class TextBoxValueInt : TextBox
    {
        public void ReplaceCtrl(Control placeholder)
        {
            Replace(this, placeholder);
        }

        /// <summary>
        /// Takes over the placeholder's parent, bounds, anchor, dock, tab index and name.
        /// </summary>
        internal static void Replace(Control control, Control placeholder)
        {
            var parent = placeholder.Parent;
            control.Bounds = placeholder.Bounds;
            control.Anchor = placeholder.Anchor;
            control.Dock = placeholder.Dock;
            control.TabIndex = placeholder.TabIndex;
            control.Name = placeholder.Name;
            int index = parent.Controls.GetChildIndex(placeholder);
            parent.Controls.Remove(placeholder);
            parent.Controls.Add(control);
            parent.Controls.SetChildIndex(control, index);
        }
    }
}
