/*
 * Bundles an edge with one of its faces, that face's surface and the edge's 2D curve in the
 * surface's parameter space, plus the parameter bounds p1 and p2 that Swap exchanges.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;

namespace GALRERIO.Cad.CoreLib
{
    public class CurveOnSurface
    {
        public CurveOnSurface(OCTopoDS_Edge edge, OCTopoDS_Face face)
        {
            Edge = edge;
            Face = face;
            Curve = OCBRep_Tool.CurveOnSurface(edge, face, ref p1, ref p2);
            Surface = face.Surface();
        }

        public void Swap()
        {
            double a = p1;
            p1 = p2;
            p2 = a;
        }

        /// <summary>
        /// Signed difference: bounds 0 and 2 give 2, and -2 after Swap.
        /// </summary>
        public double Range { get => p2 - p1; }

        public readonly OCTopoDS_Edge Edge;
        public readonly OCTopoDS_Face Face;
        public readonly OCGeom_Surface Surface;
        public readonly OCGeom2d_Curve Curve;
        public double p1, p2;
    }
}
