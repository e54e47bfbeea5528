/*
 * Lets the user pick edges on all imported shapes. On activation it draws every edge of the import
 * model in gray and switches the view context to edge selection. After that, mouse moves highlight
 * the edge under the cursor in aqua, and clicks toggle that edge in a green selection list.
 * Deactivation clears both the highlight and the selection.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using System;
using System.Windows.Forms;
using SOLSAREL.Utils;
using GALRERIO.Cad.View;
using SOLSAREL.Models;
using System.Drawing;
using BELTETRA.OCDotNet;

namespace SOLSAREL.ImportView
{
    class ToolContourOnShape : ImportToolBase
    {
        public ToolContourOnShape(IViewToolContext context)
            : base(context)
        {
            Name = "Add cut contours";
            Id = this.GetType().Name;
            ToolCategory.PanelName = CategoryNames.Contours;
            ToolCategory.ImageIndex = ImageIndices.Contours;
            ToolCategory.TabName = CategoryNames.Frame;
            ImageIndex = ImageIndices.Contours;
            // Both visual sets hang under RootVisuals; hoverShape holds at most one shape,
            // selectedVisuals a list.
            hoverShape = new ShapeVisuals(RootVisuals, Color.Aqua);
            selectedVisuals = new ShapesVisualsList(RootVisuals, Color.Green);
            MakePanel();
        }

        Button buttonSelectEdges;
        ShapesVisualsList selectedVisuals;
        ShapeVisuals hoverShape;

        void MakePanel()
        {
            MakeToolPanel(this.ImportToolContext.AppContext.Images);
            buttonSelectEdges = uiBuilder.AddButton("Select edges", SelectEdges, ImageIndices.ExportToStepfile);
        }

        #region Mouse Listener

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();

            // Edges from all children are gathered into one compound so they are added as a single
            // gray visual.
            var compound = MapAllEdges();
            var visuals = GetOrCreateVisuals(this);
            visuals.AddEdges(compound, System.Drawing.Color.Gray, 0.1);

            visuals.Show();
            // From here on only edges can be picked, which is what GetSelectedEdge in the mouse
            // handlers relies on.
            this.View.Context.ActivateStandardMode(OCTopAbs_ShapeEnum.TopAbs_EDGE);
        }

        public override void OnMouseListenerDeactivate()
        {
            hoverShape.Shape = null;
            selectedVisuals.Clear();
            base.OnMouseListenerDeactivate();
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            OCTopoDS_Edge edge = this.View.GetSelectedEdge();
            // Assigned even when edge is null, so clicking empty space clears the highlight, while
            // the toggle below needs a real edge.
            hoverShape.Shape = edge;
            if (edge != null)
            {
                // Clicking the same edge again removes it from the selection.
                selectedVisuals.Toggle(edge);
            }
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            OCTopoDS_Edge edge = this.View.GetSelectedEdge();
            hoverShape.Shape = edge;
        }

        #endregion Mouse Listener

        private void SelectEdges()
        {
        }

        private OCTopoDS_Compound MapAllEdges()
        {
            OCTopoDS_Compound compound = OCCBuilder.MakeCompound();
            foreach (var child in this.ImportModel.Children)
            {
                var shape = child.GetShape();
                // Children without a shape are skipped; an empty model yields an empty compound.
                if (shape != null)
                {
                    OCCBuilder.Add(compound, OCIt.Edges(OCIt.MapEdges(shape)));
                }
            }
            return compound;
        }
    }
}
