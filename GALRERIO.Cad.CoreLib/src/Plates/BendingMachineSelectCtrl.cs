/*
 * A drop-down that lists every k-factor table and assigns the chosen one to each BendedPlate in
 * Plates. _update is a counter: while it is above zero the selection handler returns at once, so
 * refilling the list or restoring a selection leaves plates untouched. Plates must be set after
 * construction, and its first element must be a BendedPlate.
 */
using GALRERIO.Cad.CoreLib.KFactor;
using System;
using System.Windows.Forms;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public partial class BendingMachineSelectCtrl : UserControl
    {
        private int _update;
        private Plate[] _plates;

        public BendingMachineSelectCtrl()
        {

            this.InitializeComponent();
            UpdateComboBox();

        }

        private void UpdateComboBox()
        {
            // After Clear the selection is null, so the first table added becomes the selection.
            ++_update;
            comboBoxMachines.Items.Clear();
            foreach(var machine in KFactorTables.Instance)
            {
                comboBoxMachines.Items.Add(machine);
                if (comboBoxMachines.SelectedItem == null)
                {
                    comboBoxMachines.SelectedItem = machine;
                }                
            }
            --_update;
        }
        public Plate[] Plates
        {
            get
            {
                return _plates;
            }
            set
            {
                _plates = value;
                // Not wrapped in _update, so if this changes the selection, the handler runs and
                // assigns this table to every BendedPlate in the array.
                comboBoxMachines.SelectedItem = (_plates[0] as BendedPlate).KTable;

            }
        }

        private void comboBoxMachines_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Plates == null || _update>0)
            {
                return;
            }
            foreach(var plate in Plates)
            {
                if (plate is BendedPlate)
                {
                    (plate as BendedPlate).KTable = comboBoxMachines.SelectedItem as KFactorTable;
                }
            }
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            bool returnapply = true;
            var selected = this.comboBoxMachines.SelectedItem;
            KFactorEditForm.ShowTableEditDialog(this.comboBoxMachines.SelectedItem as KFactorTable, returnapply);
            // Rebuilds so edited tables appear; the previous selection is restored without
            // touching the plates.
            UpdateComboBox();
            ++_update;
            comboBoxMachines.SelectedItem = selected;
            --_update;
        }
    }
}
