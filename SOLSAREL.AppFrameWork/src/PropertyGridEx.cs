/*
 * A property grid that hides its toolbar and colors its categories navy. It repaints after each
 * edited value and after each change of the global unit system, so labels and values follow the
 * current units.
 */
using System.Reflection;
using System.Windows.Forms;
using SOLSAREL.Units;
using System.Drawing.Design;
namespace SOLSAREL.AppFrameWork
{
    /// <summary>
    /// Protpertygrid extinsion
    /// </summary>
    public class PropertyGridEx : PropertyGrid
    {
        /// <summary>
        /// Class constructor        
        /// </summary>
        public PropertyGridEx()
        {
            GlobalUnitSystem.UnitSystemChanged += GlobalUnitSystem_UnitSystemChanged;
            this.ToolbarVisible = false;        
            this.CategoryForeColor = System.Drawing.Color.Navy;
        }
        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnPropertyValueChanged(e);
            Refresh();
        }

        void GlobalUnitSystem_UnitSystemChanged()
        {
            Refresh();
        }
        protected override void Dispose(bool disposing)
        {
            // The static event would otherwise hold this grid through its delegate. The check
            // means the handler is removed only while the control is not yet disposed.
            if (!IsDisposed)
            {
                GlobalUnitSystem.UnitSystemChanged -= GlobalUnitSystem_UnitSystemChanged;
            }
            base.Dispose(disposing);
        }
        public void MoveSplitterTo(int x)
        {
            // Reads the base grid's private gridView field by reflection. It then calls that
            // object's non-public MoveSplitterTo with x to move the divider between the name and
            // value columns.
            object gridView = this.GetType().BaseType.InvokeMember("gridView",
                                 BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                                 null, this, null);

            gridView.GetType().InvokeMember("MoveSplitterTo",
            BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                                              null, gridView, new object[] { x });
            Refresh();
        }
    }
}
