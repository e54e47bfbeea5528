/*
 * Measures how far two shells meeting along a wire deviate from a right angle. For every edge of
 * the wire, Detect finds one adjacent face in each shell and samples ten evenly spaced parameters
 * on the edge's curve on each face. At each sample it evaluates both face normals, flips any
 * normal whose face is reversed, and takes the angle between the normals minus 90°. The largest
 * such value, its location, both normals and both edge records end up in the result, which the
 * extension method can turn into labelled debug axes.
 */
using BELTETRA.OCDotNet;
using System;
using GALRERIO.Cad.CCUtils;
using System.Drawing;
using GALRERIO.Cad.Utils;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Detectin the maximum angle at which the sideShell can be cut from outerShell. At the side part of 
    /// a stabil waveguide the angle shall not be bigger than 90deg.
    /// </summary>
    ///
    public class DetectMaxCutAngleResult
    {
        /// <summary>
        /// Starts at Double.MinValue so the first sample always replaces it; with an empty wire it
        /// stays there and the other fields stay null.
        /// </summary>
        public double MaxAngle = Double.MinValue;
        public EdgeInfo SideEdge;
        public EdgeInfo ShellEdge;
        public OCgp_Pnt Location;
        public OCgp_Dir NormalToSide;
        public OCgp_Dir NormalToShell;
    }

    public class DetectMaxCutAngle
    {

        public DetectMaxCutAngleResult Detect(OCTopoDS_Shape sideShell, OCTopoDS_Wire wireOnShell, OCTopoDS_Shape shell)
        {
            DetectMaxCutAngleResult result = new DetectMaxCutAngleResult();

            OCTopTools_IndexedDataMapOfShapeListOfShape sideShellMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            // Maps each edge of the side shell to the faces containing it, so a wire edge can be
            // looked up to find its face.
            OCTopExp.MapShapesAndAncestors(sideShell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, sideShellMap);

            OCTopTools_IndexedDataMapOfShapeListOfShape outerShellMap = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(shell, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, outerShellMap);

            foreach (OCTopoDS_Edge edge in OCIt.EdgesOfWire(wireOnShell))
            {
                // Every wire edge must be shared by both shells; otherwise detection stops with an
                // exception.
                if (!sideShellMap.Contains(edge))
                {
                    throw new Exception("Expect edge in sideShellMap");
                }
                if (!outerShellMap.Contains(edge))
                {
                    throw new Exception("Expect edge in outerShellMap");
                }

                // Only the first ancestor face is used, even when an edge borders several faces.
                var face = sideShellMap.FindFromKey(edge).First().AsFace();
                var outFace = outerShellMap.FindFromKey(edge).First().AsFace();

                EdgeInfo ei1 = new EdgeInfo(edge, new FaceInfo(face));
                EdgeInfo ei2 = new EdgeInfo(edge, new FaceInfo(outFace));

                var curveOnSurface = ei1.CurveOnSurface;
                var curveOnSurface2 = ei2.CurveOnSurface;

                var number = 10;

                // Ten samples over the range include both ends: a range of 0 to 9 gives steps of 1
                // and parameters 0, 1, …, 9.
                double parameterDelta = curveOnSurface.Range / (number - 1);
                double parameterDelta2 = curveOnSurface2.Range / (number - 1);

                for (int i = 0; i < number; i++)
                {
                    double parameter = curveOnSurface.p1 + i * parameterDelta;
                    double parameter2 = curveOnSurface2.p1 + i * parameterDelta2;

                    ei1.GetPropsAt(parameter, 2, 1.0e-3);
                    ei2.GetPropsAt(parameter2, 2, 1.0e-3);

                    OCgp_Pnt2d uv1 = curveOnSurface.Curve.Value(parameter);
                    OCgp_Pnt2d uv2 = curveOnSurface2.Curve.Value(parameter2);

                    OCGeomLProp_SLProps sideFaceProps = ei1.FaceInfo.GetPropsAt(uv1.X(), uv1.Y());
                    OCGeomLProp_SLProps outFaceProps = ei2.FaceInfo.GetPropsAt(uv2.X(), uv2.Y());

                    if (!sideFaceProps.IsNormalDefined())
                    {
                        throw new Exception("Expect sideFaceProps normal");
                    }
                    if (!outFaceProps.IsNormalDefined())
                    {
                        throw new Exception("Expect outFaceProps normal");
                    }

                    var valueS = sideFaceProps.Value();
                    var valueO = outFaceProps.Value();
                    // Both evaluations must land on the same 3D point, which checks that the two
                    // parameterisations of the edge line up sample by sample.
                    if (!OCUtils.EqualPoint(valueS, valueO))
                    {
                        throw new Exception("Expect points on side and outer are the same");
                    }

                    OCgp_Dir normalS = new OCgp_Dir();
                    OCgp_Dir normalO = new OCgp_Dir();

                    normalS = sideFaceProps.Normal();
                    normalO = outFaceProps.Normal();

                    // Flipping the normal of a reversed face makes it follow the face's
                    // orientation in the shell rather than the raw surface.
                    if (face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        normalS.Reverse();
                    }

                    if (outFace.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
                    {
                        normalO.Reverse();
                    }


                    double angle = normalS.Angle(normalO);
                    // Shifting by 90° makes perpendicular normals read 0; normals 120° apart give
                    // 30° (about 0.524 rad), and normals 60° apart give -30°.
                    angle -= Math.PI / 2.0;

                    if (angle > result.MaxAngle)
                    {
                        result.MaxAngle = angle;
                        result.ShellEdge = ei2;
                        result.SideEdge = ei1;
                        result.Location = valueS;
                        result.NormalToShell = normalO;
                        result.NormalToSide = normalS;
                    }
                }
            }

            return result;
        }
    }


    public static class DetectMaxCutAngleResultDebugShapes
    {
        public static DebugShapes MakeDebugShapes(this DetectMaxCutAngleResult r)
        {
            // MaxAngle is converted to degrees and rounded to one decimal for the label; both
            // normals are added as axes at the recorded location, the shell normal in red and the
            // side normal in blue.
            var angle = Math.Round(UnitConversion.ToDeg(r.MaxAngle), 1);
            DebugShapes dr = new DebugShapes($"angle = {angle}°");
            dr.AddAxis("NormalToOuterShell", new OCgp_Ax1(r.Location, r.NormalToShell), 5, Color.Red);
            dr.AddAxis("NormalToSide", new OCgp_Ax1(r.Location, r.NormalToSide), 5, Color.Blue);
            return dr;
        }
    }
}
