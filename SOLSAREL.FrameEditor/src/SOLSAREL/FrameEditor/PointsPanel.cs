/*
 * Input panel with X, Y and Z length boxes and an Add button. The button is enabled only while
 * none of the boxes is empty. Every value change updates the button and then raises Changed; the
 * button raises Add. X, Y and Z read and write the boxes directly.
 */
using SOLSAREL.UI.Utils;
using System;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    public partial class PointsPanel : UserControl
    {
        public PointsPanel()
        {
            InitializeComponent();
            // Sets the button state once at startup, before any value has changed.
            UpdateButtonState();
        }
        public event Action Add;
        public event Action Changed;
        /// <summary>
        /// True only when none of the three boxes is empty.
        /// </summary>
        public bool Valid
        {
            get
            {
                if (unitX.IsEmpty || unitY.IsEmpty || unitZ.IsEmpty)
                {
                    return false;
                }
                return true;
            }
        }
        private void UpdateButtonState()
        {
            buttonAdd.Enabled = Valid;
        }
        /// <summary>
        /// All three boxes share this handler, so editing any coordinate refreshes the button
        /// before listeners hear of the change.
        /// </summary>
        private void unit_ValueChanged()
        {
            UpdateButtonState();
            if (Changed != null)
            {
                Changed();
            }
        }
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (Add != null)
            {
                Add();
            }
        }

        public double X
        {
            get
            {
                return unitX.Value;
            }
            set
            {
                unitX.Value = value;
            }
        }
        public double Y
        {
            get
            {
                return unitY.Value;
            }
            set
            {
                unitY.Value = value;
            }
        }
        public double Z
        {
            get
            {
                return unitZ.Value;
            }
            set
            {
                unitZ.Value = value;
            }
        }

        public void MakeEmpty()
        {
            unitX.MakeEmpty();
            unitY.MakeEmpty();
            unitZ.MakeEmpty();
        }
        /// <summary>
        /// Writes the values in the order X, Y, Z, one box at a time.
        /// </summary>
        public void Set(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
