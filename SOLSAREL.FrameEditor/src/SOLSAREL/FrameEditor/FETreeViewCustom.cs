using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace SOLSAREL.FrameEditor
{
    /// <summary>
    /// Представления узлов дерева
    /// При необходимости расширить классом VisualInfo, который предоставляется колбэком
    /// </summary>
    public class FETreeViewCustom : TreeView
    {
        /// <summary>
        /// Supplies colours per node; when unset or when it returns null, drawing falls back to
        /// VisualInfo.Default.
        /// </summary>
        private Func<TreeNode, VisualInfo> callBack;

        /// <summary>
        /// За возвращаемое визуальное представление узла дерева ответственность
        /// лежит на клиенте
        /// </summary>
        /// <param name="c"></param>
        public void SetCallBack(Func<TreeNode, VisualInfo> c)
        {
            callBack = c;
        }

        /// <summary>
        /// Used only to measure tag width in NodeBounds; tag text itself is never drawn here.
        /// </summary>
        private Font tagFont = new Font("Helvetica", 8, FontStyle.Bold);

        public FETreeViewCustom()
        {
            CheckBoxes = false;
            // OwnerDrawText leaves lines, icons and expand buttons to the control, so only the
            // label area is painted below.
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            DrawNode += new DrawTreeNodeEventHandler(myTreeView_DrawNode);
        }

        private void myTreeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Called on every repaint of every visible node, so the callback should be cheap and
            // must not change the tree.
            VisualInfo vi = callBack?.Invoke(e.Node);
            if (vi == null)
            {
                vi = VisualInfo.Default;
            }
            Brush bgBrush = new SolidBrush(vi.BackColor);
            // The background fills the widened bounds from NodeBounds, so a node with a Tag gets a
            // wider coloured strip than its label.
            e.Graphics.FillRectangle(bgBrush, NodeBounds(e.Node));
            Font nodeFont = e.Node.NodeFont;
            if (nodeFont == null)
            {
                // A node without its own font inherits the tree's font, matching what default
                // drawing would use.
                nodeFont = ((TreeView)sender).Font;
            }
            SolidBrush foreBrush = new SolidBrush(vi.TextColor);
            // Inflating by 2 pixels keeps the last glyph from being clipped at the right edge of
            // the label bounds.
            e.Graphics.DrawString(e.Node.Text, nodeFont, foreBrush, Rectangle.Inflate(e.Bounds, 2, 0));

            // If the node has focus, draw the focus rectangle large, making
            // it large enough to include the text of the node tag, if present.
            if ((e.State & TreeNodeStates.Focused) != 0)
            {
                using (Pen focusPen = new Pen(Color.Black))
                {
                    focusPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    Rectangle focusBounds = NodeBounds(e.Node);
                    // Shrinking by one pixel keeps the dotted right and bottom edges inside the
                    // filled area.
                    focusBounds.Size = new Size(focusBounds.Width - 1,
                    focusBounds.Height - 1);
                    e.Graphics.DrawRectangle(focusPen, focusBounds);
                }
            }
        }

        // Returns the bounds of the specified node, including the region 
        // occupied by the node label and any node tag displayed.
        private Rectangle NodeBounds(TreeNode node)
        {
            // Set the return value to the normal node bounds.
            Rectangle bounds = node.Bounds;
            // Without a tag the bounds stay exactly node.Bounds.
            if (node.Tag != null)
            {
                // Retrieve a Graphics object from the TreeView handle
                // and use it to calculate the display width of the tag.
                Graphics g = this.CreateGraphics();
                // The 6 adds padding to the measured text. Example: a 40-pixel tag gives 46, so
                // bounds shift right by 23 and grow by 23 on each side, keeping the left edge and
                // extending the right by 46.
                int tagWidth = (int)g.MeasureString(node.Tag.ToString(), tagFont).Width + 6;

                // Adjust the node bounds using the calculated value.
                bounds.Offset(tagWidth / 2, 0);
                bounds = Rectangle.Inflate(bounds, tagWidth / 2, 0);
                g.Dispose();
            }

            return bounds;
        }
    }
}
