/*
 * Cuts selected tube parts with a face picked in the view or taken from the grid plane. The user
 * picks a cutting face, which switches the tool to part picking, and then toggles tube parts.
 * Apply groups the parts by their owning frame, turns the face's surface into a solid, and
 * replaces each frame with a clone that carries the cut. The chosen face, the picked parts and the
 * selection mode are shared state that Reset clears on activation and after every apply, undo or
 * redo. Preview visuals live under the HOVER and FACE nodes and under one node per picked part.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    public class FECutToolFaces : FETool
    {
        /// <summary>
        /// Which kind of pick a mouse click means. It starts as Face, but Reset switches it to
        /// Shape on every activation.
        /// </summary>
        private FECutToolFaces.SelectionType selectionType = FECutToolFaces.SelectionType.Face;
        /// <summary>
        /// Parts picked for cutting, in pick order. A part appears at most once because SetPart
        /// toggles it.
        /// </summary>
        private List<FETubePart> selectedParts = new List<FETubePart>();
        private Button buttonSelectShapes;
        private Button buttonSelectFace;
        private OCTopoDS_Face selectedFace;
        private OCTopoDS_Shape hoverShape;
        private CheckBox checkBoxReverse;
        private Button buttonApply;
        /// <summary>
        /// Model bounds captured on activation; ShowFaceShape sizes the preview face from them.
        /// </summary>
        private OCBnd_Box boundingBox;

        public FECutToolFaces(IViewToolContext context)
          : base(context)
        {
            this.Name = GALRERIO.Cad.Translator.TR.Translate("Cut Tubes with face");
            this.Id = "FEToolCutWithFace";
            this.ToolCategory.TabName = CategoryNames.Tube;
            this.ToolCategory.PanelName = CategoryNames.ModifyTube;
            this.ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
            this.ImageIndex = ImageIndices.Forward;
            this.DropDownParentName = CategoryNames.CutTubes;
            this.MakePanel();
        }

        private void MakePanel()
        {
            this.MakeToolPanel(this.AppContext.Images);
            this.buttonSelectShapes = this.uiBuilder.AddButton("Select Shapes to Cut", new Action(this.SetModeSelectShapes), ImageIndices.Select, 26);
            this.uiBuilder.SetToolTip(this.buttonSelectShapes, "Press CTRL key to multiple select");
            this.buttonSelectFace = this.uiBuilder.AddButton("Select Cutting Face", new Action(this.SetModeSelectFace), ImageIndices.CutSelectedWithOthers, 26);
            this.uiBuilder.SetToolTip(this.buttonSelectFace, "Press CTRL key to multiple select");
            this.uiBuilder.AddButton("Use grid as cut plane", new Action(this.UseGridAsPlane), ImageIndices.Grid, 26);
            this.checkBoxReverse = this.uiBuilder.AddCheckbox("Reverse cut face", false, new Action(this.OnReverseChanged));
            this.uiBuilder.SetToolTip(this.checkBoxReverse, "Yellow arrow is pointing to space that is removed from tubes");
            this.buttonApply = this.uiBuilder.AddButton("Apply", new Action(this.Apply), ImageIndices.Apply, 26);
        }

        /// <summary>
        /// Uses the grid's offset plane as an unbounded planar face, so no face pick is needed.
        /// Without a grid the call does nothing. Otherwise it moves straight on to part picking.
        /// </summary>
        private void UseGridAsPlane()
        {
            GridDescription gridDescription = this.View.GridDescription;
            if (gridDescription == null)
                return;
            this.View.GridVisible = true;
            OCgp_Pln planeWithOffset = gridDescription.PlaneWithOffset;
            this.selectedFace = new OCBRepBuilderAPI_MakeFace(planeWithOffset).Face();
            this.ShowFaceShape();
            this.SetModeSelectShapes();
            this.UpdateButtonState();
        }

        /// <summary>
        /// The checkbox only changes which way the preview arrow points here; TryMakeCutShape reads
        /// the checkbox again when it builds the cut solid.
        /// </summary>
        private void OnReverseChanged() => this.ShowFaceShape();

        /// <summary>
        /// Apply is enabled only when a face and at least one part are chosen; for example, three
        /// parts give the label "Cut 3 parts". The select icon marks whichever pick button matches
        /// the current mode.
        /// </summary>
        private void UpdateButtonState()
        {
            if (this.selectedParts.Count > 0 && this.selectedFace != null)
            {
                this.buttonApply.Text = string.Format("Cut {0} parts", this.selectedParts.Count);
                this.buttonApply.Enabled = true;
            }
            else
            {
                this.buttonApply.Text = "Select items";
                this.buttonApply.Enabled = false;
            }
            if (this.selectionType == FECutToolFaces.SelectionType.Face)
            {
                this.buttonSelectFace.Image = this.GetAppImage(ImageIndices.Select);
                this.buttonSelectShapes.Image = null;
            }
            else
            {
                this.buttonSelectFace.Image = null;
                this.buttonSelectShapes.Image = this.GetAppImage(ImageIndices.Select);
            }
        }

        /// <summary>
        /// Stops quietly when no picked part belongs to a frame or when the cut solid cannot be
        /// built. Otherwise it runs all frame replacements as one command and clears the tool for
        /// the next cut.
        /// </summary>
        private void Apply()
        {
            Dictionary<FEFrame, List<FETubePart>> oldFrames = this.CollectFrames();
            if (oldFrames == null || oldFrames.Count == 0)
                return;
            FEXYZItemUpdateResult result = this.CutFrames(oldFrames);
            if (result == null)
                return;
            this.ExecuteCommand(FEFrameUpdater.MakeBatchCommand("Cut items with face", this.Document, result), false);
            this.Reset();
        }

        /// <summary>
        /// Each frame is deep-cloned so the original stays unchanged. The clone gets one
        /// FECutPartInfo holding the cut solid and the paths of its picked parts, applies its cuts,
        /// and is paired with the original in the update result. Two parts from one frame therefore
        /// yield a single clone that carries both paths.
        /// </summary>
        private FEXYZItemUpdateResult CutFrames(
          Dictionary<FEFrame, List<FETubePart>> oldFrames)
        {
            OCTopoDS_Shape cutface;
            if ((cutface = this.TryMakeCutShape()) == null)
                return null;
            FEXYZItemUpdateResult xyzUpdateResult = new FEXYZItemUpdateResult();
            foreach (KeyValuePair<FEFrame, List<FETubePart>> oldFrame in oldFrames)
            {
                FEFrame key = oldFrame.Key;
                List<FETubePart> tubePartList = oldFrame.Value;
                List<string> paths = key.GetPaths((IEnumerable<JD2Node>)tubePartList);
                FECutPartInfo child = new FECutPartInfo(cutface, paths);
                FEFrame otherItem = key.DeepClone();
                otherItem.CutPartInfos.AddChild<FECutPartInfo>(child);
                otherItem.ApplyCutParts();
                xyzUpdateResult.Add(key, otherItem);
            }
            return xyzUpdateResult;
        }

        /// <summary>
        /// Clears the picks and previews after undo or redo so none of them outlives the document
        /// change.
        /// </summary>
        protected override void OnCommandManagerUndoRedo()
        {
            base.OnCommandManagerUndoRedo();
            this.Reset();
        }

        /// <summary>
        /// Builds a shell from the face's whole underlying surface, not the trimmed face, and
        /// closes it into a solid; the checkbox flips the solid's orientation. A missing face or
        /// surface, or any exception, yields null, which makes Apply do nothing.
        /// </summary>
        private OCTopoDS_Shape TryMakeCutShape()
        {
            try
            {
                if (this.selectedFace == null)
                    return null;
                OCGeom_Surface geomSurface;
                if ((geomSurface = this.selectedFace.Surface()) == null)
                    return null;
                OCTopoDS_Shape shape = new OCBRepBuilderAPI_MakeSolid(new OCBRepBuilderAPI_MakeShell(geomSurface).Shell()).Solid();
                if (this.checkBoxReverse.Checked)
                    shape.Reverse();
                return shape;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Groups picked parts by their nearest FEFrame ancestor and drops parts with no such
        /// ancestor. Picking two parts of frame A and one of frame B gives two entries, with lists
        /// of two parts and one part.
        /// </summary>
        private Dictionary<FEFrame, List<FETubePart>> CollectFrames()
        {
            Dictionary<FEFrame, List<FETubePart>> dictionary = new Dictionary<FEFrame, List<FETubePart>>();
            foreach (FETubePart selectedPart in this.selectedParts)
            {
                FEFrame feFrame;
                if ((feFrame = selectedPart.AncestorOfType<FEFrame>()) != null)
                {
                    if (!dictionary.ContainsKey(feFrame))
                        dictionary.Add(feFrame, new List<FETubePart>());
                    dictionary[feFrame].Add(selectedPart);
                }
            }
            return dictionary;
        }

        private void SetModeSelectFace()
        {
            this.selectionType = FECutToolFaces.SelectionType.Face;
            this.UpdateButtonState();
        }

        private void SetModeSelectShapes()
        {
            this.selectionType = FECutToolFaces.SelectionType.Shape;
            this.UpdateButtonState();
        }

        /// <summary>
        /// Captures the model bounds before Reset so that later face previews have a size to work
        /// from.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            this.boundingBox = this.Document.GetBoundingBox();
            this.SelectionMgr.UnSelectAll();
            this.Reset();
        }

        /// <summary>
        /// Returns the tool to its starting point: nothing picked, every preview node removed, and
        /// part picking as the active mode.
        /// </summary>
        private void Reset()
        {
            this.SelectionMgr.UnSelectAll();
            this.hoverShape = null;
            this.selectedFace = null;
            this.selectedParts.Clear();
            this.RootVisuals.Remove();
            this.SetModeSelectShapes();
            this.UpdateButtonState();
        }

        /// <summary>
        /// In face mode the hover highlight is the face under the cursor. In part mode it is the
        /// whole shape of the tube part under the cursor.
        /// </summary>
        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            if (this.selectionType == FECutToolFaces.SelectionType.Face)
            {
                Tuple<FEItem, OCTopoDS_Face> selectedItemFace;
                if ((selectedItemFace = this.GetSelectedItemFace<FEItem>(param, true)) != null)
                    this.Hover(selectedItemFace.Item2);
                else
                    this.Hover(null);
            }
            else
            {
                Tuple<FETubePart, OCTopoDS_Face> selectedItemFace;
                if ((selectedItemFace = this.GetSelectedItemFace<FETubePart>(param, false)) != null)
                    this.Hover(selectedItemFace.Item1.Shape);
                else
                    this.Hover(null);
            }
        }

        /// <summary>
        /// A face click sets or clears the cutting face and then always switches to part picking. A
        /// part click toggles that part.
        /// </summary>
        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            if (this.selectionType == FECutToolFaces.SelectionType.Face)
            {
                Tuple<FEItem, OCTopoDS_Face> selectedItemFace = this.GetSelectedItemFace<FEItem>(param, true);
                this.SetFace(selectedItemFace);
                this.SetModeSelectShapes();
            }
            else
            {
                Tuple<FETubePart, OCTopoDS_Face> selectedItemFace = this.GetSelectedItemFace<FETubePart>(param, false);
                this.SetPart(selectedItemFace);
            }
            this.UpdateButtonState();
        }

        /// <summary>
        /// Redraws only when the hovered shape changes. A null shape leaves the HOVER node empty.
        /// </summary>
        private void Hover(OCTopoDS_Shape shape)
        {
            if (FECutToolFaces.EqualShape(shape, this.hoverShape))
                return;
            VisualNode nodeByName = this.RootVisuals.GetOrCreateNodeByName("HOVER");
            nodeByName.Clear();
            this.hoverShape = shape;
            if (this.hoverShape == null)
                return;
            nodeByName.AddShape(this.hoverShape, Color.Aqua, 0.7);
            nodeByName.Show();
        }

        /// <summary>
        /// Empty, so the base selection handling does not run; this tool keeps its own picks in
        /// selectedFace and selectedParts.
        /// </summary>
        protected override void HandleSelection(MouseListenerParams param)
        {
        }

        /// <summary>
        /// Clicking the current face again leaves everything as it is. Clicking where no face is
        /// found clears the face and its preview.
        /// </summary>
        private void SetFace(Tuple<FEItem, OCTopoDS_Face> item)
        {
            if (item != null)
            {
                if (FECutToolFaces.EqualShape(item.Item2, this.selectedFace))
                    return;
                this.selectedFace = item.Item2;
                this.ShowFaceShape();
            }
            else
            {
                this.selectedFace = null;
                this.ShowFaceShape();
            }
        }

        /// <summary>
        /// Draws the cutting face as a large patch of its surface around the picked face, not the
        /// picked face itself. For each non-periodic direction, the parameter range is centred on
        /// the face's own range and extends half the model's largest size each way. For example, a
        /// largest size of 10 and face u bounds of 2 to 4 give u from -2 to 8. Periodic directions
        /// keep the surface's full range.
        /// </summary>
        private void ShowFaceShape()
        {
            VisualNode nodeByName = this.RootVisuals.GetOrCreateNodeByName("FACE");
            nodeByName.Clear();
            if (this.selectedFace != null)
            {
                BoundsXYZ boundsXyz = new BoundsXYZ(this.boundingBox);
                double halfSize = 0.5 * boundsXyz.MaxSize();
                double uMin = 0.0;
                double uMax = 0.0;
                double vMin = 0.0;
                double vMax = 0.0;
                double faceUMin = 0.0;
                double faceUMax = 0.0;
                double faceVMin = 0.0;
                double faceVMax = 0.0;
                this.selectedFace.UVBounds(ref faceUMin, ref faceUMax, ref faceVMin, ref faceVMax);
                OCGeom_Surface geomSurface = this.selectedFace.Surface();
                geomSurface.Bounds(ref uMin, ref uMax, ref vMin, ref vMax);
                if (!geomSurface.IsUPeriodic())
                {
                    double uMid = 0.5 * (faceUMin + faceUMax);
                    uMin = uMid - halfSize;
                    uMax = uMid + halfSize;
                }
                if (!geomSurface.IsVPeriodic())
                {
                    double vMid = 0.5 * (faceVMin + faceVMax);
                    vMin = vMid - halfSize;
                    vMax = vMid + halfSize;
                }
                OCTopoDS_Face displayFace = new OCBRepBuilderAPI_MakeFace(this.selectedFace.Surface(), uMin, uMax, vMin, vMax, 0.001).Face();
                nodeByName.AddShape(displayFace, Color.Gray, 0.95);
                nodeByName.AddEdges(OCIt.Edges(displayFace), Color.Black, 2.0);
                // The yellow arrow starts at the middle of the patch and is halfSize long. It is
                // reversed when the box is clear, while the cut solid is reversed when the box is
                // checked.
                OCgp_Ax1 axis = displayFace.GetAxis3Mid().Axis();
                if (!this.checkBoxReverse.Checked)
                    axis.Reverse();
                OCAIS_Shape aisAxis = AisHelpers.CreateAisAxis(axis, halfSize, Color.Yellow);
                nodeByName.AddAisShape(aisAxis);
            }
            nodeByName.Show();
        }

        /// <summary>
        /// Toggles a part: the first click adds it and draws it red in its own visual node, and a
        /// second click removes it together with that node. A null pick changes nothing.
        /// </summary>
        private void SetPart(Tuple<FETubePart, OCTopoDS_Face> item)
        {
            if (item == null)
                return;
            FETubePart feTubePart = item.Item1;
            VisualNode subjectsVisualNode = this.RootVisuals.GetOrCreateNodeBySubject(feTubePart);
            if (!this.selectedParts.Contains(feTubePart))
            {
                this.selectedParts.Add(feTubePart);
                subjectsVisualNode.Clear();
                subjectsVisualNode.AddShape(feTubePart.Shape, Color.Red, 0.9);
                subjectsVisualNode.Show();
            }
            else
            {
                this.selectedParts.Remove(feTubePart);
                subjectsVisualNode.Remove();
            }
        }

        private static bool EqualShape(OCTopoDS_Shape s1, OCTopoDS_Shape s2) => s1.EqualShapeRef(s2);

        /// <summary>
        /// Face means clicks pick the cutting face; Shape means clicks pick tube parts.
        /// </summary>
        private enum SelectionType
        {
            Face,
            Shape,
        }
    }
}
