/*
 * Samples points along each edge of a wire that lies on both a side shell and an outer shell. At
 * each sample it records the shell and side normals, the angle between them and two directions in
 * the shell's tangent plane. Make maps the edges of both shells to their adjacent faces and takes
 * the first adjacent face of each. It samples the edge parameters uniformly and splices in the
 * parameters where the edge meets zeroLine. It then evaluates both faces at every parameter. For
 * every edge after the first, the first parameter does not create a new point; its projection
 * direction is added into the previously recorded point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Points are ordered by wire edge and, within an edge, by the order of its sampled parameters.
    /// </summary>
    public class PointsOnShellResult
    {
        public List<PointOnShell> Points = new List<PointOnShell>();
    }


    /// <summary>
    /// The defaults are a minimal segment length of 5.0 and a deflection of 0.1, and both are
    /// passed to CurveUniform.Uniform.
    /// </summary>
    public class ShellMakerInputParams
    {
        public double MinimalSegmentLength = 5.0;
        public double Deflection = 0.1;
    }

    public class PointsOnShellMaker
    {

        /// <summary>
        /// Throws when a wire edge is missing from the edge-to-face map of either shell, or when a
        /// face normal is undefined at a sample. Each wire edge must therefore be an edge of both
        /// sideShell and shell.
        /// </summary>
        public PointsOnShellResult Make(OCTopoDS_Wire wireOnShell, OCTopoDS_Shape sideShell, OCTopoDS_Shape shell, OCGeom_Line zeroLine, ShellMakerInputParams inputParams)
        {
            var result = new PointsOnShellResult();

            // These lists supply the SideFaceIndex and ShellFaceIndex values, which are positions
            // in the order Faces() returns.
            var allFaces = new List<OCTopoDS_Face>(sideShell.Faces());
            var shellFaces = new List<OCTopoDS_Face>(shell.Faces());

            var sideShellMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            // Maps every edge of the side shell to the faces that contain it, so the faces
            // adjacent to a wire edge can be looked up.
            OCTopExp.MapShapesAndAncestors(sideShell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, sideShellMap);

            var outerShellMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(shell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, outerShellMap);

            var edges = new List<OCTopoDS_Edge>(wireOnShell.EdgesOfWire());
            var projectDir = true;
            for (int eI = 0; eI < edges.Count; eI++)
            {
                // Only the first edge creates a point at its first parameter. Later edges fold
                // that parameter into the previous point instead (see the else branch below).
                projectDir = eI == 0;
                var count = edges.Count;
                var edge = edges[eI];
                var curve = edge.Curve();

                if (!sideShellMap.Contains(edge))
                {
                    throw new System.Exception("Expect edge in sideShellMap");
                }
                if (!outerShellMap.Contains(edge))
                {
                    throw new System.Exception("Expect edge in outerShellMap");
                }

                List<OCTopoDS_Face> sideFaceCandidates = new List<OCTopoDS_Face>();
                foreach (var item in sideShellMap.FindFromKey(edge).Shapes())
                {
                    sideFaceCandidates.Add(item.AsFace());
                }

                List<OCTopoDS_Face> outerFaceCandidates = new List<OCTopoDS_Face>();
                foreach (var item in outerShellMap.FindFromKey(edge).Shapes())
                {
                    outerFaceCandidates.Add(item.AsFace());
                }


                // When an edge bounds several faces, only the first one is used. The candidate
                // counts are stored on each point so this case stays visible.
                var sideFace = sideFaceCandidates.First();
                var outFace = outerFaceCandidates.First();
                var sideFaceIndex = IndexOfSameFace(allFaces, sideFace);
                var outFaceIndex = IndexOfSameFace(shellFaces, outFace);

                var sideEdgeFaceInfo = new EdgeInfo(edge, new FaceInfo(sideFace));
                var outerEdgeInfo = new EdgeInfo(edge, new FaceInfo(outFace));

                var pm = OCBRep_Tool.Parameters(sideEdgeFaceInfo.Edge.FirstVertex(), sideEdgeFaceInfo.FaceInfo.Face);
                var tangentU = sideEdgeFaceInfo.FaceInfo.GetPropsAt(pm.X(), pm.Y()).TangentU();

                var prmc = OCBRep_Tool.Parameter(edge.FirstVertex(), edge);
                var tangentC = edge.GetPropsAt(prmc, 2, 0.001).Tangent();

                // The reverse flag from HandleOrientation is passed to the sampler and later flips
                // the tangent direction.
                var reverse = outerEdgeInfo.HandleOrientation();
                bool isLine = outerEdgeInfo.IsLine;

                var curveInfo1 = sideEdgeFaceInfo.CurveOnSurface;
                var curveInfo2 = outerEdgeInfo.CurveOnSurface;

                OCGeomAdaptor_Curve adaptor_Curve = outerEdgeInfo.Adaptor_Curve;

                var isFirstParam = false;

                double minimalSegmentLength = inputParams.MinimalSegmentLength;
                double deflection = inputParams.Deflection;
                // Parameters are sampled on the outer face's curve adaptor, using the minimal
                // segment length and deflection settings.
                var paramsOnEdge = new List<double>(CurveUniform.Uniform(adaptor_Curve, reverse, isLine, minimalSegmentLength, deflection));
                // Parameters where the edge meets zeroLine are inserted into the sampled list, so
                // that a sample falls on that line.
                var zeroParams = GetZeroParams(edge, zeroLine);
                AddZeroParams(paramsOnEdge, zeroParams);

                for (int dI = 0; dI < paramsOnEdge.Count; dI++)
                {
                    isFirstParam = dI == 0;
                    var count1 = paramsOnEdge.Count;
                    var d = paramsOnEdge[dI];

                    var tangent = sideEdgeFaceInfo.GetPropsAt(d, 2, 0.001);
                    var tangentOut = outerEdgeInfo.GetPropsAt(d, 2, 0.001);

                    // The edge's 2D curves on the side face and on the outer face are both
                    // evaluated at the same d, which gives the UV coordinates on each surface.
                    var pt1 = curveInfo1.Curve.Value(d);
                    var pt2 = curveInfo2.Curve.Value(d);

                    var propsOnSideFace = sideEdgeFaceInfo.FaceInfo.GetPropsAt(pt1.X(), pt1.Y());
                    var propsOnShell = outerEdgeInfo.FaceInfo.GetPropsAt(pt2.X(), pt2.Y());

                    if (!propsOnSideFace.IsNormalDefined())
                    {
                        throw new System.Exception("Expect sideFaceProps normal");
                    }

                    if (!propsOnShell.IsNormalDefined())
                    {
                        throw new System.Exception("Expect outFaceProps normal");
                    }

                    propsOnSideFace.Value();

                    // The recorded point comes from the outer face surface at pt2, not from the 3D
                    // edge curve.
                    var location = propsOnShell.Value();

                    OCgp_Dir normalOnShell = new OCgp_Dir();

                    normalOnShell = propsOnShell.Normal();
                    // Surface normals follow the surface parametrization. Reversing them for
                    // REVERSED faces makes each normal follow the face orientation in its shell.
                    if (outFace.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        normalOnShell.Reverse();
                    }

                    OCgp_Dir normalOnSide = new OCgp_Dir();

                    normalOnSide = propsOnSideFace.Normal();
                    if (sideFace.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        normalOnSide.Reverse();
                    }


                    OCgp_Dir tang = new OCgp_Dir();

                    // This is the edge tangent on the outer face, flipped when reverse is set so
                    // it matches the orientation used for sampling.
                    tangentOut.Tangent(tang);

                    if (reverse)
                    {
                        tang.Reverse();
                    }


                    // Subtracting π/2 makes perpendicular faces give 0. For example, normals 120°
                    // apart give +π/6 and normals 60° apart give -π/6.
                    var angle = normalOnSide.Angle(normalOnShell);
                    angle -= (System.Math.PI / 2.0);
                    // crossUp = tangent × shell normal lies in the shell's tangent plane and is
                    // perpendicular to the edge; it becomes ProjectDir. crossUp × normal becomes
                    // EdgeDir, which equals -tang when tang is perpendicular to the normal.
                    OCgp_Dir crossUp = tang.Crossed(normalOnShell);

                    // include is true only for the first parameter of the first edge. Every
                    // non-first parameter is always added.
                    var include = projectDir && isFirstParam;
                    if (!isFirstParam || include)
                    {
                        var pnt = new PointOnShell() { Point = location, NormalToSide = normalOnSide, NormalToShell = normalOnShell, EdgeDir = crossUp.Crossed(normalOnShell), ProjectDir = crossUp, Angle = angle, SideFace = sideFace, ShellFace = outFace, SideFaceIndex = sideFaceIndex, ShellFaceIndex = outFaceIndex, SideFaceCandidateCount = sideFaceCandidates.Count, ShellFaceCandidateCount = outerFaceCandidates.Count };
                        pnt.PointOnCurve.Edge = edge;
                        pnt.PointOnCurve.Curve = curve;
                        pnt.PointOnCurve.Parameter = d;
                        pnt.PointOnCurve.CurveProps = tangentOut;
                        result.Points.Add(pnt);
                    }
                    else
                    {
                        // Reached only for the first parameter of a later edge. Its crossUp is
                        // added to the previous point's ProjectDir and the sum is normalized into
                        // a direction, e.g. two perpendicular unit vectors give their 45°
                        // bisector. Last() throws if no point exists yet.
                        if (!projectDir)
                        {
                            var last = result.Points.Last();
                            last.ProjectDir = new OCgp_Dir(last.ProjectDir.XYZ().Added(crossUp.XYZ()));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the position of the first face that IsSame as face (same shape, whatever its
        /// orientation), or -1 if none matches.
        /// </summary>
        private static int IndexOfSameFace(IEnumerable<OCTopoDS_Face> faces, OCTopoDS_Face face)
        {
            int result = 0;
            foreach (var f in faces)
            {
                if (f.IsSame(face))
                {
                    return result;
                }
                result++;
            }
            return -1;
        }

        private void AddZeroParams(List<double> paramsOnEdge, List<double> zeroParams)
        {
            foreach (var p in zeroParams)
            {
                AddZeroParam(p, paramsOnEdge);
            }
        }

        /// <summary>
        /// Inserts p once, between the first neighbouring pair that strictly brackets it;
        /// descending pairs are checked before ascending ones. For example, in [0, 1, 2] the value
        /// 1.5 goes after 1. A value equal to an existing parameter, or outside the range, is not
        /// inserted.
        /// </summary>
        private void AddZeroParam(double p, List<double> paramsOnEdge)
        {
            var copy = new List<double>(paramsOnEdge);
            for (int i = 0; i < copy.Count - 1; i++)
            {
                var p1 = copy[i];
                var p2 = copy[i + 1];
                if (p1 > p && p2 < p)
                {
                    paramsOnEdge.Insert(i + 1, p);
                    return;
                }
            }

            for (int i = 0; i < copy.Count - 1; i++)
            {
                var p1 = copy[i];
                var p2 = copy[i + 1];
                if (p1 < p && p2 > p)
                {
                    paramsOnEdge.Insert(i + 1, p);
                    return;
                }
            }
        }

        /// <summary>
        /// Keeps the curve parameter u of every extremum between the edge curve, limited to its
        /// first..last range, and the unbounded zeroLine whose two points lie within 0.001 of each
        /// other. Those extrema are the intersections of the edge with the line. Extrema are
        /// indexed from 1 to NbExtrema.
        /// </summary>
        private List<double> GetZeroParams(OCTopoDS_Edge edge, OCGeom_Line zeroLine)
        {
            List<double> p = new List<double>();
            double first = 0;
            double last = 0;
            edge.Curve(out first, out last);
            var alp = new OCGeomAPI_ExtremaCurveCurve(edge.Curve(), zeroLine, first, last, -OCPrecision.Infinite(), OCPrecision.Infinite());
            for (int i = 1, n = alp.NbExtrema(); i <= n; i++)
            {
                var p1 = new OCgp_Pnt();
                var p2 = new OCgp_Pnt();
                alp.Points(i, p1, p2);
                double u = 0, v = 0;

                if (p1.EqualPoint(p2, 0.001))
                {
                    alp.Parameters(i, ref u, ref v);
                    p.Add(u);
                }
            }

            return p;
        }
    }
}
