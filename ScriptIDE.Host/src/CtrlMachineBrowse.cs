/*
 * A user control for choosing machine defaults: the constructor loads its starting values from the
 * MachineDefaultParams singleton, lists the machine files found directly in a folder in a combo
 * box, and shows the name and manufacturer read from the selected file through a plasma tech
 * repository. The public properties read straight from the child controls, so callers get what the
 * user has entered at that moment. The browse button swaps the folder only when the new folder
 * holds machine files. It then refills the combo and refreshes both labels.
 */
using GALRERIO.Cad.Translator;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Solsarel.Core;
using Solsarel.Core.Units;
using Solsarel.Tech.Plasma;
using Newtonsoft.Json;

namespace ScriptIDE
{
    public class CtrlMachineBrowse : UserControl
    {
        /// <summary>
        /// This is a search pattern for Directory.GetFiles, so only files ending in .jdptr that sit
        /// in the folder itself are listed, not those in subfolders.
        /// </summary>
        private const string MACHINE_FILE_EXTENSION = "*.jdptr";

        private IContainer components;
        private Label label1;
        private Button buttonBrowseFolder;
        private ComboBox comboBoxMachineNames;
        private ToolTip toolTip1;
        private Label label3;
        private PictureBox pictureBox3;
        private Label labelName;
        private Label labelManu;
        private SOLSAREL.UI.Utils.UnitTextBox unitTextBoxMaxTubeLength;
        private Label label2;
        private ComboBox contourOrderCombobox;
        private CheckBox checkBoxRotateOpposite;
        private Label label4;
        private TextBoxValueDouble textboxCoolantDwell;
        private CheckBox checkBoxEnableBrake;
        private CheckBox checkBoxEnableDrillSafetyCovers;
        private CheckBox checkBoxEnableWAxis;

        /// <summary>
        /// Order matters here. InitializeComponent must create the child controls first.
        /// MakeContoursCombobox must add the two contour items before ReverseContours sets an
        /// index. MachineFolder must be set before PopulateCombo and UpdateLabel read it.
        /// </summary>
        public CtrlMachineBrowse()
        {
            InitializeComponent();

            this.MakeContoursCombobox();

            this.unitTextBoxMaxTubeLength.LabelText = TR.Translate("Maximum tube length");

            label3.Text = TR.Translate("Select the default machine table");

            // DropDownList stops free text, so the selection is always a ComboItem or nothing,
            // which the as-cast in MachineFilename relies on.
            this.comboBoxMachineNames.DropDownStyle = ComboBoxStyle.DropDownList;

            this.MachineFolder = SOLSAREL.PlasmaTech.MachineDefaultParams.Instance.MachineFolder;
            this.unitTextBoxMaxTubeLength.Value = SOLSAREL.PlasmaTech.MachineDefaultParams.Instance.MaxTubeLength;
            this.ReverseContours = SOLSAREL.PlasmaTech.MachineDefaultParams.Instance.ReverseContours;
            this.RotateOpposite = SOLSAREL.PlasmaTech.MachineDefaultParams.Instance.RotateOpposite;
            this.EnableBrake = SOLSAREL.PlasmaTech.MachineDefaultParams.Instance.EnableBrake;
            this.EnableDrillSafetyCover = SOLSAREL.PlasmaTech.MachineDefaultParams.Instance.EnableDrillSafetyCovers;
            this.EnableWAxis = SOLSAREL.PlasmaTech.MachineDefaultParams.Instance.EnableWAxis;
            this.DefaultCoolantDwellSeconds = SOLSAREL.PlasmaTech.MachineDefaultParams.Instance.DefaultCoolantDwellSeconds;
            this.PopulateCombo(SOLSAREL.PlasmaTech.MachineDefaultParams.Instance.DefaultMachineFileName);
            this.UpdateLabel();
            this.UpdateRepoLabels();
        }
        /// <summary>
        /// Long paths are shortened while keeping both ends. With maxLen 46, len is 22, so a
        /// 60-character path becomes its first 22 characters, "...", and its last 22, which is 47
        /// characters. Paths of 46 characters or fewer are shown whole, and the tooltip always
        /// holds the full path.
        /// </summary>
        private void UpdateLabel()
        {
            label1.AutoSize = false;
            int maxLen = 46;
            string temp = this.MachineFolder;
            if (temp.Length > maxLen)
            {
                int len = (maxLen / 2) - 1;
                string t1 = temp.Substring(0, len);
                string t2 = temp.Substring(temp.Length - len, len);
                temp = $"{t1}...{t2}";
            }
            label1.Text = $"{TR.Translate("Machine folder")} : {temp}";
            toolTip1.SetToolTip(label1, this.MachineFolder);
        }
        /// <summary>
        /// Rebuilds the list from the current folder and selects the item whose full path equals
        /// selected. If none matches, it selects the first file. With no files the selection is
        /// null, so MachineFilename returns null.
        /// </summary>
        private void PopulateCombo(string selected)
        {
            string[] files = this.GetMachineFiles(this.MachineFolder);
            this.comboBoxMachineNames.Items.Clear();
            foreach (var filename in files)
            {
                this.comboBoxMachineNames.Items.Add(new ComboItem() { Filename = filename });
            }
            var item = this.Lookup(selected);
            if (item == null)
            {
                item = Lookup(files.FirstOrDefault());
            }
            this.comboBoxMachineNames.SelectedItem = item;
        }
        private string[] GetMachineFiles(string folder)
        {
            return Directory.GetFiles(folder, MACHINE_FILE_EXTENSION, SearchOption.TopDirectoryOnly);
        }
        /// <summary>
        /// Compares full paths with ordinal, case-sensitive equality and returns null when no item
        /// matches.
        /// </summary>
        private ComboItem Lookup(string filename)
        {
            return
                this.comboBoxMachineNames.Items
                .Cast<ComboItem>()
                .Where(i => i.Filename == filename)
                .FirstOrDefault();
        }

        /// <summary>
        /// Reads and writes the text box value directly, with no stored copy.
        /// </summary>
        public double DefaultCoolantDwellSeconds
        {
            get
            {
                return this.textboxCoolantDwell.Value;
            }
            internal set
            {
                this.textboxCoolantDwell.Value = value;
            }
        }

        public double MaxTubeLength
        {
            get
            {
                return this.unitTextBoxMaxTubeLength.Value;
            }
        }
        /// <summary>
        /// Full path of the selected machine file, or null when nothing is selected.
        /// </summary>
        public string MachineFilename
        {
            get
            {
                return (this.comboBoxMachineNames.SelectedItem as ComboItem)?.Filename;
            }
        }

        /// <summary>
        /// Set only by the constructor from the defaults and by the browse button after HasMachines
        /// accepts the chosen folder.
        /// </summary>
        public string MachineFolder { get; private set; }

        /// <summary>
        /// Keeps the full path for lookups but displays only the file name without extension, since
        /// the combo box shows ToString.
        /// </summary>
        private class ComboItem
        {
            public string Filename;
            public override string ToString()
            {
                return Path.GetFileNameWithoutExtension(this.Filename);
            }
        }

        /// <summary>
        /// Index 0 means chuck to tube end and index 1 means tube end to chuck, the mapping
        /// ReverseContours uses. These item texts are not passed through TR.Translate.
        /// </summary>
        private void MakeContoursCombobox()
        {
            contourOrderCombobox.Width = 150;
            contourOrderCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
            contourOrderCombobox.Items.Add("From Chuck to Tube End");
            contourOrderCombobox.Items.Add("From Tube End To Chuck");
            contourOrderCombobox.SelectedIndex = 0;
        }

        public bool RotateOpposite
        {
            get
            {
                return this.checkBoxRotateOpposite.Checked;
            }
            internal set
            {
                this.checkBoxRotateOpposite.Checked = value;
            }
        }

        public bool EnableBrake
        {
            get
            {
                return this.checkBoxEnableBrake.Checked;
            }
            internal set
            {
                this.checkBoxEnableBrake.Checked = value;
            }
        }

        public bool EnableDrillSafetyCover
        {
            get
            {
                return this.checkBoxEnableDrillSafetyCovers.Checked;
            }
            internal set
            {
                this.checkBoxEnableDrillSafetyCovers.Checked = value;
            }
        }

        public bool EnableWAxis
        {
            get
            {
                return this.checkBoxEnableWAxis.Checked;
            }
            internal set
            {
                this.checkBoxEnableWAxis.Checked = value;
            }
        }

        /// <summary>
        /// True only when the second item, tube end to chuck, is selected; the setter picks index 1
        /// for true and 0 for false.
        /// </summary>
        public bool ReverseContours
        {
            get
            {
                return this.contourOrderCombobox.SelectedIndex == 1;
            }
            internal set
            {
                this.contourOrderCombobox.SelectedIndex = value ? 1 : 0;
            }
        }

        /// <summary>
        /// The chosen folder is checked before it is adopted. A folder without machine files leaves
        /// the current folder, list and labels unchanged and shows a warning. The dialog is
        /// disposed in both cases.
        /// </summary>
        private void buttonBrowseFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog diag = new FolderBrowserDialog();
            diag.SelectedPath = this.MachineFolder;
            if (diag.ShowDialog() == DialogResult.OK)
            {
                if (this.HasMachines(diag.SelectedPath))
                {
                    this.MachineFolder = diag.SelectedPath;
                    // Passes the previous full path, so the same file stays selected only if that
                    // exact path is in the new list; otherwise the first file is selected.
                    this.PopulateCombo(this.MachineFilename);
                    this.UpdateLabel();
                    this.UpdateRepoLabels();
                }
                else
                {
                    MessageBox.Show("No machine files", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            diag.Dispose();
        }
        /// <summary>
        /// The empty and existence checks come first because Directory.GetFiles throws on an empty
        /// or missing path.
        /// </summary>
        private bool HasMachines(string folder)
        {
            if (string.IsNullOrEmpty(folder)) { return false; }
            if (!Directory.Exists(folder)) { return false; }
            return this.GetMachineFiles(folder).Length > 0;
        }

        private void comboBoxMachineNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateRepoLabels();
        }
        /// <summary>
        /// Builds a new repository from the selected file on every call and shows its description.
        /// With no selection it returns early, so the labels keep their previous text.
        /// </summary>
        private void UpdateRepoLabels()
        {
            if (string.IsNullOrEmpty(this.MachineFilename)) { return; }

            var settings = new JsonSerializerSettings();
            settings.DefaultValueHandling = DefaultValueHandling.Ignore;
            settings.Formatting = Formatting.Indented;

            var udProvider = new DefaultUnitDetailProvider();
            var jsonSerializer = new JsonObjectSerializer(settings);
            var factory = new PlasmaTechRepositoryFactory(udProvider, jsonSerializer);
            var repo = factory.Create(this.MachineFilename);

            labelName.Text = $"{TR.Translate("Name")} : {repo.Description.Name}";
            labelManu.Text = $"{TR.Translate("Manufacturer")} : {repo.Description.Manufacturer}";

        }

        private void CtrlMachineBrowse_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disposes the designer container, which owns the tooltip, before the base control is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlMachineBrowse));
            this.label1 = new System.Windows.Forms.Label();
            this.buttonBrowseFolder = new System.Windows.Forms.Button();
            this.comboBoxMachineNames = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.labelName = new System.Windows.Forms.Label();
            this.labelManu = new System.Windows.Forms.Label();
            this.unitTextBoxMaxTubeLength = new SOLSAREL.UI.Utils.UnitTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.contourOrderCombobox = new System.Windows.Forms.ComboBox();
            this.checkBoxRotateOpposite = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textboxCoolantDwell = new System.Windows.Forms.TextBoxValueDouble();
            this.checkBoxEnableBrake = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableDrillSafetyCovers = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableWAxis = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(11, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(444, 22);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // buttonBrowseFolder
            // 
            this.buttonBrowseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseFolder.Location = new System.Drawing.Point(477, 50);
            this.buttonBrowseFolder.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.buttonBrowseFolder.Name = "buttonBrowseFolder";
            this.buttonBrowseFolder.Size = new System.Drawing.Size(33, 23);
            this.buttonBrowseFolder.TabIndex = 1;
            this.buttonBrowseFolder.Text = "...";
            this.buttonBrowseFolder.UseVisualStyleBackColor = true;
            this.buttonBrowseFolder.Click += new System.EventHandler(this.buttonBrowseFolder_Click);
            // 
            // comboBoxMachineNames
            // 
            this.comboBoxMachineNames.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxMachineNames.FormattingEnabled = true;
            this.comboBoxMachineNames.Location = new System.Drawing.Point(13, 79);
            this.comboBoxMachineNames.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBoxMachineNames.Name = "comboBoxMachineNames";
            this.comboBoxMachineNames.Size = new System.Drawing.Size(496, 24);
            this.comboBoxMachineNames.TabIndex = 2;
            this.comboBoxMachineNames.SelectedIndexChanged += new System.EventHandler(this.comboBoxMachineNames_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(53, 14);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(196, 16);
            this.label3.TabIndex = 14;
            this.label3.Text = "Select the default machine table";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(13, 14);
            this.pictureBox3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(32, 33);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox3.TabIndex = 13;
            this.pictureBox3.TabStop = false;
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(11, 122);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(44, 16);
            this.labelName.TabIndex = 15;
            this.labelName.Text = "label2";
            // 
            // labelManu
            // 
            this.labelManu.AutoSize = true;
            this.labelManu.Location = new System.Drawing.Point(11, 154);
            this.labelManu.Name = "labelManu";
            this.labelManu.Size = new System.Drawing.Size(44, 16);
            this.labelManu.TabIndex = 16;
            this.labelManu.Text = "label2";
            // 
            // unitTextBoxMaxTubeLength
            // 
            this.unitTextBoxMaxTubeLength.AllowEmpty = false;
            this.unitTextBoxMaxTubeLength.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxMaxTubeLength.FixedLeft = 160;
            this.unitTextBoxMaxTubeLength.HasUnits = true;
            this.unitTextBoxMaxTubeLength.LabelText = "Maximum tube length";
            this.unitTextBoxMaxTubeLength.Location = new System.Drawing.Point(9, 176);
            this.unitTextBoxMaxTubeLength.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.unitTextBoxMaxTubeLength.Name = "unitTextBoxMaxTubeLength";
            this.unitTextBoxMaxTubeLength.ShowUnit = true;
            this.unitTextBoxMaxTubeLength.Size = new System.Drawing.Size(368, 31);
            this.unitTextBoxMaxTubeLength.TabIndex = 17;
            this.unitTextBoxMaxTubeLength.Value = double.NaN;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 222);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 16);
            this.label2.TabIndex = 18;
            this.label2.Text = "Contour Order:";
            // 
            // contourOrderCombobox
            // 
            this.contourOrderCombobox.FormattingEnabled = true;
            this.contourOrderCombobox.Location = new System.Drawing.Point(165, 219);
            this.contourOrderCombobox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.contourOrderCombobox.Name = "contourOrderCombobox";
            this.contourOrderCombobox.Size = new System.Drawing.Size(223, 24);
            this.contourOrderCombobox.TabIndex = 19;
            // 
            // checkBoxRotateOpposite
            // 
            this.checkBoxRotateOpposite.AutoSize = true;
            this.checkBoxRotateOpposite.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxRotateOpposite.Location = new System.Drawing.Point(11, 261);
            this.checkBoxRotateOpposite.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBoxRotateOpposite.Name = "checkBoxRotateOpposite";
            this.checkBoxRotateOpposite.Size = new System.Drawing.Size(179, 20);
            this.checkBoxRotateOpposite.TabIndex = 20;
            this.checkBoxRotateOpposite.Text = "Rotate opposite direction";
            this.checkBoxRotateOpposite.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 399);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(152, 16);
            this.label4.TabIndex = 21;
            this.label4.Text = "Default Coolant Dwell (s)";
            // 
            // textboxCoolantDwell
            // 
            this.textboxCoolantDwell.Location = new System.Drawing.Point(199, 395);
            this.textboxCoolantDwell.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textboxCoolantDwell.Name = "textboxCoolantDwell";
            this.textboxCoolantDwell.Size = new System.Drawing.Size(132, 22);
            this.textboxCoolantDwell.TabIndex = 22;
            this.textboxCoolantDwell.Text = "0";
            this.textboxCoolantDwell.Value = 0D;
            // 
            // checkBoxEnableBrake
            // 
            this.checkBoxEnableBrake.AutoSize = true;
            this.checkBoxEnableBrake.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxEnableBrake.Location = new System.Drawing.Point(11, 298);
            this.checkBoxEnableBrake.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBoxEnableBrake.Name = "checkBoxEnableBrake";
            this.checkBoxEnableBrake.Size = new System.Drawing.Size(187, 20);
            this.checkBoxEnableBrake.TabIndex = 23;
            this.checkBoxEnableBrake.Text = "Enable Gantry / Part Brake";
            this.checkBoxEnableBrake.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableDrillSafetyCovers
            // 
            this.checkBoxEnableDrillSafetyCovers.AutoSize = true;
            this.checkBoxEnableDrillSafetyCovers.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxEnableDrillSafetyCovers.Location = new System.Drawing.Point(11, 331);
            this.checkBoxEnableDrillSafetyCovers.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBoxEnableDrillSafetyCovers.Name = "checkBoxEnableDrillSafetyCovers";
            this.checkBoxEnableDrillSafetyCovers.Size = new System.Drawing.Size(185, 20);
            this.checkBoxEnableDrillSafetyCovers.TabIndex = 24;
            this.checkBoxEnableDrillSafetyCovers.Text = "Enable Drill Safety Covers";
            this.checkBoxEnableDrillSafetyCovers.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableWAxis
            // 
            this.checkBoxEnableWAxis.AutoSize = true;
            this.checkBoxEnableWAxis.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxEnableWAxis.Location = new System.Drawing.Point(11, 363);
            this.checkBoxEnableWAxis.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBoxEnableWAxis.Name = "checkBoxEnableWAxis";
            this.checkBoxEnableWAxis.Size = new System.Drawing.Size(116, 20);
            this.checkBoxEnableWAxis.TabIndex = 25;
            this.checkBoxEnableWAxis.Text = "Enable W Axis";
            this.checkBoxEnableWAxis.UseVisualStyleBackColor = true;
            // 
            // CtrlMachineBrowse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxEnableWAxis);
            this.Controls.Add(this.checkBoxEnableDrillSafetyCovers);
            this.Controls.Add(this.checkBoxEnableBrake);
            this.Controls.Add(this.textboxCoolantDwell);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBoxRotateOpposite);
            this.Controls.Add(this.contourOrderCombobox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.unitTextBoxMaxTubeLength);
            this.Controls.Add(this.labelManu);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.comboBoxMachineNames);
            this.Controls.Add(this.buttonBrowseFolder);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "CtrlMachineBrowse";
            this.Size = new System.Drawing.Size(523, 432);
            this.Load += new System.EventHandler(this.CtrlMachineBrowse_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
