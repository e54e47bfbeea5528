/*
 * Shows the bend tool library as a sortable list next to an editor for one tool's profile
 * dimensions and bend parameters, and can host itself in a modal dialog that returns the chosen
 * tool. The list mirrors BendToolsLibrary.Instance. The constructor fills it, then subscribes to
 * the library's ToolAdded, ToolRemoved and SelectedChanged events and to unit system changes. Add,
 * Save and Remove therefore change the library, and the list updates when those events come back.
 * Each row's Tag holds a TubeDieItem that links the row to its tool, which Lookup and Selected
 * depend on. Selecting a row copies that tool into the editor fields and the profile preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SOLSAREL.Models;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Units;
using SOLSAREL.UI.Utils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.CCUtils;
using System.IO;
using SOLSAREL.Config;
using SOLSAREL.Dxf;

namespace SOLSAREL.ModelUI
{
    public partial class CtrlTubeGrid : UserControl
    {
        /// <summary>
        /// Comparer set as the list's item sorter in the constructor. Column clicks change its
        /// column and direction.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;
        /// <summary>
        /// Created in the constructor and docked into panelProfileView. Dispose releases it and
        /// sets the field to null.
        /// </summary>
        private GALRERIO.Cad.View.ProfileView profileView;
        /// <summary>
        /// When false, AddTool skips tools whose Stock flag is false. buttonFilter toggles this
        /// flag and rebuilds the list.
        /// </summary>
        bool ShowAllDies = true;
        /// <summary>
        /// Written by UpdateProfileView with the shown profile's MaxProfileSize. It stays -1 until
        /// a profile has been shown.
        /// </summary>
        double maxProfileSize = -1;
        /// <summary>
        /// Optional filter tested by MatchFilter. While it is null, every tool passes.
        /// </summary>
        private BendFilter filter = null;

        /// <summary>
        /// Opens the library dialog with the library's current selection preselected.
        /// </summary>
        public static BendTool ShowDlg()
        {
            return ShowDlg(null);
        }

        /// <summary>
        /// Builds a form that hosts a new grid, restores the form size from ResourceManager,
        /// preselects tool (or lib.Selected when tool is null) and blocks until the form closes. It
        /// returns the tool picked through SelectAndClose, which also becomes lib.Selected. Closing
        /// any other way returns null.
        /// </summary>
        public static BendTool ShowDlg(BendTool tool)
        {
            var formBendTools = new Form();
            formBendTools.Text = TR.Translate("Profile Library");
            formBendTools.FormBorderStyle = FormBorderStyle.SizableToolWindow;

            var grid = new CtrlTubeGrid();
            var lib = SOLSAREL.Models.BendToolsLibrary.Instance;
            // Captured by the SelectAndClose handler. It stays null unless exactly one row was
            // selected when that event fired.
            BendTool selected = null;

            grid.Close += () => formBendTools.Close();
            grid.SelectAndClose += () =>
            {
                // With no single selected row, the form still closes but nothing is chosen.
                if (grid.Selected != null)
                {
                    selected = grid.Selected.BendTool;
                    lib.Selected = selected;
                }
                formBendTools.Close();
            };

            grid.Dock = DockStyle.Fill; 
            // Key under which the form size persists between dialogs. If nothing is stored yet,
            // the size defaults to 1100 x 590.
            var fKey = "FormBendTools.Size.V4";
            var formSzie = new Size(1100, 590);
            if (ResourceManager.Exist(fKey))
            {
                formSzie = (Size)ResourceManager.GetObject(fKey, null);
            }

            formBendTools.Width = formSzie.Width;
            formBendTools.Height = formSzie.Height;
            formBendTools.StartPosition = FormStartPosition.CenterScreen;
            formBendTools.Controls.Add(grid);

            // The constructor has already filled the list, so Lookup inside SelectTool can find
            // the row before the dialog is shown.
            if (tool != null)
            {
                grid.SelectTool(tool);
            }
            else
            {
                grid.SelectTool(lib.Selected);
            }
            
            formBendTools.ShowDialog();

            // Stored after ShowDialog returns, so any resizing by the user is kept for the next
            // opening.
            ResourceManager.StoreObject(fKey, formBendTools.Size);

            // A form shown with ShowDialog is not disposed when it closes. Disposing it here also
            // disposes the grid, which unsubscribes it from the library's events.
            formBendTools.Dispose();

            return selected;
        }


        /// <summary>
        /// Raised by button1 and by a double click on the list. The host decides what selecting
        /// means.
        /// </summary>
        public event Action SelectAndClose;
        /// <summary>
        /// Raised by buttonClose. ShowDlg closes its form in response.
        /// </summary>
        public event Action Close;

        /// <summary>
        /// The sorter is attached before FillListView so that inserted rows are sorted. Connect
        /// runs after the first fill, so library events only deliver later changes.
        /// </summary>
        public CtrlTubeGrid()
        {
            InitializeComponent();
            buttonSaveToDXF.Visible = false;
            UpdateLanguage();

            lvwColumnSorter = new ListViewColumnSorter();
            listViewDies.ListViewItemSorter = lvwColumnSorter;

            profileView = new GALRERIO.Cad.View.ProfileView();
            profileView.Dock = DockStyle.Fill;
            panelProfileView.Controls.Add(profileView);

            FillListView();
            Connect();
            UpdateButtonState();
        }

        /// <summary>
        /// Replaces the designer texts with translated ones. The designer texts say "Die", while
        /// these translations say "Profile".
        /// </summary>
        private void UpdateLanguage()
        {
            unitTextBoxKFactor.LabelText = TR.Translate("K-Factor");
            unitTextBoxOD.LabelText = TR.Translate("O.D.");
            unitTextBoxHeight.LabelText = TR.Translate("Height");
            unitTextBoxWidt.LabelText = TR.Translate("Width");
            unitTextBoxWallRound.LabelText = TR.Translate("Wall");
            unitTextBoxWallRect.LabelText = TR.Translate("Wall");
            unitTextBoxAchievedCLR.LabelText = TR.Translate("Achieved CLR");
            unitTextBoxLeadIn.LabelText = TR.Translate("Lead in");
            buttonAdd.Text = TR.Translate("Add");
            labelDieName.Text = TR.Translate("Profile Description");
            labelMat.Text = TR.Translate("Material description");
            buttonSave.Text = TR.Translate("Save");
            checkBoxInStock.Text = TR.Translate("In stock");
            buttonCalculateKFactor.Text = TR.Translate("Calculate k factor");
            buttonRemove.Text = TR.Translate("Remove");
            button1.Text = TR.Translate("Close and Make Selected Profile Active");
            columnHeader1.Text = TR.Translate("Profile Description");
            columnHeader2.Text = TR.Translate("O.D.");
            columnHeader3.Text = TR.Translate("Height");
            columnHeader4.Text = TR.Translate("Width");
            columnHeader5.Text = TR.Translate("Wall");
            columnHeader6.Text = TR.Translate("Material Description");
            columnHeader7.Text = TR.Translate("Achieved CLR");
            columnHeader8.Text = TR.Translate("Lead in");
            columnHeader9.Text = TR.Translate("K-Factor");
            columnHeader10.Text = TR.Translate("STOCK");
            buttonFilter.Text = TR.Translate("Show Profiles Available");
        }

        /// <summary>
        /// Library event handler that drops the matching row.
        /// </summary>
        void Instance_ToolRemoved(BendTool tool)
        {
            RemoveTool(tool);
        }

        /// <summary>
        /// After removing a row, selects the row now at the same index, clamped to the last row, so
        /// a selection remains while the list is not empty. Example: removing index 4 of 5 rows
        /// leaves 4 rows, and GetSafeIndex(4) returns 3.
        /// </summary>
        private void RemoveTool(BendTool tool)
        {
            var it = Lookup(tool);
            if (it != null)
            {
                int lastIndex = listViewDies.Items.IndexOf(it);

                it.Remove();

                if (listViewDies.Items.Count > 0)
                {
                    listViewDies.Items[GetSafeIndex(lastIndex)].Selected = true;
                }
            }

            UpdateButtonState();
        }

        /// <summary>
        /// Clamps index into 0..Count-1. With an empty list it returns -1, which is why RemoveTool
        /// checks Count first.
        /// </summary>
        private int GetSafeIndex(int index)
        {
            if (index < 0)
            {
                return 0;
            }
            if (index > listViewDies.Items.Count - 1)
            {
                return listViewDies.Items.Count - 1;
            }
            return index;
        }

        /// <summary>
        /// Keeps the list selection in step with the library's selection, including the changes
        /// made by Add and Save in this control.
        /// </summary>
        void Instance_SelectedChanged()
        {
            SelectTool(BendLib.Selected);
        }

        /// <summary>
        /// Every displayed length is formatted in the current unit system, so the whole list is
        /// rebuilt.
        /// </summary>
        void GlobalUnitSystem_UnitSystemChanged()
        {
            FillListView();
            UpdateButtonState();
        }

        /// <summary>
        /// ToolAdded may arrive off the UI thread. Invoke moves AddTool onto the control's thread
        /// before it touches the list.
        /// </summary>
        void Instance_ToolAdded(BendTool tool)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<BendTool>(AddTool), tool);
            }
            else
            {
                AddTool(tool);
            }
        }

        /// <summary>
        /// A null tool, or a tool whose row is hidden by the filter or the stock setting, leaves
        /// the selection unchanged.
        /// </summary>
        private void SelectTool( BendTool tool)
        {
            if (tool == null)
            {
                return;
            }

            var it = Lookup(tool);
            if (it != null)
            {
                it.Selected = true;
            }
        }


        /// <summary>
        /// Rebuilds every row from the library through AddTool, so the filter and stock rules
        /// apply, then reselects the library's selected tool if its row is shown. MultiSelect is
        /// turned off so that Selected sees at most one row.
        /// </summary>
        void FillListView()
        {
            listViewDies.MultiSelect = false;
            listViewDies.Items.Clear();
            foreach (var tool in BendLib.BendTools)
            {
                AddTool(tool);
            }

            var sel = Lookup(BendLib.Selected);
            if (sel != null)
            {
                sel.Selected = true;
            }
        }

        /// <summary>
        /// Linear search comparing the tool held in each row's Tag by reference. Returns null when
        /// no row holds that tool.
        /// </summary>
        private ListViewItem Lookup(BendTool tool)
        {
            foreach (ListViewItem it in listViewDies.Items)
            {
                if ((it.Tag as TubeDieItem).BendTool == tool)
                {
                    return it;
                }
            }
            return null;
        }

        /// <summary>
        /// These are events on a singleton and on a global unit system that outlive this control,
        /// hence DisConnect in Dispose.
        /// </summary>
        void Connect()
        {
            BendLib.ToolAdded += Instance_ToolAdded;
            BendLib.ToolRemoved += Instance_ToolRemoved;
            BendLib.SelectedChanged += Instance_SelectedChanged;
            GlobalUnitSystem.UnitSystemChanged += GlobalUnitSystem_UnitSystemChanged;
        }

        void DisConnect()
        {
            BendLib.ToolAdded -= Instance_ToolAdded;
            BendLib.SelectedChanged -= Instance_SelectedChanged;
            BendLib.ToolRemoved -= Instance_ToolRemoved;
            GlobalUnitSystem.UnitSystemChanged -= GlobalUnitSystem_UnitSystemChanged;
        }

        /// <summary>
        /// Unsubscribes whatever the value of disposing, so the shared events stop referring to
        /// this control and stop calling into it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisConnect();

            if (profileView != null)
            {
                profileView.Dispose();
                profileView = null;
            }

            base.Dispose(disposing);
        }
       

        /// <summary>
        /// Inserts one row, made of the name plus nine subitems in the designer's column order:
        /// O.D., Height, Width, Wall, material, CLR, lead in, K-factor, stock. Image index 1 is the
        /// "round.JPG" key and 0 is "rect.JPG", so only round profiles get the round image.
        /// </summary>
        private void AddTool(BendTool tool)
        {
            if (!MatchFilter(tool))
            {
                return;
            }

            if (!ShowAllDies && !tool.Stock)
            {
                return;
            }

            int index = BendLib.IndexOf(tool);

            if (index < listViewDies.Items.Count)
            {
                index = 0;
            }
            if (index > listViewDies.Items.Count)
            {
                index = listViewDies.Items.Count;
            }

            ListViewItem it = listViewDies.Items.Insert(index, tool.Name);
            it.ImageIndex = 0;

            if (tool.IsRoundProfile())
            {
                it.ImageIndex = 1;
            }
            else if (tool.IsRectangularProfile())
            {
                it.ImageIndex = 0;
            }
            else
            {
                it.ImageIndex = 0;
            }
            it.SubItems.Add(ToDisplay(tool.OD));
            it.SubItems.Add(ToDisplay(tool.Height));
            it.SubItems.Add(ToDisplay(tool.Width));
            it.SubItems.Add(ToDisplay(tool.Wall));
            it.SubItems.Add(tool.MaterialName);
            it.SubItems.Add(ToDisplay(tool.CLR));
            it.SubItems.Add(ToDisplay(tool.LeadIn));
            // The K-factor column is derived from the stored stretch factor, the CLR and GetOD,
            // then rounded to three decimals.
            double kFactor = KFactorConvert.StretchFactorToKactor(tool.StrechFactor, tool.CLR, GetOD(tool));
            kFactor = Math.Round(kFactor, 3);
            it.SubItems.Add(kFactor.ToString());
            it.SubItems.Add(tool.Stock.ToString());

            // Links the row back to its tool for Lookup and Selected.
            it.Tag = new TubeDieItem() { BendTool = tool, Item = it };

            UpdateButtonState();
        }

        private bool MatchFilter(BendTool tool)
        {
            if (filter == null)
            {
                return true;
            }
            return filter.Match(tool);
        }

        /// <summary>
        /// Formats a length in the global unit system with three decimals.
        /// </summary>
        private string ToDisplay(double val)
        {
            return GlobalUnitSystem.ToDisplayLengthString(val, 3);
        }

        /// <summary>
        /// Row payload kept in ListViewItem.Tag.
        /// </summary>
        class TubeDieItem
        {
            public BendTool BendTool;
            public ListViewItem Item;
        }

        /// <summary>
        /// Returns the payload only when exactly one row is selected, and null otherwise.
        /// </summary>
        TubeDieItem Selected
        {
            get
            {
                if (listViewDies.SelectedItems.Count == 1)
                {
                    return listViewDies.SelectedItems[0].Tag as TubeDieItem;
                }

                return null;
            }
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Shows the selected tool's profile with a fixed aspect ratio, or clears the preview when
        /// the tool has no profile. With no selection the preview is left as it was.
        /// </summary>
        private void UpdateProfileView()
        {
            if (Selected == null)
            {
                return;
            }
            var tool = Selected.BendTool;

            if (tool != null)
            {
                var p = tool.GetProfile();
                if (p == null)
                {
                    profileView.ShowProfile(null, false);
                    return;
                }
                var midProfileSize = p.MaxProfileSize;
                var fixAspectRatio = true;
                
                profileView.ShowProfile(p, fixAspectRatio);
                maxProfileSize = midProfileSize;
            }
            else
            {
                profileView.ShowProfile(null, false);
            }
        }

        /// <summary>
        /// Copies the selected tool into the fields of both tabs, then picks a tab. A nonzero OD
        /// selects the round tab, otherwise a nonzero width selects the rectangular tab, otherwise
        /// the general profile tab with a K-factor of 0.5. Example: OD 0 and width 40 gives the
        /// rectangular tab.
        /// </summary>
        private void UpdateUI()
        {
            if (Selected == null)
            {
                return;
            }
            var tool = Selected.BendTool;
            unitTextBoxAchievedCLR.Value = tool.CLR;
            unitTextBoxHeight.Value = tool.Height;
            unitTextBoxWidt.Value = tool.Width;
            unitTextBoxWallRound.Value = tool.Wall;
            unitTextBoxWallRect.Value = tool.Wall;
            textBoxDieName.Text = tool.Name;
            textBoxMatName.Text = tool.MaterialName;
            unitTextBoxLeadIn.Value = tool.LeadIn;
            unitTextBoxOD.Value = tool.OD;
            unitTextBoxCornerRad.Value = tool.CornerRadius;

            if (!tool.OD.IsZero())
            {
                tabControlProfileType.SelectedTab = tabPageRound;
                unitTextBoxKFactor.Value = KFactorConvert.StretchFactorToKactor(tool);
            }
            else if (!tool.Width.IsZero())
            {
                tabControlProfileType.SelectedTab = tabPageRectangle;
                unitTextBoxKFactor.Value = KFactorConvert.StretchFactorToKactor(tool);
            }
            else
            {
                tabControlProfileType.SelectedTab = tabPageProfile;
                unitTextBoxKFactor.Value = 0.5;
            }
            
            checkBoxInStock.Checked = tool.Stock;

            UpdateProfileView();
        }

        /// <summary>
        /// Size used in K-factor conversion: the OD, or, when the OD is zero, the smaller of height
        /// and width. Example: height 30 and width 40 give 30.
        /// </summary>
        private static double GetOD(BendTool tool)
        {
            double r = tool.OD;
            if (r.IsZero())
            {
                r = Math.Min(tool.Height, tool.Width);
            }
            return r;
        }

        private BendToolsLibrary BendLib
        {
            get
            {
                return BendToolsLibrary.Instance;
            }
        }

        /// <summary>
        /// Only the library is changed here. ToolAdded and SelectedChanged then insert the row and
        /// select it.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            var it = MakeNewTool();
            if (it != null)
            {
                BendLib.Add(it);
                BendLib.Selected = it;
            }
        }

        /// <summary>
        /// Builds a tool from the active tab. Round zeroes width and height, and rectangular zeroes
        /// the OD. General clones the selected tool with new ids and takes only the CLR from the
        /// fields. Returns null when validation fails or when the general tab is active with no
        /// selection.
        /// </summary>
        private BendTool MakeNewTool()
        {
            if (!IsValidDataShowMessageBox())
            {
                return null;
            }

            var tool = new BendTool();
            if (IsRoundSelected)
            {
                tool.Width = 0.0;
                tool.Height = 0.0;
                tool.OD = unitTextBoxOD.Value;
                tool.Wall = unitTextBoxWallRound.Value;
                tool.CLR = unitTextBoxAchievedCLR.Value;
            }
            else if (IsRectSelected)
            {
                tool.OD = 0.0;
                tool.Width = unitTextBoxWidt.Value;
                tool.Height = unitTextBoxHeight.Value;
                tool.CornerRadius = unitTextBoxCornerRad.Value;
                tool.Wall = unitTextBoxWallRect.Value;
                tool.CLR = unitTextBoxAchievedCLR.Value;
            }
            else
            {
                if (Selected == null)
                {
                    return null;
                }
                tool = Selected.BendTool.DeepCloneNewIds();
                tool.CLR = unitTextBoxAchievedCLR.Value;
            }

            tool.Name = textBoxDieName.Text;
            tool.MaterialName = textBoxMatName.Text;
            tool.LeadIn = unitTextBoxLeadIn.Value;

            // A general profile gets a stretch factor of 1. The other tabs convert the entered
            // K-factor using the CLR and the same size rule as GetOD.
            if (IsProfileSelected)
            {
                tool.StrechFactor = 1;
            }
            else
            {
                var od = tool.OD;
                if (od.IsZero())
                {
                    od = Math.Min(tool.Height, tool.Width);
                }
                tool.StrechFactor = KFactorConvert.KFactorToStretchFactor(unitTextBoxKFactor.Value, tool.CLR, od);
            }

            tool.Stock = checkBoxInStock.Checked;

            return tool;
        }

        /// <summary>
        /// Shows only the first failing rule's message.
        /// </summary>
        private bool IsValidDataShowMessageBox()
        {
            var res = Check();
            if (res != null)
            {
                MessageBox.Show(res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Remove is enabled only when the library holds at least two tools, matching the guard in
        /// buttonRemove_Click.
        /// </summary>
        private void UpdateButtonState()
        {
            buttonRemove.Enabled = BendLib.Count > 1;
            UpdateFilterButton();
        }

        private bool IsRoundSelected
        {
            get
            {
                return tabControlProfileType.SelectedTab == tabPageRound;
            }
        }
        private bool IsRectSelected
        {
            get
            {
                return tabControlProfileType.SelectedTab == tabPageRectangle;
            }
        }

        private bool IsProfileSelected
        {
            get
            {
                return tabControlProfileType.SelectedTab == tabPageProfile;
            }
        }

        /// <summary>
        /// Returns the translated message of the first failing rule, or null when every rule
        /// passes. The general profile tab gets only the CLR, name and K-factor checks. The
        /// K-factor must lie in 0..1 inclusive.
        /// </summary>
        private string Check()
        {
            if (unitTextBoxAchievedCLR.Value <= 0)
            {
                return TR.Translate("Invalid CLR");
            }
            if (IsRoundSelected)
            {
                if (unitTextBoxWallRound.Value <= 0)
                {
                    return TR.Translate("Invalid Wall");
                }

                if (unitTextBoxOD.Value <= 0)
                {
                    return TR.Translate("Invalid OD");
                }

                // The wall must be less than half the OD. Example: OD 20 and wall 10 gives 10 >=
                // 10, so the wall is rejected.
                if (unitTextBoxWallRound.Value >= 0.5 * unitTextBoxOD.Value)
                {
                    return TR.Translate("Invalid Wall");
                }

                // The round tab accepts a CLR equal to the OD, while the rectangular check below
                // requires a CLR strictly greater than the smaller side.
                if (unitTextBoxAchievedCLR.Value < unitTextBoxOD.Value)
                {
                    return TR.Translate("Invalid CLR");
                }
            }
            else if (IsRectSelected)
            {
                if (unitTextBoxWallRect.Value <= 0)
                {
                    return TR.Translate("Invalid Wall");
                }

                if (unitTextBoxHeight.Value <= 0)
                {
                    return TR.Translate("Invalid Height");
                }

                if (unitTextBoxWidt.Value <= 0)
                {
                    return TR.Translate("Invalid Width");
                }

                if (unitTextBoxWallRect.Value >= 0.5 * unitTextBoxHeight.Value)
                {
                    return TR.Translate("Invalid Wall");
                }

                if (unitTextBoxWallRect.Value >= 0.5 * unitTextBoxWidt.Value)
                {
                    return TR.Translate("Invalid Wall");
                }

                // Example: height 30, width 40 and CLR 30 gives m = 30, and 30 <= 30 fails.
                double m = Math.Min(unitTextBoxHeight.Value, unitTextBoxWidt.Value);
                if (unitTextBoxAchievedCLR.Value <= m)
                {
                    return TR.Translate("Invalid CLR");
                }

                if (unitTextBoxCornerRad.Value < 0)
                {
                    return TR.Translate("Invalid Corner Radius");
                }
            }

            if (string.IsNullOrEmpty(textBoxDieName.Text))
            {
                return TR.Translate("Invalid die name");
            }

            if (string.IsNullOrEmpty(textBoxMatName.Text))
            {
                return TR.Translate("Invalid material name");
            }

            if (unitTextBoxKFactor.Value < 0.0)
            {
                return TR.Translate("Invalid K-Factor");
            }

            if (unitTextBoxKFactor.Value > 1.0)
            {
                return TR.Translate("Invalid K-Factor");
            }

            return null;
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            if (SelectAndClose != null)
            {
                SelectAndClose();
            }
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (SelectAndClose != null)
            {
                SelectAndClose();
            }
        }

        /// <summary>
        /// Clicking the current sort column flips the direction. Clicking another column sorts it
        /// ascending.
        /// </summary>
        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorter.SortColumn = e.Column;
                lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.listViewDies.Sort();
        }

        /// <summary>
        /// Replaces the selected tool with one built from the fields. The new tool gets the old ID
        /// and is inserted at the old tool's library index. With no selection it is inserted at
        /// index 0. The library events then redraw the list.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            var ok = MakeNewTool();
            if (ok != null)
            {
                int liu = 0;
                if (Selected != null)
                {
                    ok.ID = Selected.BendTool.ID;
                    liu = BendLib.IndexOfTool(Selected.BendTool);
                    if (liu != -1)
                    {
                        BendLib.Remove(Selected.BendTool);
                    }
                }
                BendLib.Insert(liu, ok);
                BendLib.Selected = ok;
            }
        }

        /// <summary>
        /// The library always keeps at least one tool.
        /// </summary>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            if (BendLib.Count < 2)
            {
                return;
            }
            var sel = Selected;
            if (sel == null)
            {
                return;
            }
            BendLib.Remove(sel.BendTool);
        }

        /// <summary>
        /// Passes the CLR and OD to the calculator as presets when they are nonzero, and null
        /// otherwise. On OK it writes back the achieved CLR and turns the result's stretch factor
        /// into a K-factor.
        /// </summary>
        private void buttonCalculateKFactor_Click(object sender, EventArgs e)
        {
            double? dum = null;
            double? ddum = null;
            if (!unitTextBoxAchievedCLR.Value.IsZero())
            {
                ddum = unitTextBoxAchievedCLR.Value;
            }
            if (!unitTextBoxOD.Value.IsZero())
            {
                dum = unitTextBoxOD.Value;
            }
            var f = new FormKFactorCalc(ddum, dum);
            f.StartPosition = FormStartPosition.CenterScreen;
            if (f.ShowDialog() == DialogResult.OK)
            {
                var res = f.Result;
                if (res != null)
                {
                    unitTextBoxAchievedCLR.Value = res.AchivedCLR;
                    unitTextBoxKFactor.Value = KFactorConvert.StretchFactorToKactor(res.StretchFactor, res.ClR, res.Diameter);
                }
            }

            f.Dispose();
        }

        /// <summary>
        /// BeginUpdate and EndUpdate hold off redrawing while the list is rebuilt.
        /// </summary>
        private void buttonFilter_Click(object sender, EventArgs e)
        {
            listViewDies.BeginUpdate();
            ShowAllDies = !ShowAllDies;
            UpdateFilterButton();
            FillListView();
            listViewDies.EndUpdate();
        }

        /// <summary>
        /// The text names the mode the next click switches to.
        /// </summary>
        private void UpdateFilterButton()
        {
            if (ShowAllDies)
            {
                buttonFilter.Text = TR.Translate("Show only profiles available");
            }
            else
            {
                buttonFilter.Text = TR.Translate("Show all profiles");
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Imports wires from a DXF file through a dialog, builds a 2D profile, wraps it in a tool
        /// named after the file and adds and selects it in the library. Returns false when the
        /// import or the profile building yields null.
        /// </summary>
        private bool AddProfileFromDxf()
        {
            var rr = DxfImport.ImportWiresFromDxfFileDlg();
            if (rr != null)
            {
                var pp = GALRERIO.Cad.CoreLib.Profile2D.ProfileFromWires(rr.Wires);
                if (pp != null)
                {
                    var tt = new BendTool(pp);
                    if (tt != null)
                    {
						tt.Name = Path.GetFileName(rr.FileName);
						BendToolsLibrary.Instance.Add(tt);
                        BendToolsLibrary.Instance.Selected = tt;
                        return true;
                    }
                }
            }
            return false;
        }

        private void buttonFromDXF_Click(object sender, EventArgs e)
        {
            if (!AddProfileFromDxf())
            {
                MessageBox.Show("Could not add profile from dxf", "Could not add profile from dxf", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private static void ShowUnderconstructionMessageBox()
        {
            MessageBox.Show("Feature under construction", "Feature under construction", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Exports the selected profile's outer contour wire, plus the inner wire when there is
        /// one, to DXF.
        /// </summary>
        private void buttonSaveToDXF_Click(object sender, EventArgs e)
        {
            var s = Selected;
            if (s == null)
            {
                return;
            }
            var pr = s.BendTool.GetProfile();
            var smp = new List<BELTETRA.OCDotNet.OCTopoDS_Wire>();
            smp.Add(pr.OuterContour.Wire);
            if (pr.HasInnerContour)
            {
                smp.Add(pr.InnerContour.Wire);
            }
            DxfExport.Export(smp, null);
        }
    }
}
