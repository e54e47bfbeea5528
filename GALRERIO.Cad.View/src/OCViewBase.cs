/*
 * Wraps one viewer, one view created from it and one interactive context on it in a control.
 * Background and triedron properties store their value, pass it to the view and invalidate.
 * Resizes pass the new size to the view. Each paint fills the control with the same background the
 * view uses, then has the view redraw, then raises Paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.View
{
    /// <summary>
    /// A control holding one viewer, one view and one interactive context. The view draws into the
    /// control; background, gradient and triedron settings are passed on to it, and the control
    /// paints its plain background itself.
    /// </summary>
    public class OCViewBase : Control
    {
        private bool hasGradientBackGround;
        private Color gradientBackTopColor = Color.LightGray;
        private Color gradientBackBottomColor = Color.White;
        private bool triedronVisible;

        public OCViewBase()
        {
            // UserPaint with AllPaintingInWmPaint sends all painting through OnPaint, and
            // ResizeRedraw repaints the whole control after each resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            // The viewer must exist and be lit before the view and the context are made from it.
            ViewManager = new OCV3d_Viewer();
            ViewManager.SetDefaultLights();
            ViewManager.SetLightOn();
            OCView = ViewManager.CreateView();
            Context = new OCAIS_InteractiveContext(ViewManager);
            OCView.SetWindowSize(Width, Height);
            OCView.SetBackgroundColor(OCColors.ToOCCColor(BackColor));
        }

        /// <summary>The viewer (view manager) the view and the context belong to.</summary>
        public OCV3d_Viewer ViewManager { get; }

        protected internal OCV3d_View OCView { get; }

        public OCAIS_InteractiveContext Context { get; }

        public bool HasGradientBackGround
        {
            get { return hasGradientBackGround; }
            set { hasGradientBackGround = value; ApplyBackground(); }
        }

        public Color GradientBackTopColor
        {
            get { return gradientBackTopColor; }
            set { gradientBackTopColor = value; ApplyBackground(); }
        }

        public Color GradientBackBottomColor
        {
            get { return gradientBackBottomColor; }
            set { gradientBackBottomColor = value; ApplyBackground(); }
        }

        public bool TriedronVisible
        {
            get { return triedronVisible; }
            set
            {
                triedronVisible = value;
                if (value) OCView.TriedronDisplay(); else OCView.TriedronErase();
                Invalidate();
            }
        }

        public void SetBackgroundImage(string fileName, OCAspect_FillMethod fillMethod)
        {
            OCView.SetBackgroundImage(fileName, fillMethod, true);
            Invalidate();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            ApplyBackground();
        }

        /// <summary>
        /// In gradient mode the back colour is ignored, so changing BackColor then only
        /// invalidates. Turning the gradient off brings the current BackColor back.
        /// </summary>
        private void ApplyBackground()
        {
            if (hasGradientBackGround)
                OCView.SetBgGradientColors(OCColors.ToOCCColor(gradientBackTopColor), OCColors.ToOCCColor(gradientBackBottomColor), true);
            else
                OCView.SetBackgroundColor(OCColors.ToOCCColor(BackColor));
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The view gets the new size first, and MustBeResized then makes it take that size.
            OCView.SetWindowSize(Width, Height);
            OCView.MustBeResized();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is filled before the view redraws, and base.OnPaint runs last so that
            // Paint handlers draw on top.
            PaintBackground(e.Graphics, ClientRectangle);
            OCView.Redraw();
            base.OnPaint(e);
        }

        /// <summary>The background as the view shows it: the gradient from top to bottom, or the back colour.</summary>
        protected void PaintBackground(Graphics g, Rectangle rect)
        {
            // While the control is minimised or collapsed the rectangle is empty, and a
            // LinearGradientBrush cannot be built for a zero-size rectangle.
            if (rect.Width <= 0 || rect.Height <= 0)
                return;
            if (hasGradientBackGround)
            {
                using (var brush = new LinearGradientBrush(rect, gradientBackTopColor, gradientBackBottomColor, LinearGradientMode.Vertical))
                    g.FillRectangle(brush, rect);
            }
            else
            {
                using (var brush = new SolidBrush(BackColor))
                    g.FillRectangle(brush, rect);
            }
        }
    }
}
