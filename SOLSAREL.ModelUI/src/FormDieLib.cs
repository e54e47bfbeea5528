/*
 * Keeps at most one open window, which shows a CtrlTubeGrid filling its whole client area.
 * ShowDieLib builds the window on the first call and makes it topmost at 1200 by 550. While that
 * window is open, later calls just show the same instance again.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.ModelUI
{
    public class FormDieLib : Form
    {
        private System.ComponentModel.IContainer components;

        public static void ShowDieLib()
        {
            if (Form == null)
            {
                Form = new FormDieLib();
                Form.TopMost = true;
                Form.Width = 1200;
                Form.Height = 550;
                Form.FormClosed += Form_FormClosed;
            }
            Form.Show();
        }

        private static void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form.FormClosed -= Form_FormClosed;
            // Dropping the static reference once the window closes makes the next ShowDieLib call
            // build a fresh window instead of showing the closed one.
            Form = null;
        }
        static FormDieLib Form ;
        public FormDieLib()
        {
            InitializeComponent();
            CtrlTubeGrid ctrTubeGrid = new CtrlTubeGrid();
            ctrTubeGrid.Dock = DockStyle.Fill;
            Controls.Add(ctrTubeGrid);
            
        }

        private Color ColorCallBack(ListViewItem arg)
        {
            return Color.Red;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormDieLib
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 349);
            this.Name = "FormDieLib";
            this.Text = "FormDieLib";
            this.ResumeLayout(false);

        }
    }
}
