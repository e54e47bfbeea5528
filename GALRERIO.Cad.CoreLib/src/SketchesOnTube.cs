/*
 * Groups edge sketches by their original wire, and wire groups by tube, then flattens them into 3D
 * edges. The edges are produced lazily, in list order, whenever they are enumerated.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class SketchesOfWire
    {
        public OCTopoDS_Wire OrginalWire2D;

        /// <summary>
        /// Each enumeration rebuilds edges from the stored points, so enumerating twice yields two
        /// separate sets of edges.
        /// </summary>
        public IEnumerable<OCTopoDS_Edge> GetAllEdges()
        {
            foreach (var sketch in SketchesOfEdges)
            {
                foreach (var edg in sketch.MakeEdges())
                {
                    yield return edg;
                }
            }
        }

        /// <summary>
        /// Transforms every sketch of this wire in place, changing the points that later edge
        /// enumerations use.
        /// </summary>
        public void Transform(OCgp_Trsf transForm)
        {
            foreach (var sketch in SketchesOfEdges)
            {
                sketch.Transform(transForm);
            }
        }


        public List<SketchOfEdge> SketchesOfEdges { get; set; } = new List<SketchOfEdge>();
    }

    public class SketchesOnTube
    {
        public IEnumerable<OCTopoDS_Edge> AllEdges()
        {
            foreach (var sketch in Sketches)
            {
                foreach (var edg in sketch.GetAllEdges())
                {
                    yield return edg;
                }
            }
        }

        /// <summary>
        /// The property has no setter, but the list itself can still be filled or changed.
        /// </summary>
        public List<SketchesOfWire> Sketches { get; } = new List<SketchesOfWire>();
    }
}
