/*
 * Copies a picked straight line so that it passes through a picked vertex. The first click selects
 * a document edge that IsLine and highlights it in green. edgeItem keeps that selection between
 * clicks. The second click on a document vertex translates the line by the offset from the line to
 * that vertex and adds the copy to the document.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace VelviZa.FrameEditor.Tools
{
    class LineOffset : FETool
    {
        FEItem edgeItem;
        public LineOffset(IViewToolContext editor)
            : base(editor)
        {
            this.Name = GALRERIO.Cad.Translator.TR.Translate("Line offset");
            Id = "lof";
            this.ToolCategory.PanelName = GALRERIO.Cad.Translator.TR.Translate("Lines");
            this.ToolCategory.ImageIndex = ImageIndices.CategoryLineTools;
            this.ToolCategory.TabName = CategoryNames.Geometry;
            this.ImageIndex = ImageIndices.LineOffset;
        }


        public override void OnViewMouseClick(GALRERIO.Cad.View.MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            if (edgeItem == null)
            {
                var item = GetNearDocumentEdge(param);
                if (item != null)
                {
                    // Edges that are not lines are ignored, and the tool keeps waiting for a line.
                    if (item.IsLine())
                    {
                        edgeItem = item;
                        RootVisuals.AddEdge(item.AsEdge(), DefaultAspects.GreenColor, 3);
                        RootVisuals.Show();
                    }

                }
            }
            else
            {
                var item = GetNearDocumentVertex(param);
                if (item != null)
                {
                    var v = OCUtils.ProjectPointOnCurve(item.AsVertex().ToPoint(), edgeItem.AsEdge().Curve());
                    // A line along the X axis and the vertex (5,3,0) project to (5,0,0), so the
                    // vector is (0,3,0) and the copy lies 3 units away.
                    var vec = OCUtils.GetVec(v, item.AsVertex().ToPoint());
                    var trsf = new OCgp_Trsf();
                    trsf.SetTranslation(vec);
                    AddEdgeToDoc(edgeItem.AsEdge().Transformed(trsf, true).AsEdge());
                    // After the copy is added, the tool returns to line picking; a second click
                    // that finds no vertex keeps the current selection.
                    RootVisuals.Clear();
                    edgeItem = null;
                }
            }
        }
    }
}
