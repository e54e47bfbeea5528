/*
 * Shows a modal dialog for choosing a plasma material and thickness, and compares the chosen
 * thickness with the model's geometric thickness. ShowDlg builds the form and returns its Material
 * only when the user confirms with OK. The constructor seeds a consumable controller with the
 * model's current material and thickness, and builds the selection services. It then hosts a
 * selection view in the panel and subscribes to the controller, so each selection change refreshes
 * the thickness labels. OK turns the controller's active selection into a new JD2Material.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SOLSAREL.Models;
using Solsarel.Tech.Plasma;
using Solsarel.Tech.Plasma.Gui.Selection;
using Solsarel.Tech.Plasma.Gui.Selection.Winforms;
using Solsarel.Core;
using Solsarel.Core.Mvvm;
using Solsarel.Core.Factory;
using Solsarel.Core.Reactive;
using Solsarel.Core.Translation;
using Solsarel.Core.Units;
using Solsarel.Tech.Plasma.Piercing;
using SOLSAREL.PlasmaTech;
using GALRERIO.Cad.Translator;
using SOLSAREL.Units;


namespace SOLSAREL.CamViewBase
{
	public partial class FormPlasmaMat : Form
	{
		/// <summary>
		/// Returns null when the dialog closes any way other than OK; Material is read before the
		/// form is disposed.
		/// </summary>
		public static JD2Material ShowDlg(CamModelBase model, PlasmaTechRepository repo) {
			JD2Material result = null;
			FormPlasmaMat frm = new FormPlasmaMat(model, repo);
			if (frm.ShowDialog() == DialogResult.OK) {
				result = frm.Material;
			}
			frm.Dispose();
			return result;
		}
		public FormPlasmaMat()
		{
			InitializeComponent();
		}


		IPlasmaConsumableController controller;
		
		PlasmaTechSelectionVmCommonServices commonServices;
		
		/// <summary>
		/// The controller must exist and hold the model's selection before the view model is built
		/// and before UpdateLabels reads controller.Selection.
		/// </summary>
		public FormPlasmaMat(CamModelBase model, PlasmaTechRepository repo)
			: this()
		{
			this.model = model;
			this.Material = model.Material;

			var schedulerProvider = new SOLSAREL.PlasmaTech.WinformsRuntimeSchedulers();

			controller = new PlasmaConsumableController(repo);
			controller.SelectMaterial(this.Material.Material);
			controller.SelectThickness(this.Material.Thickness);
			commonServices = new PlasmaTechSelectionVmCommonServices(
				schedulerProvider, new NoTranslationTranslator(System.Globalization.CultureInfo.CurrentCulture), new DefaultUnitDetailProvider(),
				new PlasmaTechSelectionVmFactory()
				);

			var ctrl = new MaterialSelectionView();
			ctrl.ViewModel = new MaterialSelectionVm(commonServices, controller);
			ctrl.Dock = DockStyle.Fill;
			this.panelMaterialPlaceholder.Controls.Add(ctrl);

			// UpdateLabels is also called directly, so the labels show the initial selection
			// whether or not a change event has fired.
			controller.PropertyChanged += Controller_PropertyChanged;
			UpdateLabels();
		}

		private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateLabels();
		}

		/// <summary>
		/// Both labels are blanked when no thickness is active or the model has no geometric
		/// thickness; otherwise both values and their difference are shown.
		/// </summary>
		private void UpdateLabels()
		{
			this.labelThickDiff.ForeColor = Color.Black;
			if (controller.Selection.ActiveThickness == null) {
				labelGeoThick.Text = "";
				labelThickDiff.Text = "";
				return;
			}
			if (this.model.HasGeometricThickness()) {
				double geoThick = this.model.GetGeometricThickness();
				// The selected thickness is scaled by 25.4 before the comparison; for example,
				// Thickness 0.25 gives 6.35, so a geometric 6.0 gives diff 0.35.
				double matThick = controller.Selection.ActiveThickness.Thickness * 25.4;
				double diff = Math.Abs(geoThick - matThick);

				// A geometric thickness of exactly 0 always shows green, whatever the difference.
				if (diff > TubeCamModel.MAX_MAT_THICKNESS_DIFF_HINT && geoThick != 0) {
					labelThickDiff.ForeColor = Color.Red;
				} else {
					labelThickDiff.ForeColor = Color.Green;
				}

				// Values are formatted to two decimals in the global display unit, and that unit's
				// name is put in the brackets.
				string valueDiff = GlobalUnitSystem.ToDisplayLengthString(diff, 2); 
				string valueGeo = GlobalUnitSystem.ToDisplayLengthString(geoThick, 2);
				string unit = GlobalUnitSystem.LengthName();

				labelGeoThick.Text = string.Format("Geometrical thickness: {0} [{1}]", valueGeo, unit );
				labelThickDiff.Text = string.Format("Difference geometrical thickness vs material: {0} [{1}]", 
					valueDiff, unit);
			} else {
				labelGeoThick.Text = "";
				labelThickDiff.Text = "";
				labelThickDiff.ForeColor = Color.Green;
			}
		}

		JD2Material material;
		public JD2Material Material
		{
			get { return material; }
			set { material = value; }
		}
		CamModelBase model;

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Builds a new JD2Material from the controller's active material and thickness,
			// replacing the one copied from the model.
			ConsumableSelectionState state = controller.Selection;

			Material mat = state.ActiveMaterial;
			MaterialThicknessWrapper thick = state.ActiveThickness;
			this.material = new JD2Material(mat, thick);
			// Setting DialogResult makes ShowDialog return OK, which ShowDlg checks.
			DialogResult = DialogResult.OK;
			this.Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}
