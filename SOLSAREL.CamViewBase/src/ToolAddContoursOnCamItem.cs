/*
 * Provides an interactive tool that picks faces, wires or edges on the active CAM item in the 3D
 * view and turns them into contours on a chosen layer. The selection mode sets both the view's
 * selection mode and how the active item is drawn. Mouse moves highlight the shape under the
 * cursor, while clicks and window drags add shapes to a red selection list. A clicked face adds
 * the boundary edges found by GetEdges rather than the face itself. GetContourWires turns the
 * selection into wires, and UpdateButtonState recalculates it after each change to label the apply
 * button. Activation subscribes to layer events and opens a local context, and deactivation undoes
 * both in reverse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;

namespace SOLSAREL.CamViewBase
{
    public class ToolAddContoursOnCamItem : CamViewBaseTool
    {
        private Button buttonSelectEdges;
        private Button buttonSelectWires;
        private Button buttonSelectFaces;
        private Button buttonApply;
        /// <summary>
        /// Holds the single shape drawn in aqua under the cursor. It is replaced on each mouse move
        /// and cleared after an apply or on deactivation.
        /// </summary>
        private ShapeVisuals hoverShape;
        /// <summary>
        /// Draws the active CAM item in the current display mode and supplies the shell used to
        /// find face boundaries.
        /// </summary>
        private ShapeItemVisualizer activeTubeVisuals;
        private SelectionMode SelectionType = SelectionMode.None;
        /// <summary>
        /// The shapes picked so far, drawn in red. This list is the only input to GetContourWires.
        /// </summary>
        private ShapesVisualsList selectedVisuals;
        private ComboBox layerComboBox;
        private ComboBox contourTypeComboBox;

        /// <summary>
        /// The field below starts as None explicitly, so the order of the members does not matter
        /// here.
        /// </summary>
        enum SelectionMode
        {
            Edges,
            None,
            Wires,
            Faces
        }

        public ToolAddContoursOnCamItem(IViewToolContext context) : base(context)
        {
            this.Name = TR.Translate("Add Contours");
            this.Id = "ToolAddContoursOnCamItem.ID";
            this.ToolCategory.TabName = Context.DefaultTabName;
            this.ToolCategory.PanelName = CamBasePanelNames.Contours;
            this.ToolCategory.ImageIndex = 32;
            this.ImageIndex = 35;
            this.activeTubeVisuals = new ShapeItemVisualizer(this.View);
            hoverShape = new ShapeVisuals(RootVisuals, Color.Aqua);
            this.selectedVisuals = new ShapesVisualsList(RootVisuals, Color.Red);

            MakePanel();

        }
        /// <summary>
        /// The order here matters. FillContourTypesCombo sets SelectedIndex, which raises
        /// SelectedIndexChanged and calls UpdateButtonState, and that method writes to buttonApply.
        /// buttonApply must therefore be created first.
        /// </summary>
        private void MakePanel()
        {
            this.MakeToolPanel(AppContext.Images);
            UiVBuilder vbuilder = uiBuilder.AddGroupBox("Selection Method", 130);
            this.buttonSelectFaces = vbuilder.AddButton("Select Face", this.OnSelectFace, 23, 26);
            this.buttonSelectWires = vbuilder.AddButton("Select Wires", this.OnSelectWires, 23, 26);
            this.buttonSelectEdges = vbuilder.AddButton("Select Edges", this.OnSelectEdges, 22, 26);

            vbuilder = uiBuilder.AddGroupBox("Layer", 100);
            this.layerComboBox = vbuilder.AddControl(new ComboBox(), 30);
            this.layerComboBox.SelectedIndexChanged += this.LayerComboBox_SelectedIndexChanged;
            this.layerComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            vbuilder.AddButton("Add Layer", AddLayerClick, ImageIndices.AddLayer, 26);

            vbuilder = uiBuilder.AddGroupBox("Contour type", 60);
            this.contourTypeComboBox = vbuilder.AddControl(new ComboBox(), 30);
            // The contour-type combo reuses the layer handler, since both only need the apply
            // button refreshed.
            this.contourTypeComboBox.SelectedIndexChanged += LayerComboBox_SelectedIndexChanged;
            this.contourTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            uiBuilder.AddSpace(10);
            this.buttonApply = this.uiBuilder.AddButton("Make contours", this.Apply, ImageIndices.Apply, 26);

            FillContourTypesCombo();

        }
        /// <summary>
        /// The combo index is passed on as the contour type number. For example, choosing "END
        /// CONTOUR" gives contourType 2 in Apply.
        /// </summary>
        private void FillContourTypesCombo()
        {
            this.contourTypeComboBox.Items.Clear();
            this.contourTypeComboBox.Items.Add("HOLE CONTOUR");
            this.contourTypeComboBox.Items.Add("START CONTOUR");
            this.contourTypeComboBox.Items.Add("END CONTOUR");
            this.contourTypeComboBox.Items.Add("OTHER");
            this.contourTypeComboBox.SelectedIndex = 0;

        }
        private void LayerComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtonState();
        }
        /// <summary>
        /// Blank or whitespace-only names are ignored. The new layer is selected after
        /// FillLayerComboBox, because the refill always reselects the first layer.
        /// </summary>
        private void AddLayerClick()
        {
            {
                string name = InputBox.GetString("New layer name", null);
                if (!string.IsNullOrWhiteSpace(name))
                {
                    Layer newLayer = new Layer(name);
                    this.CamModel.Layers.AddChild(newLayer);
                    this.FillLayerComboBox();
                    this.layerComboBox.SelectedItem = newLayer;
                }

            }
        }
        /// <summary>
        /// Each refill rebuilds the list from the model's layers and selects the first one, or null
        /// if there are none. Any earlier choice is lost.
        /// </summary>
        private void FillLayerComboBox()
        {
            this.layerComboBox.Items.Clear();
            foreach (var layer in this.CamModel.Layers.Children)
            {
                this.layerComboBox.Items.Add(layer);

            }
            this.layerComboBox.SelectedItem = this.CamModel.Layers.Children.FirstOrDefault();

            this.UpdateButtonState();

        }
        /// <summary>
        /// Selected wires are used as they are. Selected edges are joined into wires with a 0.001
        /// tolerance and appended. The result is never null, but it may be empty.
        /// </summary>
        List<OCTopoDS_Wire> GetContourWires()
        {
            List<OCTopoDS_Wire> wires = this.selectedVisuals.ItemsOfType<OCTopoDS_Wire>().ToList();
            List<OCTopoDS_Edge> edges = this.selectedVisuals.ItemsOfType<OCTopoDS_Edge>().ToList();
            if (edges.Count > 0)
            {
                wires.AddRange(edges.ConnectEdgesToWires(0.001, false));
            }
            return wires;

        }
        /// <summary>
        /// Creates one ContourItem per wire and adds them all through a single batch command.
        /// Afterwards the selection and hover highlight are cleared and the nest visuals are
        /// refreshed.
        /// </summary>
        private void Apply()
        {
            var wires = this.GetContourWires();
            if (wires != null && wires.Count > 0)
            {
                Layer layer = this.GetLayer();
                var item = activeTubeVisuals.Item;
                List<ContourItem> contours = new List<ContourItem>();
                bool isInternal = false;

                int contourType = this.contourTypeComboBox.SelectedIndex;

                // Only plate models ask whether the contour type counts as a hole. For every other
                // model isInternal stays false.
                if (this.CamModel is PlateCamModel)
                {
                    isInternal = WireOnTube.IsHoleType(contourType);
                }


                foreach (OCTopoDS_Wire wire in wires)
                {
                    contours.Add(MakeContour(this.CamModel, item, wire, contourType, layer.ID, isInternal));
                }

                var cmd = AddCommand.Batch(item.Contours, contours, TR.Translate("Add contour"));
                this.Execute(cmd);

                this.selectedVisuals.Clear();
                this.hoverShape.Shape = null;
                UpdateButtonState();
                this.CamModelView.RefreshNestVisuals();

            }

        }

        /// <summary>
        /// Falls back to a layer fetched or created by a fixed id with the name "0" when nothing in
        /// the combo is a Layer.
        /// </summary>
        private Layer GetLayer()
        {
            Layer layer = this.layerComboBox.SelectedItem as Layer;
            if (layer != null)
            {
                return layer;
            }
            return this.CamModel.Layers.GetOrCreateLayerById("B74C0EFF-6BE9-481D-A6C0-777A4C2B948F", "0");
        }
        private static ContourItem MakeContour(CamModelBase model, CamItem camItem, OCTopoDS_Wire wire, int contourType, string layerId, bool isInternal)
        {
            return ContourMaker.MakeContourForCamItem(model, camItem, wire, contourType, layerId, isInternal);
        }

        private void OnSelectEdges()
        {
            SetSelectionType(SelectionMode.Edges);
        }
        private void OnSelectWires()
        {
            SetSelectionType(SelectionMode.Wires);
        }
        private void OnSelectFace()
        {
            SetSelectionType(SelectionMode.Faces);
        }

        /// <summary>
        /// Does nothing when the mode is unchanged. Otherwise it clears the item visuals, then sets
        /// the view's selection mode and the matching display mode. None maps to whole-shape mode.
        /// </summary>
        private void SetSelectionType(SelectionMode selectionType)
        {
            if (selectionType != this.SelectionType)
            {
                this.activeTubeVisuals.RemoveAll();
                this.SelectionType = selectionType;
                if (this.SelectionType == SelectionMode.Edges)
                {
                    this.View.Context.ActivateStandardMode(OCTopAbs_ShapeEnum.TopAbs_EDGE);
                    this.activeTubeVisuals.DisplayMode = DisplayMode.Edges;
                }
                else if (this.SelectionType == SelectionMode.Wires)
                {
                    this.View.Context.ActivateStandardMode(OCTopAbs_ShapeEnum.TopAbs_WIRE);
                    this.activeTubeVisuals.DisplayMode = DisplayMode.Wires;
                }
                else if (this.SelectionType == SelectionMode.Faces)
                {
                    this.View.Context.ActivateStandardMode(OCTopAbs_ShapeEnum.TopAbs_FACE);
                    this.activeTubeVisuals.DisplayMode = DisplayMode.Faces;
                }
                else
                {
                    this.View.Context.ActivateStandardMode(OCTopAbs_ShapeEnum.TopAbs_SHAPE);
                    this.activeTubeVisuals.DisplayMode = DisplayMode.Shape;
                }

                this.UpdateButtonState();
            }
        }

        /// <summary>
        /// Layer events keep the combo in sync while the tool is active. The tool starts in face
        /// mode with all contours unselected.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            CamModel.Layers.Changed += Layers_Changed;
            CamModel.Layers.DescendentChanged += Layers_Changed;
            this.CamModelView.ShowView(CamModelViewBase.ViewType.CamItem);
            this.CamModel.UnselectAllContours();
            FillLayerComboBox();
            this.OpenLocalContext(false, false, false);
            SetActiveTube(this.CamModel.ActiveItem);
            this.hoverShape.Shape = null;
            this.SetSelectionType(SelectionMode.Faces);
        }

        /// <summary>
        /// Detaches the same two layer handlers added on activation. It clears the selection and
        /// item, switches to None, and closes the local context.
        /// </summary>
        public override void OnMouseListenerDeactivate()
        {
            base.OnMouseListenerDeactivate();
            this.CamModel.Layers.Changed -= Layers_Changed;
            CamModel.Layers.DescendentChanged -= Layers_Changed;
            this.selectedVisuals.Clear();
            this.activeTubeVisuals.RemoveAll();
            this.SetActiveTube(null);
            this.hoverShape.Shape = null;
            this.SetSelectionType(SelectionMode.None);
            this.CloseLocalContext();
            this.CamModelView.ShowView(CamModelViewBase.ViewType.CamItem);
        }
        private void Layers_Changed(ItemEventArgs obj)
        {
            this.FillLayerComboBox();
        }
        /// <summary>
        /// After the base context closes, ActiveItem is set to null and then back to the same item,
        /// so the active item ends unchanged.
        /// </summary>
        protected override void CloseLocalContext()
        {
            base.CloseLocalContext();
            CamItem active = CamModel.ActiveItem;
            CamModel.ActiveItem = null;
            CamModel.ActiveItem = active;
        }
        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            this.hoverShape.Shape = GetSelectedShape();


        }
        /// <summary>
        /// A click without Ctrl or Shift replaces the selection. With either key held, the clicked
        /// shape toggles in or out of the current selection.
        /// </summary>
        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            if (param.Handled)
                return;

            if (this.SelectionType != SelectionMode.None)
            {
                View.BeginUpdate();
                if (!param.Ctrl && !param.Shift)
                {
                    this.selectedVisuals.Clear();
                }
                var shape = GetSelectedShape();
                if (shape != null)
                {
                    // A face toggles its boundary edges as a group, so a second click on the same
                    // face removes them again.
                    if (shape.IsFace())
                    {
                        var edges = GetEdges(shape.AsFace()).ToList();

                        this.selectedVisuals.ToggleRange(edges);
                    }
                    else
                    {
                        this.selectedVisuals.Toggle(shape);
                    }

                }

                View.EndUpdate();
                UpdateButtonState();
            }
        }
        /// <summary>
        /// The edges are yielded lazily, and only those that belong to both the boundary wires from
        /// GetWires and the face's own edge map. If the shell or face is null, the sequence is
        /// empty.
        /// </summary>
        IEnumerable<OCTopoDS_Edge> GetEdges(OCTopoDS_Face face)
        {


            var shell = this.activeTubeVisuals.GetShell();

            if (shell != null && face != null)
            {
                List<OCTopoDS_Wire> faceWires = GetWires(face, shell);

                OCTopTools_IndexedMapOfShape edgeMap = face.MapEdges();

                foreach (var wire in faceWires)
                {
                    foreach (OCTopoDS_Edge edge in wire.Edges())
                    {
                        if (edgeMap.Contains(edge))
                        {
                            yield return edge;
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// The shell's closed free boundary wires are tried first, with a 0.001 tolerance. If there
        /// are none, the face's own wires are used, minus the outer wire when there is more than
        /// one. For example, a face with an outer boundary and two holes keeps only the two hole
        /// wires. A null shell gives an empty list.
        /// </summary>
        private static List<OCTopoDS_Wire> GetWires(OCTopoDS_Face face, OCTopoDS_Shell shell)
        {
            List<OCTopoDS_Wire> faceWires = new List<OCTopoDS_Wire>();
            if (shell != null)
            {
                faceWires = OCUtils.GetClosedFreeBoudedWires(shell, 0.001);
                if (faceWires.Count == 0)
                {
                    if (face != null)
                    {
                        faceWires = face.Wires().ToList();
                        if (faceWires.Count > 1)
                        {
                            var outerWire = OCBRepTools.OuterWire(face);
                            if (outerWire != null)
                            {
                                // The outer wire is matched as a partner shape, and the list's
                                // partner entry is the one removed.
                                if (faceWires.ContainsPartner(outerWire))
                                {
                                    faceWires.Remove(faceWires.GetPartnerShape(outerWire).AsWire());
                                }
                            }
                        }

                    }

                }
            }

            return faceWires;
        }


        /// <summary>
        /// Returns the shape under the cursor that matches the current mode. In None mode it
        /// returns null, which clears the hover highlight.
        /// </summary>
        OCTopoDS_Shape GetSelectedShape()
        {
            if (this.SelectionType == SelectionMode.Edges)
            {
                return this.View.GetSelectedEdge();
            }
            else if (this.SelectionType == SelectionMode.Wires)
            {
                return this.View.GetSelectedWire();

            }
            else if (this.SelectionType == SelectionMode.Faces)
            {
                return this.View.GetSelectedFace();
            }
            return null;
        }



        protected override void OnWindowSelect(WindowSelectEventArgs args)
        {
            {
                var selection = GetSelectedItemsInWindow(args);
                if (selection != null)
                {
                    this.View.BeginUpdate();
                    this.selectedVisuals.AddRange(selection);
                    this.View.EndUpdate();
                    UpdateButtonState();
                }

            }

        }
        /// <summary>
        /// Window selection covers only edges and wires. In Faces or None mode this returns null,
        /// so OnWindowSelect adds nothing.
        /// </summary>
        IEnumerable<OCTopoDS_Shape> GetSelectedItemsInWindow(WindowSelectEventArgs args)
        {
            IEnumerable<OCTopoDS_Shape> selected = null;
            if (this.SelectionType == SelectionMode.Edges)
            {
                selected = this.View.GetselectedShapes<OCTopoDS_Edge>(args.StartPoint, args.EndPoint);
            }
            else if (this.SelectionType == SelectionMode.Wires)
            {
                selected = this.View.GetselectedShapes<OCTopoDS_Wire>(args.StartPoint, args.EndPoint);
            }


            return selected;
        }


        protected override void OnModelChanged(ItemEventArgs arg)
        {
            base.OnModelChanged(arg);
            if (arg.EventType == CamModelBase.EventTypes.ActiveItem)
            {
                this.SetActiveTube(this.CamModel.ActiveItem);
            }
        }
        /// <summary>
        /// The selection is cleared only when the item actually changes. The button state is always
        /// refreshed.
        /// </summary>
        private void SetActiveTube(CamItem item)
        {
            if (activeTubeVisuals.Item != item)
            {
                selectedVisuals.Clear();
                this.activeTubeVisuals.Item = item;
            }
            this.UpdateButtonState();
        }
        /// <summary>
        /// Runs after every selection, layer or mode change. It rebuilds the contour wires each
        /// time so the apply label shows the current count and layer, and it marks the active
        /// mode's button with the check image.
        /// </summary>
        private void UpdateButtonState()
        {
            var wires = GetContourWires();

            var imageCheck = GetAppImage(ImageIndices.BlueRound);
            this.CamModelView.ShowView(CamModelViewBase.ViewType.CamItem);

            if (wires != null && wires.Count > 0)
            {
                Layer layer = this.GetLayer();

                buttonApply.Enabled = true;
                buttonApply.Text = string.Format(TR.Translate("Make {0} Contours on layer '{1}'"), wires.Count, layer.Name);

                buttonApply.Image = GetAppImage(ImageIndices.Apply);
            }
            else
            {
                this.buttonApply.Enabled = false;
                this.buttonApply.Image = GetAppImage(ImageIndices.Delete);
                this.buttonApply.Text = TR.Translate("No edges selected");
            }

            buttonSelectEdges.Image = this.SelectionType == SelectionMode.Edges ? imageCheck : null;
            buttonSelectWires.Image = this.SelectionType == SelectionMode.Wires ? imageCheck : null;
            buttonSelectFaces.Image = this.SelectionType == SelectionMode.Faces ? imageCheck : null;
        }




    }
}
