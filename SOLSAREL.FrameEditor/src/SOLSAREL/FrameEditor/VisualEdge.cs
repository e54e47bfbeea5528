/*
 * Keeps one edge on screen under its own child node of a parent VisualNode. Setting Edge redraws
 * only when the new edge differs from the current one by ==, and setting null, which Clear does,
 * empties the node.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View.Visualizers;
using System.Drawing;

namespace SOLSAREL.FrameEditor
{
    public class VisualEdge
    {
        OCTopoDS_Edge edge;
        VisualNode parentNode;
        Color color;
        double width;
        OCAspect_TypeOfLine lineType;

        public VisualEdge(Color color, double width, OCAspect_TypeOfLine lineType, VisualNode parentNode)
        {
            this.lineType = lineType;
            this.color = color;
            this.width = width;
            this.parentNode = parentNode;
        }

        VisualNode GetNode()
        {
            // The child node is looked up with this instance as its subject, so each VisualEdge
            // draws into its own node.
            return this.parentNode.GetOrCreateNodeBySubject(this);
        }

        public bool EqualEdge(OCTopoDS_Edge e)
        {
            return e == this.edge;
        }

        public void Clear()
        {
            Edge = null;
        }
        public OCTopoDS_Edge Edge
        {
            get { return edge; }
            set
            {
                if (!EqualEdge(value))
                {
                    this.edge = value;
                    UpdateVisuals();
                }
            }
        }

        void UpdateVisuals()
        {
            var node = GetNode();
            // The node is cleared before each draw, so only the current edge is shown.
            node.Clear();

            if (edge != null)
            {
                node.AddEdge(this.edge, color, width, lineType);
                node.Show();
            }
        }
    }
}
