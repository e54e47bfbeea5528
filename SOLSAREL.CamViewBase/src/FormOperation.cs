/*
 * Edits one machining Operation in a modal dialog and returns it to the caller. ShowDlg builds the
 * form through the private constructor, which fills the layer and contour combos, loads the
 * operation into the controls through the Operation setter, then fills the tool combo. It then
 * pushes the tool's plasma data into a PlasmaConsumableController and attaches selection views
 * that share that controller. The controller's current Selection feeds the kerf labels, the
 * automatic offset value and, when OK is pressed, the plasma data written back by UpdateOperation.
 * Tool type choice decides which group boxes are visible.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using Solsarel.Core.Factory;
using Solsarel.Core.Reactive;
using Solsarel.Core.Translation;
using Solsarel.Core.Units;
using Solsarel.Tech.Plasma;
using Solsarel.Tech.Plasma.Gui.Selection;
using Solsarel.Tech.Plasma.Gui.Selection.Winforms;
using SOLSAREL.PlasmaTech;
using Newtonsoft.Json;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SOLSAREL.Units;

namespace SOLSAREL.CamViewBase
{
    /// <summary>
    /// Stellt eine Form zum Editieren einer Operation zur
    /// Verfuegung.
    /// Die verwendet alternatov auch das PlasmaRepository zur
    /// Einstellung der Strompraameter. 
    /// </summary>
    public partial class FormOperation : Form
    {
        /// <summary>
        /// Source of CamModel, AppContext and the AddOperations call used by the all-layers button.
        /// </summary>
        private CamModelViewBase modelViewBase;
        private IJD2AppContext context;
        private PlasmaConsumableController controller;
        private PlasmaTechSelectionVmCommonServices commonServices;
        private CamModelBase model;
        private Operation operation;
        private Layers layers;
        private PlasmaTechRepository repo;
        /// <summary>
        /// True when no operation was passed in, so a fresh Operation is being created; together
        /// with an empty operation list this shows the all-layers button.
        /// </summary>
        private bool isInAddMode;
        private JD2Material material;
        private ComboBoxRulesSet comboBoxCamRules;

        /// <summary>
        /// Returns the edited operation on OK, or null on Cancel or after the all-layers button. In
        /// edit mode the returned object is the same instance that was passed in, changed in place
        /// by UpdateOperation; in add mode it is the new Operation the constructor made.
        /// </summary>
        public static Operation ShowDlg(CamModelViewBase modelViewBase, PlasmaTechRepository repo, Operation operation = null)
        {
            FormOperation dlg = new FormOperation(modelViewBase, repo, operation);
            DialogResult r = dlg.ShowDialog();

            Operation res = null;
            if (r == DialogResult.OK)
                res = dlg.Operation;

            dlg.Dispose();
            return res;
        }

        /// <summary>
        /// Runs only InitializeComponent, so model, controller, layers and repo stay null; the
        /// other methods depend on the private constructor's setup.
        /// </summary>
        public FormOperation()
        {
            InitializeComponent();
        }


        private FormOperation(CamModelViewBase modelViewBase, PlasmaTechRepository repo, Operation operation = null)
        {
            InitializeComponent();
            unitTextBoxLeadIn.LabelText = TR.Translate("Lead in length");
            unitTextBoxLeadOut.LabelText = TR.Translate("Lead out length");
            unitTextBoxOvercut.LabelText = TR.Translate("Overcut length");
            labelName.Text = TR.Translate("Name");
            labelToolType.Text = TR.Translate("Tool Type");

            labelLayer.Text = TR.Translate("Layer");

            this.model = modelViewBase.CamModel;
            this.modelViewBase = modelViewBase;
            this.context = modelViewBase.AppContext;
            this.controller = new PlasmaConsumableController(repo);
            commonServices = new PlasmaTechSelectionVmCommonServices(new WinformsRuntimeSchedulers(),
                                                                    new NoTranslationTranslator(CultureInfo.CurrentCulture),
                                                                    new DefaultUnitDetailProvider(),
                                                                    new PlasmaTechSelectionVmFactory());

            material = model.Material;
            layers = model.Layers;
            this.repo = repo;
            isInAddMode = false;


            // The layer and contour combos must be filled before the Operation setter runs,
            // because the setter selects items from them by value.
            InitComboBoxes();

            if (operation == null)
            {
                isInAddMode = true;
                operation = new Operation();
                operation.Name = "";

                Layer l = layers.Children.FirstOrDefault();
                if (l != null)
                    operation.LayerID = l.ID;
            }

            // At this point the tool combo is still empty, so the SelectedIndexChanged handlers
            // fired by the setter skip their tool-dependent work through HasTooltype.
            Operation = operation;
            InitToolComboBoxes();

            //Editor für Rules erstellen
            InitRulesPanel();


            // SelectPlasmaData must run before MakeCutsettingsUI so the views are bound to a
            // controller that already holds the operation's selection, and before UpdateUI so the
            // kerf labels can be filled.
            SelectPlasmaData();
            MakeCutsettingsUI();
            UpdateUI();
            UpdateVisibleControls();
        }


        /// <summary>
        /// Erstellt die Eingabe für Regeln.
        /// </summary>
        private void InitRulesPanel()
        {
            //UI-Inhalte
            groupBoxRules.Height = 45;
            // The builder lays controls out left to right inside groupBoxRules: a rules combo 200
            // wide, then a "..." button 40 wide that opens the rules editor.
            UiHBuilder hBuilder = new UiHBuilder(groupBoxRules, context.Images, 10, 5);
            comboBoxCamRules = hBuilder.AddControl<ComboBoxRulesSet>(new ComboBoxRulesSet(CamRulesLibrary.Instance), 200);
            hBuilder.AddButton("...", OnEditRules, -1, 40);

            //Einstellung
            checkBoxUseCamRule.Checked = Operation.RuleSet.Count > 0;
            checkBoxUseCamRule.CheckedChanged += CheckBoxUseCamRule_CheckedChanged;
        }

        private void CheckBoxUseCamRule_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }


        private void OnEditRules()
        {
            FormCamRules.ShowRulesDlg(context);
        }

        /// <summary>
        /// Laedt die letzten Plasmadaten basierend auf dem Material
        /// </summary>
        private void LoadLastSettings()
        {
            if (material == null)
                return;

            try
            {
                // One stored entry per material id, e.g. material id 12 reads key
                // "Operation.V1.12"; StoreCurrentSettings writes the same key. Any parse or lookup
                // failure is swallowed and the controller keeps its current selection.
                string key = string.Format("Operation.V1.{0}", material.Material.Id);
                string so = SOLSAREL.Config.ResourceManager.GetString(key, null);
                if (!string.IsNullOrEmpty(so))
                {
                    ConsumableSelectionState state = JsonConvert.DeserializeObject<ConsumableSelectionState>(so);
                    controller.SelectMany(state);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Speichert die aktuellen ausgewählten 
        /// Plasmadaten.
        /// </summary>
        private void StoreCurrentSettings()
        {
            if (material == null)
                return;

            try
            {
                string key = string.Format("Operation.V1.{0}", material.Material.Id);
                // Only the controller's current selection is saved, as JSON; a null selection
                // stores nothing and any exception is swallowed so OK still completes.
                ConsumableSelectionState state = controller.Selection;
                if (state != null)
                {
                    string so = JsonConvert.SerializeObject(state);
                    SOLSAREL.Config.ResourceManager.StoreObject(key, so);
                }
            }
            catch
            {

            }
        }

        public void UpdateUI()
        {
            MachineTool tool = Operation.Tool;
            labelRepoName.Text = string.Format("Machine file: {0}", repo.Description.Name);
            // Reads material without a null check, so the constructor's material must be set by
            // this point.
            labelMaterial.Text = string.Format("Material: {0} | Thickness: {1}",
                                        material.Material.Name.Trim(),
                                        material.Thickness.FriendlyName);

            // Setting SelectedItem to a different item raises
            // comboBoxToolType_SelectedIndexChanged, which refreshes visibility and rewrites the
            // name box from tool and layer.
            comboBoxToolType.SelectedItem = FindTool(tool.ToolType);

            double geomThickness = model.GetGeometricThickness();
            double materialThickness = material.ThicknessMM;
            // Example: geometric thickness 3.0 and material thickness 2.0 give delta 1.0; the
            // label turns red only if that exceeds MAX_MAT_THICKNESS_DIFF_HINT and the geometric
            // thickness is not zero, otherwise it stays green.
            double delta = Math.Abs(geomThickness - materialThickness);
            // Setting this radio button raises radioButtonOffset_CheckedChanged, so visibility and
            // the kerf labels refresh as a side effect.
            radioButtonUseManualOfset.Checked = operation.UseManualOffset;
            unitTextBoxManualOffset.Value = operation.ManualOffset;
            UpdateKerfWidtLabel();



            if (delta > TubeCamModel.MAX_MAT_THICKNESS_DIFF_HINT && !geomThickness.IsZero())
                labelMaterial.ForeColor = Color.Red;
            else
                labelMaterial.ForeColor = Color.Green;

            groupBoxRules.Visible = checkBoxUseCamRule.Checked;
        }

        /// <summary>
        /// Derives display and offset values from the controller's active cut setting; any
        /// exception, such as a missing selection or no contour method chosen, hides both kerf
        /// labels instead of failing.
        /// </summary>
        private void UpdateKerfWidtLabel()
        {
            try
            {
                var state = controller.Selection;
                if (state.ActiveCutSetting == null)
                    return;

                // Kerf goes through InchToMM before display; if that is the usual factor 25.4, a
                // kerf of 0.06 becomes 1.524 and the half kerf 0.762.
                double kerf = state.ActiveCutSetting.Kerf.InchToMM();
                labelKerfWidth.Text = TR.Translate("Kerf Width : ") + kerf.ToDisplayLengthStringWithUnits(3);
                labelKerfWidth.Visible = true;

                double halfKerf = 0.5 * kerf;
                labelHalfCutWidth.Text = TR.Translate("Half Kerf Width (offset) : ") + halfKerf.ToDisplayLengthStringWithUnits(3);
                labelHalfCutWidth.Visible = true;

                //Wenn inside/outside verwendet wird dann offset in der offset-textbox anzeigen
                if (!radioButtonUseManualOfset.Checked)
                {
                    // Automatic offset sign follows the contour method: inside offset negates the
                    // half kerf, so 0.762 is written as -0.762, while outside and no offset keep
                    // it positive. With manual offset chosen the user's value is left alone.
                    if (GetContourOffsetType() == ContourMethod.InsideOffset)
                        halfKerf = -halfKerf;

                    unitTextBoxManualOffset.Value = halfKerf;
                }
            }
            catch
            {
                labelKerfWidth.Visible = false;
                labelHalfCutWidth.Visible = false;
            }
        }

        /// <summary>
        /// Im Combo nach einem Tooltyp suchen.
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        private ToolComboItem FindTool(MachineToolType m)
        {
            // Items are new ToolComboItem instances, so matching is by ToolType value rather than
            // by reference; with no match it returns null and clears the selection.
            foreach (ToolComboItem t in comboBoxToolType.Items)
            {
                if (t.ToolType == m)
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Loads every field except the tool into the controls; the tool type is selected later by
        /// UpdateUI and its plasma data by SelectPlasmaData. Assigning the same instance again does
        /// nothing.
        /// </summary>
        public Operation Operation
        {
            get { return operation; }
            set
            {
                if (value == operation)
                    return;

                operation = value;
                comboBoxLayers.SelectedItem = layers.GetFirstById(operation.LayerID);
                comboBoxContourMethod.SelectedItem = Find(operation.ContourMethod);
                textBoxName.Text = operation.Name;
                textBoxComment.Text = operation.Comment;
                unitTextBoxLeadIn.Value = operation.LeadinLength;
                unitTextBoxLeadOut.Value = operation.LeadOutLength;
                unitTextBoxOvercut.Value = operation.OvercutLength;
                // The operation stores the modifier as a fraction and the box shows percent, e.g.
                // 0.85 is shown as 85; UpdateOperation multiplies by 0.01 on the way back.
                textBoxValueDoubleFeedrateModifier.Value = operation.FeedrateModifier * 100;
                unitTextBoxDeflection.Value = operation.Deflection;
                unitTextBoxMaxSegLength.Value = operation.MaxSegmentLength;
                unitTextBoxDrillRPlane.Value = operation.DrillRPlane;
                unitTextBoxDrillDepth.Value = operation.DrillDepth;
                unitTextBoxDrillFeedrate.Value = operation.DrillFeedrate;
                textBoxValueCoolantDwell.Value = operation.CoolantDwellSeconds;

                checkBoxEnableCoolant1.Checked = operation.EnableCoolant1;
                checkBoxEnableCoolant2.Checked = operation.EnableCoolant2;
                checkBoxEnablePneumaticStabilizer.Checked = operation.EnablePneumaticStabilizer;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Detaches from the controller so later property changes no longer call into the
            // closed form's controls.
            controller.PropertyChanged -= ConsumableVM_PropertyChanged;
        }

        private void MakeCutsettingsUI()
        {
            // Two views are built, each with its own view model but both wrapping the same
            // controller, so a change in either moves controller.Selection that the other and the
            // kerf labels read.
            ISchedulerProvider schedulerProvider = new WinformsRuntimeSchedulers();

            ConsumableSelectionView ui = new ConsumableSelectionView();
            ConsumableSelectionVm vm = new ConsumableSelectionVm(commonServices, controller);
            ui.ViewModel = vm;
            ui.Dock = DockStyle.Fill;
            panelPlasmaTechPlaceholder.Controls.Add(ui);

            CutSettingSelectionView ui2 = new CutSettingSelectionView();
            CutSettingSelectionVm vm2 = new CutSettingSelectionVm(commonServices, controller);
            ui2.ViewModel = vm2;
            ui2.Dock = DockStyle.Fill;
            panelCutSettings.Controls.Add(ui2);

            //Kerf-Breite aktualisieren
            controller.PropertyChanged += ConsumableVM_PropertyChanged;
        }

        private void ConsumableVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //Kerf-Breite aktualisieren
            UpdateKerfWidtLabel();
        }

        /// <summary>
        /// Inits the tool combo boxes.
        /// </summary>
        private void InitToolComboBoxes()
        {
            // Fixed list of five tool types, in this order; FindTool and GetToolType depend on the
            // items being ToolComboItem.
            comboBoxToolType.Items.Clear();

            comboBoxToolType.Items.Add(new ToolComboItem() { ToolType = MachineToolType.Scriber });
            comboBoxToolType.Items.Add(new ToolComboItem() { ToolType = MachineToolType.Plasma });
            comboBoxToolType.Items.Add(new ToolComboItem() { ToolType = MachineToolType.Marker });
            comboBoxToolType.Items.Add(new ToolComboItem() { ToolType = MachineToolType.DrillHead1});
            comboBoxToolType.Items.Add(new ToolComboItem() { ToolType = MachineToolType.DrillHead2});
        }

        private ComboMethodItem Find(ContourMethod m)
        {
            foreach (ComboMethodItem en in comboBoxContourMethod.Items)
            {
                if (en.Method == m)
                    return en;
            }
            return null;
        }

        private void InitComboBoxes()
        {
            // Replaces the designer's items; Find casts every item to ComboMethodItem, so plain
            // string entries left in the combo would make its foreach throw InvalidCastException.
            comboBoxLayers.Items.Clear();
            foreach (Layer l in layers.Children)
            {
                comboBoxLayers.Items.Add(l);
            }
            // The first layer is preselected, or nothing when the model has no layers; the
            // Operation setter later replaces this with the operation's layer.
            comboBoxLayers.SelectedItem = layers.Children.FirstOrDefault();

            comboBoxContourMethod.Items.Clear();
            comboBoxContourMethod.Items.Add(new ComboMethodItem()
            {
                Method = ContourMethod.InsideOffset
            }
            );

            comboBoxContourMethod.Items.Add(new ComboMethodItem()
            {
                Method = ContourMethod.OutsideOffset
            });

            comboBoxContourMethod.Items.Add(new ComboMethodItem()
            {
                Method = ContourMethod.NoOffset
            });

        }

        /// <summary>
        /// Runs on every value change of the three lead fields and marks each negative one. A NaN
        /// value compares false with 0, so an empty or NaN entry shows no error.
        /// </summary>
        private void UpdateError()
        {
            errorProvider.Clear();
            errorProvider.SetIconAlignment(unitTextBoxLeadIn, ErrorIconAlignment.MiddleRight);
            errorProvider.SetIconAlignment(unitTextBoxLeadOut, ErrorIconAlignment.MiddleRight);
            errorProvider.SetIconAlignment(unitTextBoxOvercut, ErrorIconAlignment.MiddleRight);
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            errorProvider.SetError(unitTextBoxLeadIn, "");
            errorProvider.SetError(unitTextBoxLeadOut, "");
            errorProvider.SetError(unitTextBoxOvercut, "");

            if (unitTextBoxLeadIn.Value < 0)
                errorProvider.SetError(unitTextBoxLeadIn, TR.Translate("Lead in length cannot be smaller then 0"));

            if (unitTextBoxLeadOut.Value < 0)
                errorProvider.SetError(unitTextBoxLeadOut, TR.Translate("Lead out length cannot be smaller then 0"));

            if (unitTextBoxOvercut.Value < 0)
                errorProvider.SetError(unitTextBoxOvercut, TR.Translate("Overcut length cannot be smaller then 0"));


        }



        /// <summary>
        /// With stored plasma data the full selection is restored, but material and thickness
        /// always come from the model, not from the stored data. Without it only material and
        /// thickness are set and every other choice is null for the user to pick.
        /// </summary>
        private void SelectPlasmaData()
        {
            var mat = material;
            MachineTool tool = this.Operation.Tool;
            if (tool.PlasmaData != null)
            {
                var data = tool.PlasmaData;
                ConsumableSelectionState state = new ConsumableSelectionState(mat.Material, mat.Thickness,
                                                        data.ConsumableGroup,
                                                        data.PlasmaGas,
                                                        data.ShieldGas,
                                                        data.PlasmaProcess,
                                                        data.Quality,
                                                        data.CutSetting,
                                                        data.Unit,null);

                controller.SelectMany(state);

                return;
            }


            ConsumableSelectionState s = new ConsumableSelectionState(mat.Material, mat.Thickness, null, null, null, null, null, null, null, null);
            controller.SelectMany(s);
        }


        /// <summary>
        /// Buttonclick.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Focus(); //Sonst wird der aktuelle Wert nicht übernommen, wenn die Schrift noch in eingabemodus ist.
            // Controls are copied into the operation before the selection is stored; both read the
            // same controller.Selection.
            UpdateOperation();

            // Plasmadaten speichern
            StoreCurrentSettings();



            DialogResult = DialogResult.OK;
            Close();
        }

        private void UpdateOperation()
        {
            // Writes straight into the dialog's own Operation, which in edit mode is the caller's
            // instance.
            Operation opr = Operation;
            Layer layer = GetSelectedLayer();

            UpdateOperation(opr, layer);
        }

        /// <summary>
        /// Copies every control into opr; also used by the all-layers button with a fresh Operation
        /// and each layer in turn. GetToolType and GetContourOffsetType need a selected item in
        /// their combos.
        /// </summary>
        private void UpdateOperation(Operation opr, Layer layer)
        {
            opr.ContourMethod = GetContourOffsetType();
            opr.Tool.ToolType = GetToolType();

            var cutVm = controller.Selection;
            // Plasma data is rebuilt from the controller's active choices on every call, even when
            // the tool is not plasma.
            opr.Tool.PlasmaData = new JD2PlasmaData(cutVm.ActiveMaterial, cutVm.ActiveShieldGas, cutVm.ActivePlasmaGas,
                                                    cutVm.ActiveQuality, cutVm.ActiveConsumableGroup, cutVm.ActiveCutSetting, cutVm.ActiveProcess, cutVm.ActiveLinearUnits);

            if (layer != null)
                opr.LayerID = layer.ID;

            opr.Name = textBoxName.Text;
            opr.Comment = textBoxComment.Text;
            // An empty name falls back to "OP_Layer" plus the layer name, e.g. layer "Cut" gives
            // "OP_LayerCut".
            if (layer != null && string.IsNullOrEmpty(opr.Name))
                opr.Name = string.Format("OP_Layer{0}", layer.Name);

            opr.UseManualOffset = UseManualOffset;
            opr.ManualOffset = unitTextBoxManualOffset.Value;

            opr.LeadinLength = unitTextBoxLeadIn.Value;
            opr.LeadOutLength = unitTextBoxLeadOut.Value;
            opr.OvercutLength = unitTextBoxOvercut.Value;
            opr.FeedrateModifier = textBoxValueDoubleFeedrateModifier.Value * 0.01;
            opr.Deflection = unitTextBoxDeflection.Value;
            opr.MaxSegmentLength = unitTextBoxMaxSegLength.Value;

            opr.DrillFeedrate = unitTextBoxDrillFeedrate.Value;
            opr.DrillDepth = unitTextBoxDrillDepth.Value;
            opr.DrillRPlane = unitTextBoxDrillRPlane.Value;

            opr.CoolantDwellSeconds = textBoxValueCoolantDwell.Value;
            opr.EnableCoolant1 = checkBoxEnableCoolant1.Checked;
            opr.EnableCoolant2 = checkBoxEnableCoolant2.Checked;
            opr.EnablePneumaticStabilizer = checkBoxEnablePneumaticStabilizer.Checked;

            if (string.IsNullOrEmpty(Operation.Name))
                opr.Name = "Operation";

            // With the rule box checked but no set chosen, the operation keeps its previous rule
            // set; unchecked always clears it to an empty set.
            if (checkBoxUseCamRule.Checked)
            {
                CamRulesSet s = comboBoxCamRules.SelectedSet;
                if (s != null)
                    opr.RuleSet = s;
            }
            else
                opr.RuleSet = CamRulesSet.EmptySet();
        }

        private Layer GetSelectedLayer()
        {
            return comboBoxLayers.SelectedItem as Layer;
        }

        private MachineToolType GetToolType()
        {
            ToolComboItem i = comboBoxToolType.SelectedItem as ToolComboItem;
            // The as-cast yields null when nothing is selected, and reading ToolType then throws
            // NullReferenceException, so callers check HasTooltype first or rely on a selection.
            return i.ToolType;
        }

        private ContourMethod GetContourOffsetType()
        {
            ComboMethodItem i = comboBoxContourMethod.SelectedItem as ComboMethodItem;
            // Same precondition as GetToolType; UpdateKerfWidtLabel catches the exception when no
            // method is selected.
            return i.Method;
        }


        /// <summary>
        /// Cancel-Click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {

            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void comboBoxToolType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateVisibleControls();
            UpdateTextBox();
        }

        /// <summary>
        /// Passt an, welche Eingabe fuer welchen Operationstyp 
        /// sinnvoll ist. bzw. verfuegbar ist.
        /// </summary>
        private void UpdateVisibleControls()
        {
            if (!HasTooltype())
                return;
            MachineToolType tp = GetToolType();

            panelPlasmaTechPlaceholder.Visible = tp == MachineToolType.Plasma;
            panelCutSettings.Visible = tp == MachineToolType.Plasma;

            comboBoxContourMethod.Visible = tp == MachineToolType.Plasma;
            unitTextBoxLeadIn.Visible = tp == MachineToolType.Plasma;
            unitTextBoxLeadOut.Visible = tp == MachineToolType.Plasma;
            unitTextBoxOvercut.Visible = tp == MachineToolType.Plasma;
            groupBoxOffset.Visible = tp == MachineToolType.Plasma;
            groupBoxLeadin.Visible = tp == MachineToolType.Plasma;
            labelContourMethod.Visible = tp == MachineToolType.Plasma;

            // Coolant pump 2 is forced on for either drill head and off for every other tool,
            // overriding the value the Operation setter loaded each time this runs.
            if (tp == MachineToolType.DrillHead1 || tp == MachineToolType.DrillHead2)
                checkBoxEnableCoolant2.Checked = true;            
            else
                checkBoxEnableCoolant2.Checked = false;


            // Manual offset disables the contour method combo and enables the offset box;
            // automatic mode does the reverse, and UpdateKerfWidtLabel then fills the box itself.
            comboBoxContourMethod.Enabled = !UseManualOffset;
            unitTextBoxManualOffset.Enabled = UseManualOffset;

            // Offered only when creating the first operation of a model, i.e. in add mode with an
            // empty operation list.
            buttonMakeOperationsForAllLyers.Visible = isInAddMode && model.Operations.Count == 0;

            groupBoxDrill.Visible = (tp == MachineToolType.DrillHead1) || (tp == MachineToolType.DrillHead2);
        }
        

        private bool UseManualOffset
        {
            get
            {
                return radioButtonUseManualOfset.Checked;
            }
        }

        private bool HasTooltype()
        {
            return comboBoxToolType.SelectedItem != null;
        }

        /// <summary>
        /// Layeraenderung
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxLayers_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTextBox();
        }

        /// <summary>
        /// Regenerates the name as tool and layer, e.g. Plasma on layer "Cut" gives
        /// "Plasma_Layer_Cut", replacing any typed name; nothing happens without a tool or layer.
        /// </summary>
        private void UpdateTextBox()
        {
            if (!HasTooltype())
                return;
            MachineToolType tp = GetToolType();
            Layer layer = GetSelectedLayer();

            if (layer != null)
            {
                string name = string.Format("{0}_Layer_{1}", tp.ToString(), layer.Name);
                textBoxName.Text = name;
            }
        }

        private void radioButtonOffset_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibleControls();
            UpdateKerfWidtLabel();
        }

        private void comboBoxContourMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateKerfWidtLabel();
        }

        private void groupBoxLeadin_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Operation-Generierung fuer alle Layer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonMakeOperationsForAllLyers_Click(object sender, EventArgs e)
        {
            //Für jeden Layer hier eine Operation machen.
            List<Operation> lst = new List<Operation>();
            // Every layer gets its own new operation built from the current control values, with
            // the generated name replacing the one from UpdateOperation.
            MachineToolType t = GetToolType();
            foreach (Layer l in model.Layers.Children)
            {
                Operation opr = new Operation();
                UpdateOperation(opr, l);
                opr.Name = string.Format("{0}_Layer_{1}", t.ToString(), l.Name);
                lst.Add(opr);
            }

            // The operations go to the model directly; the dialog then closes with Cancel so
            // ShowDlg returns null and the caller adds nothing further. Plasma settings are not
            // stored on this path.
            modelViewBase.AddOperations(lst);


            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Combo entry whose ToString supplies the tool's display name from
        /// Operation.NameOfToolType.
        /// </summary>
        private class ToolComboItem
        {
            public MachineToolType ToolType;

            public override string ToString()
            {
                return SOLSAREL.Models.Operation.NameOfToolType(ToolType);
            }
        }

        /// <summary>
        /// Combo entry whose ToString supplies the contour method's display name; Find matches
        /// entries by their Method value.
        /// </summary>
        private class ComboMethodItem
        {
            public ContourMethod Method;

            public override string ToString()
            {
                return SOLSAREL.Models.Operation.NameOfContourMethod(Method);
            }
        }
    }
}
