/*
 * Designer-built WinForms panel for rotation. The constructor places a CtrlXYZInput into each
 * placeholder panel and swaps the dummy text boxes for typed value boxes through ReplaceCtrl.
 */
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    public partial class FEToolRotateUI : UserControl
    {
        public FEToolRotateUI()
        {
            InitializeComponent();

            baseXyzInputCtrl = new SOLSAREL.UI.Utils.CtrlXYZInput();
            baseXyzInputCtrl.Dock = DockStyle.Fill;
            panelXYZBase.Controls.Add(baseXyzInputCtrl);

            targetXyzInputCtrl = new SOLSAREL.UI.Utils.CtrlXYZInput();
            targetXyzInputCtrl.Dock = DockStyle.Fill;
            panelXYZTarget.Controls.Add(targetXyzInputCtrl);

            textBoxNrOfCopies.ReplaceCtrl(textBoxNrOfCopiesDummy);
            textBoxRotationAngle.ReplaceCtrl(textBoxRotationAngleDummy);
        }
    }
}
