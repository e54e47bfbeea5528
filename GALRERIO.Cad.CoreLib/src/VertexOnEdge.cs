/*
 * Pairs a vertex with an edge's info and stores its 3D point. If converting the vertex throws, the
 * exception is swallowed and Point stays null.
 */
namespace GALRERIO.Cad.CoreLib
{
    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;

    public class VertexOnEdge
    {
        public OCgp_Pnt Point;
        public OCTopoDS_Vertex Vertex;
        public EdgeInfo EdgeInfo;

        public VertexOnEdge(OCTopoDS_Vertex v, EdgeInfo e)
        {
            Vertex = v;
            this.EdgeInfo = e;
            try
            {
                Point = OCUtils.VertextToPnt(Vertex);
            }
            catch 
            {
            }
        }
    }
}
