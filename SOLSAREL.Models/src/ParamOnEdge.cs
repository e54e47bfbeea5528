/*
 * Evaluates an edge shared by two faces at one curve parameter. It keeps the 3D point and a
 * tangent turned to follow the edge's orientation. It also keeps local surface properties at the
 * matching UV points on both adjacent faces. Everything is computed once in the constructor from
 * EdgeOnFaces, so the values are fixed afterwards.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using System;
using System.Linq;

namespace SOLSAREL.Models
{
    public class ParamOnEdge
    {
        public ParamOnEdge(EdgeOnFaces edgeOnFaces, double paramt)
        {
            EdgeOnFaces = edgeOnFaces;
            Param = paramt;
            // Calculate reads Param and EdgeOnFaces, so both must be assigned before it runs.
            Calculate();
        }

        public EdgeOnFaces EdgeOnFaces { get; }

        public double Param { get; }

        public UVOnSurface Side { get; private set; }

        public UVOnSurface Out { get; private set; }

        public OCgp_Vec Tangent { get; private set; }
        public OCgp_Pnt Point { get; private set; }

        void Calculate()
        {
            var param = Param;
            var curveOnside = EdgeOnFaces.CurveOnSide;
            var curveOnOut = EdgeOnFaces.CurveOnOutface;
            var sideSurface = EdgeOnFaces.SideSurface;
            var outSurface = EdgeOnFaces.OutSurface;
            var curveOnFace = EdgeOnFaces.Curve;
            var resolution = EdgeOnFaces.CountourData.Resolution;
            var deflection = EdgeOnFaces.CountourData.Deflection;
            var p = new OCgp_Pnt();
            var v = new OCgp_Vec();
            // D1 fills p with the point and v with the first derivative at param. The same param
            // is used on both 2D curves below, so the three curves must share one parameter range.
            curveOnFace.D1(param, p, v);
            Tangent = v;
            if (EdgeOnFaces.Edge.Orientation()==OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                // Reverse flips the vector in place; because Tangent refers to the same object as
                // v, the stored tangent is flipped.
                Tangent.Reverse();
            }

            Point = p;

            var side2d = curveOnside.Value(param);
            // The UV from the side 2D curve is where the side surface's local properties are
            // evaluated.
            var sideprop = new OCGeomLProp_SLProps(sideSurface, side2d.X(), side2d.Y(), resolution, deflection);
            Side = new UVOnSurface(this, sideprop, side2d, this.EdgeOnFaces.FaceOnSide);

            var out2d = curveOnOut.Value(param);
            var outprop = new OCGeomLProp_SLProps(outSurface, out2d.X(), out2d.Y(), resolution, deflection);
            Out = new UVOnSurface(this, outprop, out2d, this.EdgeOnFaces.FaceOnOut);

        }

    }

}
