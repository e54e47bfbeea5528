/*
 * Dialog that creates a new K-factor table, or renames an existing one, and sets its icon. The
 * parameterless constructor builds a fresh KFactorTable, and the other constructor wraps a given
 * table. On Save, the name and icon are written back to KTable, and a new table is added to
 * KFactorTables.Instance. The caller reads DialogResult and KTable after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.KFactor
{
    public partial class NewKTableForm : Form
    {
        public KFactorTable KTable { get; set; }

        /// <summary>
        /// Controls the duplicate-name check, whether Save registers the table, and whether the
        /// title follows the typed name.
        /// </summary>
        private bool _isNewMachine = true;

        public NewKTableForm()
        {
            InitializeComponent();

            // Runs before KTable exists. The box is still empty, so the error icon shows from the
            // start, and _isNewMachine is already true from its initializer.
            textBoxMachineName_TextChanged(textBoxTableName, new EventArgs());

            KTable = new KFactorTable();
            _isNewMachine = true;
            UpdateLanguage();
            pictureBoxTableIcon.Image = KTable.TableIcon;
            SetNewMachineText();
        }

        private void UpdateLanguage()
        {
            labelMachineIcon.Text = TR.Translate("Table icon");
            buttonMachineIcon.Text = TR.Translate("New image");
            labelMachineName.Text = TR.Translate("Table name");
            buttonOK.Text = TR.Translate("Save");
            buttonCancel.Text = TR.Translate("Cancel");
        }

        private void SetNewMachineText()
        {
            this.Text = TR.Translate("New table") + " (" + textBoxTableName.Text + ")";
        }

        public NewKTableForm(KFactorTable table, bool isNewMachine)
        {
            InitializeComponent();

            _isNewMachine = isNewMachine;
            KTable = table;
            UpdateLanguage();
            // Setting the text fires the TextChanged handler, which reads the _isNewMachine value
            // set above.
            textBoxTableName.Text = KTable.TableName;
            pictureBoxTableIcon.Image = KTable.TableIcon;
            this.Text = TR.Translate("Edit table") + " (" + KTable.TableName + ")";
            SetNewMachineText();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxTableName.Text))
            {
                MessageBox.Show(TR.Translate("Machine name cannot be empty"));
                textBoxTableName.Focus();
                return;
            }
            // Only new tables are checked against existing names, and the comparison is exact and
            // case-sensitive.
            if (_isNewMachine && MachineNameExists(textBoxTableName.Text))
            {
                MessageBox.Show(TR.Translate("Machine name already exists"));
                textBoxTableName.Focus();
                return;
            }

            // Name and icon are copied to KTable only after both checks pass; Cancel leaves KTable
            // untouched.
            DialogResult = DialogResult.OK;
            KTable.TableName = textBoxTableName.Text;
            KTable.TableIcon = pictureBoxTableIcon.Image;
            if (_isNewMachine)
            {
                // The table is registered only here, so a new-table dialog closed with Cancel adds
                // nothing.
                KFactorTables.Instance.Add(KTable);
            }
            Close();
        }

        private bool MachineNameExists(string p)
        {
            bool retVal = false;
            foreach (KFactorTable machine in KFactorTables.Instance)
            {
                if (p == machine.TableName)
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void textBoxMachineName_TextChanged(object sender, EventArgs e)
        {
            // Shows or clears the error icon as the user types. Save repeats the empty-name check
            // because the icon does not block it.
            errorProvider1.SetIconAlignment(textBoxTableName, ErrorIconAlignment.MiddleRight);
            if (string.IsNullOrEmpty(textBoxTableName.Text))
            {
                errorProvider1.SetError(textBoxTableName,
                    TR.Translate("Machine name cannot be empty"));
            }
            else
            {
                errorProvider1.Clear();
            }
            if (_isNewMachine)
            {
                SetNewMachineText();
            }
        }

        private void buttonMachineIcon_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Multiselect = false;

            string Filter = TR.Translate("Image Files") + "|*.ico;*.jpg;*.gif;*.bmp;*.png;*.jpeg|" + TR.Translate("All Files") + "|*.*";

            dlg.Filter = Filter;
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.Cancel)
            {
                return;
            }

            // Get the files name
            Image img;
            try
            {
                // If Bitmap throws ArgumentException for a file it cannot read as an image, the
                // message is shown and the previous icon stays.
                img = new Bitmap(dlg.FileName);
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            pictureBoxTableIcon.Image = img;
        }

        private void NewBendingMachine_Shown(object sender, EventArgs e)
        {
            textBoxTableName.Focus();
        }
    }
}
