/*
 * Presents a modal, tabbed dialog for editing application-wide defaults: path lengths and
 * deflection, X axis placement, post processor choice, machine options, display colors and font
 * size, and import units. ShowDlg builds the form through MakeForm, which loads the currently
 * stored defaults into the controls, and then shows it. On OK, each group of values goes back to
 * its store through the matching ChangeAndStore call; on any other result, only the post processor
 * selection captured beforehand is put back. Path values live in a PathMakerInputParams instance
 * that the unit boxes edit in place through unitBox_ValueChanged, while an UpdateCounter stops the
 * refresh in UpdateUI from writing back into it. The machine and import-unit panels are built in
 * the constructor and hosted inside placeholder panels.
 */
using GALRERIO.Cad.Translator;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.PlasmaTech;
using SOLSAREL.Post;
using SOLSAREL.UI.Utils;
using ScriptIDE;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VelviZa
{
    /// <summary>
    /// ShowDlg is the entry point that shows this form. A form made with only the constructor has
    /// no PathParams, so UpdateUI and UpdatePathParameters would dereference null until a value is
    /// assigned.
    /// </summary>
    public class FormDefaultParams : Form
    {
        /// <summary>
        /// Created in the constructor rather than in InitializeComponent, and docked into
        /// panelMachineBrowsePlaceholder. ShowDlg reads its file, folder, tube length and flag
        /// properties directly once OK is pressed.
        /// </summary>
        private CtrlMachineBrowse MachinePanel;
        /// <summary>
        /// Also created in the constructor, docked into panelImportUnitsPlaceHolder. Its
        /// GetParameters result is what ShowDlg hands to ImportExportParameters.ChangeAndStore.
        /// </summary>
        private ImportExportUnitsControl ImportUnitsPanel;
        /// <summary>
        /// Shows the dialog modally and stores the settings groups only when the result is OK.
        /// SelectedPP is captured before the dialog opens so that a dismissed dialog leaves it as
        /// it was. On OK it is not reset, and PostLibrary.Instance.Store runs after all other
        /// groups are stored.
        /// </summary>
        public static void ShowDlg()
        {
            // Any result other than OK, including closing the window from its caption, takes the
            // else branch and writes this value back.
            var oldPP = PostLibrary.Instance.SelectedPP;
            var dlg = MakeForm();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Copies the five path boxes into PathParams once more before storing. PathParams
                // then matches the boxes at the moment OK is pressed, whichever edits did or did
                // not already pass through unitBox_ValueChanged.
                dlg.UpdatePathParameters();
                // Read from the radio buttons; if none is checked, the getter yields Manual.
                SOLSAREL.Models.DefaultNestParams.ChangeAndStore(dlg.AxisPlacement);
                // Passes nine values, all read from the hosted CtrlMachineBrowse panel, in a
                // single call, so the argument order has to follow the ChangeAndStore parameter
                // order.
                MachineDefaultParams.Instance.ChangeAndStore(dlg.MachinePanel.MachineFilename,dlg.MachinePanel.MachineFolder, dlg.MachinePanel.MaxTubeLength, dlg.MachinePanel.ReverseContours, dlg.MachinePanel.RotateOpposite, dlg.MachinePanel.DefaultCoolantDwellSeconds, dlg.MachinePanel.EnableBrake, dlg.MachinePanel.EnableWAxis, dlg.MachinePanel.EnableDrillSafetyCover);
                // Colors come straight from the two pickers. The size comes from FontSize, which
                // truncates the box value to an int, so 12.7 is stored as 12.
                DefaultVisuals.ChangeAndStore(dlg.colorPickCtrlLeadinColor.Color, dlg.colorPickCtrlBendColor.Color, dlg.FontSize);
                ImportExportParameters.ChangeAndStore(dlg.ImportUnitsPanel.GetParameters());
                // PathParams holds the object that MakeForm obtained from
                // CalclationParameters.Default.Clone(); the dialog's edits reach the stored
                // defaults through this call.
                CalclationParameters.ChangeAndStore(dlg.PathParams);
                // Runs last, after the other setting groups have been stored.
                PostLibrary.Instance.Store();
            }
            else
                PostLibrary.Instance.SelectedPP = oldPP;
            // Reached on both the OK and the other path, after every value has been read from the
            // controls; nothing may read the form's controls after this.
            dlg.Dispose();
        }
        /// <summary>
        /// Builds the dialog and fills it from the current stored defaults. The object initializer
        /// runs after the constructor, so InitializeComponent has already created the pickers and
        /// boxes. Nested initializers such as colorPickCtrlLeadinColor = { Color = ... } therefore
        /// set a property on the existing control rather than replacing it.
        /// </summary>
        static FormDefaultParams MakeForm()
        {
            // StartPosition Manual makes the form use Location as given, so its top-left corner
            // opens at the mouse pointer.
            var form = new FormDefaultParams()
            {
                StartPosition = FormStartPosition.Manual,
                Location = Cursor.Position,
                PathParams = SOLSAREL.Models.CalclationParameters.Default.Clone(),
                colorPickCtrlLeadinColor = { Color = DefaultVisuals.LeadInColor },
                colorPickCtrlBendColor = { Color = DefaultVisuals.BendColor },
                FontSize = DefaultVisuals.FontSize,
                AxisPlacement = DefaultNestParams.AxisPlacement
            };
            // Assigning PathParams in the initializer already ran UpdateUI through the setter;
            // this call repeats the refresh once every property has been set.
            form.UpdateUI();
            return form;
        }

        /// <summary>
        /// Guards the two-way link between PathParams and the unit boxes. While UpdateUI writes
        /// values into the boxes, IsInUpdate is true, and unitBox_ValueChanged ignores the change
        /// events those writes raise.
        /// </summary>
        UpdateCounter update = new UpdateCounter();
        /// <summary>
        /// InitializeComponent has to run first, because every later step touches controls it
        /// creates. UpdateLanguage then overwrites the literal captions set there with translated
        /// ones.
        /// </summary>
        public FormDefaultParams()
        {
            InitializeComponent();
            // The font size is a plain count of dots, so unit handling and the unit label are
            // turned off for this box only; the path boxes keep HasUnits true.
            unitTextBoxFontSize.HasUnits = false;
            unitTextBoxFontSize.ShowUnit = false;
            UpdateLanguage();
            // Fills the post processor drop-down on the Post processor tab.
            comboBox1.PopulateCombo();
            // Dock Fill makes the panel cover its placeholder. That placeholder is anchored on all
            // four sides, so the machine panel resizes with the tab.
            MachinePanel = new CtrlMachineBrowse
            {
                Dock = DockStyle.Fill
            };
            panelMachineBrowsePlaceholder.Controls.Add(MachinePanel);
            // The import units placeholder has a fixed size and no anchors, so this docked panel
            // keeps that size when the window is resized.
            ImportUnitsPanel = new ImportExportUnitsControl();
            ImportUnitsPanel.Dock = DockStyle.Fill;
            panelImportUnitsPlaceHolder.Controls.Add(ImportUnitsPanel);
        }

        /// <summary>
        /// Overwrites designer captions with TR.Translate results for English keys: the four path
        /// boxes, both labels, the first three tab pages, the axis group and its radio buttons, and
        /// the window title. The Visuals and Import units tabs, the buttons, the color pickers and
        /// the maximum length box keep the text set in InitializeComponent.
        /// </summary>
        private void UpdateLanguage()
        {
            unitTextBoxLeadinLength.LabelText = TR.Translate("Default Lead in length");
            unitTextBoxDeflection.LabelText = TR.Translate("Default Deflection");
            unitTextBoxOvercut.LabelText = TR.Translate("Default Overcut length");
            unitTextBoxLeadOut.LabelText = TR.Translate("Default Lead out length");
            label1.Text = TR.Translate("The parameters below are used as default to calculate the paths");
            label2.Text = TR.Translate("Select the post processor to generate the g-code");
            tabPagePath.Text = TR.Translate("Path defaults");
            tabPagePost.Text = TR.Translate("Post processor");
            tabPageMachine.Text = TR.Translate("Machine");
            Text = TR.Translate("Default settings");
            unitTextBoxFontSize.LabelText = TR.Translate("Font Size (dots)");
            groupBoxAxis.Text = TR.Translate("Default X Axis Placement");
            radioButtonStart.Text = TR.Translate("At Chuck Side");
            radioButtonEnd.Text = TR.Translate("At tube end");
            radioButtonManual.Text = TR.Translate("Manual");
            Text = TR.Translate("Default settings");
        }

        /// <summary>
        /// Setting this swaps in the object to be edited and immediately refreshes the five path
        /// boxes through UpdateUI, so the value must not be null. The getter returns the same
        /// instance the boxes write into, so a caller sees edits as they happen.
        /// </summary>
        public PathMakerInputParams PathParams
        {
            get => pathParams;
            set
            {
                pathParams = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// Truncates toward zero on read, so a box holding 9.9 reads as 9. The setter widens the
        /// int back to a double for the box.
        /// </summary>
        public int FontSize
        {
            get => (int)unitTextBoxFontSize.Value;
            set => unitTextBoxFontSize.Value = value;
        }

        /// <summary>
        /// Maps the three radio buttons to the enum, testing End before Start and reporting Manual
        /// when neither is checked. The private setter checks the button that matches and clears
        /// the other two. An enum value other than these three leaves all buttons unchecked, and
        /// the getter then reads Manual.
        /// </summary>
        public AxisPlacement AxisPlacement
        {
            get => radioButtonEnd.Checked ? AxisPlacement.End : radioButtonStart.Checked ? AxisPlacement.Start : AxisPlacement.Manual;
            private set
            {
                radioButtonEnd.Checked = value == AxisPlacement.End;
                radioButtonStart.Checked = value == AxisPlacement.Start;
                radioButtonManual.Checked = value == AxisPlacement.Manual;
            }
        }

        /// <summary>
        /// Pushes the five values from PathParams into their boxes between BeginUpdate and
        /// EndUpdate. Without the guard, a ValueChanged raised by the first assignment would run
        /// UpdatePathParameters. That would read boxes not yet refreshed and copy their stale
        /// values into PathParams, before the next lines read those very properties back.
        /// </summary>
        void UpdateUI()
        {
            update.BeginUpdate();
            unitTextBoxDeflection.Value = PathParams.Deflection;
            unitTextBoxLeadinLength.Value = PathParams.LeadInLength;
            unitTextBoxLeadOut.Value = PathParams.LeadOutLength;
            unitTextBoxOvercut.Value = PathParams.OvercutLength;
            unitTextBoxMaxLength.Value = PathParams.MaximumStraightSegmentLength;
            update.EndUpdate();
        }

        /// <summary>
        /// Handles ValueChanged for the Deflection and Lead in boxes. It copies all five boxes, not
        /// only the one that changed.
        /// </summary>
        void unitBox_ValueChanged()
        {
            // True only while UpdateUI is filling the boxes.
            if (update.IsInUpdate)
                return;
            UpdatePathParameters();
        }

        /// <summary>
        /// Writes all five box values into the PathParams instance in place, with no range checks.
        /// Whatever the boxes hold becomes the parameter value, including the NaN that
        /// InitializeComponent gives each box.
        /// </summary>
        void UpdatePathParameters()
        { 
            PathParams.Deflection = unitTextBoxDeflection.Value;
            PathParams.LeadInLength = unitTextBoxLeadinLength.Value;
            PathParams.LeadOutLength = unitTextBoxLeadOut.Value;
            PathParams.OvercutLength = unitTextBoxOvercut.Value;
            PathParams.MaximumStraightSegmentLength = unitTextBoxMaxLength.Value;
        }

        /// <summary>
        /// Backing field for PathParams; null until MakeForm or another caller assigns it.
        /// </summary>
        private SOLSAREL.Models.PathMakerInputParams pathParams;

        /// <summary>
        /// Released in Dispose. InitializeComponent never creates it, so it can stay null, which
        /// Dispose checks before using it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ()
        {
            // Supplies the images for the two picture boxes by resource name.
            System.ComponentModel.ComponentResourceManager resources = new Properties.Resources(typeof(FormDefaultParams));
            this.unitTextBoxDeflection = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxLeadinLength = new SOLSAREL.UI.Utils.UnitTextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPagePath = new System.Windows.Forms.TabPage();
            this.groupBoxAxis = new System.Windows.Forms.GroupBox();
            this.radioButtonManual = new System.Windows.Forms.RadioButton();
            this.radioButtonEnd = new System.Windows.Forms.RadioButton();
            this.radioButtonStart = new System.Windows.Forms.RadioButton();
            this.unitTextBoxMaxLength = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxOvercut = new SOLSAREL.UI.Utils.UnitTextBox();
            this.unitTextBoxLeadOut = new SOLSAREL.UI.Utils.UnitTextBox();
            this.tabPagePost = new System.Windows.Forms.TabPage();
            this.comboBox1 = new ScriptIDE.ComboPP();
            this.tabPageMachine = new System.Windows.Forms.TabPage();
            this.panelMachineBrowsePlaceholder = new System.Windows.Forms.Panel();
            this.tabPageVisuals = new System.Windows.Forms.TabPage();
            this.unitTextBoxFontSize = new SOLSAREL.UI.Utils.UnitTextBox();
            this.colorPickCtrlBendColor = new SOLSAREL.UI.Utils.ColorPickCtrl();
            this.colorPickCtrlLeadinColor = new SOLSAREL.UI.Utils.ColorPickCtrl();
            this.tabPageImportUnits = new System.Windows.Forms.TabPage();
            this.panelImportUnitsPlaceHolder = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            // Layout is suspended on each container while children, sizes and positions are set,
            // then resumed at the end, so each page is laid out once rather than after every
            // property.
            this.tabControl1.SuspendLayout();
            this.tabPagePath.SuspendLayout();
            this.groupBoxAxis.SuspendLayout();
            this.tabPagePost.SuspendLayout();
            this.tabPageMachine.SuspendLayout();
            this.tabPageVisuals.SuspendLayout();
            this.tabPageImportUnits.SuspendLayout();
            this.SuspendLayout();
            // 
            // unitTextBoxDeflection
            // 
            this.unitTextBoxDeflection.AllowEmpty = false;
            this.unitTextBoxDeflection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxDeflection.FixedLeft = 200;
            this.unitTextBoxDeflection.HasUnits = true;
            this.unitTextBoxDeflection.LabelText = "Default Deflection";
            this.unitTextBoxDeflection.Location = new System.Drawing.Point(26, 178);
            this.unitTextBoxDeflection.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxDeflection.Name = "unitTextBoxDeflection";
            this.unitTextBoxDeflection.ShowUnit = false;
            this.unitTextBoxDeflection.Size = new System.Drawing.Size(439, 31);
            this.unitTextBoxDeflection.TabIndex = 6;
            // NaN leaves the box unset until UpdateUI gives it PathParams.Deflection.
            this.unitTextBoxDeflection.Value = double.NaN;
            // Edits here reach PathParams at once through unitBox_ValueChanged; the Lead in box is
            // wired the same way.
            this.unitTextBoxDeflection.ValueChanged += new System.Action(this.unitBox_ValueChanged);
            // 
            // unitTextBoxLeadinLength
            // 
            this.unitTextBoxLeadinLength.AllowEmpty = false;
            this.unitTextBoxLeadinLength.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxLeadinLength.FixedLeft = 200;
            this.unitTextBoxLeadinLength.HasUnits = true;
            this.unitTextBoxLeadinLength.LabelText = "Default Lead in length";
            this.unitTextBoxLeadinLength.Location = new System.Drawing.Point(26, 85);
            this.unitTextBoxLeadinLength.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxLeadinLength.Name = "unitTextBoxLeadinLength";
            this.unitTextBoxLeadinLength.ShowUnit = false;
            this.unitTextBoxLeadinLength.Size = new System.Drawing.Size(439, 31);
            this.unitTextBoxLeadinLength.TabIndex = 5;
            this.unitTextBoxLeadinLength.Value = double.NaN;
            this.unitTextBoxLeadinLength.ValueChanged += new System.Action(this.unitBox_ValueChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(26, 18);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 33);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(66, 18);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.MaximumSize = new System.Drawing.Size(400, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(379, 34);
            this.label1.TabIndex = 8;
            this.label1.Text = "The parameters below are used as default to calculate the paths";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(55, 25);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(318, 17);
            this.label2.TabIndex = 10;
            this.label2.Text = "Select the post processor to generate the g-code";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(15, 25);
            this.pictureBox2.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 33);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 9;
            this.pictureBox2.TabStop = false;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            // Setting DialogResult on the button makes a click close the modal form with OK, the
            // only result for which ShowDlg stores anything.
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(4, 464);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 28);
            this.buttonOK.TabIndex = 12;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // Closes the form with DialogResult.Cancel, which sends ShowDlg down the branch that
            // restores the post processor selection.
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(570, 464);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 28);
            this.buttonCancel.TabIndex = 13;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // Tabs appear in the order they are added: Path defaults, Post processor, Machine,
            // Visuals, Import units.
            this.tabControl1.Controls.Add(this.tabPagePath);
            this.tabControl1.Controls.Add(this.tabPagePost);
            this.tabControl1.Controls.Add(this.tabPageMachine);
            this.tabControl1.Controls.Add(this.tabPageVisuals);
            this.tabControl1.Controls.Add(this.tabPageImportUnits);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(674, 448);
            this.tabControl1.TabIndex = 14;
            // 
            // tabPagePath
            // 
            this.tabPagePath.Controls.Add(this.groupBoxAxis);
            this.tabPagePath.Controls.Add(this.unitTextBoxMaxLength);
            this.tabPagePath.Controls.Add(this.unitTextBoxOvercut);
            this.tabPagePath.Controls.Add(this.unitTextBoxLeadOut);
            this.tabPagePath.Controls.Add(this.label1);
            this.tabPagePath.Controls.Add(this.unitTextBoxLeadinLength);
            this.tabPagePath.Controls.Add(this.unitTextBoxDeflection);
            this.tabPagePath.Controls.Add(this.pictureBox1);
            this.tabPagePath.Location = new System.Drawing.Point(4, 25);
            this.tabPagePath.Name = "tabPagePath";
            this.tabPagePath.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePath.Size = new System.Drawing.Size(666, 419);
            this.tabPagePath.TabIndex = 0;
            this.tabPagePath.Text = "Path defaults";
            this.tabPagePath.UseVisualStyleBackColor = true;
            // 
            // groupBoxAxis
            // 
            this.groupBoxAxis.Controls.Add(this.radioButtonManual);
            this.groupBoxAxis.Controls.Add(this.radioButtonEnd);
            this.groupBoxAxis.Controls.Add(this.radioButtonStart);
            this.groupBoxAxis.Location = new System.Drawing.Point(26, 260);
            this.groupBoxAxis.Name = "groupBoxAxis";
            this.groupBoxAxis.Size = new System.Drawing.Size(439, 127);
            this.groupBoxAxis.TabIndex = 12;
            this.groupBoxAxis.TabStop = false;
            this.groupBoxAxis.Text = "Default X axis placement";
            // 
            // radioButtonManual
            // 
            this.radioButtonManual.AutoSize = true;
            this.radioButtonManual.Location = new System.Drawing.Point(18, 87);
            this.radioButtonManual.Name = "radioButtonManual";
            this.radioButtonManual.Size = new System.Drawing.Size(75, 21);
            this.radioButtonManual.TabIndex = 2;
            this.radioButtonManual.TabStop = true;
            this.radioButtonManual.Text = "Manual";
            this.radioButtonManual.UseVisualStyleBackColor = true;
            // 
            // radioButtonEnd
            // 
            this.radioButtonEnd.AutoSize = true;
            this.radioButtonEnd.Location = new System.Drawing.Point(18, 60);
            this.radioButtonEnd.Name = "radioButtonEnd";
            this.radioButtonEnd.Size = new System.Drawing.Size(102, 21);
            this.radioButtonEnd.TabIndex = 1;
            this.radioButtonEnd.TabStop = true;
            this.radioButtonEnd.Text = "At tube end";
            this.radioButtonEnd.UseVisualStyleBackColor = true;
            // 
            // radioButtonStart
            // 
            this.radioButtonStart.AutoSize = true;
            this.radioButtonStart.Location = new System.Drawing.Point(18, 33);
            this.radioButtonStart.Name = "radioButtonStart";
            this.radioButtonStart.Size = new System.Drawing.Size(106, 21);
            this.radioButtonStart.TabIndex = 0;
            this.radioButtonStart.TabStop = true;
            this.radioButtonStart.Text = "At chuk side";
            this.radioButtonStart.UseVisualStyleBackColor = true;
            // 
            // unitTextBoxMaxLength
            // 
            this.unitTextBoxMaxLength.AllowEmpty = false;
            this.unitTextBoxMaxLength.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxMaxLength.FixedLeft = 200;
            this.unitTextBoxMaxLength.HasUnits = true;
            this.unitTextBoxMaxLength.LabelText = "Default Maximum Length straight lines";
            this.unitTextBoxMaxLength.Location = new System.Drawing.Point(26, 209);
            this.unitTextBoxMaxLength.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxMaxLength.Name = "unitTextBoxMaxLength";
            this.unitTextBoxMaxLength.ShowUnit = false;
            this.unitTextBoxMaxLength.Size = new System.Drawing.Size(439, 31);
            this.unitTextBoxMaxLength.TabIndex = 11;
            this.unitTextBoxMaxLength.Value = double.NaN;
            // 
            // unitTextBoxOvercut
            // 
            this.unitTextBoxOvercut.AllowEmpty = false;
            this.unitTextBoxOvercut.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxOvercut.FixedLeft = 200;
            this.unitTextBoxOvercut.HasUnits = true;
            this.unitTextBoxOvercut.LabelText = "Default Overcut length";
            this.unitTextBoxOvercut.Location = new System.Drawing.Point(26, 147);
            this.unitTextBoxOvercut.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxOvercut.Name = "unitTextBoxOvercut";
            this.unitTextBoxOvercut.ShowUnit = false;
            this.unitTextBoxOvercut.Size = new System.Drawing.Size(439, 31);
            this.unitTextBoxOvercut.TabIndex = 10;
            this.unitTextBoxOvercut.Value = double.NaN;
            // 
            // unitTextBoxLeadOut
            // 
            this.unitTextBoxLeadOut.AllowEmpty = false;
            this.unitTextBoxLeadOut.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxLeadOut.FixedLeft = 200;
            this.unitTextBoxLeadOut.HasUnits = true;
            this.unitTextBoxLeadOut.LabelText = "Default Lead out length";
            this.unitTextBoxLeadOut.Location = new System.Drawing.Point(26, 116);
            this.unitTextBoxLeadOut.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxLeadOut.Name = "unitTextBoxLeadOut";
            this.unitTextBoxLeadOut.ShowUnit = false;
            this.unitTextBoxLeadOut.Size = new System.Drawing.Size(439, 31);
            this.unitTextBoxLeadOut.TabIndex = 9;
            this.unitTextBoxLeadOut.Value = double.NaN;
            // 
            // tabPagePost
            // 
            this.tabPagePost.Controls.Add(this.label2);
            this.tabPagePost.Controls.Add(this.pictureBox2);
            this.tabPagePost.Controls.Add(this.comboBox1);
            this.tabPagePost.Location = new System.Drawing.Point(4, 25);
            this.tabPagePost.Name = "tabPagePost";
            this.tabPagePost.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePost.Size = new System.Drawing.Size(666, 419);
            this.tabPagePost.TabIndex = 1;
            this.tabPagePost.Text = "Post processor";
            this.tabPagePost.UseVisualStyleBackColor = true;
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(15, 82);
            this.comboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(358, 24);
            this.comboBox1.TabIndex = 11;
            // 
            // tabPageMachine
            // 
            this.tabPageMachine.Controls.Add(this.panelMachineBrowsePlaceholder);
            this.tabPageMachine.Location = new System.Drawing.Point(4, 25);
            this.tabPageMachine.Name = "tabPageMachine";
            this.tabPageMachine.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMachine.Size = new System.Drawing.Size(666, 419);
            this.tabPageMachine.TabIndex = 2;
            this.tabPageMachine.Text = "Machine";
            this.tabPageMachine.UseVisualStyleBackColor = true;
            // 
            // panelMachineBrowsePlaceholder
            // 
            this.panelMachineBrowsePlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMachineBrowsePlaceholder.Location = new System.Drawing.Point(8, 6);
            this.panelMachineBrowsePlaceholder.Name = "panelMachineBrowsePlaceholder";
            this.panelMachineBrowsePlaceholder.Size = new System.Drawing.Size(651, 407);
            this.panelMachineBrowsePlaceholder.TabIndex = 13;
            // 
            // tabPageVisuals
            // 
            this.tabPageVisuals.Controls.Add(this.unitTextBoxFontSize);
            this.tabPageVisuals.Controls.Add(this.colorPickCtrlBendColor);
            this.tabPageVisuals.Controls.Add(this.colorPickCtrlLeadinColor);
            this.tabPageVisuals.Location = new System.Drawing.Point(4, 25);
            this.tabPageVisuals.Name = "tabPageVisuals";
            this.tabPageVisuals.Size = new System.Drawing.Size(666, 419);
            this.tabPageVisuals.TabIndex = 3;
            this.tabPageVisuals.Text = "Visuals";
            this.tabPageVisuals.UseVisualStyleBackColor = true;
            // 
            // unitTextBoxFontSize
            // 
            this.unitTextBoxFontSize.AllowEmpty = false;
            this.unitTextBoxFontSize.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unitTextBoxFontSize.FixedLeft = 130;
            this.unitTextBoxFontSize.HasUnits = true;
            this.unitTextBoxFontSize.LabelText = "Font size";
            this.unitTextBoxFontSize.Location = new System.Drawing.Point(35, 117);
            this.unitTextBoxFontSize.Margin = new System.Windows.Forms.Padding(5);
            this.unitTextBoxFontSize.Name = "unitTextBoxFontSize";
            this.unitTextBoxFontSize.ShowUnit = false;
            this.unitTextBoxFontSize.Size = new System.Drawing.Size(248, 31);
            this.unitTextBoxFontSize.TabIndex = 6;
            // Replaced through the FontSize setter in MakeForm before the dialog is shown.
            this.unitTextBoxFontSize.Value = double.NaN;
            // 
            // colorPickCtrlBendColor
            // 
            this.colorPickCtrlBendColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.colorPickCtrlBendColor.LabelText = "Color of Bend";
            this.colorPickCtrlBendColor.Location = new System.Drawing.Point(25, 68);
            this.colorPickCtrlBendColor.Name = "colorPickCtrlBendColor";
            this.colorPickCtrlBendColor.Size = new System.Drawing.Size(281, 41);
            this.colorPickCtrlBendColor.TabIndex = 1;
            // 
            // colorPickCtrlLeadinColor
            // 
            this.colorPickCtrlLeadinColor.Color = System.Drawing.Color.Red;
            this.colorPickCtrlLeadinColor.LabelText = "Color of Leadin";
            this.colorPickCtrlLeadinColor.Location = new System.Drawing.Point(25, 27);
            this.colorPickCtrlLeadinColor.Name = "colorPickCtrlLeadinColor";
            this.colorPickCtrlLeadinColor.Size = new System.Drawing.Size(258, 51);
            this.colorPickCtrlLeadinColor.TabIndex = 0;
            // 
            // tabPageImportUnits
            // 
            this.tabPageImportUnits.Controls.Add(this.panelImportUnitsPlaceHolder);
            this.tabPageImportUnits.Location = new System.Drawing.Point(4, 25);
            this.tabPageImportUnits.Name = "tabPageImportUnits";
            this.tabPageImportUnits.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageImportUnits.Size = new System.Drawing.Size(666, 419);
            this.tabPageImportUnits.TabIndex = 4;
            this.tabPageImportUnits.Text = "Import units";
            this.tabPageImportUnits.UseVisualStyleBackColor = true;
            // 
            // panelImportUnitsPlaceHolder
            // 
            this.panelImportUnitsPlaceHolder.Location = new System.Drawing.Point(8, 6);
            this.panelImportUnitsPlaceHolder.Name = "panelImportUnitsPlaceHolder";
            this.panelImportUnitsPlaceHolder.Size = new System.Drawing.Size(259, 229);
            this.panelImportUnitsPlaceHolder.TabIndex = 0;
            // 
            // FormDefaultParams
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(675, 505);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            // Gives a resizable window with a small caption. The tab control and both buttons are
            // anchored, so they follow its size.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FormDefaultParams";
            this.Text = "Default settings";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            // Layout resumes without an immediate pass on most containers; PerformLayout runs on
            // the pages that hold auto-sized labels and radio buttons.
            this.tabControl1.ResumeLayout(false);
            this.tabPagePath.ResumeLayout(false);
            this.tabPagePath.PerformLayout();
            this.groupBoxAxis.ResumeLayout(false);
            this.groupBoxAxis.PerformLayout();
            this.tabPagePost.ResumeLayout(false);
            this.tabPagePost.PerformLayout();
            this.tabPageMachine.ResumeLayout(false);
            this.tabPageVisuals.ResumeLayout(false);
            this.tabPageImportUnits.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Controls created in InitializeComponent. The five path UnitTextBox fields are written by
        /// UpdateUI and read back by UpdatePathParameters.
        /// </summary>
        private UnitTextBox unitTextBoxDeflection;
        private UnitTextBox unitTextBoxLeadinLength;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox2;
        /// <summary>
        /// Post processor selector, filled by PopulateCombo in the constructor.
        /// </summary>
        private ComboPP comboBox1;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPagePath;
        private System.Windows.Forms.TabPage tabPagePost;
        private System.Windows.Forms.TabPage tabPageMachine;
        private UnitTextBox unitTextBoxOvercut;
        private UnitTextBox unitTextBoxLeadOut;
        private System.Windows.Forms.Panel panelMachineBrowsePlaceholder;
        private UnitTextBox unitTextBoxMaxLength;
        private System.Windows.Forms.TabPage tabPageVisuals;
        /// <summary>
        /// ShowDlg reads these two pickers through their Color property on OK.
        /// </summary>
        private ColorPickCtrl colorPickCtrlBendColor;
        private ColorPickCtrl colorPickCtrlLeadinColor;
        /// <summary>
        /// Read through the FontSize property, with HasUnits and ShowUnit switched off in the
        /// constructor.
        /// </summary>
        private UnitTextBox unitTextBoxFontSize;
        private System.Windows.Forms.GroupBox groupBoxAxis;
        private System.Windows.Forms.RadioButton radioButtonManual;
        private System.Windows.Forms.RadioButton radioButtonEnd;
        private System.Windows.Forms.RadioButton radioButtonStart;
        private System.Windows.Forms.TabPage tabPageImportUnits;
        private System.Windows.Forms.Panel panelImportUnitsPlaceHolder;
    }
}
