/*
 * Copies picked geometry onto the grid's work plane along the grid normal. One click runs several
 * lookups in turn. A nearby document edge is projected and added. A nearby vertex is projected and
 * added unless the document already holds that point. A bended tube has each part's center line
 * projected and added in one batch. When no bended tube is found, a single tube part's center line
 * is projected instead. Any exception is swallowed, so additions that already ran stay in the
 * document and the remaining steps are skipped.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using System.Text;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace VelviZa.FrameEditor.Tools
{
    class ProjectOnWorkPlane : FETool
    {
        public ProjectOnWorkPlane(IViewToolContext editor)
            : base(editor)
        {
            this.ToolCategory.PanelName = CategoryNames.Workplane;
            this.ToolCategory.ImageIndex =ImageIndices.CategoryWorkPlaneTool;
            this.Name = GALRERIO.Cad.Translator.TR.Translate("Project on workplane");
            this.Id = "pow";
            this.ImageIndex = ImageIndices.ProjectOnWorkPlane;
        }

        public override string GetHint()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GALRERIO.Cad.Translator.TR.Translate("Select lines/points"));            
            sb.AppendLine(GALRERIO.Cad.Translator.TR.Translate("Set the view-grid offset"));
            sb.AppendLine(GALRERIO.Cad.Translator.TR.Translate("ESC to exit the tool"));
            return sb.ToString();
        }

        public override void OnViewMouseClick(GALRERIO.Cad.View.MouseListenerParams param)
        {
          
            base.OnViewMouseClick(param);
            try
            {
                var item = GetNearDocumentEdge(param);
                if (item != null)
                {
                    var e = item.AsEdge();
                    var p = ProjectEdge(e);
                    if (p != null)
                    {
                        AddEdgeToDoc(p);
                    }
                }
                var item2 = GetNearDocumentVertex(param);
                if (item2 != null)
                {
                    var p = Grid.Project(item2.AsVertex().ToPoint());
                    if (!Document.ContainsPoint(p))
                    {
                        CommandManager.ExecuteCommand(MakeAddShapeCmd(p.ToVertex()), false);

                    }
                }

                FEItem item3 = LookupBendedTube(param);
                if (item3 != null)
                {
                    var tube = item3 as FEBendedTube;
                    var bc = new BatchCommand();
                    foreach (var part in tube.Parts)
                    {
                        var c = ProjectEdge(part.GetCenterLineEdge());
                        if (c != null)
                        {
                            bc.AddCommand(MakeAddShapeCmd(c));
                        }
                    }
                    // An empty batch, where every projection failed, is not executed.
                    if (bc.Count > 0)
                    {
                        CommandManager.ExecuteCommand(bc, false);
                    }
                }
                if (item3 == null)
                {
                    item3 = LookupTubePart(param);
                }
                // The type test matters because item3 may still hold the bended tube found above.
                if (item3 != null && item3 is FETubePart)
                {
                    var part = item3 as FETubePart;
                    var c = ProjectEdge(part.GetCenterLineEdge());
                    if (c != null)
                    {
                        AddEdgeToDoc(c);
                    }
                }


            }
            catch
            {

            }

        }

        /// <summary>
        /// Projects the curve along the grid normal, projects both end vertices with Grid.Project,
        /// and builds an edge bounded by them. The result is null when the builder reports failure,
        /// and callers skip such edges.
        /// </summary>
        private OCTopoDS_Edge ProjectEdge(OCTopoDS_Edge e)
        {
            var cur = OCGeomProjLib.ProjectOnPlane(e.Curve(), Grid.GeoPlane, Grid.Axis.Direction(), true);
            var first =Grid.Project(e.FirstVertex().ToPoint());
            var last = Grid.Project(e.LastVertex().ToPoint());
            var me = new OCBRepBuilderAPI_MakeEdge(cur, first, last);
            OCTopoDS_Edge edge = null;
            if (me.IsDone())
            {
                edge = me.Edge();
            }
            return edge;

        }
    }
}
