/*
 * Shows shapes under a parent node. ShapeVisuals shows one shape; ShapesVisualsList shows a list
 * that holds each shape once. Each asks the parent for the child node whose subject is itself,
 * then rebuilds that node after every change: clear it, add each shape again, show it, all inside
 * the view's BeginUpdate and EndUpdate. AddShape chooses how each shape type is drawn and is also
 * used by ShapeVisuals and DebugView.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View.Visualizers;

namespace GALRERIO.Cad.View
{
    /// <summary>
    /// Shows one shape in its own node under the parent node, in one colour and transparency;
    /// setting Shape redraws it, null clears it. Subclasses draw other things in UpdateVisuals.
    /// </summary>
    public class ShapeVisuals
    {
        protected VisualNode parentNode;
        protected Color color;
        protected double transparency;
        private OCTopoDS_Shape shape;

        public ShapeVisuals(VisualNode parentNode, Color? color = null, double transparency = 0)
        {
            this.parentNode = parentNode;
            this.color = color ?? Color.Aqua;
            this.transparency = transparency;
        }

        public OCTopoDS_Shape Shape
        {
            get { return shape; }
            set
            {
                shape = value;
                // Assigning the same shape again still redraws it.
                UpdateVisuals();
            }
        }

        protected virtual void UpdateVisuals()
        {
            // Asking by subject each time gives the node this object owns, so the redraw replaces
            // the old drawing instead of adding another.
            var node = parentNode.GetOrCreateNodeBySubject(this);
            // The node may not be in a view yet, which is why View is null-checked, and the update
            // bracket groups the clear and the add into one refresh.
            node.View?.BeginUpdate();
            node.Clear();
            if (shape != null)
            {
                ShapesVisualsList.AddShape(node, shape, color, transparency);
                node.Show();
            }
            node.View?.EndUpdate();
        }
    }

    /// <summary>
    /// A list of shapes shown in one colour under the parent node, each once (shapes compared with
    /// IsSame); Toggle adds a shape that is not in the list and removes one that is.
    /// </summary>
    public class ShapesVisualsList
    {
        private readonly VisualNode parentNode;
        private readonly Color color;
        private readonly double transparency;
        private readonly List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>();

        public ShapesVisualsList(VisualNode parentNode, Color color, double transparency = 0)
        {
            this.parentNode = parentNode;
            this.color = color;
            this.transparency = transparency;
        }

        public int Count => shapes.Count;

        public IEnumerable<T> ItemsOfType<T>() where T : OCTopoDS_Shape => ShapeCasts.OfType<T>(shapes);

        /// <summary>
        /// IsSame compares the underlying topology and location but not orientation, so a reversed
        /// copy of a listed edge counts as already present.
        /// </summary>
        public bool Contains(OCTopoDS_Shape shape) => shapes.Any(s => s.IsSame(shape));

        public void Add(OCTopoDS_Shape shape)
        {
            // Null shapes and duplicates leave both the list and the display untouched.
            if (shape != null && !Contains(shape))
            {
                shapes.Add(shape);
                UpdateVisuals();
            }
        }

        public void AddRange(IEnumerable<OCTopoDS_Shape> items)
        {
            foreach (var shape in items)
                if (shape != null && !Contains(shape))
                    shapes.Add(shape);
            // Duplicates inside items are filtered too, because Contains checks the list as it
            // grows. The view redraws once at the end, even if nothing was added.
            UpdateVisuals();
        }

        public void Toggle(OCTopoDS_Shape shape)
        {
            if (shape == null)
                return;
            // RemoveAll returns zero only when the shape was absent, so one call decides whether
            // to add or remove.
            if (shapes.RemoveAll(s => s.IsSame(shape)) == 0)
                shapes.Add(shape);
            UpdateVisuals();
        }

        public void ToggleRange(IEnumerable<OCTopoDS_Shape> items)
        {
            foreach (var shape in items)
            {
                if (shape == null)
                    continue;
                // A shape listed twice in items toggles twice: an absent edge in [e, e] is added,
                // then removed again.
                if (shapes.RemoveAll(s => s.IsSame(shape)) == 0)
                    shapes.Add(shape);
            }
            UpdateVisuals();
        }

        public void Clear()
        {
            shapes.Clear();
            UpdateVisuals();
        }

        private void UpdateVisuals()
        {
            var node = parentNode.GetOrCreateNodeBySubject(this);
            node.View?.BeginUpdate();
            node.Clear();
            foreach (var shape in shapes)
                AddShape(node, shape, color, transparency);
            // Unlike ShapeVisuals, the node is shown even when the list is empty.
            node.Show();
            node.View?.EndUpdate();
        }

        /// <summary>Lines (edges, wires) and points are drawn as such, everything else shaded.</summary>
        internal static void AddShape(VisualNode node, OCTopoDS_Shape shape, Color color, double transparency)
        {
            // Edges and wires are drawn as width-3 lines and vertices as width-3 points at their
            // BRep_Tool point, all ignoring transparency. Any other type is shaded with the colour
            // and transparency.
            switch (shape.ShapeType())
            {
                case OCTopAbs_ShapeEnum.TopAbs_EDGE:
                    node.AddEdge(OCTopoDS.Edge(shape), color, 3);
                    break;
                case OCTopAbs_ShapeEnum.TopAbs_WIRE:
                    node.AddWire(OCTopoDS.Wire(shape), color, 3);
                    break;
                case OCTopAbs_ShapeEnum.TopAbs_VERTEX:
                    node.AddPoint(BELTETRA.OCDotNet.OCBRep_Tool.Pnt(OCTopoDS.Vertex(shape)), color, 3);
                    break;
                default:
                    node.AddShape(shape, color, transparency);
                    break;
            }
        }
    }
}
