/*
 * A PictureBox that spins its image about the control centre while a timer runs. StartRotating
 * resets the angle and enables the timer. Each tick advances the angle and invalidates the
 * control. OnPaint then builds a rotation about the centre from the current angle and draws the
 * image stretched over the control with a colour key.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GALRERIO.Cad.Utils
{
    public class RotatingPictureBox : PictureBox
    {
        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components;
        private float _angle;
        public void StartRotating()
        {
            _angle = 0;
            timer1.Enabled = true;
        }

        public void StopRotating()
        {
            _angle = 0;
            if (timer1 != null)
            {
                timer1.Enabled = false;
            }
        }
        public RotatingPictureBox()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Setting timer1 to null makes a repeated Dispose skip this block, and StopRotating
            // and the Interval setter check for that null.
            if (disposing && timer1 != null)
            {
                StopRotating();

                timer1.Tick -= new EventHandler(timer1_Tick);
                timer1 = null;
            }
            base.Dispose(disposing);
        }

        public int Interval
        {
            get
            {
                return timer1.Interval;
            }
            set
            {
                if (timer1 != null)
                {
                    timer1.Interval = value;
                }
            }
        }


        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timer1 = new System.Windows.Forms.Timer(components);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            timer1.Interval = 50;
            timer1.Tick += new System.EventHandler(timer1_Tick);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (this.Image != null)
            {
                // At the default 50 ms interval, 6 degrees per tick is one full turn every 60
                // ticks, about 3 seconds; wrapping turns 366 into 6.
                _angle += 6;
                if (_angle > 360)
                {
                    _angle -= 360;
                }
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {

            // If nothing, don't do anything.
            if (this.Image == null && timer1.Enabled == false)
            {
                // With no image and a stopped timer the control paints normally; in every other
                // case base painting is skipped.
                base.OnPaint(e);
                return;
            }

            // Create a matrix and rotate it by 'angle' degrees.
            var toOriginMatrix = new Matrix();
            var rotateMatrix = new Matrix();
            var fromOriginMatrix = new Matrix();

            float x = this.Width;
            float y = this.Height;

            // Moving the centre to the origin, rotating, then moving back rotates about the
            // control centre rather than its top-left corner; Append applies each matrix after the
            // previous one.
            toOriginMatrix.Translate(-x / 2, -y / 2);


            rotateMatrix.Rotate(_angle); 
            float translateX = (this.Width / 2.0f);
            float translateY = (this.Height / 2.0f);
            fromOriginMatrix.Translate(translateX, translateY);

            toOriginMatrix.Multiply(rotateMatrix, MatrixOrder.Append);
            toOriginMatrix.Multiply(fromOriginMatrix, MatrixOrder.Append);
            e.Graphics.Transform = toOriginMatrix;

            // Pixels whose channels all lie between 210 and 255, from light grey up to white, are
            // drawn transparent.
            var imgAttr = new System.Drawing.Imaging.ImageAttributes();
            // Set white as the transparent color key.
            imgAttr.SetColorKey(Color.FromArgb(210, 210, 210), Color.FromArgb(255, 255, 255));

            // Draw and transform the image on the PictureBox it's other color key ==white will be transparent.
            GraphicsUnit gu = GraphicsUnit.Pixel;
            // The destination covers the whole control, so the full source image is stretched to
            // the control size.
            var r = new Rectangle(new Point(0, 0), new Size((int)x, (int)y));
            if (this.Image != null)
            {
                e.Graphics.DrawImage(this.Image, r, 0, 0, this.Image.Width, this.Image.Height, gu, imgAttr);
            }
        }
    }
}
