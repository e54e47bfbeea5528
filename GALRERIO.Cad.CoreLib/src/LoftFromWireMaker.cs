/*
 * Builds a ruled solid loft that straddles a shell along a wire lying on it. For each wire edge,
 * an adjacent shell face is looked up and CurveUniform supplies parameters along the edge. At each
 * parameter, a straight segment along the face normal through the surface point becomes a section
 * wire. Sections go to one ThruSections generator in wire order, and the segments are kept in
 * LoftEdges in the same order. The first edge keeps all of its samples, while every later edge
 * drops its first sample.
 */
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;

using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;

namespace GALRERIO.Cad.CoreLib
{
    public class LoftFromWireMakerResult
    {
        public OCTopoDS_Shape Loft;
        public List<OCTopoDS_Edge> LoftEdges;
    }

    public class LoftFromWireMaker
    {
        public LoftFromWireMakerResult Make(OCTopoDS_Wire wireOnShell, OCTopoDS_Shape shell, double thickness, double overlap, bool reverseLoft)
        {
            OCBRepOffsetAPI_ThruSections aGenerator = CreateThruSections();

            LoftFromWireMakerResult result = new LoftFromWireMakerResult() { LoftEdges = new List<OCTopoDS_Edge>() };

            OCTopTools_IndexedDataMapOfShapeListOfShape outerShellMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            // Maps each shell edge to the faces that contain it; a wire edge missing from this map
            // throws.
            OCTopExp.MapShapesAndAncestors(shell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, outerShellMap);

            bool first = true;
            foreach (OCTopoDS_Edge edge in wireOnShell.EdgesOfWire())
            {
                if (!outerShellMap.Contains(edge))
                {
                    throw new Exception("Expect edge in outerShellMap");
                }



                // Only the first adjacent face is used, so for an edge between two faces the other
                // face's normal is ignored.
                OCTopoDS_Face outerShellFace = TopoCast.AsFace(outerShellMap.FindFromKey(edge).First());

                EdgeInfo outEdgeInfo = new EdgeInfo(edge, new FaceInfo(outerShellFace));

                CurveOnSurface curveOnFace = outEdgeInfo.CurveOnSurface;

                // A reversed edge has its curve on the face swapped, and the same flag makes
                // Uniform walk the parameters in reverse.
                bool reversedOnFace = edge.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED;
                if (reversedOnFace)
                {
                    curveOnFace.Swap();
                }

                bool isStraigtentEdge = outEdgeInfo.IsLine;

                OCGeomAdaptor_Curve aCurve = outEdgeInfo.Adaptor_Curve;
                bool first2 = true;

                if (first)
                {
                    first2 = false;
                }

                foreach (double param in Uniform(aCurve, reversedOnFace, isStraigtentEdge))
                {
                    if (first2)
                    {
                        first2 = false;
                        continue;
                    }
                    outEdgeInfo.GetPropsAt(param, 2, 1.0E-3);
                    OCgp_Pnt2d pntOnEdgeFace = curveOnFace.Curve.Value(param);

                    OCGeomLProp_SLProps aProps2 = outEdgeInfo.FaceInfo.GetPropsAt(pntOnEdgeFace.X(), pntOnEdgeFace.Y());

                    if (!aProps2.IsNormalDefined())
                    {
                        throw new Exception("Expect face normal");
                    }

                    OCgp_Pnt outpp = aProps2.Value();
                    OCgp_Dir normalOnface = aProps2.Normal();

                    // The normal of a reversed face is flipped so that it follows the face's
                    // orientation.
                    if (outerShellFace.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        normalOnface.Reverse();
                    }

                    // The segment starts overlap along the normal and then goes back by
                    // 2*overlap+thickness. With overlap 1 and thickness 3, aPnt1 is the surface
                    // point +1n and aPnt2 is the surface point -4n, a segment of length 5.
                    OCgp_Pnt aPnt1 = outpp.Translated(normalOnface.ToVec(overlap));
                    normalOnface.Reverse();
                    OCgp_Pnt aPnt2 = aPnt1.Translated(normalOnface.ToVec(2 * overlap + thickness));

                    // Swaps the ends of every segment, which flips the direction of all sections
                    // alike.
                    if (reverseLoft)
                    {
                        OCgp_Pnt t = aPnt1;

                        aPnt1 = aPnt2;
                        aPnt2 = t;

                    }

                    OCTopoDS_Edge aEdge = OCUtils.MakeEdge(aPnt1, aPnt2);

                    result.LoftEdges.Add(aEdge);

                    OCTopoDS_Wire wire = new OCBRepBuilderAPI_MakeWire(aEdge).Wire();

                    aGenerator.AddWire(wire);
                }
                
                first = false;
            }



            aGenerator.Build();
            if (!aGenerator.IsDone())
            {
                throw new Exception("Failed to build loft");
            }
            result.Loft = aGenerator.Shape();
            
            return result;
        }


        private IEnumerable<double> Uniform(OCGeomAdaptor_Curve aCurve, bool reversed, bool straightEdge)
        {
            return CurveUniform.Uniform(aCurve, reversed, straightEdge);
        }
        private static OCBRepOffsetAPI_ThruSections CreateThruSections()
        {
            bool aIsSolid = true;
            bool aIsRuled = true;
            OCBRepOffsetAPI_ThruSections aGenerator = new OCBRepOffsetAPI_ThruSections(aIsSolid, aIsRuled, 0.001);


            aGenerator.SetContinuity(OCGeomAbs_Shape.GeomAbs_C0);
            return aGenerator;
        }
    }
}
