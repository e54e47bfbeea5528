/*
 * Two-click line tool: the first click stores firstPoint, and the second click adds the edge plus
 * a vertex at each end as one batch command. Between the clicks, each mouse move redraws a red
 * marker, a green rubber-band edge and a length dimension. These previews live in the
 * "HOVER_PARTS" and "HOVER_DIMS" visual nodes. Each move's view changes are wrapped in BeginUpdate
 * and EndUpdate. Closing the tool clears firstPoint, so a reopened tool starts again at the first
 * point.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.Units;

namespace VelviZa.FrameEditor.Tools
{
    public class LinePP : FETool
    {
        private OCgp_Pnt firstPoint;
        public LinePP(IViewToolContext editor)
            : base(editor)
        {
            this.Name = TR.Translate("Line PP");
            this.Id = ("lpp");
            this.ToolCategory.PanelName = (TR.Translate("Lines"));
            this.ToolCategory.TabName= SOLSAREL.AppFrameWork.CategoryNames.Geometry;
            this.ToolCategory.ImageIndex = (SOLSAREL.AppFrameWork.ImageIndices.CategoryLineTools);
            this.ImageIndex = (SOLSAREL.AppFrameWork.ImageIndices.LinePP);
   
        }

        public override string GetHint()
        {
            if (firstPoint == null)
            {
                return TR.Translate("Select first point");
            }
            else
            {
                return TR.Translate("Select second point");
            }
        }

        /// <summary>
        /// A null point is invalid, and so is a point equal to firstPoint. Its only caller runs
        /// while firstPoint is null, so there it acts as a null check.
        /// </summary>
        private bool IsValid(OCgp_Pnt hoverPoint)
        {
            if (hoverPoint == null)
            {
                return false;
            }
            if (firstPoint == null)
            {
                return true;
            }
            return !hoverPoint.EqualPoint(firstPoint);
        }
      

        public override void OnToolClose()
        {
            base.OnToolClose();
            firstPoint = null;
        }

        private void ShowHoverDimensions(OCgp_Pnt hoverPoint)
        {
            VisualNode dVisuals = GetOrCreateVisuals("HOVER_DIMS");
            // Cleared before the early return, so old dimensions vanish whenever either point is
            // missing.
            dVisuals.Clear();
            if (firstPoint == null || hoverPoint == null)
            {
                return;
            }

            var p1 = firstPoint;
            var p2 = hoverPoint;
            if (!p1.EqualPoint(p2))
            {

                // The dimension is drawn two grid X steps off the line; an XStep of 10 gives an
                // offset of 20.
                var offset = this.Grid.XStep * 2;
                var dir = OCUtils.GetNormal(OCUtils.GetDir(p1, p2));
                var l = p1.Distance(p2);
                // The label is the length in display units with two decimals, followed by the unit
                // name in square brackets.
                var name = string.Format("{0} [{1}]", GlobalUnitSystem.ToDisplayLengthString(l, 2), GlobalUnitSystem.LengthName());
                var dim = DimensionItem.CreateDimension(p1, p2, offset, name, dir);
                dVisuals.AddAisShape(dim);
            }
            // Show is still called when the points coincide; the node is empty in that case.
            dVisuals.Show();
        }



        public override void OnViewMouseMove(MouseListenerParams param)
        {
            param.Handled = false;
            VisualNode hoverPartsNode = GetOrCreateVisuals("HOVER_PARTS");
            View.BeginUpdate();
            if (firstPoint == null)
            {
                hoverPartsNode.Clear();
                var pnt = GetPoint(param);
                if (IsValid(pnt))
                {                   
                    hoverPartsNode.AddVertex(pnt, DefaultAspects.RedAspect);                  
                    hoverPartsNode.Show();
                }
            }

            else
            {
                var pnt = GetPoint(param);
                if (pnt != null)
                {
                   
                    hoverPartsNode.Clear();
                    ShowHoverDimensions(pnt);    
                    hoverPartsNode.AddVertex(pnt, DefaultAspects.RedAspect);                    
                    var edge = MakeEdge(firstPoint, pnt);
                    if(edge!=null)
                    {
                        hoverPartsNode.AddEdge(edge, DefaultAspects.GreenColor, DefaultAspects.HoverLineWidth);                        
                        hoverPartsNode.Show();
                    }
                }

            }
            View.EndUpdate();
        }

 


        public override void OnViewMouseClick(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);
            param.Handled = false;
            if (firstPoint==null)
            {
                // If GetPoint returns null, firstPoint stays null and the next click acts as a
                // first click again.
                firstPoint = GetPoint(param);   
                RaiseOptionChanged();
            }       
            else
            {
                var pnt = GetPoint(param);
                if(pnt!=null)
                {
                    var edge = MakeEdge(firstPoint, pnt);
                    if(edge!=null)
                    {
                        // The edge and both end vertices are executed as one command described as
                        // "Add line".
                        var bc = new BatchCommand() { Description = "Add line" };
                        bc.AddCommand(MakeAddShapeCmd(edge));
                        bc.AddCommand(MakeAddShapeCmd(firstPoint.ToVertex()));
                        bc.AddCommand(MakeAddShapeCmd(pnt.ToVertex()));
                        CommandManager.ExecuteCommand(bc, false);        
                        firstPoint = null;                        
                        RemoveAllVisuals();
                        RaiseOptionChanged();    
                    }            
                }
            }
        }



    
    }
}
