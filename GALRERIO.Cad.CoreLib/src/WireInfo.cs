/*
 * Wraps a wire with per-vertex and per-edge records that point back to it. Vertices come from a
 * plain sub-shape explorer, which can return a vertex shared by two edges once per edge, so the
 * list may hold repeats. Edges come from a wire explorer, which walks the edges in their connected
 * order along the wire.
 */
namespace GALRERIO.Cad.CoreLib
{
    using System.Collections.Generic;

    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;

    public class WireVertexInfo
    {
        public WireInfo Wire;
        public OCTopoDS_Vertex Vertex;
        public WireVertexInfo(OCTopoDS_Vertex v, WireInfo w)
        {
            Wire = w;
            Vertex = v;
        }
    }

    public class WireInfo
    {
        public OCTopoDS_Wire Wire;
        public List<WireVertexInfo> Vertices = new List<WireVertexInfo>();
        public List<EdgeInfo> Edges = new List<EdgeInfo>();

        public WireInfo(OCTopoDS_Wire wire)
        {
            this.Wire = wire;

            var exp1 = new OCTopExp_Explorer(Wire, OCTopAbs_ShapeEnum.TopAbs_VERTEX, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
            while (exp1.More())
            {
                var vertex = OCTopoDS.Vertex(exp1.Current());
                Vertices.Add(new WireVertexInfo(vertex, this));
                exp1.Next();
            }

            var exp2 = new OCBRepTools_WireExplorer(wire);
            while (exp2.More())
            {
                var edge = exp2.Current();
                Edges.Add(new EdgeInfo(edge));
                exp2.Next();
            }
        }
    }
}
