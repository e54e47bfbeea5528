/*
 * Data holders for tracing a winding across faces. A PointOnFace ties a 3D point to its edge,
 * face, curve, surface and surface parameters, a WindingPoint pairs one with a 2D position,
 * WindingEdges groups such points with their 2D and 3D edges, and WindingWiresResult bundles the
 * 2D wire compound, the 3D edge compounds, the WindingEdges list and a transform.
 */
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    public class WindingPoint
    {
        public PointOnFace PntOnFace;
        public OCgp_Pnt2d Point2D;
    }

    public class PointOnFace
    {
        public OCgp_Pnt Point;
        public OCTopoDS_Edge Edge;
        public OCTopoDS_Face Face;
        public double ParamOnEdge;
        public OCBRepAdaptor_Curve CurveOfEdge;
        public OCGeom_Surface SurfaceOfFace;
        public OCgp_Pnt2d ParamOnSurface;
        public bool HasContinuity;

        /// <summary>
        /// Evaluates surface properties at ParamOnSurface, with X taken as U and Y as V, using
        /// derivative order 1 and resolution 1e-2; SurfaceOfFace and ParamOnSurface must already be
        /// set.
        /// </summary>
        public OCGeomLProp_SLProps GetProps()
        {
            return new OCGeomLProp_SLProps(this.SurfaceOfFace, this.ParamOnSurface.X(),
                this.ParamOnSurface.Y(), 1, 1e-2);
        }

        public OCgp_Dir GetNormal()
        {
            var normal = this.GetProps().Normal();
            // The surface normal does not account for face orientation, so it is flipped for
            // reversed faces to match the face.
            if (this.Face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                normal.Reverse();
            }
            return normal;
        }
    }

    public class WindingEdges
    {
        public List<WindingPoint> Points2D;
        public List<OCTopoDS_Edge> Edges2D;
        public List<OCTopoDS_Edge> Edges3D;
        public double StartLenght = 0;
        public double TotLength = 0;
        public WindingPoint FirstPoint;
        public WindingPoint LastPoint;

        public List<WindingPoint> GetWindingPointsPerEdge(OCTopoDS_Edge edge3D)
        {
            var windingPntPerEdge = new List<WindingPoint>();
            foreach (var windingPnt in this.Points2D)
            {
                // Keeps matching points in Points2D order; an edge with no points gives an empty
                // list.
                if (windingPnt.PntOnFace.Edge == edge3D)
                    windingPntPerEdge.Add(windingPnt);
            }
            return windingPntPerEdge;
        }

        public Bounds GetBounds()
        {
            var bounds = new Bounds();
            foreach (var windingPnt in this.Points2D)
            {
                // Only Y is joined, so the bounds cover the points' vertical range.
                bounds.Join(windingPnt.Point2D.Y());
            }
            return bounds;
        }
    }

    public class WindingEdges3D
    {
        public OCTopoDS_Compound CutEdges;
        public OCTopoDS_Compound SeamEdges;
        public OCTopoDS_Compound BoundEdges;
    }

    public class WindingWiresResult
    {
        public OCTopoDS_Compound Wire2D;
        public WindingEdges3D WindingEdges3D;
        public List<WindingEdges> WindingEdges2D;
        public OCgp_Trsf TransTo3D;
        public List<OCTopoDS_Edge> EdgesOnShel;
    }
}
