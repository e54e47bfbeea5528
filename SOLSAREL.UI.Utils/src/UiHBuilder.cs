/*
 * Lays out one horizontal row inside a parent by keeping two cursors. The left cursor grows as
 * controls are added from the left, and the right cursor shrinks as right-aligned buttons are
 * added. A unit length box takes the width between the cursors and is remembered as the filler,
 * which later right-aligned buttons narrow. All controls share one top, which is lowered inside a
 * group box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// Builds a row from left to right; right-aligned buttons are placed from the right edge and
    /// a unit box in the row fills the room left between both sides.
    /// </summary>
    public class UiHBuilder
    {
        private readonly ImageList images;
        private readonly int margin;
        private readonly int spacing;
        private readonly int top;
        /// <summary>
        /// Next free x from the left; it moves by width plus spacing for each control.
        /// </summary>
        private int left;
        /// <summary>
        /// Right edge still free; it starts at the client width less the margin.
        /// </summary>
        private int right;
        private Control filler;

        public UiHBuilder(Control parent, ImageList images, int margin = 5, int spacing = 5)
        {
            ParentControl = parent;
            this.images = images;
            this.margin = margin;
            this.spacing = spacing;
            // A group box's caption occupies the top of its client area, so controls start 16
            // pixels down.
            top = parent is GroupBox ? 16 : 0;
            left = margin;
            right = parent.ClientSize.Width - margin;
        }

        public Control ParentControl { get; }

        public T AddControl<T>(T control, int width, bool alignRight) where T : Control => AddControl(control, width);
        public T AddControl<T>(T control, int width) where T : Control
        {
            control.Location = new Point(left, top);
            control.Width = width;
            ParentControl.Controls.Add(control);
            left += width + spacing;
            return control;
        }

        public Button AddButton(string text, Action action, int imageIndex, int width, bool alignRight = false)
        {
            var button = MakeButton(text, action, images, imageIndex);
            button.Height = 25;
            if (!alignRight)
                return AddControl(button, width);
            // The button ends at the right cursor, e.g. client width 300, margin 5 and width 80
            // give a span of 215 to 295, and the cursor then moves to 210.
            right -= width;
            button.Bounds = new Rectangle(right, top, width, 25);
            // The right anchor keeps the button at the edge when the parent widens.
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ParentControl.Controls.Add(button);
            right -= spacing;
            if (filler != null)
                filler.Width = Math.Max(10, right - filler.Left);
            return button;
        }

        public UnitTextBox AddUnitLengthBox(string label, Action changed = null, double value = 0)
        {
            var box = new UnitTextBox { LabelText = label, Value = value };
            // The box takes all the room between the cursors at the time it is added, at least 10
            // pixels, and its anchors let it stretch with the parent.
            AddControl(box, Math.Max(10, right - left));
            box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            filler = box;
            if (changed != null)
                box.ValueChanged += changed;
            return box;
        }

        internal static Button MakeButton(string text, Action action, ImageList images, int imageIndex)
        {
            var button = new Button { Text = text, TextImageRelation = TextImageRelation.ImageBeforeText };
            // A missing image list or an index outside it leaves the button without an image.
            if (images != null && imageIndex >= 0 && imageIndex < images.Images.Count)
                button.Image = images.Images[imageIndex];
            if (action != null)
                button.Click += (s, e) => action();
            return button;
        }
    }
}
