/*
 * Builds wires from tubes and from generated point lists, then reverses or offsets them and writes
 * each result into named DebugShapes groups for viewing. Point lists come from two helpers: one
 * samples a circular arc, the other spaces points evenly along a segment. TopoCast.WireFromPoints
 * turns these lists into wires. The wires are then passed to OffsetMaker.GetOffsetWire2DWithApi or
 * reversed. Assertions only check that wires are non-null and that generated points have the right
 * count and endpoints; the geometry itself is judged by eye.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Tests.Resources;
using GALRERIO.Cad.View;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.Tests;

[TestClass()]
public class WireTests : CADTestBase
{
	/// <summary>
	/// Runs once, before any test in this class, through the shared CADTestBase setup.
	/// </summary>
	[ClassInitialize()]
	public static void InitWireTests(TestContext testContext)
	{
		InitTest(testContext);
	}

	[TestMethod()]
	[TestCategory("Tubes")]
	public void TestOffsetWire()
	{
		var tube = TubeFromStep(Shapes.Rectangular);
		DebugShapes db = new DebugShapes("TestOffsetWire");
		db.AddShape("tube.Shape", tube.Shape, System.Drawing.Color.Gray, 0.7);
		foreach (var hole in tube.TubeHoles)
		{
			var wire = hole.OuterWire;
			db.AddShape("Org wire", wire, System.Drawing.Color.Black);
			OCBRepOffset_MakeOffset offsetMakerAlt = new();
			// Offsets each hole's outer wire by 0.5 with tolerance 0.001 in skin mode.
			offsetMakerAlt.Initialize(wire, 0.5, 0.001, OCBRepOffset_Mode.BRepOffset_Skin, true);
			offsetMakerAlt.MakeOffsetShape();
			// A failed offset is skipped without an assertion, so this test passes whatever the
			// offset outcome.
			if (offsetMakerAlt.IsDone())
			{ 
				var newShapeAlt = offsetMakerAlt.Shape();
				db.AddShape("offset wire", newShapeAlt, System.Drawing.Color.Red);
			}
		}

	}
	/// <summary>
	/// Returns points on a circle of the given radius about the default axis, at the parameters
	/// CurveUniform.Uniform picks between p1 and p2.
	/// </summary>
	private List<OCgp_Pnt> MakeSegementedCircularWire(double radius, double p1 = 0.0, double p2 = 2 * Math.PI, bool closed = true)
	{
		OCGeom_Circle circle1 = new OCGeom_Circle(new OCgp_Circ(new OCgp_Ax2(), radius));
		var edge1 = new OCBRepBuilderAPI_MakeEdge(circle1, p1, p2);
		var wire1 = OCCBuilder.WireFromEdge(edge1.Edge());
		var curve1 = new OCGeomAdaptor_Curve(circle1, p1, p2);
		List<double> curvePars = CurveUniform.Uniform(curve1, false, false).ToList();
		List<OCgp_Pnt> points = new();
		foreach (var item in curvePars)
		{
			// Value maps each curve parameter to its 3D point on the circle.
			points.Add(curve1.Value(item));
		}
		return points;
	}

	[TestMethod()]
	[TestCategory("Tubes")]
	public void TestPointsFromWire()
	{
		var points = MakeSegementedCircularWire(30,0,2 * Math.PI);
		var wire1 = TopoCast.WireFromPoints(points);
		Assert.IsNotNull(wire1);
		var pts = TopoCast.PointsOfWire(wire1);
		var newWire = TopoCast.WireFromPoints(points);
		Assert.IsNotNull(newWire);

	}
	/// <summary>
	/// Returns nrOfPoints evenly spaced points from first to last, both included; at least two are
	/// needed, since the step divides by nrOfPoints - 1.
	/// </summary>
	public List<OCgp_Pnt> MakeWirePoints(OCgp_Pnt first, OCgp_Pnt last, int nrOfPoints)
	{
		List<OCgp_Pnt> points = new();
		double dNrOfPoints = (double)nrOfPoints;
		// For (0,0,0) to (0,30,0) with 10 points, the step is 30/9, about 3.333.
		var dist = first.Distance(last)/(dNrOfPoints - 1);
		var dir = first.Direction(last).ToVec(dist);
		points = new List<OCgp_Pnt>();
		for (int i = 0; i < nrOfPoints; i++)
		{
			// Point i is first moved by i steps, so index nrOfPoints - 1 lands on last within
			// rounding, which the EqualPoint check in MakeVerticalWire relies on.
			var pnt = first.Translated(dir.Multiplied(i));
			points.Add(pnt);
		}
		return points;
	}


	[TestMethod()]
	[TestCategory("TubeWindings")]
	public void MakeVerticalWire()
	{
		DebugShapes db = new DebugShapes("MakeVerticalWire");
		var points = MakeWirePoints(Pnt(0, 0, 0), Pnt(0, 30, 0), 10);
		Assert.AreEqual(10, points.Count);
		Assert.IsTrue(Pnt(0, 0, 0).EqualPoint(points.First()));
		Assert.IsTrue(Pnt(0, 30, 0).EqualPoint(points.Last()));
		double offset = 5;
		offset = 10;
		DebugShapes dbo = db.AddSubShape($"offset = {offset}");
		var wirePos10 = TopoCast.WireFromPoints(points);
		// The wire is offset by +10 and then -10, so the viewer shows both sides of the same
		// straight wire.
		var offsetPos10 = OffsetMaker.GetOffsetWire2DWithApi(wirePos10, offset, true);
		dbo.AddShape("wire", MakeArrows(wirePos10), System.Drawing.Color.Blue);
		dbo.AddShape("offset", MakeArrows(offsetPos10), System.Drawing.Color.Red);
		offset = -10;
		dbo = db.AddSubShape($"offset = {offset}");
		wirePos10 = TopoCast.WireFromPoints(points);
		offsetPos10 = OffsetMaker.GetOffsetWire2DWithApi(wirePos10, offset, true);
		dbo.AddShape("wire", MakeArrows(wirePos10), System.Drawing.Color.Blue);
		dbo.AddShape("offset", MakeArrows(offsetPos10), System.Drawing.Color.Red);
		offset = 10;
		wirePos10 = wirePos10.Reversed().AsWire();
		dbo = db.AddSubShape($"reverse offset = {offset}");
		wirePos10 = TopoCast.WireFromPoints(points);
		offsetPos10 = OffsetMaker.GetOffsetWire2DWithApi(wirePos10, offset, true);
		dbo.AddShape("wire", MakeArrows(wirePos10), System.Drawing.Color.Blue);
		dbo.AddShape("offset", MakeArrows(offsetPos10), System.Drawing.Color.Red);
	}

	[TestMethod()]
	[TestCategory("Tubes")]
	public void TestReverseWire2()
	{
		// Uses a quarter arc from 0 to π/2 rather than a full circle.
		var points = MakeSegementedCircularWire(30, 0, Math.PI * 0.5, false);
		var wirePos = TopoCast.WireFromPoints(points);
		// Reversed flips only the topological orientation of the same wire, unlike
		// TestReverseWire, which rebuilds it from reversed points.
		var wireReversed = wirePos.Reversed().AsWire();
		var points1 = MakeArrows(wirePos);
		var points2 = MakeArrows(wireReversed);
		DebugShapes db = new DebugShapes("TestReverseWire");
		DebugShapes dbRev = db.AddSubShape("Reversed");
		DebugShapes dbNonRev = db.AddSubShape("NonReversed");
		double offset = 2;
		// The orientation is put in the label so the two groups can be told apart in the viewer.
		dbNonRev.AddShape($"nonReversed {wirePos.Orientation()}", points1, System.Drawing.Color.Blue);
		dbNonRev.AddShape($"nonReversed {wirePos.Orientation()}", wirePos, System.Drawing.Color.Blue);
		dbNonRev.AddShape($"offset {offset}", OffsetMaker.GetOffsetWire2DWithApi(wirePos, offset, true), System.Drawing.Color.Yellow);
		dbRev.AddShape($"reversed {wireReversed.Orientation()}", points2, System.Drawing.Color.Green);
		dbRev.AddShape($"reversed {wireReversed.Orientation()}", wireReversed, System.Drawing.Color.Green);
		dbRev.AddShape($"offset {offset}", OffsetMaker.GetOffsetWire2DWithApi(wireReversed, offset, true), System.Drawing.Color.Yellow);
	}


	[TestMethod()]
	[TestCategory("Tubes")]
	public void TestReverseWire()
	{
		var points = MakeSegementedCircularWire(30, 0, 2 * Math.PI);
		var wirePos = TopoCast.WireFromPoints(points);
		// List.Reverse works in place, so wireNeg is built from the same points in the opposite
		// order.
		points.Reverse();
		var wireNeg = TopoCast.WireFromPoints(points);
		var points1 = MakeArrows(wirePos);
		var points2 = MakeArrows(wireNeg);
		DebugShapes db = new DebugShapes("TestReverseWire");
		db.AddShape($"nonReversed {wirePos.Orientation()}", points1, System.Drawing.Color.Blue);
		db.AddShape($"reversed {wireNeg.Orientation()}", points2, System.Drawing.Color.Green);
	}
}
