/*
 * Modal dialog that edits a copy of one CamRule, or a new rule, and returns it. The constructor
 * deep-clones the input, preselects its type in ComboBoxRuleTypes and builds a UiPanelForRule for
 * it. Picking another type replaces the copy with a fresh instance and rebuilds the panel. On OK
 * the panel values are written into the copy, which ShowEditOrAddRuleDlg returns. On Cancel it
 * returns null and the caller's rule is untouched.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    public class FormEditOrAddRule : Form
    {
        ComboBoxRuleTypes comboBoxRuleTypes;

        // Cached icon
        static Icon icon;

        Control panelParent;
        CamRule rule;
        public Type SelectedRuleType => comboBoxRuleTypes.SelectedRuleType;

        /// <summary>
        /// shows the dialog for editing or adding a rule
        /// </summary>
        /// <returns>Null in case of cancel, otherwise the new rule</returns>
        public static CamRule ShowEditOrAddRuleDlg(IJD2AppContext context, CamRule rule = null)
        {
            FormEditOrAddRule dlg = new FormEditOrAddRule(context, rule);

            dlg.StartPosition = FormStartPosition.CenterScreen;
            DialogResult r = dlg.ShowDialog();
            CamRule newRule = null;
            // Any result other than Cancel returns the edited copy, never the rule that was passed
            // in.
            if (r!= DialogResult.Cancel)
            {
                newRule = dlg.rule;
            }

            dlg.Dispose();
            return newRule;
        }

        IJD2AppContext context;
        UiPanelForRule ruleUIPanel;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// shows the dialog for editing or adding a rule
        /// </summary>
        public FormEditOrAddRule(IJD2AppContext context, CamRule rule)
        {
            // With no rule given, a CamRuleSmallArcs is used, matching the combo box's default
            // entry.
            if (rule == null)
            {
                rule = new CamRuleSmallArcs();
            }

            // Working on a deep clone keeps the caller's rule unchanged until the caller applies
            // the result.
            this.rule = rule.DeepClone();
            this.context = context;

            InitializeComponent();

            this.Text = "Edit rule";

            if (icon == null)
            {
                icon = Icon.FromHandle(new Bitmap(context.Images.Images[ImageIndices.Apply]).GetHicon());
            }
            this.Icon = icon;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;

            const int buttonWidth = 100;
            const int boxHeight = 55;

            Panel paPara = new Panel();
            paPara.Dock = DockStyle.Fill;
            this.Controls.Add(paPara);

            UiVBuilder vBuilder = new UiVBuilder(paPara, context.Images, 5 * 2, 5);

            // Rule types
            UiHBuilder hBuilder = new UiHBuilder(vBuilder.AddGroupBox("Rule types", boxHeight).ParentControl, context.Images, 5 * 3, 5);
            comboBoxRuleTypes = hBuilder.AddControl(new ComboBoxRuleTypes(), 200, true);
            // The type is preselected before the handler is attached, so this step does not
            // replace the cloned rule with a fresh instance. If the type is not in the list, the
            // arcs entry stays selected.
            comboBoxRuleTypes.SelectedRuleType = rule.GetType();
            comboBoxRuleTypes.SelectedValueChanged += ComboBoxRuleTypes_SelectedValueChanged;

            //Rule on UI panel
            UiVBuilder vBuilder2 = vBuilder.AddGroupBox("", 120);
            panelParent = vBuilder2.ParentControl;

            // enlarge panel to bottom
            vBuilder.AddSpace(1);

            //Bottom area for ok/cancel
            hBuilder = new UiHBuilder(vBuilder.AddControl(new Panel(), boxHeight), context.Images, 5 * 3, 5);
            AcceptButton = hBuilder.AddButton("OK", OnOk, ImageIndices.Apply, buttonWidth);
            CancelButton = hBuilder.AddButton("Cancel", OnCancel, ImageIndices.Delete, buttonWidth);

            ControlBox = false;

            MakePanelForCurrentRule();

            Height = 350;
        }

        private void ComboBoxRuleTypes_SelectedValueChanged(object sender, EventArgs e)
        {
            Type ruleType = SelectedRuleType;
            // The rule type needs a public parameterless constructor. Values entered for the
            // previous type are discarded.
            rule = Activator.CreateInstance(ruleType) as CamRule;
            MakePanelForCurrentRule();
        }

        /// <summary>
        /// The old panel is removed and disposed before the new one is added, so only one rule
        /// panel sits in panelParent.
        /// </summary>
        private void MakePanelForCurrentRule()
        {
            if (ruleUIPanel != null)
            {
                panelParent.Controls.Remove(ruleUIPanel);
                ruleUIPanel.Dispose();
                ruleUIPanel = null;
            }

            ruleUIPanel = new UiPanelForRule(rule, context);
            panelParent.Controls.Add(ruleUIPanel);
        }

        private void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnOk()
        {
            // Values are copied from the UI before closing, while the panel still exists.
            ApplyRuleValuesFromUi();

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Feed rate is shown in percent and stored as a factor, so 80 becomes 0.8. Distance fields
        /// exist only when HasDistance is true, meaning the rule is not a CamRuleForPath.
        /// SmallerThan exists only for CamRuleSmall, matching the boxes UiPanelForRule created.
        /// </summary>
        private void ApplyRuleValuesFromUi()
        {
            rule.FeedRateFactor = ruleUIPanel.Feedrate.Value / 100d;

            if (ruleUIPanel.HasDistance())
            {
                rule.DistanceBefore = ruleUIPanel.DistanceBefore.Value;
                rule.DistanceAfter = ruleUIPanel.DistanceAfter.Value;
            }

            if (rule is CamRuleSmall smallRule)
            {
                smallRule.SmallerThen = ruleUIPanel.SmallerThan.Value;
            }
        }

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
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(348, 244);
            this.Name = "FormEditOrAddRule";
            this.Text = "FormEditOrAddRule";
            this.ResumeLayout(false);
        }
    }
}
