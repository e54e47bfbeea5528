/*
 * Modal dialog for managing rule sets and the rules inside the active set of a CamRulesLibrary.
 * The static ShowRulesDlg builds the form over the library singleton, shows it and then stores the
 * library. The set buttons act on the library and on ComboBoxRulesSet. The rule buttons act on
 * library.ActiveSet and then refresh ListViewRuleSet. Changes go straight into the library
 * objects, and Cancel only closes the form.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    /// <summary>
    /// Window to edit the rules for path optimization
    /// </summary>
    public class FormCamRules : Form
    {
        ComboBoxRulesSet comboBoxSets;
        IJD2AppContext context;
        CamRulesLibrary library;
        ListViewRuleSet listView;

        // Cached icon
        static Icon icon;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// shows the FormCamRules for editing path optimization, creates the FormCamRules object and Dispose it after use!
        /// </summary>
        /// <returns></returns>
        public static bool ShowRulesDlg(IJD2AppContext context)
        {
            MessageBox.Show("Warning: This feature is under development", "Warning: This feature is under development", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            FormCamRules dlg = new FormCamRules(CamRulesLibrary.Instance, context);

            dlg.StartPosition = FormStartPosition.CenterScreen;
            bool edited = dlg.ShowDialog() != DialogResult.Cancel;
            CamRulesLibrary.Store();

            dlg.Dispose();
            return edited;
        }

        /// <summary>
        /// Dummy for unit tests
        /// </summary>
        public FormCamRules()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lays the window out top to bottom with UiVBuilder and UiHBuilder: a row for sets, the
        /// rule list with its buttons, then an OK/Cancel row. context.Images must hold the
        /// ImageIndices entries used here.
        /// </summary>
        public FormCamRules(CamRulesLibrary lib, IJD2AppContext context)
        {
            this.context = context;
            library = lib;

            InitializeComponent();

            this.Text = "Path rules";
            ControlBox = false;

            // The icon is built once and shared by all instances through the static field.
            if (icon == null)
            {
                icon = Icon.FromHandle(new Bitmap(context.Images.Images[ImageIndices.Apply]).GetHicon());
            }
            this.Icon = icon;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;

            const int buttonWidth = 120;
            const int boxHeight = 55;

            Panel paPara = new Panel();
            paPara.Dock = DockStyle.Fill;
            this.Controls.Add(paPara);

            UiVBuilder vBuilder = new UiVBuilder(paPara, context.Images, 5 * 2, 5);

            // Rules sets
            UiHBuilder hBuilder = new UiHBuilder(vBuilder.AddGroupBox("Rules sets", boxHeight).ParentControl, context.Images, 5 * 3, 5);
            comboBoxSets = hBuilder.AddControl(new ComboBoxRulesSet(lib), 200);
            hBuilder.AddButton("Add set", OnAddSet, ImageIndices.AddLayer, buttonWidth);
            hBuilder.AddButton("Rename set", OnRenameSet, ImageIndices.AddLayer, buttonWidth);
            hBuilder.AddButton("Delete set", OnDeleteSet, ImageIndices.Delete, buttonWidth);

            //Rules in the rule set
            UiVBuilder vBuilder2 = vBuilder.AddGroupBox("Rules", 300);
            listView = vBuilder2.AddControl(new ListViewRuleSet(lib, context), 150);

            hBuilder = new UiHBuilder(vBuilder2.AddGroupBox("", boxHeight).ParentControl, context.Images, 5 * 3, 5);
            hBuilder.AddButton("Add rule", OnAddRule, ImageIndices.AddLayer, buttonWidth);
            hBuilder.AddButton("Delete rule", OnDeleteRule, ImageIndices.Delete, buttonWidth);

            //Bottom area for ok/cancel
            hBuilder = new UiHBuilder(vBuilder.AddControl(new Panel(), boxHeight), context.Images, 5 * 3, 5);
            // Registering these as AcceptButton and CancelButton lets Enter and Escape trigger
            // them.
            AcceptButton = hBuilder.AddButton("OK", OnOk, ImageIndices.Apply, buttonWidth);
            CancelButton = hBuilder.AddButton("Cancel", OnCancel, ImageIndices.Delete, buttonWidth);

            Width = 630;
            Height = 480;
        }

        private void OnDeleteRule()
        {
            CamRule rule = this.listView.SelectedRule;
            CamRulesSet set = library.ActiveSet;
            // IsChild guards against a selected rule that does not belong to the active set.
            if (set != null && rule != null && set.IsChild(rule))
            {
                set.RemoveChild(rule);
                listView.UpdateRulesList();
            }
        }

        private void OnAddRule()
        {
            CamRulesSet set = library.ActiveSet;
            if (set == null)
            {
                return;
            }

            // Passing null makes the edit dialog start from a default rule; a null result means
            // the user cancelled.
            CamRule rule = FormEditOrAddRule.ShowEditOrAddRuleDlg(context, null);
            if (rule!=null)
            {
                set.AddChild(rule);
                listView.UpdateRulesList();
            }
        }

        /// <summary>
        /// An empty or cancelled name does nothing. Otherwise the new set is added, made active and
        /// selected in the combo box, and the user is asked at once for its first rule.
        /// </summary>
        private void OnAddSet()
        {
            string name = InputBox.GetString("Name of set", null);
            if (!string.IsNullOrEmpty(name))
            {
                CamRulesSet set = new CamRulesSet() { Name = name };
                library.AddChild(set);
                library.ActiveSet = set;
                comboBoxSets.SelectedItem = set;
                OnAddRule();
            }
        }

        private void OnDeleteSet()
        {
            CamRulesSet activeSet = comboBoxSets.SelectedSet;
            if (activeSet != null)
            {
                library.RemoveChild(activeSet);
                // Falls back to the first remaining set, or to null when none is left, which
                // empties the rule list.
                library.ActiveSet = library.Children.FirstOrDefault();
                listView.UpdateRulesList();
            }
        }

        private void OnRenameSet()
        {
            CamRulesSet activeSet = comboBoxSets.SelectedSet;
            if (activeSet == null)
            {
                return;
            }
            string name = InputBox.GetString("New name of set", activeSet.Name);
            if (!string.IsNullOrEmpty(name))
            {
                activeSet.Name = name;
                // Rebuilds the combo items so the renamed set shows its new text.
                comboBoxSets.UpdateComboItems();
            }
        }

        private void OnCancel()
        {
            // OK and Cancel only set DialogResult and close the form; ShowRulesDlg reads that
            // result.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnOk()
        {
            DialogResult = DialogResult.OK;
            Close();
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
            this.ClientSize = new Size(525, 305);
            this.Name = "FormCamRules";
            this.Text = "FormCamRules";
            this.ResumeLayout(false);
        }
    }
}
