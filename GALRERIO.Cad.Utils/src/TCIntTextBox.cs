/*
 * A TextBox bound to an int. Text edits are parsed into Value, and setting Value rewrites the text
 * and raises ValueChanged only on a real change.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace GALRERIO.Cad.Utils
{
    public class TCIntTextBox : TextBox
    {
        private int _value;

        public TCIntTextBox()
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

        public int Value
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
                    this.Text = this.Text.Replace(',', '.');
                    Select(Text.Length, 0); 
                }
                // Text that does not parse, such as 1.5 after comma replacement, keeps the old
                // value. The Text assignment that follows runs always, so any invalid input is
                // replaced by the stored number.
                Value = TCUtils.StrToInt(this.Text, _value);
            }

            // need some value !
            Text = _value.ToString();
            base.OnTextChanged(e);
        }
    }
}
