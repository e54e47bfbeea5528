/*
 * Holds two face-vertex records together as a pair.
 */
namespace GALRERIO.Cad.CoreLib
{
    public class VertexPair
    {
        public FaceVertexInfo V1;
        public FaceVertexInfo V2;

        public VertexPair(FaceVertexInfo v1, FaceVertexInfo v2)
        {
            V1 = v1;
            V2 = v2;
        }
    }
}
