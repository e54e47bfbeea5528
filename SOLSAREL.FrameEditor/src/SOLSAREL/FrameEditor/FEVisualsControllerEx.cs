/*
 * Hands the whole document to a ModelRootVisuals root node, built with an FEVisualsFactory,
 * instead of drawing each item itself. Setting Document removes the previous root node, builds one
 * for the new document and marks every FEItem visible. The hide and show commands change model
 * Visible flags inside View update brackets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.Utils;

namespace SOLSAREL.FrameEditor
{
    internal class FEVisualsControllerEx
    {
        private FEDocument document;

        private GALRERIO.Cad.View.ObjectVisualizer Visualizer { get; }

        private GALRERIO.Cad.View.View3D View { get; }

        private SelectionMgr SelectionMgr { get; }
        public FEVisualsControllerEx(View3D view, ObjectVisualizer visualizer, SelectionMgr selectionMgr)
        {
            // One factory is created per controller and reused for every document assigned later.
            factory = new FEVisualsFactory(view, visualizer);
            SelectionMgr = selectionMgr;
            View = view;
            Visualizer = visualizer;
        }

        /// <summary>
        /// Document - пользователей Document может сделать по своему усмотрению!
        /// </summary>
        internal FEDocument Document
        {
            get { return document; }
            set
            {
                // Assigning the same instance again does nothing.
                if (document != value)
                {   // Выключение старого документа
                    if (document != null)
                    {
                        // Only this controller's root node is removed, not the whole view.
                        RemoveVisuals();
                        document.Changed -= new Action<ItemEventArgs>(Document_Changed);
                    }
                    // Связывем себя с документом 
                    document = value;
                    // Визуализация нового документа
                    if (document != null)
                    {
                        MakeVisuals();
                        document.Changed -= new Action<ItemEventArgs>(Document_Changed);
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors the document's BeginUpdate and EndUpdate event types onto the view and ignores
        /// all others.
        /// </summary>
        private void Document_Changed(ItemEventArgs obj)
        {
            if (obj.EventType == "BeginUpdate")
                View.BeginUpdate();
            if (obj.EventType == "EndUpdate")
                View.EndUpdate();
        }

        /// <summary>
        /// Только визуальное дерево и его содержящее
        /// </summary>
        private void RemoveVisuals()
        {
            View.BeginUpdate();
            // The null check makes repeated calls harmless, and clearing rootNode keeps a removed
            // node from being removed twice.
            if (rootNode != null)
            {
                rootNode.Remove();
                rootNode = null;
            }
            View.EndUpdate();
        }

        private JD2VisualNode rootNode;
        private FEVisualsFactory factory;

        /// <summary>
        /// Visual представление Document (и только)
        /// Document может работать без визуализатора!
        /// </summary>
        private void MakeVisuals()
        {
            View.BeginUpdate();
            if (document != null)
            {
                VisualNode visuals = Visualizer.RootNode;
                // The visual root hangs under the visualizer's RootNode and receives the document,
                // factory and SelectionMgr.
                rootNode = new ModelRootVisuals(document, visuals, Visualizer, factory, SelectionMgr);
                ShowAll();
            }
            View.EndUpdate();
        }

        /// <summary>
        /// Clears and redraws a node keyed by "Document.WorkPlan". For example, XStep 10 gives
        /// global axes of length 10 and grid axes of length 5.
        /// </summary>
        internal void UpdateWorkPlane(GridDescription grid)
        {
            View.BeginUpdate();
            var node = Visualizer.GetOrCreateNodeBySubject("Document.WorkPlan");
            node.Clear();
            if (grid.ShowAxis)
            {
                node.AddAxis3(new OCgp_Ax3(), grid.XStep, 0);
                node.AddAxis3(grid.AX3, 0.5 * grid.XStep, 0);
            }
            node.Show();
            View.EndUpdate();
        }

        internal void HideSelected()
        {
            View.BeginUpdate();
            foreach (var item in SelectionMgr.SelectedItems.OfType<FEItem>())
                if(item.Parent == this.Document)
                    item.Visible = false;
            View.EndUpdate();
        }


        internal void HideOthers()
        {
            View.BeginUpdate();
            // Only direct children are checked, so nested items are never hidden here.
            foreach (var item in Document.Children)
                if (!SelectionMgr.IsSelected(item))
                    item.Visible = false;
            View.EndUpdate();
        }

        internal void ShowAll()
        {
            View.BeginUpdate();
            // VisitAll reaches nested nodes too, so ShowAll undoes both HideSelected and
            // HideOthers.
            Document.VisitAll((JD2Node n) =>
            {
                // Nodes that are not FEItems fall through the pattern and are skipped.
                if (n as FEItem is FEItem item)
                    item.Visible = true;
            });
            View.EndUpdate();
        }
    }
}
