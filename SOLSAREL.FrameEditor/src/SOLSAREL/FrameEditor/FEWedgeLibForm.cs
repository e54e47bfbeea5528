/*
 * Modal dialog for browsing and editing the shared library of cut wedge parameters held by
 * FEWedgeParamLib.Instance. The list on the left shows every library entry with its name and bend
 * radius. Choosing one copies its values into the input boxes on the right, and Add, Save and
 * Delete change the library from those inputs and then rebuild the list. The current choice is
 * stored in the library, not in the form, so the Selected property reads and writes the library's
 * selection. An UpdateCounter keeps the form's own list changes from feeding back through the
 * list's selection event.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using VelviZa.FrameEditor;
using SOLSAREL.Units;

namespace SOLSAREL.FrameEditor
{
  /// <summary>
  /// This dialog is used to edit the parameter for a cut wedge.
  /// </summary>
  public class FEWedgeLibForm : Form
  {
    /// <summary>
    /// Shows the wedge lib form.
    /// </summary>
    /// <param name="appImages">The application images.</param>
    /// <param name="selected">The initially selected wedge parameters.</param>
    public static FECutWedgeParameters ShowForm(ImageList appImages, FECutWedgeParameters selected = null)
    {
      // Runs the dialog modally. Any result other than Cancel returns the library's selection, and
      // Cancel returns null. Browsing still changes the library's selection even when the dialog
      // is cancelled.
      var dlg = new FEWedgeLibForm(appImages, selected);
      FECutWedgeParameters param = null;
      if(dlg.ShowDialog() != DialogResult.Cancel)
        param = dlg.Selected;
      dlg.Dispose();
      return param;
    }

    /// <summary>
    /// Reads the library's selection. The setter looks the value up by ID and, if found, selects
    /// the library's own entry rather than the passed object, then shows its values; null and
    /// unknown IDs are ignored.
    /// </summary>
    public FECutWedgeParameters Selected
    {
      get { return FEWedgeParamLib.Instance.Selected; }
      set
      {
        if(value is null)
          return;
        var find = FEWedgeParamLib.Instance.GetFirstById(value.ID);
        if(!(find is null))
        {
          FEWedgeParamLib.Instance.Selected = find;
          SetWedgeParams(find);
          UpdateSelectedListItem();
        }
      }
    }

    /// <summary>
    /// Nesting counter; while IsInUpdate is true, the list's selection handler ignores events
    /// raised by the form's own list updates.
    /// </summary>
    UpdateCounter update = new UpdateCounter();

    /// <summary>
    /// Initializes a new instance of the <see cref="FEWedgeLibForm"/> class.
    /// </summary>
    /// <param name="appImages">The application images.</param>
    /// <param name="selected">The initially selected wedge parameters.</param>
    public FEWedgeLibForm(ImageList appImages, FECutWedgeParameters selected = null)
    {
      // The whole constructor runs inside an update, so building and selecting list items can't
      // trigger the selection handler.
      update.BeginUpdate();
      this.appImages = appImages;
      InitializeComponent();
      this.Height = 550;
      this.Width = 600;
      ControlBox = false;
      panelLeft.Width = 300;
      // The input panel sits 10 pixels right of the left panel and takes the remaining width less
      // margins: 600 - 300 - 30 = 270.
      inputPanel.Left = panelLeft.Width + 10;
      inputPanel.Width = this.Width - panelLeft.Width - 30;
      this.Text = "Wedge parameter library";
      this.StartPosition = FormStartPosition.CenterScreen;
      InitInputPanel();
      InitListView();
      // Without a given entry, the library's current selection is used. A given entry whose ID is
      // missing from the library is added first, so the Selected setter, which looks up by ID, can
      // find it.
      if(selected is null)
        selected = FEWedgeParamLib.Instance.Selected;
      if (!FEWedgeParamLib.Instance.ContainsById(selected.ID))
        FEWedgeParamLib.Instance.AddChild(selected);
      Selected = selected;
      UpdateListView();
      update.EndUpdate();
    }

    /// <summary>
    /// Returns the first broken rule, or null: the bend radius must be above zero and both gaps
    /// zero or more. ASW and ASO are not checked.
    /// </summary>
    string GetErrMsg()
    {
      if(inputOBR.Value <= 0)
        return "Outer Bend Radius must be greater then 0";
      if(inputGap1.Value < 0)
        return "Gap1 must be greater or equal then 0";
      if(inputGap2.Value < 0)
        return "Gap2 must be greater or equal then 0";
      return null;
    }

    bool ValidInput()
    {
      // Shows the message box only for invalid input; the caller stops when this returns false.
      var errMsg = GetErrMsg();
      if(errMsg != null)
        MessageBox.Show(errMsg, "Invalid input", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      return errMsg == null;
    }

    private void InitInputPanel()
    {
      var uib = new UiVBuilder(inputPanel, appImages, 5, 5);
      var gBox = uib.AddGroupBox("Name", 50);
      inputName = gBox.AddControl<TextBox>(new TextBox(), 20);
      //********************************************  
      gBox = uib.AddGroupBox("Parameters", 160);
      // Defaults are given in inches and converted to millimetres, e.g. 0.08 in becomes 2.032 mm.
      inputASW = gBox.AddUnitLengthBox(
        "ASW(Arc Slot Width)", 
        OnParamChanged, 
        0.08.InchToMM()
        );
      inputASO = gBox.AddUnitLengthBox(
        "ASO (Arc Slot Offset)", 
        OnParamChanged,
        0.03.InchToMM()
        );
      inputGap1 = gBox.AddUnitLengthBox(
        "Gap1", 
        OnParamChanged,
        0.01.InchToMM()
        );
      inputGap2 = gBox.AddUnitLengthBox(
        "Gap2", 
        OnParamChanged,
        0.25.InchToMM()
        );
      inputOBR = gBox.AddUnitLengthBox(
        "OBR (Outer Bend Radius)", 
        OnParamChanged,
        2.0.InchToMM()
        );
      //********************************************  
      gBox = uib.AddGroupBox("Add Save or Delete", 130);
      var btnAdd = gBox.AddButton("Add", AddParametrs, ImageIndices.Apply, 26);
      var btnSave = gBox.AddButton("Save", SaveParameters, ImageIndices.Apply, 26);
      var btnDelete = gBox.AddButton("Delete", DeleteParameters, ImageIndices.Delete, 26);      
      gBox.SetToolTip(btnAdd, "Add a new wedge to the libary");
      gBox.SetToolTip(btnSave,"Save the wedge \nWarning this does not apply to all the exsiting wedges \nYou have to re apply them");
      gBox.SetToolTip(btnDelete, "Remove this wedge from the libary");
      //********************************************  
      gBox = uib.AddGroupBox("Apply", 50);
      var btnApply = gBox.AddButton("Apply an close", CloseAndApply, ImageIndices.Apply, 26);
      gBox.SetToolTip(btnApply, "Apply this wedge to the current connection");

      //********************************************  
      gBox = uib.AddGroupBox("Close", 50);
      var btnCloseNoApply = gBox.AddButton("Close without apply", CloseNoApply, ImageIndices.Delete, 26);
      gBox.SetToolTip(btnCloseNoApply, "Ignore changes and don't apply to the current connection");
    }

    /// <summary>
    /// Deletes only while the library holds more than one entry, so it never becomes empty;
    /// afterwards the first wedge entry becomes the selection.
    /// </summary>
    private void DeleteParameters()
    {
      update.BeginUpdate();
      if (!(Selected is null) && FEWedgeParamLib.Instance.Count > 1)
      {
        if(FEWedgeParamLib.Instance.IsChild(Selected))
          FEWedgeParamLib.Instance.RemoveChild(Selected);
        Selected = FEWedgeParamLib.Instance.FirstOfType<FECutWedgeParameters>();
        UpdateListView();
      }
      update.EndUpdate();
    }

    /// <summary>
    /// The list is rebuilt before the new entry is selected, so its list item already exists to be
    /// highlighted.
    /// </summary>
    private void AddParametrs()
    {
      if (!ValidInput()) return;
      update.BeginUpdate();
      var param = GetWedgeParameters();
      FEWedgeParamLib.Instance.AddChild(param);
      UpdateListView();
      Selected = param;
      update.EndUpdate();
    }

    /// <summary>
    /// Replaces the selected library entry with a new object built from the inputs, at the same
    /// position.
    /// </summary>
    private void SaveParameters()
    {
      if (!ValidInput()) return;
      update.BeginUpdate();
      var param = GetWedgeParameters();
      // Stays 0 when nothing in the library is selected, in which case the new entry goes to the
      // front.
      int id = 0;
      if (!(Selected is null) && FEWedgeParamLib.Instance.IsChild(Selected))
      {
        id = Selected.IndexOfMe();
        FEWedgeParamLib.Instance.RemoveChild(Selected);
      }
      // Inserting at the removed entry's index keeps the order, e.g. saving the entry at index 2
      // removes it and inserts its replacement at index 2.
      FEWedgeParamLib.Instance.InsertChild(id, param);
      UpdateListView();
      Selected = param;
      update.EndUpdate();
    }

    void OnWedgeHelp()
    {
      HelpDoc.ShowHelp("wedgecut");
    }

    void CloseAndApply()
    {
      // Setting DialogResult makes ShowDialog return OK, so ShowForm returns the selection.
      DialogResult = DialogResult.OK;
      this.Close();
    }

    void CloseNoApply()
    {
      DialogResult = DialogResult.Cancel;
      this.Close();
    }

    void OnParamChanged()
    {

    }

    /// <summary>
    /// Copies every field of the entry into the inputs; BR fills the outer bend radius box.
    /// </summary>
    public void SetWedgeParams(FECutWedgeParameters wp)
    {
      inputOBR.Value = wp.BR;
      inputASW.Value = wp.ASW;
      inputASO.Value = wp.ASO;
      inputGap1.Value = wp.Gap1;
      inputGap2.Value = wp.Gap2;
      inputName.Text = wp.Name;
    }

    FECutWedgeParameters GetWedgeParameters()
    {
      var outerBenRadius = inputOBR.Value;
      var asw = inputASW.Value;
      var aso = inputASO.Value;
      var gap1 = inputGap1.Value;
      var gap2 = inputGap2.Value;
      var name = inputName.Text;
      // Argument order is ASW, bend radius, ASO, Gap1, Gap2, name.
      return new FECutWedgeParameters(asw, outerBenRadius, aso, gap1, gap2, name);
    }

    


    #region ListViewList
    private void InitListView()
    {
      // Details view with Name and Bend radius columns; single selection that stays shown when
      // focus leaves the list.
      listViewWedges.View = View.Details;
      listViewWedges.Columns.Add("Name").Width = 100;
      listViewWedges.Columns.Add("Bend radius").Width = 100;
      listViewWedges.FullRowSelect = true;
      listViewWedges.MultiSelect = false;
      listViewWedges.HideSelection = false;
      listViewWedges.SmallImageList = appImages;      
      listViewWedges.SelectedIndexChanged += new EventHandler(ListViewWedges_SelectedIndexChanged);
    }

    private void ListViewWedges_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Otherwise the chosen item's Tag, which holds its library entry, becomes the selection.
      if (update.IsInUpdate) return;
      if(listViewWedges.SelectedItems.Count > 0)
      {
        var cutWedge = listViewWedges.SelectedItems[0].Tag as FECutWedgeParameters;
        Selected = cutWedge;
      }
    }

    /// <summary>
    /// Rebuilds every item from the library and tags each with its entry, so a selection maps back
    /// to that entry. The bend radius is shown in display units with 2 decimals, and the library's
    /// selection is then highlighted.
    /// </summary>
    private void UpdateListView()
    {
      update.BeginUpdate();
      listViewWedges.Items.Clear();
      foreach (var wp in FEWedgeParamLib.Instance.Children)
      {
        var listItem = new ListViewItem(wp.Name);
        listItem.SubItems.Add(GlobalUnitSystem.ToDisplayLengthStringWithUnits(wp.BR, 2));
        listItem.ImageIndex = ImageIndices.AddLayer;
        listItem.Tag = wp;
        listViewWedges.Items.Add(listItem);
      }
      UpdateSelectedListItem();
      update.EndUpdate();
    }

    /// <summary>
    /// Selects and scrolls to the item tagged with the library's selection; nothing happens if the
    /// selection is null or has no item in the list.
    /// </summary>
    private void UpdateSelectedListItem()
    {
      update.BeginUpdate();
      if (!(FEWedgeParamLib.Instance.Selected is null))
      {
        var selItem = listViewWedges.LookupItemByTag(FEWedgeParamLib.Instance.Selected);
        if (!(selItem is null))
        {
          selItem.Selected = true;
          listViewWedges.EnsureVisible(selItem.Index);
        }
      }
      update.EndUpdate();
    }
    #endregion

    #region Clean up

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
      {
        components.Dispose();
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FEWedgeLibForm));
      this.listViewWedges = new System.Windows.Forms.ListView();
      this.inputPanel = new System.Windows.Forms.Panel();
      this.panelLeft = new System.Windows.Forms.Panel();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.panelLeft.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // listViewWedges
      // 
      this.listViewWedges.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listViewWedges.HideSelection = false;
      this.listViewWedges.Location = new System.Drawing.Point(3, 3);
      this.listViewWedges.Name = "listViewWedges";
      this.listViewWedges.Size = new System.Drawing.Size(404, 205);
      this.listViewWedges.TabIndex = 0;
      this.listViewWedges.UseCompatibleStateImageBehavior = false;
      // 
      // inputPanel
      // 
      this.inputPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.inputPanel.Location = new System.Drawing.Point(428, 13);
      this.inputPanel.Name = "inputPanel";
      this.inputPanel.Size = new System.Drawing.Size(278, 459);
      this.inputPanel.TabIndex = 1;
      // 
      // panelLeft
      // 
      this.panelLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panelLeft.Controls.Add(this.pictureBox1);
      this.panelLeft.Controls.Add(this.listViewWedges);
      this.panelLeft.Location = new System.Drawing.Point(12, 13);
      this.panelLeft.Name = "panelLeft";
      this.panelLeft.Size = new System.Drawing.Size(410, 459);
      this.panelLeft.TabIndex = 2;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox1.BackColor = System.Drawing.Color.White;
      this.pictureBox1.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing pictureBox1.Image resource
      this.pictureBox1.Location = new System.Drawing.Point(3, 214);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(404, 242);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.pictureBox1.TabIndex = 1;
      this.pictureBox1.TabStop = false;
      // 
      // FEWedgeLibForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(718, 484);
      this.Controls.Add(this.panelLeft);
      this.Controls.Add(this.inputPanel);
      this.Name = "FEWedgeLibForm";
      this.Text = "FEWedgeLibForm";
      this.panelLeft.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    /// <summary>
    /// Image list used for the list icons and the input panel buttons.
    /// </summary>
    private ImageList appImages;
    private TextBox inputName;
    private UnitTextBox inputASW;
    private UnitTextBox inputASO;
    private UnitTextBox inputGap1;
    private UnitTextBox inputGap2;
    private UnitTextBox inputOBR;
#endregion

    private System.ComponentModel.IContainer components;
    private ListView listViewWedges;
    private Panel inputPanel;
    private Panel panelLeft;
    private PictureBox pictureBox1;
  }
}
