/*
 * A TextBox that keeps a double in step with its text. Typing reparses the text into Value, and
 * setting Value rewrites the text and raises ValueChanged only when the number really changes.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace GALRERIO.Cad.Utils
{
    public class TCDoubleTextBox : TextBox
    {
        private double _value;

        public TCDoubleTextBox()
        {
            _value = 0;
        }

        void RaiseChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    // Setting Text re-enters OnTextChanged, which parses the same number back; the
                    // inequality check above keeps that from setting it again.
                    Text = _value.ToString();
                    RaiseChanged();
                }
            }
        }

        public event EventHandler ValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.Text))
            {
                if (this.Text.Contains(","))
                {
                    // Commas become dots so the invariant-culture parse in StrToDouble accepts
                    // them. The caret is then put at the end so typing continues there.
                    this.Text = this.Text.Replace(',', '.');
                    Select(Text.Length, 0);
                }
                // Text that does not parse leaves the previous value, and empty text is refilled
                // with it below.
                Value = TCUtils.StrToDouble(this.Text, _value);
            }
            else
            {
                // need some value !
                Text = _value.ToString();
            }
            base.OnTextChanged(e);
        }
    }
}
