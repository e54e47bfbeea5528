/*
 * Shows a set of points as one compound of vertices under a child node of a parent VisualNode
 * keyed by this object. Assigning Points or Aspect redraws the node. Clear assigns null, which
 * stores an empty list and empties the node.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;
using System.Collections.Generic;

namespace SOLSAREL.FrameEditor
{
    public class VisualPoints
    {
        public VisualPoints(OCPrs3d_PointAspect aspect, VisualNode parentNode)
        {
            this.aspect = aspect;
            this.parentNode = parentNode;
            this.points = new List<OCgp_Pnt>();
        }

        OCPrs3d_PointAspect aspect;
        VisualNode parentNode;

        List<OCgp_Pnt> points;
        VisualNode GetNode()
        {
            return parentNode.GetOrCreateNodeBySubject(this);
        }

        /// <summary>
        /// The setter copies the sequence into a new list, so later changes to the caller's
        /// collection do not reach the display. Because the stored list is that private copy,
        /// assigning any other collection redraws even if it holds the same points. The getter
        /// returns the stored list itself.
        /// </summary>
        public IEnumerable<OCgp_Pnt> Points
        {
            get { return points; }
            set
            {
                if (value != points)
                {
                    if (value == null)
                    {
                        this.points = new List<OCgp_Pnt>();
                    }
                    else
                    {
                        this.points = new List<OCgp_Pnt>(value);
                    }
                    UpdateVisuals();
                }
            }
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
            this.Points = null;
        }



        void UpdateVisuals()
        {
            var node = GetNode();
            node.Clear();

            if (HasPoints())
            {
                // All points go into one compound, so they are drawn as a single shape with one
                // point aspect.
                var compound = OCCBuilder.MakeCompound();
                OCCBuilder.Add(compound, this.points.ToVertices());
                node.AddShape(compound).Attributes().SetPointAspect(aspect);
                node.Show();
            }


        }

        /// <summary>
        /// Empty or missing lists mean nothing is drawn.
        /// </summary>
        public bool HasPoints()
        {
            return points != null && points.Count > 0;
        }
    }
}
