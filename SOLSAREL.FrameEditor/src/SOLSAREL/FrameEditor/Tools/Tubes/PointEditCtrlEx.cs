/*
 * Edits one tube point (FEXYZPoint) in a WinForms user control. The control shows the point's
 * absolute, relative and angle coordinate rows, its polar length and angles, reference point data,
 * bend radius, cam marker, extension and wedge settings on tabs that are added or removed to suit
 * the point. SetPoint stores the point and its neighbours, then calls UpdateControls, which fills
 * every control inside an UpdateCounter begin/end block; the event handlers return early while in
 * update, so filling the controls doesn't write back into the model. User edits write straight
 * into the point and then go through RaisePointsChanged, which runs HasError, copies the polar and
 * cam marker state into the point and fires PointChanged. Activate and SelectPoint tell the host
 * when this control gets focus or when a point or axis should be picked in the view.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using System.Collections.Generic;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units;

namespace SOLSAREL.FrameEditor.Tools.Tubes
{
	public partial class PointEditCtrlEx : UserControl
	{
		#region Private Enums
		/// <summary>
		/// Keys of the Rows dictionary; each value is one line of three checkbox/textbox pairs plus
		/// its label.
		/// </summary>
		private enum RowType
		{
			Absolute,
			Relative,
			Angle
		}
		/// <summary>
		/// Names a column; checkBox_CheckedChanged uses it to find the same axis in all three rows.
		/// </summary>
		private enum ColumnType
		{
			X,
			Y,
			Z,
		}
		/// <summary>
		/// Chooses the conversion in CoordItem: Length goes through GlobalUnitSystem display units,
		/// Angle is shown in degrees and kept in radians.
		/// </summary>
		private enum UnitType {
			Length, Angle
		}
		#endregion

		/// <summary>
		/// holds information to display the checkbox, textbox and latest value of component.
		/// </summary>
		private class CoordItem
		{
			public CheckBox Checkbox;
			public TextBox Textbox;
			/// <summary>
			/// Set by SetDirty after a text edit; while false, Value returns the cached number
			/// without parsing the text.
			/// </summary>
			bool dirty;
			/// <summary>
			/// Cached value in internal units (length units or radians); NaN means no value.
			/// </summary>
			double value = double.NaN;
			public UnitType UnitType {get; private set;}
			public FEXYZComp Component {get; private set;}
			public CoordItem(CheckBox checkbox, TextBox textbox) {
				this.Checkbox = checkbox;
				this.Textbox = textbox;
			}
			/// <summary>
			/// puts the component into the control.
			/// </summary>
			public void SetComponent( FEXYZComp comp, UnitType unitType) {
				UnitType = unitType;
				Component = comp;
				// Setting Checked raises checkBox_CheckedChanged on the host control, which
				// returns early because UpdateControls holds the update block.
				this.Checkbox.Checked = comp.IsChecked;
				Textbox.Enabled = IsChecked();
				SetValue(comp.Value);
				// The text is blanked after SetValue, so the box shows empty while the cached
				// value still holds comp.Value.
				if (!comp.IsValid)
				{
					Textbox.Text = "";
				}
			}
			internal void Hide() {
				Textbox.Visible = false;
				Checkbox.Visible = false;
			}
			public void Show() {
				Textbox.Visible = true;
				Checkbox.Visible = true;
			}
			internal bool IsChecked() {
				return Checkbox.Checked;

			} 
			internal void SetChecked( bool isChecked) {
				Checkbox.Checked = isChecked;
				UpdateComponent();
			}
			/// <summary>
			/// Null or empty text is invalid; anything else must pass double.TryParse with the
			/// current culture.
			/// </summary>
			static internal bool IsvalidDouble(string text) {
				if (string.IsNullOrEmpty(text)) {
					return false;
				}
				double value;
				return double.TryParse(text, out value);
			}
			/// <summary>
			/// Parses the text only when dirty. If the text doesn't parse, the previous cached
			/// value is kept and dirty is still cleared, so later calls return that older value.
			/// </summary>
			internal double Value() {
				if (!dirty) {
					return value;
				}
				if (IsvalidDouble(Textbox.Text)) {
					value = FromDisplay(double.Parse(Textbox.Text));
				}
				dirty = false;
				return value;
			}
			/// <summary>
			/// NaN blanks the box and caches NaN. Otherwise the cache changes only when EqualValue
			/// reports a difference, and the text is always rewritten from the cache, rounded to
			/// two decimals.
			/// </summary>
			internal void SetValue( double v) {
				if (double.IsNaN(v)) {
					Textbox.Text = "";
					this.value = v;
					return;
				}
				if (!v.EqualValue(this.value)) {
					dirty = false;
					this.value = v;
				}
				Textbox.Text = ToDisplay(value);
			}
			private string ToDisplay(double v) {
				if (UnitType == UnitType.Length) {
					return GlobalUnitSystem.ToDisplayLengthString(v, 2);
				}
				// Example: 0.5236 rad is 30.0001 degrees, which rounds to 30 and shows as "30".
				return Math.Round(v.ToDegrees(),2).ToString();
			}
			private double FromDisplay(double v) {
				if (UnitType == UnitType.Length) {
					return GlobalUnitSystem.ToInternalLength(v);
				}
				// Reverses ToDisplay: the typed number is taken as degrees and stored as radians.
				return (v).ToRadians();
			}
			internal void SetDirty() {
				dirty = true;
			}
			internal bool IsDirty() {
				return dirty;
			}
			/// <summary>
			/// Pushes the checked state and the current value into the FEXYZComp. A NaN value
			/// leaves Component.Value untouched, so a blank box doesn't overwrite the model.
			/// Value() clears the dirty flag as a side effect.
			/// </summary>
			internal void UpdateComponent() {
				Component.IsChecked = IsChecked();
				Textbox.Enabled = IsChecked();
				double v = Value();
				if (!double.IsNaN(v)) {
					Component.Value = v;
				}
			}
			/// <summary>
			/// Only the checkbox is hidden; the textbox stays visible, so a slave point still shows
			/// its values.
			/// </summary>
			internal void EnableCheck(bool enableCheck) {
				Checkbox.Visible = enableCheck;
			}

			/// <summary>
			/// Same test as IsvalidDouble, applied to the current text; GetValidCount uses it for
			/// CoordsValid.
			/// </summary>
			internal bool IsValid() {
				if (string.IsNullOrEmpty(Textbox.Text)) {
					return false;
				}
				double parsed;
				if (!double.TryParse(Textbox.Text, out parsed)) {
					return false;
				}
				return true;
			}

			/// <summary>
			/// Clears the text only; the component and the cached value keep their numbers.
			/// </summary>
			internal void MakeBlank() {
				Textbox.Text = "";
			}
		}

		/// <summary>
		/// Groups one row's label and its X, Y and Z CoordItems so the whole row can be hidden,
		/// filled or counted together.
		/// </summary>
		private class PointRow
		{
			public RowType RowType;
			public CoordItem X;
			public CoordItem Y;
			public CoordItem Z;
			public Label Label;
			internal void Hide()
			{
				Label.Visible = false;
				X.Hide();
				Y.Hide();
				Z.Hide();
			}
			internal void Show()
			{
				Label.Visible = true;
				X.Show();
				Y.Show();
				Z.Show();
			}

			/// <summary>
			/// Compares by reference against the row's three checkboxes and three textboxes;
			/// FindRow uses it to map an event sender to its row.
			/// </summary>
			internal bool HasControl(Control control)
			{
				if(X.Checkbox == control)
				{
					return true;
				}
				if(Y.Checkbox == control)
				{
					return true;
				}
				if(Z.Checkbox == control)
				{
					return true;
				}
				if(X.Textbox == control)
				{
					return true;
				}
				if(Y.Textbox == control)
				{
					return true;
				}
				if(Z.Textbox == control)
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Throws if the control isn't one of this row's six boxes, so callers must first pick
			/// the row with HasControl or FindRow.
			/// </summary>
			internal ColumnType ColumnIndex(Control control)
			{
				if (X.Checkbox == control)
				{
					return ColumnType.X;
				}
				if (Y.Checkbox == control)
				{
					return ColumnType.Y;
				}
				if (Z.Checkbox == control)
				{
					return ColumnType.Z;
				}

				if (X.Textbox == control)
				{
					return ColumnType.X;
				}
				if (Y.Textbox == control)
				{
					return ColumnType.Y;
				}
				if (Z.Textbox == control)
				{
					return ColumnType.Z;
				}

				throw new Exception("Invalid control");
			}

			internal CoordItem Column(ColumnType column)
			{
				if (column == ColumnType.X)
				{
					return X;
				}
				if (column == ColumnType.Y)
				{
					return Y;
				}
				if (column == ColumnType.Z)
				{
					return Z;
				}
				throw new Exception("Invalid Column");
			}

			internal bool IsDirty()
			{
				return X.IsDirty() || Y.IsDirty() || Z.IsDirty();
			}

			/// <summary>
			/// Fills the three items from the model row; all three share the given unit type.
			/// </summary>
			internal void SetRow(FEXZYRow rowItem, UnitType unitType)
			{
				X.SetComponent(rowItem.X, unitType);
				Y.SetComponent(rowItem.Y, unitType);
				Z.SetComponent(rowItem.Z, unitType);
			}

			internal void EnableCheck(bool enableCheck)
			{
				X.EnableCheck(enableCheck);
				Y.EnableCheck(enableCheck);
				Z.EnableCheck(enableCheck);
			}

			/// <summary>
			/// Counts boxes whose text parses, from 0 to 3, whatever the checkbox state or row
			/// visibility.
			/// </summary>
			internal int GetValidCount() {
				int count = 0;
				if (X.IsValid()) {
					count++;
				}
				if (Y.IsValid()) {
					count++;
				}
				if (Z.IsValid()) {
					count++;
				}
				return count;
			}

			internal void MakeBlank() {
				X.MakeBlank();
				Y.MakeBlank();
				Z.MakeBlank();
			}
		}

		public event Action<PointEditCtrlEx> PointChanged;
		public event Action<PointEditCtrlEx> Activate;
		public event Action<PointEditCtrlEx,EditorSelectionMode> SelectPoint;

		/// <summary>
		/// Deep copy taken in SetPoint and exposed as OrginalPoint; the point field is the live
		/// object that the edits change.
		/// </summary>
		private FEXYZPoint orginalPoint;
		private FEXYZPoint point;
		/// <summary>
		/// Neighbours of the edited point; a null previousPoint marks the first point and a null
		/// nextPoint marks the last.
		/// </summary>
		private FEXYZPoint previousPoint;
		private FEXYZPoint nextPoint;

		UnitTextBox unitTextBoxBendRadius;
		Dictionary<RowType, PointRow> Rows;
		/// <summary>
		/// Set by typing in the reference value box and cleared by UpdateControls; UpdateRefPoint
		/// writes to the model only while it is set.
		/// </summary>
		bool relativeDirty = false;
		UnitTextBox extensionTextBox;

		internal FEXYZPoint Point { get => point;}
		internal FEXYZPoint PreviousPoint => previousPoint;
		internal FEXYZPoint OrginalPoint => orginalPoint;
		bool HasPreviousPoint=> previousPoint != null;

		public string Caption {
			get => labelCaption.Text;
			set => labelCaption.Text = value;
		}

		public ContextMenuStrip Menu {
			get => panelCaption.ContextMenuStrip;
			internal set => panelCaption.ContextMenuStrip = value;
		}

		ImageList appImages;
		FEWedgeComboBox comboBoxWedge;
		TabPage tabPageWedgeParams;

		/// <summary>
		/// Handlers check IsInUpdate so that control changes made in code are not treated as user
		/// edits.
		/// </summary>
		UpdateCounter update = new UpdateCounter();
		public PointEditCtrlEx(ImageList appImages)
		{
			this.appImages = appImages;
			InitializeComponent();
			Font = System.Drawing.SystemFonts.DefaultFont;
			MakeWedgePanel();

			//replace textbox with unitbox
			extensionTextBox = UnitTextBoxHelper.ReplaceTextWithUnitBox(textBoxExtension);
			// The extension box is swapped for a UnitTextBox before any values are loaded; its
			// ValueChanged writes point.Extension.
			extensionTextBox.LabelText = "Extension";
			extensionTextBox.ValueChanged += ExtensionTextBox_ValueChanged;
			extensionTextBox.ShowUnit = false;
			checkBoxFromEnd.Text = TR.Translate("Offset from next point");

			// The bend radius textbox is replaced by a unit box at the same place inside the bend
			// options group.
			unitTextBoxBendRadius = ReplaceTextWithUnitBox(textBoxBendRadius);
			unitTextBoxBendRadius.ValueChanged += UnitTextBoxBendRadius_ValueChanged;
			unitTextBoxBendRadius.LabelText = "Bend Radius";

			// The Coordinates and Ref Point tabs start removed; UpdateControls adds back the ones
			// the point needs.
			EnableXYZEdit(false);
			EnableRefPoint(false);
			unitTextBoxAzimuth.ValueChanged += PolarCoordinates_ValueChanged;
			unitTextBoxInclination.ValueChanged += PolarCoordinates_ValueChanged;
			unitTextBoxLength.ValueChanged += PolarCoordinates_ValueChanged;

			// The combo is filled before SelectedIndexChanged is attached, so the first fill
			// doesn't reach ComboBoxConType_SelectedIndexChanged.
			SetComboBoxItems(true);
			comboBoxConType.SelectedIndexChanged += ComboBoxConType_SelectedIndexChanged;
			//style
			BorderStyle = BorderStyle.None;

			Padding padding = Padding;
			padding.Bottom = 10;
			Padding = padding;
			toolTips.SetToolTip(panelCaption, TR.Translate("Right click for options"));
			toolTips.SetToolTip(labelA, TR.Translate("Toggle Absolute"));
			toolTips.SetToolTip(labelR, TR.Translate("Toggle Relative"));

			// Binds the designer check/text boxes to row and column positions; every coordinate
			// handler looks its sender up here, so this must exist before SetPoint runs.
			Rows = new Dictionary<RowType, PointRow>{
				{RowType.Absolute , new PointRow{
					RowType= RowType.Absolute,
					Label = labelA,
					X = new CoordItem(checkBoxAX, textBoxAX),
					Y = new CoordItem(checkBoxAY, textBoxAY),
					Z = new CoordItem(checkBoxAZ, textBoxAZ)
				}},
				{RowType.Relative, new PointRow{
					RowType= RowType.Relative,
					Label = labelR,
					X = new CoordItem(checkBoxRX, textBoxRX),
					Y = new CoordItem(checkBoxRY, textBoxRY),
					Z = new CoordItem(checkBoxRZ, textBoxRZ)
				}},
				{RowType.Angle, new PointRow{
					RowType= RowType.Angle,
					Label = labelAN,
					X = new CoordItem(checkBoxANX, textBoxANX),
					Y = new CoordItem(checkBoxANY, textBoxANY),
					Z = new CoordItem(checkBoxANZ, textBoxANZ)
				}}
			};
			//translations
			labelR.Text = TR.Translate("Relative");
			labelA.Text = TR.Translate("Absolute");
			labelAN.Text = TR.Translate("Angle ");
			buttonSelect.Text = TR.Translate("Driven by point (select in view)");
			checkBoxOnBend.Text = TR.Translate("On bend");
			checkBoxFromEnd.Text = TR.Translate("Distance measured from next point");
			checkBoxIsRelativeValue.Text = TR.Translate("Percentage value");
			checkBoxOverrideBendRadius.Text = TR.Translate("Override bend radius");
		}



		#region Wedge Stuff

		/// <summary>
		/// Builds the wedge tab in code. The page is not added to tabControl1 here;
		/// EnableWedgePanel adds it only when the connection type is Wedge.
		/// </summary>
		private void MakeWedgePanel()
		{
			//tab
			GroupBox groupBox = new GroupBox {Text = "Wedge parameters", Width = 300};
			UiVBuilder builder = new UiVBuilder(groupBox, appImages, 5, 5);
			builder.AddSpace(5);

			comboBoxWedge = builder.AddControl(new FEWedgeComboBox(),20);
			comboBoxWedge.SelectedValueChanged += ComboBoxWedge_SelectedValueChanged;
			builder.AddButton("Edit", EditWedge, ImageIndices.Help,26);

			builder.AddSpace(2);
			builder.AddButton("Apply", OnWedgeApply, ImageIndices.Apply, 26);

			tabPageWedgeParams = new TabPage("Wedge parameters");
			tabPageWedgeParams.UseVisualStyleBackColor = true;
			groupBox.Dock = DockStyle.Fill;
			tabPageWedgeParams.Controls.Add(groupBox);
		}

		private void EditWedge()
		{
			// A null result from the library form leaves the point and the combo unchanged.
			FECutWedgeParameters wedgeParams = FEWedgeLibForm.ShowForm(appImages, GetSelectedWedgeParameters());
			if (wedgeParams != null)
			{
				// The combo items are reloaded inside the update block so
				// ComboBoxWedge_SelectedValueChanged doesn't apply a selection while the list is
				// rebuilt.
				update.BeginUpdate();
				comboBoxWedge.UpdateItems();
				point.WedgeParameters = wedgeParams;
				SetSelectedWedgeComboBox();
				update.EndUpdate();
				RaisePointsChanged();
			}
		}

		private void ComboBoxWedge_SelectedValueChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			OnWedgeApply();
		}

		/// <summary>
		/// Copies the combo's current wedge parameters into the point and raises the change.
		/// </summary>
		private void OnWedgeApply()
		{
			point.WedgeParameters = GetSelectedWedgeParameters();
			RaisePointsChanged();
		}

		/// <summary>
		/// EnsureWedgeParameters runs before the combo reads point.WedgeParameters; the update
		/// block stops the selection change from calling OnWedgeApply.
		/// </summary>
		public void SetSelectedWedgeComboBox()
		{
			update.BeginUpdate();
			point.EnsureWedgeParameters();
			comboBoxWedge.Selected = point.WedgeParameters;
			update.EndUpdate();
		}

		private FECutWedgeParameters GetSelectedWedgeParameters()
		{
			return comboBoxWedge.Selected;
		}

		private void OnParamChanged()
		{
		}

		private void EnableWedgePanel(bool enable)
		{
			EnableTabPage(enable, tabPageWedgeParams,false);
		}
		private void EnableRefPoint(bool enable)
		{
			EnableTabPage(enable,tabPageRefPoint, true);
		}
		private void EnableXYZEdit(bool enable)
		{
			EnableTabPage(enable,tabPageCoords,true);
		}

		/// <summary>
		/// Adds the page only if it is absent and removes it only if present, so repeated calls are
		/// harmless. Added pages go to the end, so the tab order follows the order of calls, and
		/// select picks only a newly added page.
		/// </summary>
		private void EnableTabPage(bool enable, TabPage tabPage, bool select) {
			if (enable && (!tabControl1.TabPages.Contains(tabPage)))
			{
				tabControl1.TabPages.Add(tabPage);
				if (select) {
					tabControl1.SelectedTab = tabPage;
				}
			}

			if (!enable && tabControl1.TabPages.Contains(tabPage))
			{
				tabControl1.TabPages.Remove(tabPage);
			}
		}

		#endregion //Wedge Stuff


		/// <summary>
		/// Puts a UnitTextBox in the TextBox's place, with the same size and location and the same
		/// parent. The textbox must already have a parent, since parent.Controls is used directly.
		/// </summary>
		private UnitTextBox ReplaceTextWithUnitBox(TextBox textBox)
		{
			System.Drawing.Size size = textBox.Size;
			System.Drawing.Point location = textBox.Location;
			Control parent = textBox.Parent;

			UnitTextBox unitTextBox = new UnitTextBox();
			unitTextBox.LabelText = "";

			parent.Controls.Remove(textBox);
			parent.Controls.Add(unitTextBox);
			unitTextBox.Size = size;
			unitTextBox.Location = location;
			return unitTextBox;
		}

		/// <summary>
		/// None is always first; Bend, Mitter and TangBendCW are added only when alowBend is true,
		/// while Wedge and TangBendCCW are added in both cases.
		/// </summary>
		private void SetComboBoxItems(bool alowBend)
		{
			comboBoxConType.Items.Clear();
			comboBoxConType.Items.Add(new ComboItem(ConnectionType.None));
			if (alowBend)
			{
				comboBoxConType.Items.Add(new ComboItem(ConnectionType.Bend));
				comboBoxConType.Items.Add(new ComboItem(ConnectionType.Mitter));
				comboBoxConType.Items.Add(new ComboItem(ConnectionType.TangBendCW));
			}
			comboBoxConType.Items.Add(new ComboItem(ConnectionType.Wedge));


			comboBoxConType.Items.Add(new ComboItem(ConnectionType.TangBendCCW));
		}

		/// <summary>
		/// pt must not be null; either neighbour may be null. The clone is taken before any edit,
		/// so OrginalPoint keeps the state as it was when the point was loaded.
		/// </summary>
		public void SetPoint(FEXYZPoint pt, FEXYZPoint ptPreviousPoint, FEXYZPoint next)
		{
			orginalPoint = pt.DeepClone();
			point = pt;
			previousPoint = null;
			nextPoint = null;
			if (ptPreviousPoint != null)
			{
				previousPoint = ptPreviousPoint;
			}
			if (next != null)
			{
				nextPoint = next;
			}
			UpdateControls();
		}

		private void UpdateControls()
		{
			// Every control write below happens inside the update block; HasError runs after
			// EndUpdate so the error icon matches the loaded data.
			update.BeginUpdate();
			SuspendLayout();

			Caption = GetPointCaption(point);
			bool alowBend = true;
			SetComboBoxItems(alowBend);

			checkBoxCamMarker.Checked = point.CamMarker;

			// The polar group sits on the coordinates group, so toggling their visibility swaps
			// them in place.
			groupBoxPolar.Location = panelXYZPoint.Location; //use same screen position

			groupBoxPolar.Visible = point.UsePolarCoordinates;
			panelXYZPoint.Visible =!point.UsePolarCoordinates;
			checkBoxUsePolarCoordinates.Checked = point.UsePolarCoordinates;
			// Length and angles are offered only when there is a previous point.
			checkBoxUsePolarCoordinates.Visible = previousPoint != null;

			//angle components
			unitTextBoxAzimuth.Value = point.AzimuthAngleRad.ToDegrees();
			unitTextBoxInclination.Value = point.InclinationAngleRad.ToDegrees();
			unitTextBoxLength.Value = point.Length;


			if (point.IsReferencePoint)
			{
				EnableExtension(false);
				buttonSelect.Visible = false;
				#region Reference point

				EnableXYZEdit(false);
				checkBoxOnBend.Checked = point.RefPointData.OnBend;
				EnableRefPoint(true);
				EnableWedgePanel(false);

				// A relative value is stored as a fraction and shown as a percentage after
				// rounding the fraction to three decimals; for example 0.12345 becomes 0.123 and
				// shows "12.3" with a "%" unit.
				if (point.RefPointData.IsRelative)
				{
					double val = point.RefPointData.RelativeValue;
					val = Math.Round(val, 3);
					textBoxRelativeValue.Text = (val * 100).ToString();
					labelUnit.Visible = true;
					labelUnit.Text = "%";
				}
				else
				{
					labelUnit.Visible = true;
					// On a bend, the absolute value is an angle shown in degrees; otherwise it is
					// a length shown in display units.
					if (point.RefPointData.OnBend)
					{
						double val = point.RefPointData.AbsoluteValue.ToDegrees();
						val = Math.Round(val, 3);
						textBoxRelativeValue.Text = val.ToString();
						labelUnit.Text = TR.Translate("Degrees");
					}
					else
					{
						textBoxRelativeValue.Text = GlobalUnitSystem.ToDisplayLengthString(point.RefPointData.AbsoluteValue, 2);
						labelUnit.Visible = true;
						labelUnit.Text = GlobalUnitSystem.LengthName();
					}
				}

				checkBoxFromEnd.Checked = point.RefPointData.FromEnd;
				checkBoxIsRelativeValue.Checked = point.RefPointData.IsRelative;
				#endregion
				EnableBendOptions(false);
			}
			else
			{
				#region Point
				bool isbentType = point.IsbentType();
				// The bend radius tab appears only for interior points whose type is bent.
				EnableBendOptions(!IsStartOrEndPoint() & isbentType);
				unitTextBoxBendRadius.Enabled = point.OverrideBendRadius;
				unitTextBoxBendRadius.Value = point.BendRadius;
				checkBoxOverrideBendRadius.Checked = point.OverrideBendRadius;
				buttonSelect.Visible = true;
				if (point.IsSlave())
				{

					buttonSelect.Text = TR.Translate("Make point free");
				}
				else
				{

					buttonSelect.Text = TR.Translate("Driven by point (select in view)");

				}
				EnableXYZEdit(true);
				EnableRefPoint(false);

				// The Angle row uses UnitType.Angle, so its boxes show degrees.
				Rows[RowType.Absolute].SetRow(point.Absolute, UnitType.Length);
				Rows[RowType.Relative].SetRow(point.Relative, UnitType.Length);
				Rows[RowType.Angle].SetRow(point.Angle, UnitType.Angle);

				// An initial point shows empty boxes although its components keep their values;
				// CoordsValid counts parsable text, so the error icon stays until a value is
				// typed.
				if (point.InitialPoint)
				{
					Rows[RowType.Absolute].MakeBlank();
					Rows[RowType.Relative].MakeBlank();
					Rows[RowType.Angle].MakeBlank();
				}


				// Without a previous point only the Absolute row is shown.
				if (HasPreviousPoint)
				{
					Rows[RowType.Relative].Show();
					Rows[RowType.Angle].Show();
				}
				else
				{
					Rows[RowType.Relative].Hide();
					Rows[RowType.Angle].Hide();
				}
				Rows[RowType.Absolute].EnableCheck(true);
				comboBoxConType.SelectedItem = ComboItem.LookupType(comboBoxConType, point.ConnectionType);
				// A slave point hides every checkbox, so the user cannot change which components
				// are set.
				if (point.IsSlave())
				{
					Rows[RowType.Absolute].EnableCheck(false);
					Rows[RowType.Relative].EnableCheck(false);
					Rows[RowType.Angle].EnableCheck(false);
				}
				#region extension
				extensionTextBox.Value = point.Extension;
				// The extension tab is shown only for the first or last point, and only when it
				// isn't a slave.
				EnableExtension(IsFisrtOrLast() && (!point.IsSlave()));

				#endregion

				#endregion

			}


			// Runs for both branches, so a reference point with a Wedge type also gets the wedge
			// tab.
			EnableWedgePanel(point.ConnectionType == ConnectionType.Wedge);
			if (point.ConnectionType == ConnectionType.Wedge) {
				SetSelectedWedgeComboBox();
			}

			comboBoxConType.Visible = CanEditType();


			ResumeLayout();
			// The reference value box was just loaded from the model, so there is nothing to write
			// back.
			relativeDirty = false;
			update.EndUpdate();

			HasError();
		}

		private void EnableExtension(bool enable)
		{
			EnableTabPage(enable, tabPageExtension,false);
		}

		/// <summary>
		/// For a reference point the caption is the computed position, with each axis at three
		/// decimals, separated by semicolons and followed by the length unit name; other points use
		/// their Name.
		/// </summary>
		private string GetPointCaption(FEXYZPoint point)
		{
			if (point.IsReferencePoint)
			{
				var pt = point.GetPoint();
				return $"{ToUnit(pt.X())};{ToUnit(pt.Y())};{ToUnit(pt.Z())} [{GlobalUnitSystem.LengthName()}]";
			}
			else
			{
				return point.Name;
			}
		}

		private string ToUnit( double v) {
			return GlobalUnitSystem.ToDisplayLengthString(v,3);
		}

		private bool IsFisrtOrLast()
		{
			return (nextPoint == null || previousPoint == null);
		}

		private void EnableBendOptions(bool enable)
		{
			EnableTabPage(enable, tabPageBendRadius, false);
		}

		private bool CanEditType()
		{
			if (point.IsReferencePoint)
			{
				return false;
			}
			return true;
		}

		private bool IsLastPoint()
		{
			return (nextPoint == null);
		}

		private bool IsFirstPoint()
		{
			return (previousPoint == null);
		}

		/// <summary>
		/// Reference points always pass. In polar mode the length must be above zero; a NaN length
		/// fails, because comparisons with NaN are false. Otherwise at least one of the nine boxes
		/// must hold parsable text; for example, only AX holding "100" gives a count of 1 and
		/// passes.
		/// </summary>
		private bool CoordsValid()
		{
			if (point.IsReferencePoint)
			{
				return true;
			}
			if (point.UsePolarCoordinates)
			{
				return unitTextBoxLength.Value > 0;
			}
			else
			{
				return 
					Rows[RowType.Absolute].GetValidCount() + 
					Rows[RowType.Relative].GetValidCount()+ 
					Rows[RowType.Angle].GetValidCount()>=1;
			}
		}

		private bool IsStartOrEndPoint()
		{
			return previousPoint == null || nextPoint == null;
		}

		private CoordItem GetCoord(RowType row, ColumnType column)
		{
			return Rows[row].Column(column);
		}


		#region UI Events

		/// <summary>
		/// The active caption uses a fixed blue; the inactive one uses the system inactive caption
		/// color.
		/// </summary>
		public void SetActive( bool active)
		{
			if (active)
			{
				panelCaption.BackColor = System.Drawing.Color.FromArgb(0, 0x7A, 0xCC);
			}
			else
			{
				panelCaption.BackColor = System.Drawing.SystemColors.InactiveCaption;
			}
		}

		/// <summary>
		/// Throws if the control is in no row; only coordinate check/text boxes should reach here.
		/// </summary>
		private RowType FindRow( Control control)
		{
			foreach( PointRow row in Rows.Values)
			{
				if (row.HasControl(control)) {
					return row.RowType;
				}
			}
			throw new Exception("invalid control");
		}

		private void ComboBoxConType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			point.ConnectionType = (comboBoxConType.SelectedItem as ComboItem).ConnectionType;
			RaisePointsChanged();
		}
		private void ExtensionTextBox_ValueChanged() {
			if (update.IsInUpdate) {
				return;
			}
			point.Extension = extensionTextBox.Value;
			RaisePointsChanged();
		}

		/// <summary>
		/// Keeps at most one row checked per axis: ticking RX unticks AX and ANX through
		/// SetChecked, which also updates their components. This runs inside the update block, so
		/// those unticks don't re-enter this handler.
		/// </summary>
		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			update.BeginUpdate();

			Control control = sender as Control;
			RowType row = FindRow(control);
			ColumnType column = Rows[row].ColumnIndex(control);

			CoordItem item = GetCoord(sender as Control);

			//turning on, turn off others
			CoordItem relative = Rows[RowType.Relative].Column(column);
			CoordItem absolute = Rows[RowType.Absolute].Column(column);
			CoordItem angle = Rows[RowType.Angle].Column(column);

			if (item.IsChecked()) {
				//uncheck others
				if( relative!= item) {
					relative.SetChecked(false);
				}
				if (absolute != item) {
					absolute.SetChecked(false);
				}
				if( angle != item) {
					angle.SetChecked(false);
				}
			}

			item.UpdateComponent();
			// SetDirty just before RaiseIfDirty makes the check always pass, so a checkbox change
			// always leads to RaisePointsChanged.
			item.SetDirty();
			update.EndUpdate();
			RaiseIfDirty(item);
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			update.BeginUpdate();
			CoordItem coord = GetCoord(sender as Control);
			// UpdateComponent runs before SetDirty, so it still uses the earlier text; the newest
			// text is parsed when RaiseIfDirty calls UpdateComponent on Return or Leave.
			coord.UpdateComponent();
			coord.SetDirty();
			update.EndUpdate();
		}

		private void textBox_Leave(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			CoordItem coord = GetCoord(sender as Control);
			RaiseIfDirty(coord);
		}

		private void textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			// Return commits the edit; SuppressKeyPress stops the key from reaching the textbox.
			if (e.KeyCode == Keys.Return)
			{
				CoordItem coord = GetCoord(sender as Control);
				RaiseIfDirty(coord);
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		/// <summary>
		/// Commits a dirty item into its component without raising nested events, then notifies the
		/// host.
		/// </summary>
		private void RaiseIfDirty(CoordItem coord)
		{
			if (coord.IsDirty())
			{
				update.BeginUpdate();
				coord.UpdateComponent();
				update.EndUpdate();
				RaisePointsChanged();
			}
		}

		private CoordItem GetCoord(Control control)
		{
			RowType row = FindRow(control);
			ColumnType column = Rows[row].ColumnIndex(control);
			return GetCoord(row, column);
		}

		/// <summary>
		/// If HasError finds a problem, nothing is copied and PointChanged is not raised. A valid
		/// edit clears InitialPoint, so the next UpdateControls stops blanking the rows.
		/// </summary>
		private void RaisePointsChanged()
		{
			if (!HasError())
			{
				point.InitialPoint = false;
				point.CamMarker = checkBoxCamMarker.Checked;
				point.UsePolarCoordinates = checkBoxUsePolarCoordinates.Checked;
				point.AzimuthAngleRad = OCTopoExtensions.DegreesToRadians(unitTextBoxAzimuth.Value);
				point.InclinationAngleRad = OCTopoExtensions.DegreesToRadians(unitTextBoxInclination.Value);
				point.Length = unitTextBoxLength.Value;
				PointChanged?.Invoke(this);
			}
		}

		/// <summary>
		/// Shows or clears the error icon on the caption label, and returns whether it is shown.
		/// </summary>
		private bool HasError()
		{
			if (!CoordsValid())
			{
				errorProvider1.SetIconAlignment(labelCaption,ErrorIconAlignment.MiddleRight);
				errorProvider1.SetError(labelCaption,"Add at least one value");
				return true;
			}
			else
			{
				errorProvider1.SetError(labelCaption, string.Empty);
				return false;
			}
		}

		private void text_enter(object sender, EventArgs e)
		{
			ActivateMe();
		}

		private void panel1_MouseClick(object sender, MouseEventArgs e)
		{
			ActivateMe();
		}

		/// <summary>
		/// Ignored during updates, so focus changes caused by loading don't activate the control.
		/// </summary>
		private void ActivateMe()
		{
			if (update.IsInUpdate) {
				return;
			}
			Activate?.Invoke(this);
		}

		private void panelCaption_MouseDown(object sender, MouseEventArgs e)
		{
			ActivateMe();
		}

		private void checkBoxIsRelativeValue_CheckedChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			point.RefPointData.IsRelative = checkBoxIsRelativeValue.Checked;
			RaisePointsChanged();
		}

		private void checkBoxFromStart_CheckedChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			point.RefPointData.FromEnd = checkBoxFromEnd.Checked;
			RaisePointsChanged();
		}

		private void textBoxRelativeValue_TextChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			relativeDirty = true;
		}

		private void textBoxRelativeValue_Leave(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			UpdateRefPoint();
		}

		private void PolarCoordinates_ValueChanged() {
			if (update.IsInUpdate) {
				return;
			}
			RaisePointsChanged();
		}

		/// <summary>
		/// Needs parsable text and relativeDirty. A percentage is divided by 100, so "25" becomes
		/// 0.25; an on-bend absolute value goes from degrees to radians, and any other absolute
		/// value is converted to an internal length.
		/// </summary>
		private void UpdateRefPoint()
		{
			if (!CoordItem.IsvalidDouble(textBoxRelativeValue.Text))
			{
				return;
			}
			if (!relativeDirty)
			{
				return;
			}

			double val = double.Parse(textBoxRelativeValue.Text);
			point.RefPointData.IsRelative = checkBoxIsRelativeValue.Checked;

			if (point.RefPointData.IsRelative)
			{
				point.RefPointData.RelativeValue = val / 100;
			}
			else
			{
				if (point.RefPointData.OnBend)
				{
					point.RefPointData.AbsoluteValue = val.ToRadians();
				}
				else
				{
					point.RefPointData.AbsoluteValue = GlobalUnitSystem.ToInternalLength(val);
				}
			}
			RaisePointsChanged();
		}

		private void textBoxRelativeValue_KeyDown(object sender, KeyEventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			if (e.KeyCode == Keys.Enter)
			{
				UpdateRefPoint();
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		/// <summary>
		/// Toggles between all components absolute and none checked; does nothing for a slave
		/// point. UpdateControls refreshes the boxes before the change is raised.
		/// </summary>
		private void labelA_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (point.IsSlave())
			{
				return;
			}
			ActivateMe();
			if (point.IsAbsoluteAllChecked())
			{
				this.point.UncheckAll();
			}
			else
			{
				this.point.MakeAbsoluteAll();
			}
			UpdateControls();
			RaisePointsChanged();
		}

		/// <summary>
		/// Same toggle for the Relative row, which works only when a previous point exists.
		/// </summary>
		private void labelR_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (point.IsSlave())
			{
				return;
			}
			ActivateMe();
			if (previousPoint != null)
			{
				if (point.IsRelativeAllChecked())
				{
					point.UncheckAll();
				}
				else
				{
					this.point.MakeRelativeAll();
				}
				UpdateControls();
				RaisePointsChanged();
			}
		}

		private void comboBoxConType_Click(object sender, EventArgs e)
		{
			ActivateMe();
		}

		/// <summary>
		/// A slave point is freed from its master and the change is raised; a free point asks the
		/// host to pick a driving point in the view.
		/// </summary>
		private void buttonSelect_Click(object sender, EventArgs e)
		{
			if (this.Point.IsSlave())
			{
				Point.FreeFromMaster();
				RaisePointsChanged();
				return;
			}

			SetSelectionMode(EditorSelectionMode.Point);
		}

		/// <summary>
		/// The X, Y and Z header labels ask the host to select a single axis value in the view.
		/// </summary>
		private void labelX_Click(object sender, EventArgs e)
		{
			SetSelectionMode(EditorSelectionMode.X);
		}

		private void labelY_Click(object sender, EventArgs e)
		{
			SetSelectionMode(EditorSelectionMode.Y);
		}

		private void labelZ_Click(object sender, EventArgs e)
		{
			SetSelectionMode(EditorSelectionMode.Z);
		}

		private void SetSelectionMode(EditorSelectionMode mode)
		{
			ActivateMe();
			SelectPoint?.Invoke(this, mode);
		}

		private void radioButton_MouseDown(object sender, MouseEventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			ActivateMe();
			RaisePointsChanged();
		}

		/// <summary>
		/// Writes the new radius into the point, then activates this control and raises the change.
		/// </summary>
		private void UnitTextBoxBendRadius_ValueChanged()
		{
			if (update.IsInUpdate) {
				return;
			}
			point.BendRadius = unitTextBoxBendRadius.Value;
			ActivateMe();
			RaisePointsChanged();
		}

		private void checkBoxOverrideBendRadius_CheckedChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			point.OverrideBendRadius = checkBoxOverrideBendRadius.Checked;
			ActivateMe();
			// UpdateControls runs so the radius box becomes enabled or disabled to match the new
			// flag.
			UpdateControls();
			RaisePointsChanged();
		}

		private void checkBoxOnBend_CheckedChanged(object sender, EventArgs e) {
			if (update.IsInUpdate) {
				return;
			}
			point.RefPointData.OnBend = checkBoxOnBend.Checked;
			ActivateMe();
			RaisePointsChanged();
		}

		private void checkBoxCamMarker_CheckedChanged(object sender, EventArgs e)
		{
			if (update.IsInUpdate) {
				return;
			}
			// Guards against a change before SetPoint has given the control a point.
			if (point != null)
			{
				point.CamMarker = checkBoxCamMarker.Checked;
				RaisePointsChanged();
			}
		}


		private void panelXYZPoint_Enter(object sender, EventArgs e)
		{

		}
		#endregion
		/// <summary>
		/// Stores the flag and rebuilds the controls so the polar and XYZ groups swap; this handler
		/// itself doesn't raise PointChanged, and RaisePointsChanged copies the checkbox state
		/// again on the next edit.
		/// </summary>
		private void checkBoxUseLength_CheckedChanged(object sender, EventArgs e) {
			if (update.IsInUpdate) {
				return;
			}
			point.UsePolarCoordinates = checkBoxUsePolarCoordinates.Checked;
			UpdateControls();
		}
	}
}
