/*
 * Builds a hollow bottle solid with a threaded neck from width, height and thickness using
 * OpenCASCADE modelling calls. A half profile of lines and an arc is mirrored into a closed
 * outline, extruded, filleted on every edge, fused with a cylindrical neck, and hollowed by
 * removing the top neck face. A thread is then lofted between two wires drawn on cylinders around
 * the neck. The thread is added to a compound next to the body, not fused into it.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    public class MakeBottleBuilder
    {
        /// <summary>
        /// Example with width 50, height 70 and thickness 30: the arc runs through (-25,-7.5),
        /// (0,-15) and (25,-7.5), the fillet radius is 2.5, the neck has radius 7.5 and height 7,
        /// and the wall offset is -0.6.
        /// </summary>
        public static OCTopoDS_Shape MakeBottle(double myWidth, double myHeight, double myThickness)
        {
            // These five points describe only the half of the outline with y at or below zero; the
            // other half comes from the mirror below.
            OCgp_Pnt aPnt1 = new OCgp_Pnt(-myWidth / 2, 0, 0);
            OCgp_Pnt aPnt2 = new OCgp_Pnt(-myWidth / 2, -myThickness / 4, 0);
            OCgp_Pnt aPnt3 = new OCgp_Pnt(0, -myThickness / 2, 0);
            OCgp_Pnt aPnt4 = new OCgp_Pnt(myWidth / 2, -myThickness / 4, 0);
            OCgp_Pnt aPnt5 = new OCgp_Pnt(myWidth / 2, 0, 0);

            OCGC_MakeArcOfCircle aArcOfCircle = new OCGC_MakeArcOfCircle(aPnt2, aPnt3, aPnt4);
            OCGeom_TrimmedCurve aArcOfCircleValue = aArcOfCircle.Value();

            OCBRepBuilderAPI_MakeEdge aEdge1 = new OCBRepBuilderAPI_MakeEdge(aPnt1, aPnt2);
            OCBRepBuilderAPI_MakeEdge aEdge2 = new OCBRepBuilderAPI_MakeEdge(aArcOfCircleValue);
            OCBRepBuilderAPI_MakeEdge aEdge3 = new OCBRepBuilderAPI_MakeEdge(aPnt4, aPnt5);

            OCBRepBuilderAPI_MakeWire aMakeWire = new OCBRepBuilderAPI_MakeWire(aEdge1.Edge(), aEdge2.Edge(), aEdge3.Edge());
            OCTopoDS_Wire aWire = aMakeWire.Wire();

            // Mirroring about the X axis copies the half wire into the y at or above zero side.
            // The false argument makes the transform produce a new shape rather than move the
            // original, so both halves exist for the joined wire.
            OCgp_Ax1 xAxis = OCgp.OX();
            OCgp_Trsf aTrsf2 = new OCgp_Trsf();
            aTrsf2.SetMirror(xAxis);
            OCBRepBuilderAPI_Transform aBRepTransformation = new OCBRepBuilderAPI_Transform(aWire, aTrsf2, false);
            OCTopoDS_Wire aMirroredWire = BELTETRA.OCDotNet.OCTopoDS.Wire(aBRepTransformation.Shape());
            OCBRepBuilderAPI_MakeWire aMakeWire2 = new OCBRepBuilderAPI_MakeWire();
            aMakeWire2.Add(aWire);
            aMakeWire2.Add(aMirroredWire);
            OCTopoDS_Wire myWireProfile = aMakeWire2.Wire();

            // The true argument asks for a planar face, so the closed wire must lie in one plane,
            // here z = 0.
            OCTopoDS_Face myFaceProfile = new OCBRepBuilderAPI_MakeFace(myWireProfile, true).Face();

            OCgp_Vec aPrismVec = new OCgp_Vec(0, 0, myHeight);
            // The profile is swept along +Z by myHeight to form the bottle body.
            OCTopoDS_Shape myBody = new OCBRepPrimAPI_MakePrism(myFaceProfile, aPrismVec, true, false).Shape();


            OCBRepFilletAPI_MakeFillet mkFillet = new OCBRepFilletAPI_MakeFillet(myBody, OCChFi3d_FilletShape.ChFi3d_Rational);
            // Every edge of the body is queued for the same fillet radius of myThickness / 12; the
            // rounded shape exists only once mkFillet.Shape() is called.
            OCTopExp_Explorer anEdgeExplorer = new OCTopExp_Explorer(myBody, OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);

            while (anEdgeExplorer.More())
            {
                OCTopoDS_Edge anEdge = BELTETRA.OCDotNet.OCTopoDS.Edge(anEdgeExplorer.Current());
                // Add edge to fillet
                mkFillet.Add(myThickness / 12, anEdge);
                anEdgeExplorer.Next();
            }

            myBody = mkFillet.Shape();


            // The neck sits on the top plane z = myHeight and points along +Z, so its top is at
            // myHeight * 1.1.
            OCgp_Pnt neckLocation = new OCgp_Pnt(0, 0, myHeight);
            OCgp_Dir neckAxis = OCgp.DZ();
            OCgp_Ax2 neckAx2 = new OCgp_Ax2(neckLocation, neckAxis);

            double myNeckRadius = myThickness / 4;
            double myNeckHeight = myHeight / 10;
            OCBRepPrimAPI_MakeCylinder MKCylinder = new OCBRepPrimAPI_MakeCylinder(neckAx2, myNeckRadius, myNeckHeight);
            OCTopoDS_Shape myNeck = MKCylinder.Shape();

            myBody = new OCBRepAlgoAPI_Fuse(myBody, myNeck).Shape();


            OCTopoDS_Face theFaceToRemove = null;
            {
                // Only planar faces compete. The one whose plane location has the largest Z is
                // chosen, which is expected to be the neck's top face, the highest flat face after
                // the fuse.
                double zMax = -1;
                OCTopExp_Explorer aFaceExplorer = new OCTopExp_Explorer(myBody, OCTopAbs_ShapeEnum.TopAbs_FACE, OCTopAbs_ShapeEnum.TopAbs_SHAPE);
                while (aFaceExplorer.More())
                {
                    OCTopoDS_Face aFace = OCTopoDS.Face(aFaceExplorer.Current());
                    //Check if <aFace> is the top face of the bottle's neck
                    OCGeom_Surface aSurface = OCUtils.ThreadSafeOCBRep_ToolSurface(aFace);
                    if (aSurface is OCGeom_Plane)
                    {
                        double z = (aSurface as OCGeom_Plane).Location().Z();
                        if (z > zMax)
                        {
                            zMax = z;
                            theFaceToRemove = aFace;
                        }
                    }
                    aFaceExplorer.Next();
                }
            }
            OCTopTools_ListOfShape facesToRemove = new OCTopTools_ListOfShape();
            facesToRemove.Append(theFaceToRemove);
            // Removing the chosen face leaves it open while the remaining faces are offset by
            // -myThickness / 50, inward because the value is negative, with tolerance 1.0e-3,
            // producing a hollow body with an open neck.
            myBody = new OCBRepOffsetAPI_MakeThickSolid(myBody, facesToRemove, -myThickness / 50, 1.0e-3, OCBRepOffset_Mode.BRepOffset_Pipe, false, false, OCGeomAbs_JoinType.GeomAbs_Intersection).Shape();


            OCgp_Ax3 cylAx3 = new OCgp_Ax3(neckAx2);
            // Two coaxial cylinders sit just inside (0.99) and just outside (1.05) the neck
            // radius; the thread profile is drawn on both.
            OCGeom_CylindricalSurface cylinder = new OCGeom_CylindricalSurface(cylAx3, myNeckRadius * 0.99);
            OCGeom_CylindricalSurface aCyl2 = new OCGeom_CylindricalSurface(cylAx3, myNeckRadius * 1.05);

            // These ellipses live in the cylinders' 2D parameter space, where the first coordinate
            // is the angle. The centre (2π, myNeckHeight / 2) with major radius 2π therefore spans
            // a full turn from angle 0 to 4π along the tilted axis.
            OCgp_Pnt2d anEllipsePnt1 = new OCgp_Pnt2d(Math.PI * 2, myNeckHeight / 2);
            OCgp_Dir2d dir2d = new OCgp_Dir2d(Math.PI * 2, myNeckHeight / 4);
            OCgp_Ax2d anEllipseAx = new OCgp_Ax2d(anEllipsePnt1, dir2d);
            OCgp_Ax22d anEllipseAx2d = new OCgp_Ax22d(anEllipsePnt1, dir2d, true);
            double majorRadius = Math.PI * 2;
            double minorRadius = myNeckHeight / 10;
            OCGeom2d_Ellipse ellipse1 = new OCGeom2d_Ellipse(anEllipseAx2d, majorRadius, minorRadius);
            // The second ellipse keeps the same axis and major radius with a quarter of the minor
            // radius, giving a flatter curve for the outer cylinder.
            OCGeom2d_Ellipse ellipse2 = new OCGeom2d_Ellipse(anEllipseAx2d, majorRadius, minorRadius / 4);

            OCGeom2d_TrimmedCurve arc1 = new OCGeom2d_TrimmedCurve(ellipse1, 0, Math.PI, true);
            OCGeom2d_TrimmedCurve arc2 = new OCGeom2d_TrimmedCurve(ellipse2, 0, Math.PI, true);
            // The ellipse points at parameters 0 and π lie on the major axis and do not depend on
            // the minor radius. The same segment therefore closes the half arcs of both ellipse1
            // and ellipse2.
            OCGeom2d_TrimmedCurve segment = new OCGCE2d_MakeSegment(ellipse1.Value(0), ellipse1.Value(Math.PI)).Value();

            // Each edge is built from a 2D curve on a surface, so it starts with only a parametric
            // curve and no 3D curve.
            OCTopoDS_Edge edge1 = new OCBRepBuilderAPI_MakeEdge(arc1, cylinder).Edge();
            OCTopoDS_Edge edge2 = new OCBRepBuilderAPI_MakeEdge(segment, cylinder).Edge();
            OCTopoDS_Edge edge3 = new OCBRepBuilderAPI_MakeEdge(arc2, aCyl2).Edge();
            OCTopoDS_Edge edge4 = new OCBRepBuilderAPI_MakeEdge(segment, aCyl2).Edge();

            OCTopoDS_Wire wire1 = new OCBRepBuilderAPI_MakeWire(edge1, edge2).Wire();
            OCTopoDS_Wire wire2 = new OCBRepBuilderAPI_MakeWire(edge3, edge4).Wire();

            // BuildCurves3d adds the 3D curves that the surface-based edges lack, before the wires
            // are used as sections in the loft.
            OCBRepLib.BuildCurves3d(wire1);
            OCBRepLib.BuildCurves3d(wire2);
            // The loft joins the two wires with ruled surfaces and caps them into a solid, using
            // precision 1.0e-3. The compatibility check is switched off before the shape is
            // requested.
            OCBRepOffsetAPI_ThruSections aTool = new OCBRepOffsetAPI_ThruSections(true, true, 1.0e-3);
            aTool.AddWire(wire1);
            aTool.AddWire(wire2);
            aTool.CheckCompatibility(false);
            OCTopoDS_Shape neck = aTool.Shape();

            // The result is a compound holding the hollow body and the separate thread solid, not
            // a single fused solid.
            OCTopoDS_Compound aRes = new OCTopoDS_Compound();
            OCBRep_Builder aBuilder = new OCBRep_Builder();
            aBuilder.MakeCompound(aRes);
            aBuilder.Add(aRes, myBody);
            aBuilder.Add(aRes, neck);

            return aRes;
        }
    }
}
