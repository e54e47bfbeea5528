/*
 * The picked colour lives only in the swatch button's background, so Color reads and writes that
 * property and PickColor writes the dialog's choice back through it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// A label and a colour swatch; clicking the swatch opens a colour dialog.
    /// </summary>
    public class ColorPickCtrl : UserControl
    {
        private readonly Label label = new Label { AutoSize = true, Location = new Point(0, 6) };
        private readonly Button swatch = new Button { FlatStyle = FlatStyle.Flat, Size = new Size(60, 24) };

        public ColorPickCtrl()
        {
            Controls.Add(label);
            Controls.Add(swatch);
            swatch.Click += (s, e) => PickColor();
            // Keeps the swatch 6 pixels right of the label as its text changes; a label ending at
            // x 70 puts the swatch at 76.
            label.SizeChanged += (s, e) => swatch.Left = label.Right + 6;
        }

        public string LabelText
        {
            get => label.Text;
            set => label.Text = value;
        }

        public Color Color
        {
            get => swatch.BackColor;
            set => swatch.BackColor = value;
        }

        private void PickColor()
        {
            using (var dialog = new ColorDialog { Color = Color })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Color = dialog.Color;
            }
        }
    }
}
