/*
 * Writes import items to a STEP file. The panel offers whole-structure or selected-only export,
 * and UpdateButtonState keeps the Export button's text and enabled state in line with that choice
 * and with the selection. Export collects the shapes of the chosen items into one compound, asks
 * for a file name, writes the file and offers to open its folder.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SOLSAREL.Utils;
using SOLSAREL.Models;
using System.Diagnostics;
using System.IO;
using SOLSAREL.UI.Utils;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;

namespace SOLSAREL.ImportView
{
    class ToolExportToStepFile : ImportToolBase
    {
        public ToolExportToStepFile(IViewToolContext context)
            : base(context)
        {
            Name = "Export to Step File";
            Id = this.GetType().Name;
            ToolCategory.PanelName = CategoryNames.ExportToStepfile;
            ToolCategory.ImageIndex = ImageIndices.ExportToStepfile;
            ToolCategory.TabName = CategoryNames.Frame;
            ImageIndex = ImageIndices.ExportToStepfile;
            MakePanel();
        }

        RadioButton radioButtonWholeStructure;
        RadioButton radioButtonExportOnlySelected;
        Button buttonExport;
        /// <summary>
        /// Marks the panel build; OnRadioButtonClick does nothing while IsInUpdate is true.
        /// </summary>
        UpdateCounter uiUpdate = new UpdateCounter();

        void MakePanel()
        {
            uiUpdate.BeginUpdate();
            MakeToolPanel(this.ImportToolContext.AppContext.Images);
            var gBox = uiBuilder.AddGroupBox("Export Options", 80);
            radioButtonWholeStructure = gBox.AddRadioButton("Export whole stucture", OnRadioButtonClick, false);
            // Whole structure is the default. The surrounding update keeps any click event raised
            // here from reaching UpdateButtonState before buttonExport is created further down.
            radioButtonWholeStructure.Checked = true;
            radioButtonExportOnlySelected = gBox.AddRadioButton("Export only selected items", OnRadioButtonClick, false);
            uiBuilder.AddSpace(4);
            buttonExport = uiBuilder.AddButton("Export", Export, ImageIndices.ExportToStepfile, 26);

            uiUpdate.EndUpdate();
        }

        void Export()
        {

            // Items without a shape are skipped, so the compound may hold fewer shapes than items
            // chosen.
            OCTopoDS_Compound compound = OCCBuilder.MakeCompound();
            foreach (var item in GetItemsToExport().ToList())
            {
                var shape = item.GetShape();
                if (shape != null)
                {
                    OCCBuilder.Add(compound, shape);
                }
            }

            // A null name means the dialog was cancelled; then nothing is written, though the
            // compound has already been built.
            string fileName = StepFileOpenFileDlg.SaveStepFileNameDlg();
            if (fileName != null)
            {
                OCSerialize.ShapeToStepFile(compound, fileName);
                var res = System.Windows.Forms.MessageBox.Show("Open folder?", "Exported to: " +
                     Path.GetFileName(fileName), MessageBoxButtons.YesNo,
                     MessageBoxIcon.Question);
                if (res == System.Windows.Forms.DialogResult.Yes)
                {
                    // Opens the folder of the written file, not the file itself.
                    Process.Start(Path.GetDirectoryName(fileName));
                }
            }
        }

        IEnumerable<ImportItem> GetItemsToExport()
        {
            if (this.radioButtonExportOnlySelected.Checked)
            {
                // Only ImportItem objects in the selection count; other selected node types are
                // ignored.
                return SelectionMgr.ItemsOfType<ImportItem>();
            }
            return ImportModel.Children;
        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            // Refreshes on activation, since the model or selection may have changed while the
            // tool was inactive.
            UpdateButtonState();

        }
        public override void OnMouseListenerDeactivate()
        {
            base.OnMouseListenerDeactivate();
        }

        protected override void OnSelectionManagerChanged()
        {
            base.OnSelectionManagerChanged();
            // Keeps the button's enabled state in step with the selection when exporting only
            // selected items.
            UpdateButtonState();
        }

        void OnRadioButtonClick()
        {
            if(uiUpdate.IsInUpdate)
            {
                return;
            }
            UpdateButtonState();
        }

        void UpdateButtonState()
        {
            if (radioButtonExportOnlySelected.Checked)
            {
                // Selected mode needs at least one selected object; whole mode needs at least one
                // child in the model.
                buttonExport.Enabled = SelectionMgr.HasSelected;
                buttonExport.Text = "Eport selected items";
            }
            else
            {
                buttonExport.Enabled = ImportModel.Count > 0;
                buttonExport.Text = "Eport whole structure";
            }
        }

        protected override JD2Node LookupInView(MouseListenerParams param)
        {
            // Limits view lookups to ImportItem objects, the same type GetItemsToExport collects
            // from the selection.
            return this.View.LookupSelectedObject<ImportItem>();
        }
    }
}
