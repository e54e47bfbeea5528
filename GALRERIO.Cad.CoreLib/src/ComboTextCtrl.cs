/*
 * User control built from a designer-created combo box and label, exposing both, plus a write-only
 * text setter.
 */
using System.Windows.Forms;

namespace GALRERIO.Cad.CoreLib
{
    public partial class ComboTextCtrl : UserControl
    {
        public ComboTextCtrl()
        {
            InitializeComponent();
        }

        public ComboBox ComboBox { get; private set; }
        public Label Label { get; private set; }

        /// <summary>
        /// No getter; reads go through Label.Text.
        /// </summary>
        public string LabelText
        {
            set
            {
                Label.Text = value;
            }
        }
    }
}
