/*
 * A control with three unit text boxes for X, Y and Z that exposes their values as doubles and
 * raises Changed whenever any box reports a value change. Layout is recomputed on every resize,
 * move or parent change so the three boxes share the width evenly.
 */
using System;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    public partial class CtrlXYZInput : UserControl
    {
        #region API
        public event Action<CtrlXYZInput> Changed;
        public CtrlXYZInput()
        {
            InitializeComponent();
            // Overrides the designer's AllowEmpty = false so fields can be blank; Valid then needs
            // all three filled and AllEmpty all three blank, and a partly filled control is
            // neither.
            unitX.AllowEmpty = true;
            unitY.AllowEmpty = true;
            unitZ.AllowEmpty = true;
            DoResize();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            DoResize();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            DoResize();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            DoResize();
        }



        public bool AllEmpty => unitX.IsEmpty && unitY.IsEmpty && unitZ.IsEmpty;

        public bool Valid => !unitX.IsEmpty && !unitY.IsEmpty && !unitZ.IsEmpty;

        public double X { get { return unitX.Value; } set { unitX.Value = value; } }
        public double Y { get { return unitY.Value; } set { unitY.Value = value; } }
        public double Z { get { return unitZ.Value; } set { unitZ.Value = value; } }
        #endregion

        #region Implementation
        private void unit_ValueChanged()
        {
            Changed?.Invoke(this);
        }

        public void MakeEmpty()
        {
            unitX.MakeEmpty();
            unitY.MakeEmpty();
            unitZ.MakeEmpty();
        }

        /// <summary>
        /// Splits the width into three equal boxes with 2-pixel gaps. For the designer size 394 x
        /// 43: height = 41, width = (394 - 8) / 3 = 128 by integer division, and the left edges are
        /// 2, 132 and 262, leaving 4 pixels on the right.
        /// </summary>
        private void DoResize()
        {
            int padding = 2;
            int height = this.Height - padding;
            int width = (this.Width - 4 * padding) / 3;
            int left = padding;
            int top = padding;

            this.unitX.Top = top;
            this.unitX.Height = height;
            this.unitX.Left = left;
            this.unitX.Width = width;
            left += padding + width;

            this.unitY.Top = top;
            this.unitY.Height = height;
            this.unitY.Left = left;
            this.unitY.Width = width;
            left += padding + width;

            this.unitZ.Top = top;
            this.unitZ.Height = height;
            this.unitZ.Left = left;
            this.unitZ.Width = width;
            left += padding + width;
           
        }

        #endregion

    }
}
