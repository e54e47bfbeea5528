/*
 * Orders ListView items by the text of one sub item column, ignoring case, for use as an
 * IComparer. SortColumn and Order choose the column and the direction. Compare hands the work to
 * _Compare and turns any exception into 0.
 */
using System.Collections;
using System.Windows.Forms;


namespace SOLSAREL.ModelUI
{
    #region ListViewColumnSorter class --------------------------------------------------------------------------------------------------------------------

    /// <summary>
    /// Dieser Comperer vergleicht die SubItems einer ListView
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {

        #region Constructor -----------------------------------------------------------------------------------------------------------------------------

        public ListViewColumnSorter()
        {
            this.ColumnToSort = 0;
            this.OrderOfSort = SortOrder.None;
            // Starting with column 0 and SortOrder.None makes every pair compare equal until Order
            // is set.
            this.ObjectCompare = new CaseInsensitiveComparer();

        }

        #endregion


        /// <summary>
        /// Der Vergleich
        /// </summary>
        public int Compare(object x, object y)
        {
            try
            {
                // Any exception, such as an argument that is not a ListViewItem or a column index
                // past an item's sub items, makes the pair count as equal instead of stopping the
                // sort.
                return _Compare(x, y);
            }
            catch
            {
                return 0;
            }
        }

        #region Private Methods -------------------------------------------------------------------------------------------------------------------------

        private int _Compare(object x, object y)
        {
            int compareResult;
            // Vergleich der SubItems
            ListViewItem listviewX, listviewY;
            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;

            // Example: "apple" and "Banana" give a negative result, so ascending order puts
            // "apple" first and descending order negates the result to put "Banana" first. Only
            // the text is compared, so "10" sorts before "9".
            compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

            if (OrderOfSort == SortOrder.Ascending)
                return compareResult;
            else if (OrderOfSort == SortOrder.Descending)
                return (-compareResult);
            else
                return 0;

        }
        #endregion


        #region Public Properties -----------------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Gibt die Spalte an in der gesorted wird oder setzt diese
        /// </summary>
        public int SortColumn
        {
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }

        /// <summary>
        /// Bbestimmt wie sortiert wird
        /// </summary>
        public SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }
        #endregion


        #region Attributes ------------------------------------------------------------------------------------------------------------------------------

        private int ColumnToSort;
        private SortOrder OrderOfSort;
        private CaseInsensitiveComparer ObjectCompare;
        #endregion

    }
    #endregion //////////////////////////////////////////////////////////////////////////////////////////////////////////

}
