/*
 * Exports the 2D wires of the active tube's contours to a DXF file. On activation and on every
 * tube change the same wires are drawn in blue in a node named "EXPORT", and the export button's
 * caption names the tube. GetWires2D picks at most one wire per contour by a fixed priority, and
 * contours yielding no wire are skipped. Export writes through DxfExport and, when a path comes
 * back, offers to open its folder.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Dxf;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View.Visualizers;
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.CamView
{
    internal class CVToolExportDxf : CamViewTool
    {
        public CVToolExportDxf(IViewToolContext context)
            : base(context)
        {
            Name = TR.Translate("Export to Dxf");
            Id = "CVToolExportDxf";
            ToolCategory.TabName = Context.DefaultTabName;
            ToolCategory.PanelName = CamBasePanelNames.Contours;
            ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            ImageIndex = ImageIndices.TextOnTube;
            DropDownParentName = DropDownSubMenuNames.TextContours;
            MakeToolPanel(AppContext.Images);
            buttonExport = uiBuilder.AddButton("Export to DXF", ExportClick, ImageIndices.Apply, 26);
        }

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();            
            CamModel.UnselectAllContours();
            UpdateVisualsToExport();
            UpdateUiState();
        }

        private void UpdateVisualsToExport()
        {
            List<OCTopoDS_Wire> wires = GetWires2D();
            // The node is looked up by name and reused, and its old shapes are removed before
            // redrawing, so repeated activations do not stack drawings.
            VisualNode node = RootVisuals.GetOrCreateNodeByName("EXPORT");
            View.BeginUpdate();            
            node.RemoveAisAndChildren();
            if (wires.Count > 0)
            {
                node.AddWires(wires, Color.Blue, 4);
                // ActiveTube is not null here, because wires can only be non-empty when a tube
                // exists.
                OCTopLoc_Location loc = CamModel.ActiveTube.WindingInfo.WindingLocation;
                // The drawn wires are placed with the inverse of the tube's winding location
                // transformation.
                node.SetTransformation(loc.Transformation().Inverted(), false, false);
                node.Show();
            }
            View.EndUpdate();
        }

        protected override void OnActiveTubeChanged()
        {
            base.OnActiveTubeChanged();
            UpdateVisualsToExport();
            UpdateUiState();
        }

        void UpdateUiState()
        {
            if (CamModel.ActiveTube == null)
            {
                buttonExport.Text = "No Tubes selected";
                buttonExport.Enabled = false;
                return;
            }
            buttonExport.Text = $"Export {CamModel.ActiveTube.Name} to DXF";
            buttonExport.Enabled = true;
        }


        Button buttonExport = null;
        private void ExportClick()
        {
            var ListOfWire = GetWires2D();
            // With no wires nothing is written and no message appears.
            if (ListOfWire.Count == 0)
                return;

            string res = DxfExport.Export(ListOfWire, CamModel.ActiveTube.Name);

            // A non-null result is taken as the written file's path, and only its folder is
            // opened.
            if (res != null && MessageBox.Show("Open Folder?", "Export succes", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Process.Start(Path.GetDirectoryName(res));
            }
        }

        List<OCTopoDS_Wire> GetWires2D()
        {
            List<OCTopoDS_Wire> ListOfWires = new List<OCTopoDS_Wire>();

            TubeCamItem tube = CamModel.ActiveTube;
            if (tube != null)
            {
                foreach (var contour in tube.Contours.Children)
                {
                    var wire = GetWires2D(contour);

                    if (wire != null)
                        ListOfWires.Add(wire);
                }
            }
            return ListOfWires;
        }


        /// <summary>
        /// Priority: a sketch's original 2D wire. Otherwise, when BaseWires exist, their offset
        /// wire, then the outer wire, then a wire built from the combined points, else null, with
        /// no fallback to the path. Only without BaseWires is a wire built from the path's
        /// feed-motion points, else null.
        /// </summary>
        OCTopoDS_Wire GetWires2D(ContourItem contour)
        {
            if (contour.IsSketch)
            {
                return contour.Sketch.OrginalWire2D;
            }

            if (contour.BaseWires != null)
            {
                var wires = contour.BaseWires;

                if (wires.WireToOffset2D != null)
                    return wires.WireToOffset2D;

                if (wires.OuterWire2D != null)
                    return wires.OuterWire2D;

                if (wires.CombinedPoints2D != null)
                    return TopoCast.WireFromPoints(wires.CombinedPoints2D);
                return null;
            }

            if (contour.Path != null)
            {
                // Only points of Feed motion type go into the wire.
                var points = contour.Path.Points2DByMotionType(MotionType.Feed);
                return TopoCast.WireFromPoints(points);
            }
            return null;
        }
    }
}
