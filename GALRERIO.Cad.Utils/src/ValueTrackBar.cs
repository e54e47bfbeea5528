/*
 * Label and track bar in a fixed split; the bar requests focus at construction.
 */
using System.Windows.Forms; 

namespace GALRERIO.Cad.Utils
{
    public partial class ValueTrackBar : UserControl
    {
        public ValueTrackBar()
        {
            InitializeComponent();
            TrackBar.Focus();
        }
    }
}
