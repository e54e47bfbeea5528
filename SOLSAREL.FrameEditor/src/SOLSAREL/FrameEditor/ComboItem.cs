/*
 * Wraps a ConnectionType so a WinForms combo box shows a readable label for each value, and finds
 * the combo item that matches a given type.
 */
using SOLSAREL.Models;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    public class ComboItem
    {
        public ConnectionType ConnectionType;

        public ComboItem(ConnectionType connectionType)
        {
            ConnectionType = connectionType;
        }

        public override string ToString()
        {
            if (ConnectionType == ConnectionType.Bend)
                return "Bend";
            if (ConnectionType == ConnectionType.Mitter)
                return "Miter";
            if (ConnectionType == ConnectionType.TangBendCW)
                return "Tangent Bend";
            if (ConnectionType == ConnectionType.TangBendCCW)
                return "Tangent Bend Reversed";
            return ConnectionType == ConnectionType.Wedge ? "Wedge" : "None";
        }

        /// <summary>
        /// Returns the first item whose type matches. If none matches, it falls back to the first
        /// item in the list, so the combo needs at least one item.
        /// </summary>
        internal static ComboItem LookupType(ComboBox combo, ConnectionType connectionType)
        {
            foreach (ComboItem item in combo.Items)
            {
                if (item.ConnectionType == connectionType)
                    return item;
            }
            return combo.Items[0] as ComboItem;
        }
    }
}
