/*
 * Provides a panel for entering a point displacement as relative or absolute X, Y and Z values.
 * Each axis pairs a checkbox with a text box that is enabled only while checked, and each of the
 * two rows groups three such pairs. Checking an axis in one row unchecks the same axis in the
 * other, so each axis is either relative or absolute. Text edits are only flagged, and the Changed
 * event fires once when the user leaves a box or presses Enter, or right after a checkbox change;
 * GetDisplacement then reads both rows.
 */
using System;
using System.Windows.Forms;
using SOLSAREL.Models;
using SOLSAREL.Units;

namespace SOLSAREL.FrameEditor
{
    public partial class FETransformPointsUI : UserControl
    {
        class RowPair
        {
            public CheckBox CheckBox { get; private set; }
            public TextBox TextBox { get; private set; }
            /// <summary>
            /// Last value parsed or set, in internal length units.
            /// </summary>
            private double value = 0;

            /// <summary>
            /// The enabled state is applied explicitly, because setting Checked to the value it
            /// already has raises no CheckedChanged.
            /// </summary>
            public RowPair(CheckBox checkBox, TextBox textBox)
            {
                CheckBox = checkBox;
                CheckBox.CheckedChanged += CheckBox_CheckedChanged;
                TextBox = textBox;
                CheckBox.Checked = false;
                UpdateTextBoxEnabled();
            }

            private void CheckBox_CheckedChanged(object sender, EventArgs e)
            {
                UpdateTextBoxEnabled();
            }

            private void UpdateTextBoxEnabled()
            {
                TextBox.Enabled = CheckBox.Checked;
            }

            public bool Contains(Control ctrl)
            {
                return ReferenceEquals(ctrl, CheckBox) || ReferenceEquals(ctrl, TextBox);
            }

            public FEXYZComp GetComp()
            {
                return new FEXYZComp(Value, CheckBox.Checked);
            }

            /// <summary>
            /// The getter parses the text in display units and converts it to internal length;
            /// unparsable or empty text yields NaN, not the cached value. The setter writes the
            /// display form with two decimals.
            /// </summary>
            public double Value
            {
                get
                {
                    double val = 0; ;
                    if (double.TryParse(TextBox.Text, out val))
                    {
                        val = GlobalUnitSystem.ToInternalLength(val);
                        value = val;
                        return value;
                    }
                    return double.NaN;
                }
                set
                {
                    this.value = value;
                    TextBox.Text = GlobalUnitSystem.ToDisplayLengthString(value, 2);
                }
            }
        }

        /// <summary>
        /// Pairs are held in X, Y, Z order, so indices 0 to 2 mean the same axis in both rows.
        /// </summary>
        class Row
        {
            public RowPair[] Pairs { get; private set; }
            RowPair x { get { return Pairs[0]; } }
            RowPair y { get { return Pairs[1]; } }
            RowPair z { get { return Pairs[2]; } }

            public Row(RowPair x, RowPair y, RowPair z)
            {
                Pairs = new RowPair[] { x, y, z };
            }

            public bool Contains(Control ctrl)
            {
                return x.Contains(ctrl) ||
                    y.Contains(ctrl) ||
                    z.Contains(ctrl);
            }

            /// <summary>
            /// Returns -1 when the control belongs to none of the three pairs.
            /// </summary>
            public int IndexOf(Control ctrl)
            {
                if (x.Contains(ctrl)) return 0;
                if (y.Contains(ctrl)) return 1;
                if (z.Contains(ctrl)) return 2;
                return -1;
            }

            public FEXZYRow GetXYZRow()
            {
                return new FEXZYRow(x.GetComp(), y.GetComp(), z.GetComp());
            }

            public RowPair Get(int index)
            {
                return Pairs[index];
            }

            internal void SetChecked(int index, bool @checked)
            {
                Get(index).CheckBox.Checked = @checked;
            }

            /// <summary>
            /// Clearing the text makes Value return NaN until new text is typed.
            /// </summary>
            internal void Reset()
            {
                foreach (RowPair item in Pairs)
                {
                    item.CheckBox.Checked = false;
                    item.TextBox.Text = "";
                }
            }
        }

        Row relative;
        Row absolute;

        /// <summary>
        /// Re-entrancy guard: while it is above zero, CheckedChanged and TextboxChanged return at
        /// once. The constructor holds it during InitializeComponent, whose event wiring could fire
        /// handlers before relative and absolute exist.
        /// </summary>
        int update = 0;
        public FETransformPointsUI()
        {
            update++;
            InitializeComponent();
            relative = new Row(
                new RowPair(CXR, TXR),
                new RowPair(CYR, TYR),
                new RowPair(CZR, TZR));
            absolute = new Row(
                new RowPair(CXA, TXA),
                new RowPair(CYA, TYA),
                new RowPair(CZA, TZA));
            update--;
        }
        /// <summary>
        /// Runs under the guard, so clearing the rows neither marks the panel changed nor raises
        /// Changed.
        /// </summary>
        internal void Reset()
        {
            update++;
            absolute.Reset();
            relative.Reset();
            update--;
        }

        /// <summary>
        /// Example: checking CXA gives index 0 in the absolute row, so CXR is unchecked, and the
        /// guard makes the resulting CheckedChanged for CXR return early. Unchecking a box leaves
        /// the other row alone. Changed is raised only after the guard is released.
        /// </summary>
        private void CheckedChanged(object sender, EventArgs e)
        {
            if (update > 0)
            {
                return;
            }
            update++;

            CheckBox c = sender as CheckBox;
            Row row = GetRow(c);
            Row other = ReferenceEquals(row, relative) ? absolute : relative;
            if (c.Checked)
            {
                int i = row.IndexOf(c);
                other.SetChecked(i, !c.Checked);
            }
            changed = true;

            update--;
            RaiseChanged();
        }

        bool changed;
        /// <summary>
        /// The flag is cleared before invoking, so a handler that causes further changes can lead
        /// to a new event.
        /// </summary>
        private void RaiseChanged()
        {
            if (changed)
            {
                changed = false;
                Changed?.Invoke();
            }
        }

        private void TextboxChanged(object sender, EventArgs e)
        {
            if (update > 0)
            {
                return;
            }
            changed = true;
        }

        /// <summary>
        /// Any checkbox that is not in the relative row is treated as absolute.
        /// </summary>
        private Row GetRow(CheckBox c)
        {
            if (relative.Contains(c)) return relative;
            return absolute;
        }

        /// <summary>
        /// Every component carries its checked state and its value, so an unchecked or blank box
        /// still contributes, with NaN for blank text.
        /// </summary>
        public FEXYZDisplacementInfo GetDisplacement()
        {
            FEXZYRow rel = relative.GetXYZRow();
            FEXZYRow abs = absolute.GetXYZRow();
            FEXYZDisplacementInfo info = new FEXYZDisplacementInfo(rel, abs);
            return info;
        }

        public event Action Changed;

        private void TextBoxLeave(object sender, EventArgs e)
        {
            RaiseChanged();
        }

        /// <summary>
        /// Enter is consumed so the text box does not process it, and it commits pending edits the
        /// same way as leaving the box.
        /// </summary>
        private void TextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = false;
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                RaiseChanged();
            }
        }
    }
}
