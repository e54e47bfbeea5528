/*
 * TextBox that limits typed input to twenty characters.
 */
using System.Windows.Forms;

namespace GALRERIO.Cad.Utils
{
    public class TCTextBox20S : TextBox
    {
        public TCTextBox20S()
        {
            MaxLength = 20;
        }
    }
}
