/*
 * Mirrors the document's item hierarchy into a tree and keeps the tree's single selection in step
 * with the SelectionMgr in both directions. The Document setter moves the event subscriptions to
 * the new document and rebuilds. Child add and remove events rebuild at once unless a
 * BeginUpdate/EndUpdate bracket is open; in that case one rebuild follows the outermost EndUpdate.
 * Init must run before Document is assigned, because the setter writes to Controller. The
 * node-to-item map filled during a rebuild drives the selection lookups and the node colors.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;

namespace SOLSAREL.FrameEditor
{
    /// <summary>
    /// The "Items info" panel: the document's items as a tree (frames with their points and tube
    /// parts), selected together with the view. Double click edits the selected frame.
    /// </summary>
    public class FETreeview : UserControl
    {
        private readonly FETreeViewCustom tree = new FETreeViewCustom();
        /// <summary>
        /// This map is the only link from tree nodes back to items. It is cleared and refilled with
        /// every rebuild, so nodes from an earlier rebuild are never in it.
        /// </summary>
        private readonly Dictionary<TreeNode, FEItem> items = new Dictionary<TreeNode, FEItem>();
        private SelectionMgr selectionMgr;
        private FEDocument document;
        /// <summary>
        /// This is the nesting depth of the document's update brackets. While it is nonzero,
        /// per-child events do not rebuild the tree.
        /// </summary>
        private int documentUpdate;
        /// <summary>
        /// This guard is set while either side writes the other's selection, so the event that the
        /// write raises does not bounce back.
        /// </summary>
        private bool showingSelection;

        public FETreeview()
        {
            Dock = DockStyle.Fill;
            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.ImageList = new ImageList();
            // Blank placeholders for the nine images FEImages numbers.
            for (int i = 0; i < 9; i++)
                tree.ImageList.Images.Add(new Bitmap(16, 16));
            // The custom tree asks GetVisualInfo for the colors of each node it draws.
            tree.SetCallBack(GetVisualInfo);
            tree.AfterSelect += Tree_AfterSelect;
            tree.NodeMouseDoubleClick += (s, e) => EditSelected();
            Controls.Add(tree);
        }

        public FETreeViewController Controller { get; private set; }

        public void Init(FEFrameUpdater frameUpdater, IViewToolContext toolContext, SelectionMgr selectionMgr, CommandManager commandMgr, ToolsManager toolsManager)
        {
            this.selectionMgr = selectionMgr;
            selectionMgr.SelectionChanged += ShowSelection;
            Controller = new FETreeViewController(frameUpdater, toolContext, toolsManager);
        }

        public FEDocument Document
        {
            get { return document; }
            set
            {
                // The old document is unhooked first, so its events no longer rebuild this tree.
                if (document != null)
                {
                    document.ChildAdded -= Document_ChildChanged;
                    document.ChildRemoved -= Document_ChildChanged;
                    document.Changed -= Document_Changed;
                }
                document = value;
                // The update depth is reset because any open bracket belonged to the previous
                // document.
                documentUpdate = 0;
                Controller.Document = value;
                if (document != null)
                {
                    document.ChildAdded += Document_ChildChanged;
                    document.ChildRemoved += Document_ChildChanged;
                    document.Changed += Document_Changed;
                }
                Rebuild();
            }
        }

        public void EditSelected()
        {
            Controller.EditSelected();
        }

        private void Document_ChildChanged(FEItem item)
        {
            // Inside a document update the tree is rebuilt once, at its end.
            if (documentUpdate == 0)
                Rebuild();
        }

        private void Document_Changed(ItemEventArgs e)
        {
            if (e.EventType == JD2Node.EventTypes.BeginUpdate)
                documentUpdate++;
            else if (e.EventType == JD2Node.EventTypes.EndUpdate && --documentUpdate <= 0)
            {
                documentUpdate = 0;
                Rebuild();
            }
        }

        private void Rebuild()
        {
            tree.BeginUpdate();
            tree.Nodes.Clear();
            items.Clear();
            if (document != null)
                AddNodes(tree.Nodes, document);
            tree.EndUpdate();
            // Clearing the nodes dropped the tree selection, so it is restored from the
            // SelectionMgr.
            ShowSelection();
        }

        /// <summary>
        /// Every FEItem gets a node; nodes that are no FEItem (point and part lists) are skipped and
        /// their items hang on the nearest item above.
        /// </summary>
        private void AddNodes(TreeNodeCollection nodes, JD2Node parent)
        {
            foreach (var child in parent.Children)
            {
                var item = child as FEItem;
                if (item == null)
                {
                    AddNodes(nodes, child);
                    continue;
                }
                int image = FEImages.GetImageIndex(item);
                // The node's key is the item's ID, and the same image index serves both the normal
                // and the selected state.
                var node = nodes.Add(item.ID, item.Name, image, image);
                items.Add(node, item);
                AddNodes(node.Nodes, item);
            }
        }

        private void ShowSelection()
        {
            if (selectionMgr == null || showingSelection)
                return;
            showingSelection = true;
            // This finds the node whose item is SingleSelected. When no node maps to it,
            // FirstOrDefault yields a null Key, which clears the tree's selection.
            tree.SelectedNode = items.FirstOrDefault(kv => kv.Value == selectionMgr.SingleSelected).Key;
            showingSelection = false;
            // The repaint lets GetVisualInfo recolor the nodes for the new selection.
            tree.Invalidate();
        }

        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (showingSelection || selectionMgr == null || e.Node == null)
                return;
            showingSelection = true;
            // Every node in the tree was created by AddNodes, so the indexer finds its item.
            selectionMgr.SingleSelected = items[e.Node];
            showingSelection = false;
        }

        private VisualInfo GetVisualInfo(TreeNode node)
        {
            FEItem item;
            // Unmapped and selected nodes get no custom colors. Every other node gets the tree
            // background, with black text when its item is visible and gray when it is hidden.
            if (!items.TryGetValue(node, out item) || (selectionMgr != null && selectionMgr.IsSelected(item)))
                return null;
            return new VisualInfo(tree.BackColor, item.Visible ? Color.Black : Color.Gray);
        }
    }
}
