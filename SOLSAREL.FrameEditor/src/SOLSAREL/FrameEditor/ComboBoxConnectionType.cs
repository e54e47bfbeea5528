/*
 * A combo box that only allows picking from its list. It offers five connection types, each
 * wrapped in a ComboItem, with Simple selected at the start, and GetSelected turns the chosen item
 * back into its ConnectionType.
 */
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    public class ComboBoxConnectionType : ComboBox
    {
        public ComboBoxConnectionType()
        {
            // DropDownList rules out typed text, so the selection can only be one of the items
            // added below.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Items.Add(new ComboItem(ConnectionType.Simple));
            this.Items.Add(new ComboItem(ConnectionType.Stepped));
            this.Items.Add(new ComboItem(ConnectionType.SteppedEx));
            this.Items.Add(new ComboItem(ConnectionType.Notched));
            this.Items.Add(new ComboItem(ConnectionType.None));
            this.SelectedItem = ComboItem.LookupType(this, ConnectionType.Simple);

        }

        public ConnectionType GetSelected()
        {
            return (this.SelectedItem as ComboItem).ConnectionType;
        }



      
    }
}
