/*
 * Root visual for a whole JD2Model that keeps selection visuals current. Any change to the model
 * or a descendant, or in the selection manager, reruns UpdateSelectionVisuals over the tree
 * between View.BeginUpdate and View.EndUpdate, so the view can batch the redraw.
 */
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;

namespace SOLSAREL.Utils
{
    public class ModelRootVisuals : JD2VisualNode
    {
        public SelectionMgr SelectionMgr { get; }
        public JD2Model Model => Subject as JD2Model;

        public ModelRootVisuals(JD2Model model, VisualNode parent, ObjectVisualizer visualizer, VisualsFactory factory, SelectionMgr selectionMgr) : base(model, parent, visualizer,factory)
        {
            SelectionMgr = selectionMgr;
            // Subscriptions and the first selection pass come after the base constructor has built
            // all child visuals, so the pass reaches the whole tree.
            AttachToEvents();
            UpdateSelection();
        }

        private void AttachToEvents()
        {
            Model.DescendentChanged += Model_DescendentChanged;
            SelectionMgr.SelectionChanged += SelectionMgr_SelectionChanged;
        }

        private void DetachFromEvents()
        {
            SelectionMgr.SelectionChanged -= SelectionMgr_SelectionChanged;
            Model.DescendentChanged -= Model_DescendentChanged;
        }


        private void Model_DescendentChanged(ItemEventArgs obj)
        {
            UpdateSelection();
        }

        private void UpdateSelection()
        {
            View.BeginUpdate();
            UpdateSelectionVisuals(SelectionMgr);
            View.EndUpdate();
        }

        protected override void Subject_Changed(ItemEventArgs obj)
        {
            base.Subject_Changed(obj);
            UpdateSelection();
        }

        private void SelectionMgr_SelectionChanged()
        {
            UpdateSelection();
        }

        public override void Remove()
        {
            // Events are detached before the base removal, so no handler runs on a node that is
            // being torn down.
            DetachFromEvents();
            base.Remove();
        }
    }
}
