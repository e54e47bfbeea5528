/*
 * Builds a bending-die solid model around a tube of given diameter and bend radius. MakeShapes
 * cuts a circle out of a rectangle to get a grooved profile and sweeps it half a turn about the
 * bend center. It can also extrude the same profile straight for the lead-in, then builds a
 * U-shaped clamping leg and a block placed at the bend center. MakeShape merges the returned list
 * into one compound; the small helpers only wrap point, direction and edge construction.
 */
namespace SOLSAREL.Models
{
    using GALRERIO.Cad.CCUtils;
    using BELTETRA.OCDotNet;
    using System;
    using System.Collections.Generic;

    public class DieShapeMaker
    {
        public OCTopoDS_Shape MakeShape(double tubeDiamater, double bendRadius, double leadIn)
        {
            var shapes = MakeShapes(tubeDiamater, bendRadius, leadIn);
            return OCCBuilder.CreateCompoundFromShapes(shapes);
        }

        public List<OCTopoDS_Shape> MakeShapes(double tubeDiamater, double bendRadius, double leadIn)
        {
            // baseDist keeps the profile's far edge a tenth of the bend radius short of the
            // rotation axis at z = r, so the revolved solid stays off the axis.
            var baseDist = 0.1 * bendRadius;
            var r = bendRadius;

            // Despite its name this value is a radius: half the diameter plus 0.5. E.g. a 20 mm
            // tube gives 10.5, r2 = 21 and h = 27.3.
            var outerTubeDiameter = 0.5 * tubeDiamater + 0.5;// 1mm clerance on tube diameter
            var r2 = 2 * outerTubeDiameter;

            var h = r2 + 0.6 * outerTubeDiameter; // 30% extra height
            // create rectangular cut with only the rounding bits left
            var gP1 = Pnt(0, 0.5 * h, r - baseDist);
            var gP2 = Pnt(0, 0.5 * h, 0);
            var gP3 = Pnt(0, -0.5 * h, 0);
            var gP4 = Pnt(0, -0.5 * h, r - baseDist);

            // The four edges close a rectangle in the x = 0 plane spanning y from -h/2 to h/2 and
            // z from 0 to r - baseDist.
            var e1 = MakeEdge(gP1, gP2);
            var e2 = MakeEdge(gP2, gP3);
            var e3 = MakeEdge(gP3, gP4);
            var e4 = MakeEdge(gP4, gP1);

            var mW2 = new OCBRepBuilderAPI_MakeWire(e1, e2, e3, e4);
            var plane12 = new OCgp_Pln(Pnt(0, 0, 0), Dir(1, 0, 0));
            var face12 = new OCBRepBuilderAPI_MakeFace(plane12, mW2.Wire(), true).Face();

            // This is the cut circle
            var face11 = new OCBRepBuilderAPI_MakeFace(new OCBRepBuilderAPI_MakeWire(new OCBRepBuilderAPI_MakeEdge(new OCgp_Circ(new OCgp_Ax2(Pnt(0, 0, 0), new OCgp_Dir(1, 0, 0)), outerTubeDiameter)).Edge()).Wire()).Face();
            // The circle is centered on the rectangle's z = 0 edge, so only its z > 0 half is
            // removed, leaving a half-round groove for the tube.
            OCTopoDS_Shape dieModel1 = new OCBRepAlgoAPI_Cut(face12, face11).Shape();
            var rotationAxis = new OCgp_Ax1(Pnt(0, 0, r), Dir(0, 1, 0));
            OCTopoDS_Shape leadInModel = null;
            // The lead-in comes from the flat profile before revolving and is extruded along +X by
            // leadIn; it stays null when leadIn is zero or the prism fails.
            if (!leadIn.IsZero())
            {
                var b = new OCBRepPrimAPI_MakePrism(dieModel1, new OCgp_Vec(leadIn, 0, 0));
                if (b.IsDone()) leadInModel = b.Shape();
            }

            // Revolves the grooved profile by pi about a Y-parallel axis through (0, 0, r), giving
            // a half-torus channel.
            var torus = new OCBRepPrimAPI_MakeRevol(dieModel1, rotationAxis, Math.PI);

            var dieModel = torus.Shape();

            ///  *************** LEGS FOR CLAMPING

            outerTubeDiameter *= 1.1;// 10% clearance on tube diameter
            // The legs use the further enlarged radius: from 10.5 that is 11.55, leg thickness
            // 2.31, outer 13.86 and leg height deltaY 13.86.
            var legT = outerTubeDiameter * 0.2;
            var inner = outerTubeDiameter;
            var outer = inner + legT;
            var deltaY = 1.2 * outerTubeDiameter;


            // With these axes both arcs lie on the z < 0 side, the outer one run from pi to 2 pi
            // and the inner one from 0 to pi, so the wire traces a U-shaped band open toward +z.
            var circleInner = new OCgp_Circ(new OCgp_Ax2(Pnt(0, 0, 0), new OCgp_Dir(-1, 0, 0), new OCgp_Dir(0, 1, 0)), inner);
            var circleOuter = new OCgp_Circ(new OCgp_Ax2(Pnt(0, 0, 0), new OCgp_Dir(1, 0, 0), new OCgp_Dir(0, 1, 0)), outer);

            gP1 = Pnt(0, -outer, deltaY);
            gP2 = Pnt(0, -outer, 0);
            gP3 = Pnt(0, outer, 0);
            gP4 = Pnt(0, outer, deltaY);

            var gp5 = Pnt(0, -inner, deltaY);
            var gp6 = Pnt(0, -inner, 0);
            var gp7 = Pnt(0, inner, 0);
            var gp8 = Pnt(0, inner, deltaY);

            var angle = Math.PI;
            // Edges are added in this order so each starts where the previous one ends, closing
            // one wire for the face.
            var mW22 = new OCBRepBuilderAPI_MakeWire();
            AddEdge(mW22, new OCBRepBuilderAPI_MakeEdge(gP1, gP2).Edge());
            AddEdge(mW22, new OCBRepBuilderAPI_MakeEdge(circleOuter, angle, 2 * angle).Edge());
            AddEdge(mW22, new OCBRepBuilderAPI_MakeEdge(gP3, gP4).Edge());
            AddEdge(mW22, new OCBRepBuilderAPI_MakeEdge(gP4, gp8).Edge());
            AddEdge(mW22, new OCBRepBuilderAPI_MakeEdge(gp8, gp7).Edge());
            AddEdge(mW22, new OCBRepBuilderAPI_MakeEdge(circleInner, 0, angle).Edge());
            AddEdge(mW22, new OCBRepBuilderAPI_MakeEdge(gp6, gp5).Edge());
            AddEdge(mW22, new OCBRepBuilderAPI_MakeEdge(gp5, gP1).Edge());

            var face22 = new OCBRepBuilderAPI_MakeFace(mW22.Wire()).Face();

            // Extrudes the band by the enlarged radius along -X, then shifts it by half that along
            // +X so it is centered on x = 0.
            var legShape = new OCBRepPrimAPI_MakePrism(face22, new OCgp_Vec(-outerTubeDiameter, 0, 0)).Shape();
            var t5 = new OCgp_Trsf();
            t5.SetTranslation(new OCgp_Vec(0.5 * outerTubeDiameter, 0, 0));

            legShape.Move(new OCTopLoc_Location(t5));

            // END ****************LEGS

            var shapes = new List<OCTopoDS_Shape>();
            if (leadInModel != null)
            {
                // The lead-in is merged into the revolved die, so together they form the first
                // returned shape.
                dieModel = OCCBuilder.CreateCompoundShape(dieModel, leadInModel);
            } 
            // Now the compensation model is defeined and located, but we need also some neigbouring material
            var plate = new OCBRepPrimAPI_MakePrism(OCUtils.MakeRectangleFace(120, 120), new OCgp_Vec(0, 0, 500)).Shape();
            // The block is moved from the origin to the bend center at (0, 0, r) before it is
            // added.
            var loc = OCUtils.GetTransformation(OCgp.Origin(), Pnt(0, 0, r), OCgp.DZ(), OCgp.DY(), OCgp.DX(), OCgp.DX());
            plate = plate.Transformed(loc, true);

            // Result order: die, legs, block.
            shapes.Add(dieModel);
            shapes.Add(legShape);
            shapes.Add(plate);
            return shapes;
        }

        private void AddEdge(OCBRepBuilderAPI_MakeWire mW2, OCTopoDS_Edge e)
        {
            mW2.Add(e);
        }

        private OCTopoDS_Edge MakeEdge(OCgp_Pnt p1, OCgp_Pnt p22)
        {
            var me = new OCBRepBuilderAPI_MakeEdge(p1, p22);
            return me.Edge();
        }

        private OCgp_Pnt Pnt(double x, double y, double z)
        {
            return new OCgp_Pnt(x, y, z);
        }

        private OCgp_Dir Dir(double x, double y, double z)
        {
            return new OCgp_Dir(x, y, z);
        }
    }
}
