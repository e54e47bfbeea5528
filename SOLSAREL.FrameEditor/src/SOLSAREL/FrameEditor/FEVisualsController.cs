/*
 * Mirrors the children of an FEDocument into a 3D view. For each FEItem it gets a visual node
 * keyed by that item from the ObjectVisualizer, adds the item's geometry, and adds a child named
 * SELECTION that holds a hidden highlight copy. SelectionMgr changes and the document's per-item
 * Shape, Visible, Color and Transparency events update those nodes; a Shape change rebuilds the
 * item's node. Work is wrapped in View.BeginUpdate/EndUpdate pairs, and these are placed inside
 * one another (AddAllVisuals calls AddShapeVisuals, which brackets again). Assigning Document
 * detaches the old document's handlers and empties the view before the new document's children are
 * drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using VelviZa.FrameEditor;

namespace SOLSAREL.FrameEditor
{
    internal class FEVisualsController
    {
        private SelectionMgr selectionMgr;
        private View3D view;
        private ObjectVisualizer visualizer;
        private FEDocument document;

        /// <summary>
        /// Name of the highlight child node. The same name is used by AddShapeVisuals,
        /// UpdateSelectionVisuals and AddXyzPoints, so all three reach the same child.
        /// </summary>
        private const string NN_SELECTION = "SELECTION";
        private OCPrs3d_PointAspect aspectDefPoint = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.ToOCCColor(Color.Green), 2);
        private OCPrs3d_PointAspect aspectRefPoint = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.ToOCCColor(Color.Blue), 2);
        public FEVisualsController(View3D view, ObjectVisualizer visualizer, SelectionMgr selectionMgr)
        {
            this.selectionMgr = selectionMgr;
            this.view = view;
            this.visualizer = visualizer;
            // Every selection change recomputes the highlight for every FEItem in the current
            // Document.
            selectionMgr.SelectionChanged += SelectionMgr_SelectionChanged;
        }

        private View3D View { get { return view; } }

        private SelectionMgr SelectionMgr { get { return selectionMgr; } }

        #region Подсветка выбранных элементов
        private void SelectionMgr_SelectionChanged()
        {
            UpdateSelectionVisuals();
        }

        private void UpdateSelectionVisuals()
        {
            // The local predicate limits the document walk to FEItem nodes.
            bool match(JD2Node o) { return o is FEItem; }
            // The whole walk sits in one update bracket, so all per-item highlight changes are
            // grouped together.
            View.BeginUpdate();
            Document.ActionOnMatch(match, UpdateSelectionVisuals);
            View.EndUpdate();
        }

        private void UpdateSelectionVisuals(JD2Node jd2Node)
        {
            FEItem item = jd2Node as FEItem;
            if (item == null)
                return;

            // Only items the visualizer already holds are touched; items not yet drawn are left to
            // AddShapeVisuals.
            if (!visualizer.ContainsSubject(item))
                return;

            VisualNode node = visualizer.GetOrCreateNodeBySubject(item);
            VisualNode selNode = node.GetOrCreateNodeByName(NN_SELECTION);
            // The highlight layer gets transparency 0.9 on every refresh, whichever branch
            // follows.
            selNode.SetTransparencyDeep(0.9);
            // Outcomes: a hidden item keeps its highlight hidden even when selected; a visible
            // selected item shows it in SelectionColor; a visible unselected item hides it.
            if (item.Visible)
            {
                if (SelectionMgr.IsSelected(item))
                {
                    selNode.SetColor(item.SelectionColor);
                    selNode.SetLineColor(item.SelectionColor);
                    selNode.SetVisibleDeep(true);
                }
                else
                {
                    selNode.SetVisibleDeep(false);
                }
            }
            else
            {
                selNode.SetVisibleDeep(false);
            }
        }

        #endregion Подсветка выбранных элементов

        /// <summary>
        /// Document - пользователей Document может сделать по своему усмотрению!
        /// </summary>
        internal FEDocument Document
        {
            get { return document; }
            set
            {
                // Assigning the same instance again does nothing, so handlers are never attached
                // twice.
                if (document != value)
                {   // Выключение старого документа
                    if (document != null)
                    {
                        // RemoveAllVisuals calls View.RemoveAll rather than removing nodes child
                        // by child.
                        RemoveAllVisuals();
                        // Each handler is removed with a new delegate to the same method. Delegate
                        // equality compares target and method, so -= finds the handler that was
                        // attached earlier.
                        document.ChildAdded -= new Action<FEItem>(AddShapeVisuals);
                        document.ChildRemoved -= new Action<FEItem>(RemoveShapeVisuals);
                        document.ChildChanged -= new Action<ItemEventArgs>(Document_ChildChanged);
                        document.Changed -= new Action<ItemEventArgs>(Document_Changed);
                    }
                    // Связывем себя с документом 
                    document = value;
                    // Визуализация нового документа
                    if (document != null)
                    {
                        // Existing children are drawn first. Items added later arrive through
                        // ChildAdded.
                        AddAllVisuals();
                        document.ChildAdded += new Action<FEItem>(AddShapeVisuals);
                        document.ChildRemoved += new Action<FEItem>(RemoveShapeVisuals);
                        document.ChildChanged += new Action<ItemEventArgs>(Document_ChildChanged);
                        document.Changed -= new Action<ItemEventArgs>(Document_Changed);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the document's BeginUpdate/EndUpdate events onto the view. After EndUpdate it
        /// recomputes all highlights, since items may have changed inside the bracket. Other event
        /// types are ignored, and the names are compared case-sensitively.
        /// </summary>
        private void Document_Changed(ItemEventArgs obj)
        {
            if (obj.EventType == "BeginUpdate")
                View.BeginUpdate();
            if (obj.EventType == "EndUpdate")
            {
                View.EndUpdate();
                UpdateSelectionVisuals();
            }
        }

        /// <summary>
        /// Только визуальное дерево и его содержящее
        /// </summary>
        private void RemoveAllVisuals()
        {
            View.BeginUpdate();
            View.RemoveAll();
            View.EndUpdate();
        }

        /// <summary>
        /// Visual представление дочерних элементов
        /// </summary>
        private void AddAllVisuals()
        {
            View.BeginUpdate();
            // Only direct Children are drawn here; tube and frame points come in through
            // AddXyzPoints.
            foreach (var item in document.Children)
                AddShapeVisuals(item);
            View.EndUpdate();
        }

        /// <summary>
        /// Branch order matters. The type checks (FEBendedTube, FETubeStraightPart, FEFrame,
        /// FERefPoint) run before the geometric checks IsVertex, IsEdge, IsFace and IsSolid, so a
        /// tube whose shape is a solid takes the tube branch. The solid branch and the final
        /// fallback draw the same way.
        /// </summary>
        private void AddShapeVisuals(FEItem item)
        {
            view.BeginUpdate();
            VisualNode node = visualizer.GetOrCreateNodeBySubject(item);
            // The highlight child is created before branching so that each branch can add its own
            // copy of the geometry to it.
            VisualNode selNode = node.GetOrCreateNodeByName(NN_SELECTION);
            if (item is FEBendedTube tube)
            {
                node.AddShape(item.Shape, item.Color, item.Transparency);
                node.SetVisibleDeep(true);

                // The highlight copy is added with the item's Color and no transparency. It is
                // recoloured to SelectionColor at the end of the method.
                selNode.AddShape(item.Shape, item.Color);
                AddXyzPoints(node, tube.XyzPoints);
            }
            else if (item is FETubeStraightPart bodystraight)
            {
                // A straight part takes the same path as a bended tube: it gets a shaded shape, a
                // highlight copy and its XYZ points.
                node.AddShape(bodystraight.Shape, bodystraight.Color, bodystraight.Transparency);
                node.SetVisibleDeep(true);

                selNode.AddShape(bodystraight.Shape, bodystraight.Color);
                AddXyzPoints(node, bodystraight.XyzPoints);
            }
            else if (item is FEFrame frame)
            {
                node.AddShape(frame.Shape, frame.Color, frame.Transparency);
                selNode.AddShape(frame.Shape, frame.Color);
                node.SetVisibleDeep(true);
                FEXYZPoints xyzPoints = frame.XyzPoints;
                //Создание точек внутренних трубок
                AddXyzPoints(node, xyzPoints);
                node.Show();
            }
            else if (item is FERefPoint)
            {
                // Reference points use a black ring of size 1 for both the normal and the
                // highlight vertex. The highlight therefore differs only by the colour set below.
                var aspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.ToOCCColor(Color.Black), 1);
                node.AddVertex(item.AsVertex(), aspect);
                node.SetVisibleDeep(true);
                selNode.AddVertex(item.AsVertex(), aspect);
                node.Show();
            }
            else if (item.IsVertex())
            {
                // Plain vertices use separate aspects for the normal marker and the highlight
                // marker.
                node.AddVertex(item.AsVertex(), VisualAspects.POINT_ASPECT);
                node.SetVisibleDeep(true);
                selNode.AddVertex(item.AsVertex(), VisualAspects.POINT_ASPECT_SELECTED);
                node.Show();
            }
            else if (item.IsEdge())
            {
                var color = Color.Black;
                node.AddEdge(item.AsEdge(), color, VisualAspects.LineWidth, VisualAspects.LINETYPE);
                node.SetVisibleDeep(true);
                // The highlight edge is one unit wider than the normal edge; for example, a
                // LineWidth of 2 gives a highlight width of 3.
                selNode.AddEdge(item.AsEdge(), color, VisualAspects.LineWidth + 1, VisualAspects.LINETYPE);
                node.Show();
            }
            else if (item.IsFace())
            {
                // Unlike the other branches, the face highlight keeps the item's transparency.
                node.AddShape(item.AsFace(), item.Color, item.Transparency);
                selNode.AddShape(item.AsFace(), item.Color, item.Transparency);
                node.SetVisibleDeep(true);
                node.Show();
            }
            // Add shape - остальные типы
            else if (item.IsSolid())
            {
                node.AddShape(item.Shape, item.Color, item.Transparency);
                node.SetVisibleDeep(true);
                selNode.AddShape(item.Shape, item.Color);
                node.Show();
            }
            else
            {
                node.AddShape(item.Shape, item.Color, item.Transparency);
                node.SetVisibleDeep(true);
                selNode.AddShape(item.Shape, item.Color);
                node.Show();
            }
            // The highlight starts hidden and coloured with SelectionColor.
            // UpdateSelectionVisuals(item) then shows it at once if the item is visible and
            // already selected.
            selNode.SetVisibleDeep(false);
            selNode.SetColor(item.SelectionColor);
            selNode.SetLineColor(item.SelectionColor);
            UpdateSelectionVisuals(item);
            view.EndUpdate();
        }


        private void AddDefPoints(VisualNode n, FEFrame frame)
        {
            OCPrs3d_PointAspect aspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, OCColors.ToOCCColor(Color.Black), 1);
            VisualNode node = n;
            foreach (var item in frame.ItemsOfTypeDeep<FETubeBendPart>())
            {
                node.AddVertex(item.P1, aspect);
                node.AddVertex(item.P2, aspect);
                node.AddVertex(item.GetMidOnBend(), aspect);
            }
            foreach (var item in frame.ItemsOfTypeDeep<FETubeStraightPart>())
            {
                node.AddVertex(item.P1, aspect);
                node.AddVertex(item.P2, aspect);
                node.AddVertex(item.P1.Translated(item.GetDir().ToVec(0.5 * item.Lenght())), aspect);
            }
            node.Show();
        }


        /// <summary>
        /// A null xyzPoints draws nothing. Each point gets a child node keyed by the point: a green
        /// size-3 ring, plus a SELECTION child with a red size-4 ring.
        /// </summary>
        private void AddXyzPoints(VisualNode parentVisuals, FEXYZPoints xyzPoints)
        {
            if (xyzPoints != null)
            {
                OCPrs3d_PointAspect aspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3, OCColors.ToOCCColor(Color.Green), 3);
                OCPrs3d_PointAspect aspect2 = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING3, OCColors.ToOCCColor(Color.Red), 4);
                foreach (var item in xyzPoints.Points)
                {
                    var vNode = parentVisuals.AddChild(item);
                    vNode.AddVertex(item.GetPoint().ToVertex(), aspect).SetSelectionPriority(7);
                    vNode.Show();
                    vNode.AddChildByName(NN_SELECTION).AddVertex(item.GetPoint().ToVertex(), aspect2);
                    // The point goes through the per-node UpdateSelectionVisuals, which acts only
                    // if the point is an FEItem the visualizer holds.
                    UpdateSelectionVisuals(item);
                }
            }
        }
        private static OCPrs3d_PointAspect DEBUG_POINT_ASPECT = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_O, OCColors.ToOCCColor(Color.Red), 2);
        public static readonly OCPrs3d_PointAspect DEBUG_POINT_ASPECT_START = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_O_POINT, OCColors.ToOCCColor(Color.Red), 6);
        private static void AddItemDebugShapes(FEItem item, VisualNode node)
        {
            if (item is FETubeStraightPart)
            {
                var part = item as FETubeStraightPart;
                AddDebugShapes(node, part);
            }
            if (item is FETubeBendPart)
            {
                var bend = item as FETubeBendPart;
                AddDebugShapes(node, bend);
            }

            if (item is FEBendedTube)
            {
                var body = item as FEBendedTube;
                var part = body.Parts.FirstOrDefault();
                if (part != null)
                {
                    node.AddWire(body.MakeNeutralWire(), Color.Yellow, 4);
                    node.AddVertex(part.P1, DEBUG_POINT_ASPECT_START);
                    foreach (var item1 in body.Parts)
                        AddItemDebugShapes(item1, node);
                }
            }
        }

        private static void AddDebugShapes(VisualNode node, FETubeStraightPart part)
        {
            var length = 2 * part.Profile.MaxProfileSize;
            var pnt0 = part.Point(0);
            node.AddVertex(pnt0, DEBUG_POINT_ASPECT);
            node.AddAxis(part.UpDir, pnt0, length, Color.Blue, 0);
        }

        private static void AddDebugShapes(VisualNode node, FETubeBendPart bend)
        {
            var length = 4 * bend.Profile.MaxProfileSize;
            node.AddVertex(bend.Point(0), DEBUG_POINT_ASPECT);
            node.AddAxis3(bend.AxisOnCenter.To3D(), length, 0);
        }

        /// <summary>
        /// The whole selection is cleared, not just this item's, so any removal or Shape rebuild
        /// drops every selection before the node goes.
        /// </summary>
        private void RemoveShapeVisuals(FEItem item)
        {
            selectionMgr.UnSelectAll();
            visualizer.GetOrCreateNodeBySubject(item).Remove();
        }

        /// <summary>
        /// Subject is cast to FEItem, and event types not listed here are ignored. After a Color,
        /// Transparency or showing Visible change, all highlights are recomputed, which puts
        /// SelectionColor back on the highlights of visible selected items.
        /// </summary>
        private void Document_ChildChanged(ItemEventArgs arg)
        {
            FEItem feItem = arg.Subject as FEItem;
            if (arg.EventType == "Shape")
            {
                // Removing before re-adding means the rebuilt node holds only the new geometry.
                // Removing also clears the selection, so the rebuilt highlight starts hidden.
                RemoveShapeVisuals(feItem);
                AddShapeVisuals(feItem);
            }
            else if (arg.EventType == "Visible")
            {
                VisualNode node = visualizer.GetOrCreateNodeBySubject(feItem);
                if (feItem.Visible)
                {
                    node.Show();
                    UpdateSelectionVisuals();
                }
                else
                    node.Hide();
            }
            else if (arg.EventType == "Color")
            {
                VisualNode node = visualizer.GetOrCreateNodeBySubject(feItem);
                node.SetColor(feItem.Color);
                UpdateSelectionVisuals();
            }
            else if (arg.EventType == "Transparency")
            {
                VisualNode node = visualizer.GetOrCreateNodeBySubject(feItem);
                node.SetTransparency(feItem.Transparency);
                UpdateSelectionVisuals();
            }
        }

        /// <summary>
        /// The node is keyed by a string subject rather than a model item. It is cleared on every
        /// call, so repeated calls replace the axes instead of stacking them. For example, XStep 10
        /// draws the global axes at length 10 and the grid's AX3 at length 5.
        /// </summary>
        internal void UpdateWorkPlane(GridDescription grid)
        {
            view.BeginUpdate();
            var node = visualizer.GetOrCreateNodeBySubject("Document.WorkPlan");
            node.Clear();
            if (grid.ShowAxis)
            {
                node.AddAxis3(new OCgp_Ax3(), grid.XStep, 0);
                node.AddAxis3(grid.AX3, 0.5 * grid.XStep, 0);
            }
            node.Show();
            view.EndUpdate();
        }

        /// <summary>
        /// Works on direct Children only and changes the model's Visible flag, not the view nodes.
        /// </summary>
        internal void HideOthers()
        {
            view.BeginUpdate();
            foreach (var item in Document.Children)
                if (!selectionMgr.IsSelected(item))
                    item.Visible = false;
            view.EndUpdate();
        }

        internal void HideSelected()
        {
            view.BeginUpdate();
            // OfType skips selected entries that are not FEItems.
            foreach (var item in selectionMgr.SelectedItems.OfType<FEItem>())
                item.Visible = false;
            view.EndUpdate();
        }

        /// <summary>
        /// СДелать все объекты видимыми
        /// </summary>
        internal void ShowAll()
        {
            View.BeginUpdate();
            foreach (var item in Document.Children)
                item.Visible = true;
            View.EndUpdate();

        }
    }


}
