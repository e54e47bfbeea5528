/*
 * Holds one NestTubeNode for each nesting of a model and shows only the active one, keeping the
 * children in step with the model's nest collection events. When the selection changes it rebuilds
 * a separate highlight of the selected tube references. The constructor subscribes to the
 * selection manager and the model; Remove unsubscribes from both and clears the references, so the
 * handlers stop reaching this node.
 */
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Drawing;

namespace SOLSAREL.Utils {
    /// <summary>
    /// Visual node containing the representation of all nest tubes
    /// </summary>
    public class NestTubeVisuals : VisualNode {
        public TubeCamModel Model { get; private set; }
        public SelectionMgr SelectionMgr { get; private set; }
        public TubeCamNestTubes NestTubes { get => Model.NestTubes; }

        public NestTubeVisuals(VisualNode parent, TubeCamModel model, ObjectVisualizer visualizer, SelectionMgr selectionMgr) :
            base(model, "", visualizer, parent) {
            SelectionMgr = selectionMgr;
            SelectionMgr.SelectionChanged += SelectionMgr_SelectionChanged;

            View.BeginUpdate();
            // The parent is shown first so that this node's children can become visible.
            parent.Show();
            this.Model = model;
            AttachToModel();

            AddAllNestTubes();
            ShowActiveItem();
            View.EndUpdate();
        }

        public void AddAllNestTubes() {
            View.BeginUpdate();
            // Existing children are removed first, so a repeated call rebuilds the nest nodes
            // instead of duplicating them.
            RemoveChildren();
            foreach (var nestTube in NestTubes.Nestings) {
                AddVisuals(nestTube);
            }
            ShowActiveItem();
            View.EndUpdate();
        }

        private void SelectionMgr_SelectionChanged() {
            View.BeginUpdate();
            // The highlight lives in its own named node, which is cleared on every change, so
            // deselected references disappear.
            var selectionNode = GetOrCreateNodeByName("NEST_SELECTION");
            selectionNode.Clear();

            //show selected nest tube refs
            foreach (var nestTube in NestTubes.Children) {
                foreach (var nestTubeRef in nestTube.Children) {
                    if (SelectionMgr.IsSelected(nestTubeRef)) {
                        var tube = Model.Tubes.GetFirstById(nestTubeRef.RefId);
                        var trafo = tube.Shape.Location();
                        // The tube shape's own location is composed with the reference's
                        // Transformation, so the highlight sits where the tube is placed in the
                        // nest.
                        trafo = new OCTopLoc_Location(nestTubeRef.Transformation).Multiplied(trafo);

                        var trsfShape = tube.Shape.Located(trafo);
                        var tubeNode = selectionNode.GetOrCreateNodeBySubject(nestTubeRef);
                        tubeNode.AddShape(trsfShape, Color.Aqua, 0.98);
                    }
                }
            }
            selectionNode.Show();
            View.EndUpdate();
        }

        private void AttachToModel() {
            Model.Changed += Model_Changed;
            Model.NestTubes.ChildAdded += NestTubes_ChildAdded;
            Model.NestTubes.ChildRemoved += NestTubes_ChildRemoved;
            Model.NestTubes.Changed += NestTubes_Changed;
            Model.NestTubes.ChildChanged += NestTubes_ChildChanged;
        }

        public override void Remove() {
            if (Model != null) {
                Model.Changed -= Model_Changed;
                Model.NestTubes.ChildAdded -= NestTubes_ChildAdded;
                Model.NestTubes.ChildRemoved -= NestTubes_ChildRemoved;
                Model.NestTubes.Changed -= NestTubes_Changed;
                Model.NestTubes.ChildChanged -= NestTubes_ChildChanged;

                Model = null;
            }
            if (SelectionMgr != null) {
                SelectionMgr.SelectionChanged -= SelectionMgr_SelectionChanged;
                SelectionMgr = null;
            }
            base.Remove();
        }

        private void NestTubes_ChildChanged(ItemEventArgs obj) {
        }

        private void Model_Changed(ItemEventArgs obj) {
            // Model BeginUpdate/EndUpdate events are forwarded to the view, so view updates are
            // batched together with the model's own batches.
            if (obj.EventType == "BeginUpdate") {
                View.BeginUpdate();
            } else if (obj.EventType == "EndUpdate") {
                View.EndUpdate();
            }
        }

        private void NestTubes_Changed(ItemEventArgs obj) {
            // Only the ActiveNest event is handled; other collection changes arrive through the
            // add and remove handlers.
            if (obj.EventType == NestingCollection.EventTypes.ActiveNest) {
                ShowActiveItem();
            }
        }

        private void ShowActiveItem() {
            View.BeginUpdate();
            // Everything is hidden first, then only the node of the active nest is shown; with no
            // active nest, all stay hidden.
            Hide();
            if (NestTubes.ActiveNest != null) {
                GetNodeBySubject(NestTubes.ActiveNest).Show();
            }
            View.EndUpdate();
        }

        private void NestTubes_ChildRemoved(CamNesting obj) {
            GetNodeBySubject(obj).Remove();
        }

        private void NestTubes_ChildAdded(CamNesting tube) {
            // The added nesting is handed on as a TubeCamNestTube.
            AddVisuals(tube as TubeCamNestTube);
        }
        private void AddVisuals(TubeCamNestTube tube) {
            // The new node attaches itself under this one through its parent argument, and
            // showAxis keeps its default of true.
            new NestTubeNode(this, Model, tube, Visualizer, 
                showDims: true, showRawTube: true, showStatics: true);
        }
    }
}
