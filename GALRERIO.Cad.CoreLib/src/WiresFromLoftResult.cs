/*
 * Extracts the free boundary wires of a loft and computes sample points along a wire that lies on
 * two shells. WiresFromLoft collects the closed free-boundary wires of a loft shape and exposes
 * the first two separately. LoftPointsMaker finds, for each edge of the wire, an adjacent face on
 * the shell and on the side shell, then samples the edge either uniformly or at its two ends. For
 * each sample, MakeLoftPoint evaluates both face normals, the angle between them, the edge tangent
 * and a direction. The result keeps one PointsOnEdge per edge, in wire order.
 */
using System;
using System.Collections.Generic;

using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class WiresFromLoftResult
    {
        public OCTopoDS_Wire Wire1;

        public OCTopoDS_Wire Wire2;

        public List<OCTopoDS_Wire> AllWires;
    }

    public class WiresFromLoft
    {
        public WiresFromLoftResult Make(OCTopoDS_Shape loft)
        {
            WiresFromLoftResult result = new WiresFromLoftResult();

            List<OCTopoDS_Wire> wires = MakeWires(loft);
            // At least two wires are required. Wire1 and Wire2 are simply the first two in the
            // order OCIt.Wires yields them, and all the wires stay in AllWires.
            if (wires.Count < 2)
            {
                throw new Exception(string.Format("Expect at least 2 wires, got {0} wires", wires.Count));

            }

            result.Wire1 = wires[0];
            result.Wire2 = wires[1];
            result.AllWires = wires;
            return result;
        }

        private List<OCTopoDS_Wire> MakeWires(OCTopoDS_Shape loft)
        {
            double anTol2d = 0.5;
            double aTol3d = 0.5;
            bool aReorient = false;
            bool aForceNewWire = true;
            // Both tolerances are 0.5. GetClosedWires returns a compound of closed free-boundary
            // wires, which OCIt.Wires then enumerates.
            OCShapeFix_FreeBounds aWireFreeSplitter = new OCShapeFix_FreeBounds(loft, aTol3d, anTol2d, aReorient, aForceNewWire);
            OCTopoDS_Shape wires = aWireFreeSplitter.GetClosedWires();



            return new List<OCTopoDS_Wire>(OCIt.Wires(wires));
        }
    }

    public class LoftPointsMakerResult
    {
        public List<PointsOnEdge> Points;
    }

    public class PointsOnEdge
    {
        public List<LoftPoint> LoftPoints;
        public OCTopoDS_Face FaceOnShell;
        public OCTopoDS_Face FaceOnSideShell;
        public OCTopoDS_Edge Edge;
        public EdgeInfo EdgeOnShell;
        public EdgeInfo EdgeOnSideShell;
    }

    public class LoftPoint
    {
        public OCgp_Pnt Location;
        public OCgp_Dir NormalToShell;
        public OCgp_Dir Tangent;
        /// <summary>
        /// Null when the two normals are within 0.01 of parallel.
        /// </summary>
        public OCgp_Dir Direction;
        /// <summary>
        /// The angle between the two normals minus 90 degrees, in radians.
        /// </summary>
        public double Angle;
        public double ParamOnEdge;
        public OCgp_Dir NormalToSide;
    }

    public class LoftPointsMaker
    {
        public LoftPointsMakerResult Make(OCTopoDS_Wire wireOnShell, OCTopoDS_Shape sideShell, OCTopoDS_Shape shell, LoftPointsMakerType type)
        {
            LoftPointsMakerResult result = new LoftPointsMakerResult() { Points = new List<PointsOnEdge>() };

            OCTopTools_IndexedDataMapOfShapeListOfShape sideShellMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(sideShell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, sideShellMap);

            OCTopTools_IndexedDataMapOfShapeListOfShape shellMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(shell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, shellMap);

            // Edges are taken in wire order, and each one adds one PointsOnEdge to the result.
            foreach (OCTopoDS_Edge edge in new List<OCTopoDS_Edge>(wireOnShell.EdgesOfWire()))
            {
                // An edge that borders no face of either shell throws.
                if (!sideShellMap.Contains(edge))
                {
                    throw new Exception("Expect edge in sideShellMap");
                }
                if (!shellMap.Contains(edge))
                {
                    throw new Exception("Expect edge in outerShellMap");
                }

                OCTopoDS_Face sideShellFace = TopoCast.AsFace(sideShellMap.FindFromKey(edge).First());

                OCTopoDS_Face outerShellFace = TopoCast.AsFace(shellMap.FindFromKey(edge).First());

                EdgeInfo edgeOnOutShellInfo = new EdgeInfo(edge, new FaceInfo(outerShellFace));

                // Only the outer edge's orientation result is kept; it decides the direction in
                // which Uniform walks the parameters.
                bool reversedOnOutEdge = edgeOnOutShellInfo.HandleOrientation();

                EdgeInfo edgeOnSideShellInfo = new EdgeInfo(edge, new FaceInfo(sideShellFace));

                edgeOnSideShellInfo.HandleOrientation();

                // Sampling follows the outer-shell edge's curve, line flag and orientation.
                bool isStraightEdge = edgeOnOutShellInfo.IsLine;

                OCGeomAdaptor_Curve aCurve = edgeOnOutShellInfo.Adaptor_Curve;




                PointsOnEdge resultEdge = new PointsOnEdge() { LoftPoints = new List<LoftPoint>(), Edge = edge, EdgeOnSideShell = edgeOnSideShellInfo, EdgeOnShell = edgeOnOutShellInfo, FaceOnSideShell = sideShellFace, FaceOnShell = outerShellFace };
                result.Points.Add(resultEdge);


                // Any other type gives exactly two points, at Param1 and then at Param2.
                if (type == LoftPointsMakerType.Uniform)
                {
                    foreach (double param in CurveUniform.Uniform(aCurve, reversedOnOutEdge, isStraightEdge))
                    {
                        AppendPoint(resultEdge, param);
                    }
                }
                else
                {
                    double first = edgeOnOutShellInfo.Param1;
                    double last = edgeOnOutShellInfo.Param2;

                    AppendPoint(resultEdge, first);
                    AppendPoint(resultEdge, last);
                }

            }


            return result;
        }

        /// <summary>
        /// Public so that further points can be appended to an existing PointsOnEdge. It reads the
        /// stored faces and EdgeInfos, which Make fills in before any point is added.
        /// </summary>
        public static void AppendPoint(PointsOnEdge edge, double param)
        {
            LoftPoint pnt = MakeLoftPoint(edge.FaceOnSideShell, edge.FaceOnShell, edge.EdgeOnSideShell, edge.EdgeOnShell, param);

            edge.LoftPoints.Add(pnt);
        }

        private static LoftPoint MakeLoftPoint(OCTopoDS_Face faceOnSideShell, OCTopoDS_Face faceOnShell, EdgeInfo sideEdge, EdgeInfo shellEdge, double paramOnEdge)
        {
            // Both EdgeInfos wrap the same edge, so one edge parameter serves both; each face's
            // curve then maps it to that face's own UV point.
            double wantedParamOnSideEdge = paramOnEdge;
            double wantedParamOnOutEdge = paramOnEdge;

            OCGeomLProp_CLProps sideEdgeProps = sideEdge.GetPropsAt(wantedParamOnSideEdge, 2, 1.0E-3);
            OCGeomLProp_CLProps outEdgeProps = shellEdge.GetPropsAt(wantedParamOnOutEdge, 2, 1.0E-3);

            CurveOnSurface curveOnSideFace = sideEdge.CurveOnSurface;
            CurveOnSurface curveOnOutFace = shellEdge.CurveOnSurface;


            OCgp_Pnt2d wantedParamOnSideSurface = curveOnSideFace.Curve.Value(wantedParamOnSideEdge);
            OCgp_Pnt2d wantedParamOnOutSurface = curveOnOutFace.Curve.Value(wantedParamOnOutEdge);

            OCGeomLProp_SLProps sideFaceProps = sideEdge.FaceInfo.GetPropsAt(wantedParamOnSideSurface.X(), wantedParamOnSideSurface.Y());
            OCGeomLProp_SLProps outFaceProps = shellEdge.FaceInfo.GetPropsAt(wantedParamOnOutSurface.X(), wantedParamOnOutSurface.Y());

            if (!sideFaceProps.IsNormalDefined())
            {
                throw new Exception("Expect sideFaceProps normal");
            }
            if (!outFaceProps.IsNormalDefined())
            {
                throw new Exception("Expect outFaceProps normal");
            }

            OCgp_Pnt sidePnt = sideFaceProps.Value();
            OCgp_Pnt outPnt = outFaceProps.Value();

            double aDist = sidePnt.Distance(outPnt);

            // The surface points from the two faces must lie within 0.3 of each other, or an
            // exception is thrown.
            if (!OCUtils.EqualPoint(sidePnt, outPnt, 0.3))
            {
                throw new Exception("Expect points on side and outer are the same");
            }

            
            OCgp_Dir normalOnSide = new OCgp_Dir();
            OCgp_Dir normalOnOut = new OCgp_Dir();

            normalOnSide = sideFaceProps.Normal();
            normalOnOut = outFaceProps.Normal();


            
            // Normals of reversed faces are flipped so each follows its face's orientation; the
            // angle and direction below depend on this.
            if (faceOnSideShell.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                normalOnSide.Reverse();
            }

            if (faceOnShell.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                normalOnOut.Reverse();
            }


            // Angle returns a value from 0 to pi, so the result ranges from -pi/2 to pi/2.
            // Perpendicular faces give 0, and normals 120 degrees apart give about 0.5236.
            double angleOfNormals = normalOnSide.Angle(normalOnOut);
            angleOfNormals -= GALRERIO.Cad.Utils.UnitConversion.ToRad(90);

            if (!sideFaceProps.IsTangentUDefined())
            {
                throw new Exception("Expect IsTangentUDefined on side shell");
            }

            if (!sideFaceProps.IsTangentVDefined())
            {
                throw new Exception("Expect IsTangentVDefined on side shell");
            }



            OCgp_Dir tangentOnSide = new OCgp_Dir();
            // The stored tangent is the tangent of the side edge's curve at the parameter, not a
            // surface tangent.
            sideEdgeProps.Tangent(tangentOnSide);
            LoftPoint result = new LoftPoint() { Angle = angleOfNormals, Location = sidePnt, Tangent = tangentOnSide, NormalToShell = normalOnOut, NormalToSide = normalOnSide, ParamOnEdge = paramOnEdge };



            if (!normalOnOut.IsParallel(normalOnSide, 1.0E-2))
            {
                // This is nS x (nO x nS): the part of the outer normal perpendicular to the side
                // normal, normalized. For example, nS = (0,0,1) and nO = (1,0,1)/sqrt2 give
                // (1,0,0).
                OCgp_Dir aDir = normalOnSide.CrossCrossed(normalOnOut, normalOnSide);
                result.Direction = aDir;
            }

            return result;
        }
    }
}
