/*
 * Base class for the frame editor tools, built on FEToolBase. It restricts view lookups and window
 * selection to FEItem objects and supplies profile, bend tool and work plane helpers to
 * subclasses. GetActiveProfile falls back in three steps: from the selected bend tool's profile,
 * to the first profile of ProfileManager, to a rectangular profile built from fixed arguments.
 * GetAxis derives a work plane axis from a bended tube, a straight part or a frame.
 * SetWorkplaneToItem applies that axis to the view grid through SetAxis.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.UI.Utils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.MouseListeners;
using GALRERIO.Cad.View.Visualizers;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using GALRERIO.Cad.CoreLib;

namespace VelviZa.FrameEditor.Tools
{
    public class FETool:FEToolBase 
    {
        public FETool(IViewToolContext context)
            : base(context)
        {

        }

        protected Profile2D  GetActiveProfile()
        {
            var bendTool = GetActiveBendTool();
            Profile2D p = null;

            if (bendTool != null)
            {
                p = bendTool.GetProfile();
            }
            if (p == null)
            {
                p = ProfileManager.Instance.Profiles.FirstOrDefault();
            }

            if (p == null)
            {
                p = MaterialProfile2D.CreateRectangularProfile(40, 80, 3, 6, 3);
            }

            return p;
        }

     

        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();         
        }
        public override void OnMouseListenerDeactivate()
        {
            base.OnMouseListenerDeactivate();
        }

        public override void OnViewMouseUp(MouseListenerParams param)
        {
            base.OnViewMouseUp(param);           
            
        }
        /// <summary>
        /// Lookup is restricted to FEItem, so selected objects of other types are not returned to
        /// these tools.
        /// </summary>
        protected override JD2Node LookupInView(MouseListenerParams param)
        {
            var item = View.LookupSelectedObject<FEItem>();
            return item;
        }
        protected override void OnWindowSelect(WindowSelectEventArgs args)
        {
            ToggleSelectionInWindow<FEItem>(args);
            base.OnWindowSelect(args);
        }
        protected BendTool GetActiveBendTool()
        {
            return BendToolsLibrary.Instance.Selected;
        }
        internal virtual void OnPolygonSelection(IEnumerable<OCgp_Pnt2d> polygonPoints)
        {
        }

        protected virtual BendTool GetBendTool()
        {
            return this.GetActiveBendTool();
        }
        protected virtual Profile2D  GetProfile()
        {
            return this.GetActiveProfile();                                 
        }

        protected void SetWorkplaneToItem(FEItem item)
        {
            OCgp_Ax3 ax= GetAxis(item);

            if (ax != null)
            {
                SetAxis(ax);
            }
        }
        /// <summary>
        /// Type checks run in a fixed order: bended tube, then straight part, then frame. A null
        /// item or any other type yields null. For a straight part, the axis sits at P1 with
        /// OCUtils.GetNormal of the part direction as its main direction.
        /// </summary>
        public static OCgp_Ax3 GetAxis(FEItem item)
        {
            if (item == null)
            {
                return null;
            }
            OCgp_Ax3 ax = null;

            var bt = item as FEBendedTube;

            if(bt!=null)
            {
                ax = GetAxisForBendTube(bt);
            }
            else
            {
                var stp = item as FETubeStraightPart;
                if (stp != null)
                {
                    var dir = OCUtils.GetNormal(stp.GetDir());
                    ax = new OCgp_Ax3(stp.P1, dir);
                }
                else
                {
                    var frame = item as FEFrame;
                    if(frame!=null)
                    {
                        var btFrame = frame.GetFirstBendTube();
                        if (btFrame != null)
                        {
                            // A frame delegates to its first bended tube, or else to its first
                            // straight part; if that part is null, the recursion returns null.
                            return GetAxis(btFrame);
                        }
                        else
                        {
                            return GetAxis(frame.GetFirstStraightPart());
                        }
                    }
                }
            }

            return ax;
        }
        private static OCgp_Ax3 GetAxisForBendTube(FEBendedTube bt)
        {
            if (bt == null)
            {
                return null;
            }
            OCgp_Ax3 ax = null;
            var part = bt.BendParts.FirstOrDefault();
            var straightPart = bt.StraightParts.FirstOrDefault();
            // Needs at least one bend part and one straight part. The origin is the first straight
            // part's P1, and the direction comes from the first bend part's AxisOnCenter.
            if (part != null && straightPart != null)
            {
                ax = new OCgp_Ax3(straightPart.P1, part.AxisOnCenter.Direction());
            }

            return ax;

        }
        protected void SetAxis(OCgp_Ax3 ax)
        {
            View.GridDescription.AX3 = ax;
            // The offset and the rotation are reset so the grid sits exactly on the new axis, with
            // no earlier adjustment carried over.
            View.GridDescription.Offset = 0;
            View.GridDescription.ResetRotation();
            // The self-assignment comes after all field changes, so whatever the GridDescription
            // setter does sees the finished axis, offset and rotation.
            View.GridDescription = View.GridDescription;
       
        }
    }
}
