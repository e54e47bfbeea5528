/*
 * Provides recursive search helpers over WinForms tree views, plus the visual node for wire
 * markers. The searches walk nodes depth-first in collection order: ActionOnMatch visits every
 * node and applies the action to each match, GetMatch collects those matches into a list, and
 * FirstMatch stops at the first hit. WireMarkerVisuals draws a marker's wire in green and adds an
 * aqua copy to the selection visuals.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Utils;

namespace SOLSAREL.FrameEditor
{
    public static class TreeviewExtensions
    {
        public static TreeNode FindByTag(this TreeView tree, object tag)
        {
            // Tags are compared as objects, so by reference: a boxed value or an equal but
            // distinct object never matches, and with no match the result is null.
            var matchingNodes = tree.GetMatch(n => n.Tag == tag);
            return matchingNodes.FirstOrDefault();
        }

        /// <summary>
        /// Find all nodes that satisfy the <paramref name="match"/> function
        /// </summary>
        public static List<TreeNode> GetMatch(this TreeView tree, System.Func<TreeNode, bool> match)
        {
            var result = new List<TreeNode>();
            tree.ActionOnMatch(match, o => result.Add(o));
            return result;
        }

        public static void ActionOnMatch(this TreeView tree, System.Func<TreeNode, bool> match, System.Action<TreeNode> action)
        {
            tree.Nodes.ActionOnMatch(match, action);
        }

        public static TreeNode FirstMatch(this TreeView tree, System.Func<TreeNode, bool> match)
        {
            return tree.Nodes.FirstMatch(match);
        }

        public static TreeNode FirstMatch(this TreeNodeCollection nodes, System.Func<TreeNode, bool> match)
        {
            foreach (TreeNode node in nodes)
            {
                // A node is tested before its children, so a matching parent is returned even when
                // one of its descendants also matches.
                if (match(node))
                    return node;
                else
                {
                    var found = node.Nodes.FirstMatch(match);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        public static void ActionOnMatch(this TreeNodeCollection nodes, System.Func<TreeNode, bool> match, System.Action<TreeNode> action)
        {
            foreach (TreeNode node in nodes)
            {
                if (match(node))
                    action(node);
                // Children are searched whether or not the parent matched, so nested matches are
                // all reported.
                node.Nodes.ActionOnMatch(match, action);
            }
        }
    }

    public class WireMarkerVisuals : FEItemVisuals
    {
        public SOLSAREL.Models.FEMarkerWire WireMarker { get { return this.Node as SOLSAREL.Models.FEMarkerWire; } }

        public WireMarkerVisuals(SOLSAREL.Models.FEMarkerWire subject, VisualNode parent,
            GALRERIO.Cad.View.ObjectVisualizer visualizer, VisualsFactory factory) : base(subject, parent, visualizer, factory) { }

        protected override void AddVisuals()
        {
            var selectVisuals = GetSelectionVisuals();

            base.AddWire(WireMarker.Wire, System.Drawing.Color.Green, 3);
            selectVisuals.AddWire(WireMarker.Wire, System.Drawing.Color.Aqua, 3.0);

            this.Show();
        }
    }
    
}
