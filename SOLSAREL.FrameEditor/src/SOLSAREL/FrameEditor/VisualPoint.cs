/*
 * Keeps one point on screen with a given point aspect, under a child node of a parent VisualNode
 * keyed by this object. Changing Point or Aspect redraws the node, and a null point leaves it
 * empty.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;

namespace SOLSAREL.FrameEditor
{
    public class VisualPoint
    {
        public VisualPoint(OCPrs3d_PointAspect aspect, VisualNode parentNode)
        {
            this.aspect = aspect;
            this.parentNode = parentNode;
        }

        OCPrs3d_PointAspect aspect;
        OCgp_Pnt point;
        VisualNode parentNode;

        VisualNode GetNode()
        {
            return parentNode.GetOrCreateNodeBySubject(this);
        }

        public bool EqualPoint(VisualPoint pnt)
        {
            return EqualPoint(pnt.Point);
        }

        /// <summary>
        /// Two nulls, or the same reference, count as equal. A null compared with a point does not.
        /// Otherwise the points are compared with EqualPoint.
        /// </summary>
        public bool EqualPoint(OCgp_Pnt pnt)
        {
            if (pnt != point)
            {
                if (pnt == null || point == null || !pnt.EqualPoint(point))
                {
                    return false;
                }
            }
            return true;
        }

        public OCPrs3d_PointAspect Aspect
        {
            get { return aspect; }
            set
            {
                if (value != aspect)
                {
                    this.aspect = value;
                    UpdateVisuals();
                }
            }
        }



        public void Clear()
        {
            Point = null;
        }
        public OCgp_Pnt Point
        {
            get { return point; }
            set
            {
                // An equal point, including null set over null, causes no redraw.
                if (!EqualPoint(value))
                {
                    this.point = value;
                    UpdateVisuals();
                }
            }
        }


        void UpdateVisuals()
        {
            // The node is cleared on every redraw, so only the current point is shown.
            var node = GetNode();
            node.Clear();

            if (this.point != null)
            {
                node.AddPoint(this.Point, this.aspect);
                node.Show();
            }
        }
    }
}
