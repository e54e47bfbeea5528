/*
 * Splits one document edge into two edges at a point picked on it, using two clicks. The first
 * click stores the nearest edge in _item. After that, mouse moves highlight the nearest vertex
 * instead of edges. The second click projects that vertex onto the edge's curve and, if the
 * projection lies strictly inside the edge, calls Apply. Apply queues two new edges and the
 * removal of the old item in one BatchCommand. Closing or deactivating the tool clears _item,
 * which returns it to edge selection.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System.Collections.Generic;
using VelviZa.FrameEditor.Tools;

namespace VelviZa.FrameEditor
{
    /// <summary>
    /// break line into 2 lines
    /// </summary>
    class LineBreak : FETool
    {
        /// <summary>
        /// Null while waiting for the first click; GetHint and both mouse handlers branch on it.
        /// </summary>
        FEItem _item;//the line item to break

        public LineBreak(IViewToolContext editor) : base(editor)
        {
            Name = TR.Translate("Break line");
            Id = "lb";
            ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.BreakLineTool;
            ToolCategory.TabName = CategoryNames.Geometry;
            ToolCategory.PanelName = TR.Translate("Lines");
            ToolCategory.ImageIndex = SOLSAREL.AppFrameWork.ImageIndices.CategoryLineTools;
        }

        public override string GetHint()
        {
            if (_item == null)
                return TR.Translate("Select an edge");
            return TR.Translate("Select a point");
        }

        public override void OnMouseListenerClose()
        {
            _item = null;
            base.OnMouseListenerClose();
        }

        public override void OnMouseListenerDeactivate()
        {
            _item = null;
            base.OnMouseListenerDeactivate();
        }

        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            // The hover highlight goes into a named node that is cleared on every move, so only
            // the edge currently under the cursor stays lit.
            if (_item == null)
            {
                var edge = GetNearDocumentEdge(param);
                VisualNode node = RootVisuals.GetOrCreateNodeByName("HOVER_EDGE");
                node.Clear();
                if (edge != null)
                {
                    node.AddEdge(edge.AsEdge(), DefaultAspects.GreenColor, DefaultAspects.HoverLineWidth);
                    node.Show();
                }
            }
            else
            {
                // Once an edge is held, hovering shows candidate vertices in a separate node
                // rather than edges.
                VisualNode node = RootVisuals.GetOrCreateNodeByName("HOVER_POINT");
                node.Clear();
                var vertex = GetNearDocumentVertex(param);
                if (vertex != null)
                {
                    node.AddVertex(vertex.AsVertex(), DefaultAspects.RedAspect);
                    node.Show();
                }
            }
        }

        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            if (_item == null) // first select edge
            {
                var edge = GetNearDocumentEdge(param);
                if (edge != null)
                {
                    _item = edge;
                    // The hint depends on _item, so option listeners are told after it changes.
                    RaiseOptionChanged();
                    // Clears the hover nodes and leaves only the chosen edge drawn.
                    RemoveAllVisuals();
                    RootVisuals.AddEdge(_item.AsEdge(), DefaultAspects.GreenColor, DefaultAspects.HoverLineWidth);
                    RootVisuals.Show();
                }
            }
            else
            {
                var vertex = GetNearDocumentVertex(param);
                if (vertex != null)
                {
                    // The picked vertex need not lie on the edge, so it is projected onto the
                    // edge's underlying curve; LowerDistanceParameter gives the parameter of the
                    // closest projection.
                    var vp = new OCGeomAPI_ProjectPointOnCurve(vertex.AsVertex().ToPoint(), _item.Curve());
                    if (vp.NbPoints() > 0)
                    {
                        var param1 = vp.LowerDistanceParameter();
                        _item.AsEdge().Curve(out double first, out double last);
                        // Strict bounds reject a vertex that projects onto an end, which would
                        // make a zero-length piece; for an edge on 0..10, a parameter of 0 or 10
                        // is ignored and the tool keeps waiting for another vertex.
                        if (param1 > first && param1 < last)
                        {
                            Apply(param1);
                            // Resetting after Apply returns the tool to edge selection for the
                            // next break.
                            _item = null;
                            RemoveAllVisuals();
                        }
                    }
                }
            }
        }

        //break the line to pieces at the given param
        private void Apply(double param)
        {
            // Sorting the three parameters puts param in the middle, because the caller only
            // passes values strictly inside the bounds; for first 0, last 10 and param 4 the
            // pieces span 0..4 and 4..10 on the same curve. Both new edges and the removal of
            // _item go into one BatchCommand run through CommandManager, so the break executes as
            // a single command.
            var item = _item.AsEdge();
            var curve = item.Curve(out double first, out double last);
            var ds = new List<double>();
            ds.AddRange(new double[] { param, first, last });
            ds.Sort(); 
            var cmd = new BatchCommand { Description = "Break line" };
            var edge1 = new OCBRepBuilderAPI_MakeEdge(curve, ds[0], ds[1]).Edge();
            cmd.AddCommand(MakeAddShapeCmd(edge1));
            var edge2 = new OCBRepBuilderAPI_MakeEdge(curve, ds[1], ds[2]).Edge();
            cmd.AddCommand(MakeAddShapeCmd(edge2));
            //remove old
            cmd.AddCommand(new RemoveItemCommand(Document, _item));

            CommandManager.ExecuteCommand(cmd, false);
        }
    }
}
