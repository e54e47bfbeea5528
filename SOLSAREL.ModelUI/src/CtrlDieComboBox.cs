/*
 * Lists the bend tools of the BendToolsLibrary singleton in a drop-down, narrowed by an optional
 * BendFilter, next to an edit button and a text panel that describes the selected tool. Selection
 * runs both ways: picking an entry sets the library's Selected, and the library's SelectedChanged
 * event sets the entry and redraws the panel. Tool-added and tool-removed events keep the list in
 * step, and unit-system changes redraw the panel. The four subscriptions made in the constructor
 * are removed in Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLSAREL.Models;
using System.ComponentModel;
using SOLSAREL.Units;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.UI.Utils;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using Panel = System.Windows.Forms.Panel;
using RichTextBox = System.Windows.Forms.RichTextBox;
using UserControl = System.Windows.Forms.UserControl;

namespace SOLSAREL.ModelUI
{
    public class CtrlDieComboBox : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private ComboBox comboBoxDieNames;
        private Button buttonEdit;
        private System.Windows.Forms.RichTextInfoControl richTextInfo;
        private System.Windows.Forms.Panel panel1;

        public CtrlDieComboBox()
        {
            // InitializeComponent wires SelectedIndexChanged first, so the selection that
            // UpdateBendList makes is written back to the library.
            this.InitializeComponent();
            this.UpdateBendList();
            BendToolsLibrary.Instance.ToolAdded += Instance_ToolAdded;
            BendToolsLibrary.Instance.ToolRemoved += Instance_ToolRemoved;
            BendToolsLibrary.Instance.SelectedChanged += Instance_SelectedChanged;
            GlobalUnitSystem.UnitSystemChanged += GlobalUnitSystem_UnitSystemChanged;
            this.UpdateUI();
        }

        void GlobalUnitSystem_UnitSystemChanged()
        {
            UpdateUI();
        }

        void Instance_SelectedChanged()
        {
            comboBoxDieNames.SelectedItem = BendToolsLibrary.Instance.Selected;
            UpdateUI();
        }

        void Instance_ToolAdded(BendTool tool)
        {
            // A call from a thread other than the control's own is ignored, so that tool appears
            // only when UpdateBendList next rebuilds the list.
            if (this.InvokeRequired)
                return;
            AddTool(tool);
            
        }

        public void UpdateUI()
        {
            // Redraws the whole panel from the library's current selection and leaves it empty
            // when nothing is selected. NameLength 18 replaces the designer's value of 20.
            this.richTextInfo.BeginUpdate();
            this.richTextInfo.Clear();
            BendTool selected = BendToolsLibrary.Instance.Selected;
            if (selected != null)
            {
                this.richTextInfo.NameLength = 18;
                this.richTextInfo.Head(TR.Translate("Die info"));
                this.richTextInfo.Prop(TR.Translate("Die name"), selected.Name);
               
                
                this.richTextInfo.PropLenght(TR.Translate("Achieved CLR"), selected.CLR);

                // Round profiles show OD and wall. Rectangular profiles show height, width and
                // wall. Any other profile gets a single placeholder row.
                if (selected.IsRoundProfile())
                {
                    richTextInfo.Prop(TR.Translate("Profile type"), "Round");
                    this.richTextInfo.PropLenght(TR.Translate("OD"), selected.OD);
                    this.richTextInfo.PropLenght(TR.Translate("Wall"), selected.Wall);
                }
                else if (selected.IsRectangularProfile())
                {
                    this.richTextInfo.Prop(TR.Translate("Profile type"), "Rectangular");
                    this.richTextInfo.PropLenght(TR.Translate("Height"), selected.Height);
                    this.richTextInfo.PropLenght(TR.Translate("Width"), selected.Width);
                    this.richTextInfo.PropLenght(TR.Translate("Wall"), selected.Wall);
                }
                else
                {
                    richTextInfo.Prop(TR.Translate("Unknown profile"), "");
                }

                this.richTextInfo.Prop(TR.Translate("Material name"), selected.MaterialName);
                this.richTextInfo.Prop(TR.Translate("K-Factor"), KFactorConvert.StretchFactorToKactor(selected), 3);
                this.richTextInfo.PropLenght(TR.Translate("Lead in"), selected.LeadIn);
                
            }
            this.richTextInfo.EndUpdate();
        }

        private void UpdateBendList()
        {
            this.comboBoxDieNames.Items.Clear();

            foreach (BendTool bt in BendToolsLibrary.Instance.BendTools)
            {
                AddTool(bt);
            }
            this.comboBoxDieNames.SelectedItem = BendToolsLibrary.Instance.Selected;
        }

        private BendFilter filter;
        public BendFilter Filter
        {
            get { return filter; }
            // Acts only when a different filter object is assigned; it then rebuilds the list from
            // the whole library and redraws the panel. Editing the current filter in place and
            // assigning it again does nothing.
            set
            {
                if (value != filter)
                {
                    filter = value;
                    this.UpdateBendList();
                    UpdateUI();
                }
            }
        }

        private bool MatchFilter(BendTool b)
        {
            // Without a filter every tool is listed.
            if (filter == null)
                return true;
            return filter.Match(b);
        }

        private bool HasFilter()
        {
            return filter != null;
        }

        

        private void AddTool(BendTool b)
        {
            if (MatchFilter(b))
            {
                // Added tools go to the end, so after ToolAdded the order can differ from the
                // library's until the list is rebuilt.
                this.comboBoxDieNames.Items.Add(b);
            }
        }
        void Instance_ToolRemoved(BendTool obj)
        {
            this.comboBoxDieNames.Items.Remove(obj);
            comboBoxDieNames.SelectedItem = BendToolsLibrary.Instance.Selected;
        }
        protected override void Dispose(bool disposing)
        {
            // The library singleton and the static unit system would otherwise keep this control
            // reachable and call into it after it is disposed.
            BendToolsLibrary.Instance.ToolAdded -= Instance_ToolAdded;
            BendToolsLibrary.Instance.ToolRemoved -= Instance_ToolRemoved;
            BendToolsLibrary.Instance.SelectedChanged -= Instance_SelectedChanged;
            GlobalUnitSystem.UnitSystemChanged -= GlobalUnitSystem_UnitSystemChanged;
            base.Dispose(disposing);
            
        }
        private void comboBoxDieNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            BendToolsLibrary.Instance.Selected = this.comboBoxDieNames.SelectedItem as BendTool;
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // A non-null result is selected here, and the selection handler then passes it on to
            // the library.
            BendTool bt = CtrlTubeGrid.ShowDlg(BendToolsLibrary.Instance.Selected);
            if (bt != null)
            {
                comboBoxDieNames.SelectedItem = bt;
            }
        }

        /// <summary>
        /// Lays out a label, the list-only combo box, the edit button and the info box inside a
        /// panel that fills the control, and hooks up the two handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlDieComboBox));
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxDieNames = new System.Windows.Forms.ComboBox();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.richTextInfo = new System.Windows.Forms.RichTextInfoControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 18);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select tube:";
            // 
            // comboBoxDieNames
            // 
            this.comboBoxDieNames.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxDieNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDieNames.FormattingEnabled = true;
            this.comboBoxDieNames.Location = new System.Drawing.Point(4, 39);
            this.comboBoxDieNames.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.comboBoxDieNames.Name = "comboBoxDieNames";
            this.comboBoxDieNames.Size = new System.Drawing.Size(176, 24);
            this.comboBoxDieNames.TabIndex = 1;
            this.comboBoxDieNames.SelectedIndexChanged += new System.EventHandler(this.comboBoxDieNames_SelectedIndexChanged);
            // 
            // buttonEdit
            // 
            this.buttonEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonEdit.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing buttonEdit.Image resource
            this.buttonEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonEdit.Location = new System.Drawing.Point(4, 71);
            this.buttonEdit.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(176, 28);
            this.buttonEdit.TabIndex = 2;
            this.buttonEdit.Text = "Edit tube";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // richTextInfo
            // 
            this.richTextInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextInfo.Location = new System.Drawing.Point(4, 107);
            this.richTextInfo.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.richTextInfo.Name = "richTextInfo";
            this.richTextInfo.NameLength = 20;
            this.richTextInfo.Size = new System.Drawing.Size(365, 242);
            this.richTextInfo.TabIndex = 3;
            this.richTextInfo.Text = "";
            this.richTextInfo.WordWrap = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.richTextInfo);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.buttonEdit);
            this.panel1.Controls.Add(this.comboBoxDieNames);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(373, 352);
            this.panel1.TabIndex = 4;
            // 
            // CtrlDieComboBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "CtrlDieComboBox";
            this.Size = new System.Drawing.Size(373, 352);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        

      
        
    }
}
