using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;

namespace VelviZa
{
    /// <summary>
    /// The background of the empty dock panel: the program's name and how to begin.
    /// </summary>
    public class StartPanel : UserControl
    {
        public StartPanel()
        {
            BackColor = SystemColors.AppWorkspace;
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.White,
                Font = new Font(FontFamily.GenericSansSerif, 14),
                Text = TR.Translate("Cam-A-Lot Rotary") + "\r\n\r\n" + TR.Translate("Create a frame or a sheet metal job, or load a file"),
            });
        }
    }
}
