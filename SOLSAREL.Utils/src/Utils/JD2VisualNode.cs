/*
 * Visual node that mirrors one JD2Node and its children. The constructor creates child visuals
 * through the factory, lets a subclass add its own shapes, and then follows the node's child and
 * change events until Remove. Selection updates travel down the tree through
 * UpdateSelectionVisuals.
 */
using System.Linq;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Utils
{
    public class JD2VisualNode : VisualNode
    {
        private const string NN_SELECTION = "SELECTION";
        
        public VisualsFactory Factory { get; }
        public JD2Node Node => Subject as JD2Node;

        public JD2VisualNode(JD2Node subject, VisualNode parent, ObjectVisualizer visualizer, VisualsFactory factory)
            : base(subject, subject.Name, visualizer, parent)
        {
            Factory = factory;
            // AddVisuals is virtual and called from this constructor, so an override runs before
            // the derived class's constructor body and cannot rely on fields that body sets.
            AddChildVisuals();
            AddVisuals();

            AttachToSubject();
        }


        private void AttachToSubject()
        {
            Node.ChildRemoved += Subject_ChildRemoved;
            Node.ChildAdded += Subject_ChildAdded;
            Node.Changed += Subject_Changed;
        }

        private void DetachFromSubject()
        {
            Node.ChildRemoved -= Subject_ChildRemoved;
            Node.ChildAdded -= Subject_ChildAdded;
            Node.Changed -= Subject_Changed;
        }

        protected VisualNode GetSelectionVisuals()
        {
            // Returns the child node named SELECTION for this subject, through GetOrCreateNode.
            return GetOrCreateNode(Node, NN_SELECTION);
        }

        protected void AddChildVisuals()
        {
            foreach (var child in Node.Children)
            {
                Factory.Create(child, this);
            }
        }

        protected virtual void AddVisuals()
        {
        }
        public virtual void UpdateSelectionVisuals(SelectionMgr SelectionMgr)
        {
            // Only children that are JD2VisualNode are visited; other visual nodes are skipped.
            foreach (var v in Children.OfType<JD2VisualNode>())
            {
                v.UpdateSelectionVisuals(SelectionMgr);
            }
        }

        protected virtual void Subject_Changed(ItemEventArgs obj)
        {
        }

        protected virtual void Subject_ChildAdded(JD2Node subject)
        {
            Factory.Create(subject, this);
        }

        public virtual void RefreshVisuals()
        {
        }

        protected virtual void Subject_ChildRemoved(JD2Node obj)
        {
            // A removed child with no matching visual is ignored.
            var node = GetNodeBySubject(obj);
            if (node != null)
                node.Remove();
        }

        public override void Remove()
        {
            DetachFromSubject();
            base.Remove();
        }
    }
}
