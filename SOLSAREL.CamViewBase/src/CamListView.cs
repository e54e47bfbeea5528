/*
 * Owner-draws a ListView so each row shows a flat checkbox when CheckBoxes is on, then the item's
 * image and text, with a horizontal light-blue-to-blue gradient behind selected rows. The
 * constructor turns on OwnerDraw and wires three handlers. Column headers and every subitem after
 * the first use default drawing, while DrawItemWithCheckBox paints the first column. A running x
 * offset places each element left to right inside the item bounds.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    /// <summary>
    /// List view with checkbox icons
    /// </summary>
    public class CamListView : ListView
    {
        private IContainer components;

        public CamListView()
        {
            InitializeComponent();
            // Without OwnerDraw the Draw events are not raised, so none of the handlers below
            // would run.
            OwnerDraw = true;

            DrawColumnHeader += listView_DrawColumnHeader;
            DrawItem += DrawItemWithCheckBox;
            // DrawItemWithCheckBox paints column 0 itself; setting DrawDefault to true for the
            // other columns lets the control paint them.
            DrawSubItem += (s, e) => e.DrawDefault = e.ColumnIndex > 0;
        }

        private void DrawItemWithCheckBox(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = false;

            // Horizontal offset from the item's left edge. With CheckBoxes on, the checkbox is at
            // X+2, the icon at X+25 and the text at X+45. With it off, the icon is at X+2 and the
            // text at X+22.
            int x = 2;

            if (CheckBoxes)
            {
                if (e.Item.Checked)
                {
                    ControlPaint.DrawCheckBox(e.Graphics, e.Bounds.X + x, e.Bounds.Top + 1, 15, 15, ButtonState.Checked | ButtonState.Flat);
                }
                else
                {
                    ControlPaint.DrawCheckBox(e.Graphics, e.Bounds.X + x, e.Bounds.Top + 1, 15, 15, ButtonState.Flat);
                }
                // Skips the 15-pixel checkbox plus a gap before the next element.
                x += 23;
            }

            // Draw background for selected items
            if (e.Item.Selected)
            {
                Rectangle bounds = new Rectangle(e.Bounds.X + x, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                using (LinearGradientBrush backgroundBrush = new LinearGradientBrush(e.Bounds, Color.LightBlue, Color.Blue, LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(backgroundBrush, bounds);
                }
            }

            Rectangle iconBounds = new Rectangle(e.Bounds.X + x, e.Bounds.Y, 15, 15);
            // The item needs an ImageList and a valid ImageIndex here; the image is scaled into a
            // 15 by 15 box.
            Image icon = e.Item.ImageList.Images[e.Item.ImageIndex];
            e.Graphics.DrawImage(icon, iconBounds);
            x += 20;

            Rectangle textBounds = new Rectangle(e.Bounds.X + x, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            using (SolidBrush textBrush = new SolidBrush(Color.Black))
            {
                e.Graphics.DrawString(e.Item.Text, Font, textBrush, textBounds);
            }
        }

        private void listView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();

            if (e.Item.Selected)
            {
                using (LinearGradientBrush backgroundBrush = new LinearGradientBrush(e.Bounds, Color.LightBlue, Color.Blue, LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
                }
            }

            // Draw icon and text
            e.DrawDefault = true;
            e.DrawText();
        }

        /// <summary>
        /// Headers stay with the control's own drawing, because OwnerDraw would otherwise leave
        /// them unpainted.
        /// </summary>
        private void listView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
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
            components = new Container();
        }
    }
}
