/*
 * Base tool that keeps a toggled selection of document items, each shown as a red highlight node
 * keyed by its item. A click looks for solid, compound and shell items among the picked objects,
 * plus the nearest edge and vertex, and toggles each one found. Subclasses change AddItem or
 * RemoveItem to act on items instead of just highlighting them. Closing or deactivating the tool
 * clears both the highlights and the list.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using System.Collections.Generic;
using System.Linq;
using VelviZa.FrameEditor.Tools;

namespace SOLSAREL.FrameEditor
{
    public class SelectAllToolBase : FETool
    {
        protected List<FEItem> SelectedItems = new List<FEItem>();

        public SelectAllToolBase(IViewToolContext context) : base(context)
        { }
        public override void OnMouseListenerClose()
        {
            Reset();
            base.OnMouseListenerClose();
        }

        protected void Reset()
        {
            RemoveAllVisuals();
            SelectedItems.Clear();
        }

        public override void OnMouseListenerDeactivate()
        {
            Reset();
            base.OnMouseListenerDeactivate();
        }

        /// <summary>
        /// Clears any handled flag set by the base handler, then applies this tool's selection.
        /// </summary>
        public override void OnViewMouseClick(GALRERIO.Cad.View.MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            param.Handled = false;
            UpdateSelected(param);
        }

        /// <summary>
        /// Each lookup is toggled separately, so one click can select or deselect up to five items,
        /// for example a solid and the edge nearest the cursor.
        /// </summary>
        protected virtual void UpdateSelected(MouseListenerParams param)
        {
            UpdateSelected(LookupDocItem(param.SelectedObjects, OCTopAbs_ShapeEnum.TopAbs_SOLID));
            UpdateSelected(LookupDocItem(param.SelectedObjects, OCTopAbs_ShapeEnum.TopAbs_COMPOUND));
            UpdateSelected(LookupDocItem(param.SelectedObjects, OCTopAbs_ShapeEnum.TopAbs_SHELL));
            UpdateSelected(GetNearDocumentEdge(param));
            UpdateSelected(GetNearDocumentVertex(param));
        }

        public bool HasSelected()
        {
            return SelectedItems.Count > 0;
        }

        /// <summary>
        /// Null or hidden items are ignored. Otherwise the item is removed if already selected and
        /// added if not.
        /// </summary>
        protected virtual void UpdateSelected(FEItem i)
        {
            if (i == null || !i.Visible)
                return;
            if (IsSelected(i))
            {
                RemoveItem(i);
            }
            else
            {
                AddItem(i);
            }
        }

        private bool IsSelected(FEItem i)
        {
            return SelectedItems.Contains(i);
        }

        /// <summary>
        /// Uses the same subject-keyed node that AddItem created, so the right highlight is
        /// removed.
        /// </summary>
        protected virtual void RemoveItem(FEItem i)
        {
            GetSubjectNode(i).Remove();
            SelectedItems.Remove(i);
        }
        /// <summary>
        /// Vertices and edges get their own red styles, with edges at the selection line width.
        /// Solids and every other kind are drawn as red shapes.
        /// </summary>
        protected virtual void AddItem(FEItem item)
        {
            VisualNode node = GetSubjectNode(item);
            if (item.IsVertex())
            {
                node.AddVertex(item.AsVertex(), DefaultAspects.RedAspect);
                node.SetVisibleDeep(true);
            }
            else if (item.IsEdge())
            {
                node.AddEdge(item.AsEdge(), DefaultAspects.RedColor, DefaultAspects.SelectLineWidth);
                node.SetVisibleDeep(true);
            }
            else if (item.IsSolid())
            {
                node.AddShape(item.Shape, DefaultAspects.RedColor);
                node.SetVisibleDeep(true);
            }
            else
            {
                node.AddShape(item.Shape, DefaultAspects.RedColor);
                node.SetVisibleDeep(true);
            }
            SelectedItems.Add(item);
        }
        protected VisualNode GetSubjectNode(FEItem item)
        {
            return RootVisuals.GetOrCreateNodeBySubject(item);
        }
    }
}
