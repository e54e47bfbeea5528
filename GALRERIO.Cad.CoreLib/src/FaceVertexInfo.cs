/*
 * Pairs a vertex with a face it lies on. The vertex's UV parameters on that face and the surface
 * properties there are computed on first use and cached; reading Props computes Params first.
 */
namespace GALRERIO.Cad.CoreLib
{
    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;

    public class FaceVertexInfo
    {
        public readonly FaceInfo Face;
        public readonly OCTopoDS_Vertex Vertex;

        private OCGeomLProp_SLProps _props;
        private OCgp_Pnt2d _params;

        public FaceVertexInfo(OCTopoDS_Vertex v, FaceInfo f)
        {
            this.Face = f;
            this.Vertex = v;
        }

        public OCgp_Pnt2d Params
        {
            get
            {
                if (_params == null)
                {
                    _params = OCBRep_Tool.Parameters(Vertex, Face.Face);
                }

                return _params;
            }
        }

        /// <summary>
        /// Recomputed on every access, unlike Params and Props.
        /// </summary>
        public OCgp_Pnt Point => OCUtils.VertextToPnt(Vertex);

        public OCGeomLProp_SLProps Props
        {
            get
            {
                if (_props == null)
                {
                    _props = Face.GetPropsAt(this.Params.X(), this.Params.Y());
                }

                return _props;
            }
        }
    }
}
