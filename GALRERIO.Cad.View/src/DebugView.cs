using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;

namespace GALRERIO.Cad.View
{
    /// <summary>
    /// Shows debug shape groups (DebugShapes) in a window with a View3D while a debugger is
    /// attached; without one they are dropped. Init makes it the viewer of DebugShapeView.
    /// </summary>
    public static class DebugView
    {
        public static void Init()
        {
            DebugShapeView.ShowDebugShapesFunc = ShowDebugShapes;
        }

        public static void ShowDebugShapes(DebugShapes shapes)
        {
            if (shapes == null || !Debugger.IsAttached)
                return;
            using (var form = new Form { Text = shapes.Name, Width = 800, Height = 600 })
            {
                var view = new View3D { Dock = DockStyle.Fill, TriedronVisible = true };
                form.Controls.Add(view);
                var visualizer = new ObjectVisualizer(view);
                AddShapes(visualizer.RootNode, shapes);
                visualizer.RootNode.Show();
                form.Shown += (s, e) => view.ZoomAll();
                form.ShowDialog();
            }
        }

        /// <summary>One node per group; shapes without a colour take the group's.</summary>
        internal static void AddShapes(VisualNode parent, DebugShapes shapes)
        {
            var node = parent.AddChild(shapes);
            foreach (var named in shapes.NamedShapes)
            {
                if (named.Shape == null)
                    continue;
                var color = named.Color.IsEmpty ? shapes.NodeColor : named.Color;
                var transparency = double.IsNaN(named.Transperancy) ? 0 : named.Transperancy;
                ShapesVisualsList.AddShape(node.AddChildByName(named.Name), named.Shape, color, transparency);
            }
            foreach (var sub in shapes.SubShapes)
                AddShapes(node, sub);
        }
    }
}
