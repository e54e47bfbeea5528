/*
 * Cuts a helical groove into a hollow tube. MakeTube subtracts an inner cylinder from an outer
 * one. A straight line in the parameter space of the tube's first face, starting at (0, xOffset)
 * and rising t per full turn over numberOfWindings turns, becomes a helix edge on that surface. A
 * thin rectangle is placed at the helix start, swept along the helix with a Frenet trihedron, and
 * cut from the tube. The result is written to a STEP file, and intermediate shapes are added to a
 * DebugShapes set.
 */
using System;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;


namespace SOLSAREL.CamView
{
	public class TubeSpiralMaker
	{
		public OCTopoDS_Shape MakeSpiralTube(OCgp_Ax2 ax, double diameter, double length, 
			double thickness, double t, double xOffset, double numberOfWindings)
		{
			var tube = MakeTube(ax, diameter, length, thickness);

			var shapes = new DebugShapes("Spiral test");
			shapes.AddShape("tube", tube);

			OCgp_Pnt2d p1 = new OCgp_Pnt2d(0, xOffset);
			OCgp_Pnt2d p2 = new OCgp_Pnt2d(
				numberOfWindings * Math.PI * 2,
				xOffset + (numberOfWindings * t));

			// For example, 3 windings with t = 10 and xOffset = 5 run from (0, 5) to (6π, 35):
			// three full turns of the angular parameter while moving 30 along the axis.
			OCgp_Dir2d dir = new OCgp_Dir2d(p2.XY().Subtracted(p1.XY()));

			OCGeom2d_Line
				 line = new OCGeom2d_Line(new OCgp_Lin2d(p1, dir));
			var surf = tube.Faces().First().Surface();


			double
				first = 0,
				last = p1.Distance(p2);

			OCTopoDS_Edge
				 windingPath = new OCBRepBuilderAPI_MakeEdge(line, surf, first, last).Edge();

			// The edge holds only a curve on the surface until a 3D curve is built here; Curve()
			// below uses that 3D curve.
			OCBRepLib.BuildCurve3d(windingPath);
			shapes.AddShape("edge", windingPath);

			var square = MakeSquare(15);

			var curve = windingPath.Curve();
			OCgp_Pnt
				 pos = new OCgp_Pnt();
			OCgp_Vec
				 vec1 = new OCgp_Vec(),
				 vec2 = new OCgp_Vec();

			// Local properties at parameter 0 give the start point, tangent and principal normal;
			// these form the frame the profile is moved to.
			var cl = new OCGeomLProp_CLProps(curve, 0.0, 3, 0.001);
			OCgp_Pnt
				 p = new OCgp_Pnt();
			OCgp_Dir
				 n = new OCgp_Dir(),
				 tg = new OCgp_Dir();

			p = cl.Value();
			cl.Normal(n);
			cl.Tangent(tg);

			surf.D1(p1.X(), p1.Y(), pos, vec1, vec2);
			OCgp_Ax3
				 at = new OCgp_Ax3(p, tg, n);

			shapes.AddAxis3("", at, 8);

			OCgp_Trsf
				 trsf = new OCgp_Trsf();
			// The frame's main direction is the tangent and its X direction is the normal. The
			// profile's XY plane therefore ends up perpendicular to the path, with its long side
			// along the normal.
			trsf.SetDisplacement(new OCgp_Ax3(), at);
			square = square.Transformed(trsf).AsFace();

			shapes.AddShape("square", square);

			var transition = OCGeomFill_Trihedron.GeomFill_IsFrenet;
			var pipe = new OCBRepOffsetAPI_MakePipe(OCCBuilder.WireFromEdge(windingPath), square, transition);
			var sp = pipe.Shape();
			shapes.AddShape(transition.ToString(), sp);


			var result = new OCBRepAlgoAPI_Cut(tube, sp).Shape();
			OCSerialize.ShapeToStepFile(result, @"D:\develop\jd2git\TubeCam2018_11_16\dev9\JD2Cam\TestData\spriraltube.step");
			shapes.AddShape("cut", result);

			return null;
		}

		/// <summary>
		/// Builds a 4*size by 0.4*size rectangle centred on the origin in the XY plane; size 15
		/// gives 60 by 6.
		/// </summary>
		OCTopoDS_Face MakeSquare(double size)
		{
			var span = 2 * size;
			var th = 0.2 * size;
			OCgp_Pnt
				 p1 = new OCgp_Pnt(-span, -th, 0),
				 p2 = new OCgp_Pnt(-span, th, 0),
				 p3 = new OCgp_Pnt(span, th, 0),
				 p4 = new OCgp_Pnt(span, -th, 0);

			var edge1 = p1.MakeEdgeTo(p2);
			var edge2 = p2.MakeEdgeTo(p3);
			var edge3 = p3.MakeEdgeTo(p4);
			var edge4 = p4.MakeEdgeTo(p1);
			return new OCBRepBuilderAPI_MakeFace(new OCBRepBuilderAPI_MakeWire(edge1, edge2, edge3, edge4).Wire()).Face();
		}

		public OCTopoDS_Shape MakeSolidTube(OCgp_Ax2 ax, double diameter, double length)
		{
			var mk = new OCBRepPrimAPI_MakeCylinder(ax, 0.5 * diameter, length, Math.PI * 2);
			return mk.Shape();
		}

		/// <summary>
		/// The inner radius is the outer radius minus the thickness, so the cut leaves a wall of
		/// that thickness along the full length.
		/// </summary>
		public OCTopoDS_Shape MakeTube(OCgp_Ax2 ax, double diameter, double length, double thickness)
		{
			var mkVol1 = new OCBRepPrimAPI_MakeCylinder(ax, 0.5 * diameter, length, Math.PI * 2);
			var mkVol2 = new OCBRepPrimAPI_MakeCylinder(ax, 0.5 * (diameter - 2 * thickness), length, Math.PI * 2);
			var shape = new OCBRepAlgoAPI_Cut(mkVol1.Shape(), mkVol2.Shape()).Shape();
			return shape;
		}
	}
}
