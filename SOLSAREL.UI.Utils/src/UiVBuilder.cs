/*
 * Stacks controls vertically in a parent, with a running top moved down by each control's height
 * plus the spacing. Each control is placed at the margin, sized to the parent's client width less
 * both margins, and anchored to stretch with it. Group boxes and horizontal rows are added as
 * controls, then returned as new builders for their inside that share the image list and spacing.
 * One ToolTip object serves every tool tip set through this builder.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// Builds a tool panel top-down: each added control spans the parent's width (less the margin
    /// at both sides) and sits below the previous one, spacing pixels apart.
    /// </summary>
    public class UiVBuilder
    {
        private readonly int margin;
        private readonly int spacing;
        private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Y of the next control; it starts below a group box caption or at the margin.
        /// </summary>
        private int top;

        public UiVBuilder(Control parent, ImageList images, int margin = 5, int spacing = 5)
        {
            ParentControl = parent;
            Images = images;
            this.margin = margin;
            this.spacing = spacing;
            top = parent is GroupBox ? 18 : margin;
        }

        public Control ParentControl { get; }
        public ImageList Images { get; }

        public T AddControl<T>(T control, int height) where T : Control
        {
            control.Location = new Point(margin, top);
            // The width is read from the parent when the control is added, e.g. client width 200
            // with margin 5 gives 190.
            control.Size = new Size(ParentControl.ClientSize.Width - 2 * margin, height);
            control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ParentControl.Controls.Add(control);
            top += height + spacing;
            return control;
        }

        public Button AddButton(string text, Action action, int imageIndex = -1, int height = 26)
        {
            return AddControl(UiHBuilder.MakeButton(text, action, Images, imageIndex), height);
        }

        public CheckBox AddCheckbox(string text, bool isChecked, Action changed = null)
        {
            // Check boxes and radio buttons take a fixed 22-pixel row.
            var checkBox = AddControl(new CheckBox { Text = text, Checked = isChecked }, 22);
            if (changed != null)
                checkBox.CheckedChanged += (s, e) => changed();
            return checkBox;
        }

        /// <summary>
        /// Raises changed when the button becomes checked, not when it loses the check.
        /// </summary>
        public RadioButton AddRadioButton(string text, Action changed, bool isChecked = false)
        {
            var radioButton = AddControl(new RadioButton { Text = text, Checked = isChecked }, 22);
            // Both the button losing its check and the one gaining it raise CheckedChanged; the
            // Checked test keeps only the one gaining it.
            if (changed != null)
                radioButton.CheckedChanged += (s, e) => { if (radioButton.Checked) changed(); };
            return radioButton;
        }

        public UnitTextBox AddUnitLengthBox(string label, Action changed = null, double value = 0)
        {
            var box = new UnitTextBox { LabelText = label, Value = value };
            // The box keeps the height it set for itself in its constructor.
            AddControl(box, box.Height);
            if (changed != null)
                box.ValueChanged += changed;
            return box;
        }

        public RichTextInfoControl AddInfoControl(int height)
        {
            return AddControl(new RichTextInfoControl(), height);
        }

        public UiVBuilder AddGroupBox(string text, int height)
        {
            // The nested builder uses the same margin and spacing and starts 18 pixels down, below
            // the caption.
            return new UiVBuilder(AddControl(new GroupBox { Text = text }, height), Images, margin, spacing);
        }

        public UiHBuilder AddHorizontalRow(int height)
        {
            // The row's margin is zero, so its controls reach the panel's edges.
            return new UiHBuilder(AddControl(new Panel(), height), Images, 0, spacing);
        }

        public void AddSpace(int count)
        {
            // Leaves count times spacing of empty room, e.g. 2 with spacing 5 adds 10 pixels.
            top += count * spacing;
        }

        public void SetToolTip(Control control, string text)
        {
            toolTip.SetToolTip(control, text);
        }
    }
}
