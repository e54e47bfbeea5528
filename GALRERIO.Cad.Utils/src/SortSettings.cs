using System;
using System.Windows.Forms;

namespace GALRERIO.Cad.Utils
{
    /// <summary>
    /// The column and order a list view is sorted by, kept (serialised) between sessions. Starts on
    /// column 0 with SortOrder.None, as ListViewColumnSorter does.
    /// </summary>
    [Serializable]
    public class SortSettings
    {
        public int ColumnToSort { get; set; } = 0;
        public SortOrder OrderOfSort { get; set; } = SortOrder.None;
    }
}
