/*
 * Extends the WinForms TreeView with a multi-selection kept in its own list and shown by
 * recoloring nodes rather than by the native selection. Every user selection goes through
 * OnAfterSelect: a plain selection replaces the list with the chosen node and its whole subtree,
 * and a selection with only Ctrl held adds or removes that subtree. Each change resets the colors
 * of the listed nodes, edits the list, and then paints the list again; colors and list stay in
 * step only while that order is kept. The native selection is then set to null so only the painted
 * colors mark the selection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace GALRERIO.Cad.CoreLib
{
    public class MSTreeView : TreeView
    {
        protected TreeNode? m_lastNode;
        protected TreeNode? m_firstNode;
        /// <summary>
        /// The selected nodes, holding TreeNode objects only; painting, clearing and selecting all
        /// act on this one list, which callers also reach through SelectedNodes.
        /// </summary>
        protected ArrayList m_coll = new ArrayList();

        public MSTreeView()
        {
            //Inicializacion del control
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
        }
        /// <summary>
        /// OwnerDrawAll makes the control raise this for every node, and DrawDefault hands the
        /// drawing back to the system, which uses each node's BackColor and ForeColor as set by the
        /// paint methods below.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawNode(e);
        }
        private void MyTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
        }
        private TreeNode _rootNode => this.Nodes[0];

        /// <summary>
        /// Sets every node's Tag to null depth first, clears each collection, and then empties the
        /// selection list. The nodes are already detached when ClearSelectedNodes runs, so
        /// RemovePaintFromNodes finds no TreeView on the first listed node and only the list is
        /// cleared.
        /// </summary>
        public void ClearNodes()
        {
            ClearNodes(this.Nodes);
            ClearSelectedNodes();
        }

        private void ClearNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                node.Tag = null;
                ClearNodes(node.Nodes);
            }
            nodes.Clear();
        }

        /// <summary>
        /// Colors must be reset before the list is emptied, because RemovePaintFromNodes only
        /// reaches nodes that are still listed.
        /// </summary>
        public void ClearSelectedNodes()
        {
            if (SelectedNodes != null)
            {
                this.RemovePaintFromNodes();
                SelectedNodes.Clear();
            }
        }
        /// <summary>
        /// The getter returns the live list, so callers that add or remove items change the
        /// selection with no repaint. The setter unpaints and empties the current list before
        /// adopting the new one, so passing back the same list object leaves an empty selection.
        /// </summary>
        public ArrayList SelectedNodes
        {
            get { return this.m_coll; }
            set
            {
                ClearSelectedNodes();
                this.m_coll = value;
                PaintSelectedNodes();
            }
        }
        /// <summary>
        /// Re-applies the highlight colors to every listed node whenever focus leaves the control.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            PaintSelectedNodes();
        }
        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
        }
        #region Remove Paint Nodes
        /// <summary>
        /// Elimina los colores del nodo y todos sus hijos del nodo
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="onlyNode">Si es TRUE solo se desconfigura el nodo</param>
        private void removePaintFromNode(TreeNode? treeNode, bool onlyNode)
        {
            if (treeNode == null)
                return;

            treeNode.BackColor = SystemColors.Control;
            treeNode.ForeColor = SystemColors.ControlText;

            if (onlyNode)
                return;

            foreach (TreeNode child in treeNode.Nodes)
                removePaintFromNode(child, false);
        }

        private void removePaintFromParent(TreeNode node)
        {
            if (node.Parent == null)
                return;

            //Recorre todos los hermanos, si no encunetra ninguno => jerarquia no esta seleccionada 

            bool parentOff = true;
            foreach (TreeNode sibling in node.Parent.Nodes)
                if (m_coll.Contains(sibling))
                {
                    parentOff = false; break;
                }

            //La jerarquia no esta seleccionada: deseleccionar el nodo padre y sus ascendientes (de forma recursiva)
            if (parentOff)
            {
                removePaintFromNode(node.Parent, true);
                removePaintFromParent(node.Parent);
            }
        }
        #endregion

        #region Node Selection
        private bool isParent(TreeNode parent, TreeNode child)
        {
            return (child.Parent == parent);
        }
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // comprueba si pregunta de la eleccion.
            bool bCtrl = (Control.ModifierKeys == Keys.Control);
            bool bShift = false;

            // Selections made by code, such as assigning SelectedNode, report
            // TreeViewAction.Unknown; they leave the list untouched and return before
            // base.OnAfterSelect, so the AfterSelect event is not raised for them.
            if (e.Action == TreeViewAction.Unknown)
                return;

            if (bCtrl)
            //Control key is pressed
            {
                // Ctrl toggles the node's subtree. If the node is listed, all colors are reset
                // while the removed nodes are still in the list, then the node and its descendants
                // are removed and the rest repainted. Example: with A and its child B listed, Ctrl
                // on B leaves only A highlighted.
                if (!m_coll.Contains(e.Node))
                    CollectNodes(e.Node);
                else
                {
                    RemovePaintFromNodes();
                    RemoveNodes(e.Node);
                }

                PaintSelectedNodes();
            }
            else if (bShift)
            //Shift key is pressed
            {
                Queue tempQueue = new Queue();

                TreeNode first = m_firstNode!;
                TreeNode last = e.Node;

                //Caso1: El primer nodo es padre de los restantes: pintar desde el ultimo hasta el padre y todos los hijos del ultimo
                //Caso2: El ultimo nodo es padre de los restantes: pintar desde el primero hasta el padre y todos los hijos del primero
                //Caso3: Todos los nodos estan al mismo nivel o tienen el mismo padre: pintar desde el primero hasta el ultimo
                //Caso4: El primer nodo es hijo del ultimo nodo: cambiar los nodos y pintar desde el ultimo hasta el padre

                bool Case1 = isParent(m_firstNode!, e.Node);
                bool Case2 = false;

                if (!Case1)
                    Case2 = isParent(last, first);

                if (Case2)
                {
                    TreeNode aux = first;
                    first = last;
                    last = aux;
                }

                if (Case1 || Case2)
                {
                    for (TreeNode tcur = last; tcur != first.Parent; tcur = tcur.Parent)
                    {
                        if (!m_coll.Contains(tcur))
                        {
                            tempQueue.Enqueue(tcur);
                            foreach (TreeNode tChild in tcur.Nodes)
                                CollectNodes(tChild);
                        }
                    }
                }
                else if ((first.Parent == null && last.Parent == null) || (first.Parent != null && first.Parent.Nodes.Contains(last)))
                //Mismo padre: pintar desde el primero hasta el ultimo
                {
                    int firstIndex = first.Index;
                    int lastIndex = last.Index;

                    if (lastIndex < firstIndex)
                    {
                        TreeNode aux = first;
                        first = last;
                        last = aux;
                        firstIndex = first.Index;
                        lastIndex = last.Index;
                    }

                    TreeNode cur = first;

                    for (; (firstIndex <= lastIndex); firstIndex++)
                    {
                        if (!m_coll.Contains(cur))
                        {
                            tempQueue.Enqueue(cur);
                            foreach (TreeNode tChild in cur.Nodes)
                                CollectNodes(tChild);
                        }

                        cur = cur.NextNode;
                    }
                }
                else
                {
                    if (!m_coll.Contains(first))
                    {
                        tempQueue.Enqueue(first);
                        CollectNodes(first);
                    }

                    if (!m_coll.Contains(last))
                    {
                        tempQueue.Enqueue(last);
                        CollectNodes(last);
                    }
                }

                m_coll.AddRange(tempQueue);

                foreach (TreeNode tReQueue in tempQueue)
                {
                    CollectNodes(tReQueue);
                }
                PaintSelectedNodes();
                m_firstNode = e.Node;
            }
            else //No control key is pressed
            {
                // Old nodes lose their colors and leave the list, then the chosen node and every
                // descendant become the new selection.
                ClearSelectedNodes();
                CollectNodes(e.Node);

                PaintSelectedNodes();
            }

            SelectedNode = null;   // Avoid dimming by the treeview!    
            base.OnAfterSelect(e);
        }

        /// <summary>
        /// Adds the node and, recursively, every descendant, skipping nodes already listed so this
        /// method adds no duplicates; each check scans the list, so the cost grows with the square
        /// of the selection size.
        /// </summary>
        private void CollectNodes(TreeNode treeNode)
        {
            if (!m_coll.Contains(treeNode))
                m_coll.Add(treeNode);

            foreach (TreeNode child in treeNode.Nodes)
            {
                if (!m_coll.Contains(child))
                    m_coll.Add(child);

                CollectNodes(child);
            }
        }


        /// <summary>
        /// Removes the node and every descendant; unlisted nodes are skipped, and removed nodes
        /// keep their colors unless the caller resets them first.
        /// </summary>
        private void RemoveNodes(TreeNode treeNode)
        {
            if (m_coll.Contains(treeNode))
                m_coll.Remove(treeNode);

            foreach (TreeNode child in treeNode.Nodes)
            {
                if (m_coll.Contains(child))
                    m_coll.Remove(child);
                RemoveNodes(child);
            }
        }
        #endregion

        #region Node Paint
        /// <summary>
        /// Nodes that have left the list are not touched here and keep whatever colors they had.
        /// </summary>
        protected void PaintSelectedNodes()
        {
            foreach (TreeNode tNode in m_coll)
            {
                tNode.BackColor = SystemColors.Highlight;
                tNode.ForeColor = SystemColors.HighlightText;
            }
        }

        /// <summary>
        /// Resets listed nodes to the background and text colors of the TreeView that owns the
        /// first listed node; an empty list, or a first node no longer in a tree, means nothing is
        /// recolored.
        /// </summary>
        protected void RemovePaintFromNodes()
        {
            if (m_coll.Count == 0)
                return;

            TreeNode firstNode = (TreeNode)(m_coll[0]!);
            if (firstNode == null || firstNode.TreeView == null)
                return;
            Color bcolor = firstNode.TreeView.BackColor;
            Color fcolor = firstNode.TreeView.ForeColor;
            foreach (TreeNode t in m_coll)
            {
                t.BackColor = bcolor;
                t.ForeColor = fcolor;
            }
        }
        #endregion

        public void RemoveAllMarks()
        {
            ClearSelectedNodes();
        }
    }
}
