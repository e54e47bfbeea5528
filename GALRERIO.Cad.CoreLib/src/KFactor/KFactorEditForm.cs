/*
 * A Windows Forms window for viewing and editing the K factor tables held by the
 * KFactorTables.Instance singleton. The static ShowTableEditDialog keeps at most one window open
 * in _form. When that window closes, it raises SaveKFactorTables if NeedSave was set, then
 * disposes the window. The constructor subscribes to the singleton's add, remove and change
 * events, and Dispose unsubscribes. Setting CurrentTable binds the grid to that table's DataTable
 * and refreshes the buttons and the table list. The _inUpdate counter stops the combo box and
 * check box handlers from acting while code itself changes those controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.Logger;

namespace GALRERIO.Cad.CoreLib.KFactor
{
    
    /// <summary>
    /// Shown without blocking the caller, because ShowTableEditDialog uses Show. The constructor is
    /// private, so instances come only from the static methods.
    /// </summary>
    public class KFactorEditForm : Form
    {
        private System.ComponentModel.IContainer components;
        private ComboBox comboBoxTables;
        private GroupBox groupBoxTableData;
        private Button buttonNewTable;
        private ErrorProvider errorProvider1;
        private DataGridView dataGridView1;
        private Button buttonCopy;
        private Button buttonRemoveTable;
        private Button buttonEdit;
        private ContextMenuStrip contextMenuStripCopy;
        private ToolStripMenuItem toolStripMenuItemCopy;
        private ToolStripMenuItem toolStripMenuItemPaste;
        private CheckBox checkBoxDefaultMachine;

        #region fields
        /// <summary>
        /// Backing field for CurrentTable; only the CurrentTable setter assigns it.
        /// </summary>
        private KFactorTable _currentTable;
        /// <summary>
        /// While this counter is above zero, the combo box and check box handlers return at once.
        /// Each method that increments it also decrements it before returning.
        /// </summary>
        private int _inUpdate = 0;
        /// <summary>
        /// Set by CellBeginEdit and cleared by CellEndEdit, so Form_Closing knows whether an edit
        /// is still pending.
        /// </summary>
        private bool _inCellEditMode;
        #endregion

        #region properties
        public KFactorTable DefaultTable
        {
            get;
            set;
        }
        /// <summary>
        /// Mirrors _canEdit, which is fixed when the window is constructed; UpdateFields uses it to
        /// enable or disable the grid and every button.
        /// </summary>
        private bool CanBeModified
        {
            get
            {
                return _canEdit;
            }
        }

        #endregion

        #region show dialog
        /// <summary>
        /// The one open window, or null when none is open; _form_FormClosed resets it to null.
        /// </summary>
        private static KFactorEditForm _form;
        private bool _canEdit;

        /// <summary>
        /// Opens the window on the singleton's default table.
        /// </summary>
        public static void ShowKTableDlg(bool canEdit)
        {
            ShowTableEditDialog(KFactorTables.Instance.DefaultTable, canEdit);

        }

        /// <summary>
        /// Set by every model event, cell edit, copy, edit, remove and default change; read once
        /// when the window closes to decide whether to raise SaveKFactorTables.
        /// </summary>
        public bool NeedSave
        {
            get;
            private set;
        }
        /// <summary>
        /// Close raises FormClosed, and _form_FormClosed then disposes the window and clears _form,
        /// so after this call no window is open.
        /// </summary>
        public static void HideDialog()
        {
            if(_form != null)
            {
                _form.Close();
            }
        }
        /// <summary>
        /// Returns the first open MDI container, or null if there is none; a null Owner simply
        /// leaves the window without an owner.
        /// </summary>
        private static Form FindMainForm()
        {
            foreach (var item in Application.OpenForms)
            {
                Form f = item as Form;
                if (f.IsMdiContainer)
                {
                    return f;
                }
            
            }
            return null;
        }

        /// <summary>
        /// Raised with a null sender when a window that changed something closes.
        /// </summary>
        public static event EventHandler SaveKFactorTables;
        public static void ShowTableEditDialog(KFactorTable table, bool canEdit)
        {
            HideDialog();

            _form = new KFactorEditForm(table, canEdit);
            _form.ShowInTaskbar = false;
            _form.Owner = FindMainForm();
            _form.FormClosed += new FormClosedEventHandler(_form_FormClosed);
            _form.CurrentTable = table;
            _form.Show();
            _form.BringToFront();
           

        }

        

        /// <summary>
        /// Order matters: the save event is raised before Dispose, and Dispose also detaches this
        /// window from the singleton's events; clearing _form makes a later HideDialog do nothing.
        /// </summary>
        private static void _form_FormClosed(object sender, FormClosedEventArgs e)
        {
            _form.FormClosed -= _form_FormClosed;
            if (_form.NeedSave)
            {
                if (SaveKFactorTables != null)
                {
                    SaveKFactorTables(null, EventArgs.Empty);
                }
            }
            _form.Dispose();
            _form = null;
        }
        #endregion
       
        /// <summary>
        /// Holds detached copies of rows. It survives switching tables, so rows copied from one
        /// table can be pasted into another.
        /// </summary>
        private List<DataGridViewRow> copySelection = new List<DataGridViewRow>();
        /// <summary>
        /// _canEdit is set before CurrentTable so that the first UpdateFields sees the right
        /// permission. If currentMachine is null, the setter sees no change, so the grid and the
        /// list stay empty until a model event arrives.
        /// </summary>
        private KFactorEditForm(KFactorTable currentMachine, bool canEdit)
        {
            NeedSave = false;
            DefaultTable = null;
            InitializeComponent();
            _canEdit = canEdit;

            KFactorTables.Instance.OnItemAdded += new ModelItemEventHandler(Instance_OnItemAdded);
            KFactorTables.Instance.OnItemRemoved += new ModelItemEventHandler(Instance_OnItemRemoved);
            KFactorTables.Instance.Changed += new ModelItemEventHandler(Instance_Changed);
            KFactorTables.Instance.ChildChanged += new ModelItemEventHandler(Instance_ChildChanged);

            CurrentTable = currentMachine;
            UpdateLanguage();
        }

       

        /// <summary>
        /// Replaces the designer's texts with translated ones.
        /// </summary>
        private void UpdateLanguage()
        {
            buttonRemoveTable.Text = TR.Translate("Remove table");
            buttonNewTable.Text = TR.Translate("New table");
            buttonCopy.Text = TR.Translate("Copy this table");
            buttonEdit.Text = TR.Translate("Edit this table");
            
            checkBoxDefaultMachine.Text = TR.Translate("Set as default table");


            this.Text = TR.Translate("K factor tables");
            
        }

        /// <summary>
        /// Looks up columns by their field names. If any lookup throws, the empty catch leaves that
        /// header and the ones after it untranslated.
        /// </summary>
        private void UpdateColumnNames()
        {
            try
            {
                dataGridView1.Columns[KFactorTable.fieldThickness].HeaderText = TR.Translate(KFactorTable.fieldThickness);
                dataGridView1.Columns[KFactorTable.fieldAngle].HeaderText = TR.Translate(KFactorTable.fieldAngle);
                dataGridView1.Columns[KFactorTable.fieldRadius].HeaderText = TR.Translate(KFactorTable.fieldRadius);
                dataGridView1.Columns[KFactorTable.fieldKFactor].HeaderText = TR.Translate(KFactorTable.fieldKFactor);
            }
            catch { }
        }

        /// <summary>
        /// Events for other subject types are ignored. The view is refreshed only when the changed
        /// table is the one shown, but any table change marks the window as needing a save.
        /// </summary>
        private void Instance_ChildChanged(object sender, ModelItemEventArgs args)
        {
            if (!(args.Subject is KFactorTable)) return;

            KFactorTable table = args.Subject as KFactorTable;
            if (CurrentTable == table)
            {
                FillTablesComboBox();
                UpdateFields();
            }
            NeedSave = true;
        }

        private void Instance_Changed(object sender, ModelItemEventArgs args)
        {
            if (!(args.Subject is KFactorTable)) return;

            KFactorTable table = args.Subject as KFactorTable;
            if (CurrentTable == table)
            {
                FillTablesComboBox();
                UpdateFields();
            }
            NeedSave = true;
        }

        /// <summary>
        /// Switches to FirstTable whichever table was removed. The explicit FillTablesComboBox call
        /// rebuilds the list even when FirstTable was already current, because the setter then does
        /// nothing.
        /// </summary>
        private void Instance_OnItemRemoved(object sender, ModelItemEventArgs args)
        {
            if (!(args.Subject is KFactorTable)) return;

            CurrentTable = KFactorTables.Instance.FirstTable;
            FillTablesComboBox();
            NeedSave = true;
        }
        /// <summary>
        /// On a real change, the setter rebinds the grid first (null clears it), then refreshes the
        /// controls, then rebuilds the list.
        /// </summary>
        public KFactorTable CurrentTable
        {
            get
            {
                return _currentTable;
            }
            set
            {
                if (_currentTable != value)
                {
                    _currentTable = value;
                    Table = _currentTable != null ? _currentTable.Table : null;
                    
                    UpdateFields();

                    FillTablesComboBox();
                }
            }
        }
        /// <summary>
        /// Makes any newly added table current. A subject that is not a KFactorTable makes
        /// CurrentTable null.
        /// </summary>
        private void Instance_OnItemAdded(object sender, ModelItemEventArgs args)
        {
            CurrentTable = args.Subject as KFactorTable;
            NeedSave = true;
        }
        /// <summary>
        /// Rebuilds the list from the singleton. It selects the current table, or else the default
        /// table, or else the first entry. _inUpdate stays raised throughout, so the
        /// SelectedIndexChanged events caused by Clear and by the selection do not reassign
        /// CurrentTable.
        /// </summary>
        private void FillTablesComboBox()
        {
            _inUpdate++;

            comboBoxTables.Items.Clear();
            foreach (var item in KFactorTables.Instance)
            {
                comboBoxTables.Items.Add(item);
            }
            if (CurrentTable != null)
            {
                comboBoxTables.SelectedItem = CurrentTable;
            }
            else if (KFactorTables.Instance.DefaultTable != null)
            {
                comboBoxTables.SelectedItem = KFactorTables.Instance.DefaultTable;
            }
            else if (comboBoxTables.Items.Count > 0)
            {
                comboBoxTables.SelectedIndex = 0;
            }
            _inUpdate--;
        }
        /// <summary>
        /// SelectedIndex is -1 when the list is empty or cleared, and then the current table is
        /// kept.
        /// </summary>
        private void comboBoxMachineNames_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (_inUpdate > 0) return;
            

            ComboBox cmb = sender as ComboBox;
            if (cmb.SelectedIndex > -1)
            {
                CurrentTable = cmb.SelectedItem as KFactorTable;
            }

        }

        /// <summary>
        /// Does nothing without a current table. It runs under _inUpdate because setting
        /// checkBoxDefaultMachine.Checked would otherwise run its handler and change the default
        /// table.
        /// </summary>
        private void UpdateFields()
        {
            if (CurrentTable == null) return;
            _inUpdate++;
            groupBoxTableData.Text = CurrentTable.TableName;

            checkBoxDefaultMachine.Checked = (CurrentTable == KFactorTables.Instance.DefaultTable);

            dataGridView1.AllowUserToAddRows = CanBeModified;
            dataGridView1.AllowUserToDeleteRows = CanBeModified;
            buttonEdit.Enabled = CanBeModified;
            buttonRemoveTable.Enabled = CanBeModified;
            buttonCopy.Enabled = CanBeModified;
            buttonNewTable.Enabled = CanBeModified;
            checkBoxDefaultMachine.Enabled = CanBeModified;
            // EditOnEnter starts editing as soon as a cell is entered; EditProgrammatically stops
            // the user from editing any cell.
            dataGridView1.EditMode = CanBeModified ? DataGridViewEditMode.EditOnEnter : DataGridViewEditMode.EditProgrammatically;


           
            
            
              
            _inUpdate--;
        }

        /// <summary>
        /// After OK, it refreshes the fields and the list; NeedSave is not set here.
        /// </summary>
        private void buttonNewMachine_Click(object sender, EventArgs e)
        {
            NewKTableForm f = new NewKTableForm();
            f.Location = Cursor.Position;
            if (f.ShowDialog() == DialogResult.OK)
            {
                UpdateFields();
                FillTablesComboBox();
         
            }
            f.Dispose();
        }

        /// <summary>
        /// Commits a pending cell edit. That runs CellEndEdit, which sets NeedSave before
        /// FormClosed reads it.
        /// </summary>
        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            if (_inCellEditMode)
            {
                dataGridView1.EndEdit();
            }
        }

        /// <summary>
        /// The clone gets a new GUID as TableID, so the copy does not share the source's ID;
        /// NeedSave is set only if the dialog returns OK.
        /// </summary>
        private void buttonCopy_Click(object sender, EventArgs e)
        {
            if(_currentTable == null)
            {
                return;
            }


            KFactorTable newMachine = _currentTable.Clone();
            newMachine.TableID = Guid.NewGuid().ToString();


            NewKTableForm f = new NewKTableForm(newMachine, true);
            f.Location = Cursor.Position;
            if (f.ShowDialog() == DialogResult.OK)
            {
                NeedSave = true;
            }
            f.Dispose();
        }
        

        /// <summary>
        /// Assigning null first clears the grid's current binding before the new DataTable is
        /// bound.
        /// </summary>
        public DataTable Table
        {
            get
            {
                return dataGridView1.DataSource as DataTable;
            }
            set
            {
                dataGridView1.DataSource = null;
                dataGridView1.DataSource = value;
             
            }
            
        }

        /// <summary>
        /// Text that cannot be parsed yields NaN instead of throwing.
        /// </summary>
        private double TryConvertToDouble(string val)
        {

            return TCUtils.StrToDouble(val, double.NaN);
        }
        private void dataGridView1_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// If the table to remove is the default, the default moves to FirstTable before the
        /// removal, so the singleton is never left pointing at the removed table.
        /// </summary>
        private void buttonRemoveMachine_Click(object sender, EventArgs e)
        {
            if(MessageBox.Show(TR.Translate("Remove this machine") + "\n " + CurrentTable.TableName, "Sophia", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (CurrentTable == KFactorTables.Instance.DefaultTable)
                {
                    KFactorTables.Instance.DefaultTable = KFactorTables.Instance.FirstTable;
                }
                KFactorTables.Instance.Remove(CurrentTable);
                NeedSave = true;
            }
        }

        /// <summary>
        /// DataGridViewRow.Clone copies the row's cells and style but not their values, so the loop
        /// copies each value by index.
        /// </summary>
        private DataGridViewRow CloneRowWithValues(DataGridViewRow row)
        {
            DataGridViewRow newRow = (DataGridViewRow)row.Clone();
            for (int i = 0; i < row.Cells.Count; i++)
            {
                newRow.Cells[i].Value = row.Cells[i].Value;
            }
            return newRow;

        }


        /// <summary>
        /// Validates only while the current cell is being edited. The error is shown for the whole
        /// grid at its top-left corner, not next to the cell.
        /// </summary>
        private void dataGridView1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            errorProvider1.SetIconAlignment(dataGridView1, ErrorIconAlignment.TopLeft);
            if (dataGridView1.CurrentCell.IsInEditMode)
            {
                string str_val = e.FormattedValue as string;
                var col_name = dataGridView1.Columns[e.ColumnIndex].Name;
              
                //check the value against regex
                if (string.IsNullOrEmpty(str_val) || !BendingValues.OnlyAllowedValues(str_val))
                {
                    errorProvider1.SetError(this.dataGridView1, TR.Translate("Field cannot be empty and must have valid signs") + " 0-9.,-");
                }
                else
                {

                    errorProvider1.Clear();

                    // In the K factor column only, a comma becomes a dot in the editor text; for
                    // example, "0,35" becomes "0.35".
                    if(col_name == KFactorTable.fieldKFactor)
                    {
                        if(!string.IsNullOrEmpty(str_val))
                        {
                            if (str_val.Contains(","))
                            {
                                string str_double = str_val.Replace(",", ".");
                                dataGridView1.EditingControl.Text = str_double;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the editor on the current table; after OK, it marks the window for saving and
        /// refreshes it.
        /// </summary>
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            NewKTableForm f = new NewKTableForm(CurrentTable, false);
            f.Location = Cursor.Position;
            if (f.ShowDialog() == DialogResult.OK)
            {
                NeedSave = true;
                UpdateFields();
                FillTablesComboBox();
            }
            f.Dispose();
        }

        /// <summary>
        /// FirstTable, and any window opened without edit rights, ignore grid clicks here. Clicking
        /// a row header switches to EditOnKeystrokeOrF2 and ends any edit, so rows can be selected
        /// without starting an edit. A right click also selects that row so Copy acts on it. Any
        /// other click restores EditOnEnter.
        /// </summary>
        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (CurrentTable == KFactorTables.Instance.FirstTable)
            {
                return;
            }
            if (!CanBeModified) return;
            DataGridView.HitTestInfo hti = dataGridView1.HitTest(e.X, e.Y);
            if (hti.Type == DataGridViewHitTestType.RowHeader)
            {
                dataGridView1.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
                dataGridView1.EndEdit();
                if (e.Button == MouseButtons.Right && (!dataGridView1.Rows[hti.RowIndex].Selected))
                {
                    dataGridView1.Rows[hti.RowIndex].Selected = true;
                }
            }
            else
            {
                dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
            }
        }

        private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            _inCellEditMode = true;
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            _inCellEditMode = false;
            // Any finished cell edit counts as a change, even if the value stayed the same.
            NeedSave = true;
        }

        /// <summary>
        /// The earlier copy is discarded even when no row is selected, which leaves nothing to
        /// paste.
        /// </summary>
        private void toolStripMenuItemCopy_Click(object sender, EventArgs e)
        {
            copySelection.Clear();
            if (dataGridView1.SelectedRows.Count == 0)
            {
                return;
            }

            SetCopySelection(dataGridView1.SelectedRows);
        }
        private void SetCopySelection(DataGridViewSelectedRowCollection RowCollection)
        {
           
            foreach (DataGridViewRow selectedRow in RowCollection)
            {
                DataGridViewRow row = CloneRowWithValues(selectedRow);
                copySelection.Add(row);
            }   
        }

        /// <summary>
        /// Each stored row is cloned again before it is added, so the same selection can be pasted
        /// more than once.
        /// </summary>
        private void toolStripMenuItemPaste_Click(object sender, EventArgs e)
        {
            if (copySelection.Count > 0)
            {
                foreach (var item in copySelection)
                {
                    DataGridViewRow row = CloneRowWithValues(item);
                    AddNewRow(row);
                }
            }
        }

        /// <summary>
        /// Values are read by column name through Index, so they do not depend on how the columns
        /// are displayed. A null K factor becomes 0.0, and text that cannot be parsed, such as
        /// "abc", becomes NaN; the other three fields are copied unchanged.
        /// </summary>
        private void AddNewRow(DataGridViewRow r)
        {
            DataTable table = dataGridView1.DataSource as DataTable;
            var nr = table.NewRow();
            nr.BeginEdit();


            int col_index = dataGridView1.Columns[KFactorTable.fieldAngle].Index;
            nr[KFactorTable.fieldAngle] = r.Cells[col_index].Value;
            col_index = dataGridView1.Columns[KFactorTable.fieldKFactor].Index;
            var kfactor = 0.0;
            if (r.Cells[col_index].Value != null)
            {
                kfactor = TryConvertToDouble(r.Cells[col_index].Value.ToString());
            }
            nr[KFactorTable.fieldKFactor] = kfactor;
            col_index = dataGridView1.Columns[KFactorTable.fieldRadius].Index;
            nr[KFactorTable.fieldRadius] = r.Cells[col_index].Value;
            col_index = dataGridView1.Columns[KFactorTable.fieldThickness].Index;
            nr[KFactorTable.fieldThickness] = r.Cells[col_index].Value;

            nr.EndEdit();

            table.Rows.Add(nr);
            dataGridView1.Refresh();
        }

        /// <summary>
        /// The menu texts are set again each time it opens. Paste is enabled only when editing is
        /// allowed, something has been copied, and the current table is not FirstTable.
        /// </summary>
        private void contextMenuStripCopy_Opening(object sender, CancelEventArgs e)
        {
            contextMenuStripCopy.Items[0].Text = TR.Translate("Copy row(s)");
            contextMenuStripCopy.Items[1].Text = TR.Translate("Paste row(s)");
            contextMenuStripCopy.Items[1].Enabled = false;
            if (CanBeModified && copySelection.Count > 0 && CurrentTable != KFactorTables.Instance.FirstTable)
            {
                contextMenuStripCopy.Items[1].Enabled = true;
            }
        }

        /// <summary>
        /// Unchecking the current default hands the default to FirstTable, and checking another
        /// table makes that table the default. NeedSave is set even when neither branch changes
        /// anything.
        /// </summary>
        private void checkBoxDefaultMachine_CheckedChanged(object sender, EventArgs e)
        {
            if (_inUpdate > 0) return;

            CheckBox cb = sender as CheckBox;

            if (KFactorTables.Instance.DefaultTable == CurrentTable)
            {
                if (!cb.Checked)
                {
                    KFactorTables.Instance.DefaultTable = KFactorTables.Instance.FirstTable;
                }
            }
            else
            {
                if (cb.Checked)
                {
                    KFactorTables.Instance.DefaultTable = CurrentTable;
                }
            }




            NeedSave = true;
          

        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The singleton outlives the window, so its handlers are removed here. Otherwise the
            // singleton would keep the disposed window alive and keep calling its handlers.
            if (disposing)
            {
                KFactorTables.Instance.OnItemAdded -= new ModelItemEventHandler(Instance_OnItemAdded);
                KFactorTables.Instance.OnItemRemoved -= new ModelItemEventHandler(Instance_OnItemRemoved);
                KFactorTables.Instance.Changed -= new ModelItemEventHandler(Instance_Changed);
                KFactorTables.Instance.ChildChanged -= new ModelItemEventHandler(Instance_ChildChanged);
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.comboBoxTables = new System.Windows.Forms.ComboBox();
            this.groupBoxTableData = new System.Windows.Forms.GroupBox();
            this.checkBoxDefaultMachine = new System.Windows.Forms.CheckBox();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonRemoveTable = new System.Windows.Forms.Button();
            this.buttonCopy = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.contextMenuStripCopy = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonNewTable = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBoxTableData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStripCopy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxTables
            // 
            this.comboBoxTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTables.FormattingEnabled = true;
            this.comboBoxTables.Location = new System.Drawing.Point(12, 25);
            this.comboBoxTables.Name = "comboBoxTables";
            this.comboBoxTables.Size = new System.Drawing.Size(134, 21);
            this.comboBoxTables.TabIndex = 3;
            this.comboBoxTables.SelectedIndexChanged += new System.EventHandler(this.comboBoxMachineNames_SelectedIndexChanged_1);
            // 
            // groupBoxTableData
            // 
            this.groupBoxTableData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTableData.Controls.Add(this.checkBoxDefaultMachine);
            this.groupBoxTableData.Controls.Add(this.buttonEdit);
            this.groupBoxTableData.Controls.Add(this.buttonRemoveTable);
            this.groupBoxTableData.Controls.Add(this.buttonCopy);
            this.groupBoxTableData.Controls.Add(this.dataGridView1);
            this.groupBoxTableData.Location = new System.Drawing.Point(12, 73);
            this.groupBoxTableData.Name = "groupBoxTableData";
            this.groupBoxTableData.Size = new System.Drawing.Size(382, 437);
            this.groupBoxTableData.TabIndex = 4;
            this.groupBoxTableData.TabStop = false;
            this.groupBoxTableData.Text = "Machine data";
            // 
            // checkBoxDefaultMachine
            // 
            this.checkBoxDefaultMachine.AutoSize = true;
            this.checkBoxDefaultMachine.Location = new System.Drawing.Point(6, 65);
            this.checkBoxDefaultMachine.Name = "checkBoxDefaultMachine";
            this.checkBoxDefaultMachine.Size = new System.Drawing.Size(134, 17);
            this.checkBoxDefaultMachine.TabIndex = 13;
            this.checkBoxDefaultMachine.Text = "Set as default machine";
            this.checkBoxDefaultMachine.UseVisualStyleBackColor = true;
            this.checkBoxDefaultMachine.CheckedChanged += new System.EventHandler(this.checkBoxDefaultMachine_CheckedChanged);
            // 
            // buttonEdit
            // 
            this.buttonEdit.Location = new System.Drawing.Point(122, 19);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(110, 31);
            this.buttonEdit.TabIndex = 12;
            this.buttonEdit.Text = "Edit this machine";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonRemoveTable
            // 
            this.buttonRemoveTable.Location = new System.Drawing.Point(238, 19);
            this.buttonRemoveTable.Name = "buttonRemoveTable";
            this.buttonRemoveTable.Size = new System.Drawing.Size(110, 31);
            this.buttonRemoveTable.TabIndex = 11;
            this.buttonRemoveTable.Text = "Remove machine";
            this.buttonRemoveTable.UseVisualStyleBackColor = true;
            this.buttonRemoveTable.Click += new System.EventHandler(this.buttonRemoveMachine_Click);
            // 
            // buttonCopy
            // 
            this.buttonCopy.Location = new System.Drawing.Point(6, 19);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(110, 31);
            this.buttonCopy.TabIndex = 7;
            this.buttonCopy.Text = "Copy this machine";
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ContextMenuStrip = this.contextMenuStripCopy;
            this.dataGridView1.Location = new System.Drawing.Point(6, 97);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(370, 323);
            this.dataGridView1.TabIndex = 6;
            this.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridView1_CellValidating);
            this.dataGridView1.SizeChanged += new System.EventHandler(this.dataGridView1_SizeChanged);
            this.dataGridView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseClick);
            // 
            // contextMenuStripCopy
            // 
            this.contextMenuStripCopy.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemCopy,
            this.toolStripMenuItemPaste});
            this.contextMenuStripCopy.Name = "contextMenuStripCopy";
            this.contextMenuStripCopy.Size = new System.Drawing.Size(126, 48);
            this.contextMenuStripCopy.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripCopy_Opening);
            // 
            // toolStripMenuItemCopy
            // 
            this.toolStripMenuItemCopy.Name = "toolStripMenuItemCopy";
            this.toolStripMenuItemCopy.Size = new System.Drawing.Size(125, 22);
            this.toolStripMenuItemCopy.Text = "Copy row";
            this.toolStripMenuItemCopy.Click += new System.EventHandler(this.toolStripMenuItemCopy_Click);
            // 
            // toolStripMenuItemPaste
            // 
            this.toolStripMenuItemPaste.Name = "toolStripMenuItemPaste";
            this.toolStripMenuItemPaste.Size = new System.Drawing.Size(125, 22);
            this.toolStripMenuItemPaste.Text = "Paste";
            this.toolStripMenuItemPaste.Click += new System.EventHandler(this.toolStripMenuItemPaste_Click);
            // 
            // buttonNewTable
            // 
            this.buttonNewTable.Location = new System.Drawing.Point(168, 25);
            this.buttonNewTable.Name = "buttonNewTable";
            this.buttonNewTable.Size = new System.Drawing.Size(110, 24);
            this.buttonNewTable.TabIndex = 5;
            this.buttonNewTable.Text = "new machine";
            this.buttonNewTable.UseVisualStyleBackColor = true;
            this.buttonNewTable.Click += new System.EventHandler(this.buttonNewMachine_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // KFactorEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(403, 522);
            this.Controls.Add(this.buttonNewTable);
            this.Controls.Add(this.groupBoxTableData);
            this.Controls.Add(this.comboBoxTables);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KFactorEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Bending machines";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.groupBoxTableData.ResumeLayout(false);
            this.groupBoxTableData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStripCopy.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }
      
        #endregion
    }
}
