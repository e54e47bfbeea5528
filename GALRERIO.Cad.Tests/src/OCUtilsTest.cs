using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;

namespace GALRERIO.Cad.Tests
{
[TestClass]
public class OCUtilsTest : CADTestBase
{
  [ClassInitialize]
  public static void InitOCUtilsTest(TestContext testContext)
  {
    InitTest(testContext);
  }

  #region OCC exploring

  [TestMethod]
  [TestCategory("OCC")]
  public void XYZToStrTest()
  {
    var xyz = new OCgp_XYZ(0, 0, 0);
    var str1 = "(X:0 Y:0 Z:0)";
    var result = OCUtils.XYZToStr(xyz);
    Assert.AreEqual(str1, result);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void VectorDirTest()
  {
    var p1 = new OCgp_Pnt(0, 0, 0);
    var p2 = new OCgp_Pnt(1, 1, 1);
    var vec1 = new OCgp_Vec(p1, p2);
    var dir1 = p1.Direction(p2);
    var d2 = p1.VecTo(p2);
    d2.Reverse();
  }
  #endregion
  #region Shape fuse and sewing
  static OCBRepBuilderAPI_Sewing CreateSewing()
  {
    var Tol = 1.0e-6;
    var option1 = true;
    var option2 = true;
    var option3 = true;
    var option4 = false;
    return new OCBRepBuilderAPI_Sewing(Tol, option1, option2, option3, option4);

  }


  [TestMethod]
  [TestCategory("OCC")]
  public void CopyGeometry()
  {
    var box = new OCBRepPrimAPI_MakeBox(10, 20, 30);
    var shape = box.Shape();
    var faceMap = shape.MapFaces();

    // trasform shape as partner shape
    var trf = OCgp.DX();
    var nShape = OCUtils.TranslateShape(shape, trf, 10, false);
    Assert.IsTrue(shape.IsPartner(nShape), "Expect partner");

    foreach (var item in nShape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE))
    {
      Assert.IsFalse(faceMap.Contains(item));
      Assert.IsFalse(this.ContainsSurface(faceMap, item.Surface()));
    }

    // trasform shape as not partner shape
    nShape = OCUtils.TranslateShape(shape, trf, 10, true);
    Assert.IsFalse(shape.IsPartner(nShape), "Dont expect partner");

    // the surface cannot be the same also the location, so we have to copy all geometry
    foreach (var item in nShape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE))
    {
      Assert.IsFalse(faceMap.Contains(item));
      Assert.IsFalse(this.ContainsSurface(faceMap, item.Surface()));
    }

  }

  bool ContainsSurface(OCTopTools_IndexedMapOfShape map, OCGeom_Surface s1)
  {
    for (int it = 1; it <= map.Extent(); it++)
    {
      var s2 = map.FindKey(it).AsFace().Surface();
      if (s1.IsEqualTransient(s2))
        return true;
    }
    return false;
  }
  #endregion
  #region Wire creation
  [TestMethod]
  [TestCategory("OCC")]
  public void SmallEdgesOpenWire()
  {
    var points = new[] { OC.Pnt(0, 0, 0), OC.Pnt(0, 10, 0), OC.Pnt(0, 10.3, 0), OC.Pnt(0, 20, 0) };

    var wire = points.WireFromPoints();
    Assert.IsFalse(wire.Closed(), "Expect open wire");
    var edges = wire.Edges().ToList();
    var edgeF = edges.First();
    var edgeL = edges.Last();
    Assert.IsTrue(edgeF.FirstVertex().ToPoint().EqualPoint(points[0]));
    Assert.IsTrue(edgeL.LastVertex().ToPoint().EqualPoint(points[3]));
    Assert.AreEqual(3, edges.Count, "Expect 3 edges");

    wire = points.WireFromPoints();
    Assert.IsFalse(wire.Closed(), "Expect open wire");
    edges = wire.Edges().ToList();
    Assert.AreEqual(3, edges.Count, "Expect 3 edges");

    edgeF = edges.First();
    edgeL = edges.Last();
    Assert.IsTrue(edgeF.FirstVertex().ToPoint().EqualPoint(points[0]));
    Assert.IsTrue(edgeL.LastVertex().ToPoint().EqualPoint(points[3]));
  }

  [TestMethod]
  [TestCategory("ClockWise")]
  public void SmallEdgesClosedWire()
  {
    var points = new[] { OC.Pnt(0, 0, 0), OC.Pnt(0, 10, 0), OC.Pnt(0, 10.3, 0), OC.Pnt(0, 20, 0),
          OC.Pnt(10, 20, 0), OC.Pnt(10, 0, 0), OC.Pnt(0, 0, 0)};
    Assert.IsTrue(points.To2D().IsClockWise(), "Expect clockwise");

    var wire = points.WireFromPoints();
    Assert.IsTrue(wire.Closed(), "Expect closed wire");
    var edges = wire.Edges().ToList();
    var edgeF = edges.First();
    var edgeL = edges.Last();
    Assert.IsTrue(edgeF.FirstVertex().ToPoint().EqualPoint(points[0]));
    Assert.IsTrue(edgeL.LastVertex().ToPoint().EqualPoint(points[points.Length - 1]));
    Assert.AreEqual(6, edges.Count, "Expect 6 edges");

    wire = points.WireFromPoints();
    Assert.IsTrue(wire.Closed(), "Expect closed wire");
    edges = wire.Edges().ToList();
    Assert.AreEqual(6, edges.Count, "Expect 6 edges");
    edgeF = edges.First();
    edgeL = edges.Last();
    Assert.IsTrue(edgeF.FirstVertex().ToPoint().EqualPoint(points[0]));
    Assert.IsTrue(edgeL.LastVertex().ToPoint().EqualPoint(points[points.Length - 1]));

    points = Enumerable.Reverse(points).ToArray();
    Assert.IsFalse(points.To2D().IsClockWise(), "Expect non clockwise");

    wire = points.WireFromPoints();
    Assert.IsTrue(wire.Closed(), "Expect closed wire");
    edges = wire.Edges().ToList();
    Assert.AreEqual(6, edges.Count, "Expect 6 edges");
    edgeF = edges.First();
    edgeL = edges.Last();
    Assert.IsTrue(edgeF.FirstVertex().ToPoint().EqualPoint(points[0]));
    Assert.IsTrue(edgeL.LastVertex().ToPoint().EqualPoint(points[points.Length - 1]));
  }
  #endregion
  #region Sew shapes
  [TestMethod]
  [TestCategory("OCC")]
  public void SewBoxShapesTest()
  {
    var box = new OCBRepPrimAPI_MakeBox(10, 20, 30);
    var shape = box.Shape();
    Assert.AreEqual(6, this.GetFaceCount(shape));
    Assert.AreEqual(6000, this.GetTotalVolume(shape));

    // copy shape, the faces use the same surfaces
    var shape2 = OCUtils.TranslateShape(shape, OCgp.DX(), 10);
    Assert.AreEqual(6, this.GetFaceCount(shape2));
    Assert.AreEqual(6000, this.GetTotalVolume(shape));

    // sewing do not create new geometry
    var sewing = CreateSewing();
    sewing.Load(shape);
    sewing.Add(shape2);
    sewing.Perform();
    var shape3 = sewing.SewedShape();
    Assert.IsFalse(shape3.IsNull());

    Assert.AreEqual(6, this.GetFaceCount(shape3));
    Assert.AreEqual(6000, this.GetTotalVolume(shape3));

    var shape4 = this.SewFaces(OCCBuilder.CreateCompoundShape(shape, shape2));
    Assert.AreEqual(12, this.GetFaceCount(shape4));
    Assert.AreEqual(12000, this.GetTotalVolume(shape4));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void SewCilinderShapesTest()
  {
    // all faces must be sewed
    var cilinder = new OCBRepPrimAPI_MakeCylinder(OCgp.YOZ(), 10, 10);
    var shape = cilinder.Shape();
    Assert.AreEqual(OCTopAbs_ShapeEnum.TopAbs_SOLID, shape.ShapeType());
    Assert.AreEqual(3, this.GetFaceCount(shape));

    var shape2 = OCUtils.TranslateShape(shape, OCgp.DX(), 10, true);
    Assert.AreEqual(OCTopAbs_ShapeEnum.TopAbs_SOLID, shape2.ShapeType());
    Assert.AreEqual(3, this.GetFaceCount(shape2));

    var sewing = CreateSewing();
    sewing.Load(shape);
    sewing.Add(shape2);
    sewing.Perform();
    var shape3 = sewing.SewedShape();
    Assert.IsFalse(shape3.IsNull());
    Assert.AreEqual(OCTopAbs_ShapeEnum.TopAbs_SHELL, shape3.ShapeType());
    Assert.AreEqual(3, this.GetFaceCount(shape3));

    var solid = new OCBRepBuilderAPI_MakeSolid(OCTopoDS.Shell(shape3));
    Assert.IsTrue(solid.IsDone());
    var shape4 = solid.Solid();
    Assert.AreEqual(3, this.GetFaceCount(shape4));
  }

  private OCTopoDS_Shape SewFaces(OCTopoDS_Shape shape)
  {
    var sewing = CreateSewing();
    foreach (var item in shape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE))
    {
      sewing.Add(item);
    }
    sewing.Perform();
    sewing.SetNonManifoldMode(true);
    if (!sewing.SewedShape().IsNull())
      return sewing.SewedShape();
    return null;
  }

  private double GetTotalVolume(OCTopoDS_Shape s)
  {
    OCGProp_GProps gProps = new OCGProp_GProps();
    OCBRepGProp.VolumeProperties(s, gProps, true);
    return gProps.Mass();
  }



  [TestMethod]
  [TestCategory("OCC")]
  public void FuseShapesTest()
  {
    var box = new OCBRepPrimAPI_MakeBox(10, 30, 20);
    var shape = box.Shape();
    Assert.AreEqual(6, this.GetFaceCount(shape));
    Assert.AreEqual(6000, this.GetTotalVolume(shape));

    // copy shape, the faces use the same surfaces
    var shape2 = OCUtils.TranslateShape(shape, OCgp.DX(), 10, false);
    Assert.AreEqual(6, this.GetFaceCount(shape2));
    Assert.AreEqual(6000, this.GetTotalVolume(shape2));

    var fuse = new OCBRepAlgoAPI_Fuse(shape, shape2);
    fuse.Build();
    Assert.IsTrue(fuse.IsDone());
    var fuseShape = fuse.Shape();
    Assert.IsFalse(fuseShape.IsNull());
    Assert.AreEqual(10, this.GetFaceCount(fuseShape));
    Assert.AreEqual(12000, this.GetTotalVolume(fuseShape));
    Assert.AreEqual(OCTopAbs_ShapeEnum.TopAbs_COMPOUND, fuseShape.ShapeType());

    var sewedFuseShape = this.SewFaces(fuseShape);
    sewedFuseShape.ShapeType();
    Assert.AreEqual(10, this.GetFaceCount(sewedFuseShape));

    var shellSewing = new OCShapeUpgrade_ShellSewing();
    shellSewing.ApplySewing(fuseShape, 0);
    Assert.AreEqual(10, this.GetFaceCount(sewedFuseShape));
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void FuseOldApiShapesTest()
  {
    var box = new OCBRepPrimAPI_MakeBox(10, 30, 20);
    var shape = box.Shape();
    Assert.AreEqual(6, this.GetFaceCount(shape));
    Assert.AreEqual(6000, this.GetTotalVolume(shape));

    // copy shape, the faces use the same surfaces
    var shape2 = OCUtils.TranslateShape(shape, OCgp.DX(), 10, false);
    Assert.AreEqual(6, this.GetFaceCount(shape2));
    Assert.AreEqual(6000, this.GetTotalVolume(shape2));

    var fuse = new OCBRepAlgo_Fuse(shape, shape2);
    fuse.Build();
    Assert.IsTrue(fuse.IsDone());
    var fuseShape = fuse.Shape();
    Assert.IsFalse(fuseShape.IsNull());
    Assert.AreEqual(6, this.GetFaceCount(fuseShape));
    Assert.AreEqual(12000, this.GetTotalVolume(fuseShape));
  }
  private int GetFaceCount(OCTopoDS_Shape shape)
  {
    return shape.MapFaces().Extent();
  }

  #endregion

  #region UV
  [TestMethod]
  [TestCategory("OCC")]
  public void UVBoundsTest()
  {
    var plane = new OCgp_Pln(new OCGeom_Plane(XYPlane()).Position());

    var mkFace = new OCBRepBuilderAPI_MakeFace(plane, 0, 10, 0, 10);
    var face = mkFace.Face();
    // face has 4 edges a 10 mm
    double umin = double.NaN, umax = double.NaN, vmin = double.NaN, vmax = double.NaN;
    double uemin = 0, uemax = 10, vemin = 0, vemax = 10;
    OCUtils.UVBounds(face, out umin, out umax, out vmin, out vmax);
    Assert.AreEqual(uemin, umin);
    Assert.AreEqual(uemax, umax);
    Assert.AreEqual(vemin, vmin);
    Assert.AreEqual(vemax, vmax);

  }
  #endregion

  [TestMethod]
  [TestCategory("OCC")]
  public void TranslateShapeTest1()
  {
    var v = OCUtils.MakeVertex(0, 0, 0);
    var d = new OCgp_Dir(1, 0, 0);
    var l = 100.0;

    var cpy = OCUtils.TranslateShape(v, d, l);
    var v2 = OCUtils.VertextToPnt(OCTopoDS.Vertex(cpy));

    AssertEqual(v2, new OCgp_Pnt(100, 0, 0));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void SignedDistanceTest()
  {
    // p on plane, distance 0
    var p = Origin();
    var pl = XZPlane();
    var d = OCUtils.SignedDistance(p, pl);
    Assert.AreEqual(0, d);

    // p outside of plane
    p = YPnt(100);
    pl = XZPlane();
    d = OCUtils.SignedDistance(p, pl);
    Assert.AreEqual(100, d);

    // p inside of plane
    p = Pnt(10, -100, 10);
    pl = XZPlane();
    d = OCUtils.SignedDistance(p, pl);
    Assert.AreEqual(-100, d);

  }


  #region OCUtils

  [TestMethod]
  [TestCategory("OCC")]
  public void ReconstructWireFromPoints()
  {
    var profile = MaterialDescription.CreateRectangularProfile(50, 100, 5, 10, "test");
    var wire = profile.Profile.OuterContour.Wire;

    DebugShapes debugShapes = new DebugShapes("test");
    debugShapes.AddShape("wire", wire);
    wire = OffsetMaker.GetOffsetWire2DWithApi(wire, 5, false);
    debugShapes.AddShape("offset wire", wire);
    double deflection = 0.1;
    var wp = WireUniformSegementation.UniformWholeWireDeflection(wire, deflection);
    wp.Reverse();
    var cwfp = new ConstructWireFromPoints(wp);

    var edges = cwfp.Edges.ToList();
    var wedges = OCIt.EdgesOfWire(cwfp.Wire).ToList();
    debugShapes.AddShape("points", wp.ToVertices().ToCompound());
    debugShapes.AddShape("segment edges", edges.ToCompound());
    debugShapes.AddShape("wire edges", wedges.ToCompound());
    DebugView.ShowDebugShapes(debugShapes);

    Assert.AreEqual(8, wedges.Count, "Expect 8 edges");
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void SegmentWire_EqualSpacedTest()
  {
    var rect = OCUtils.MakeRectangleWire(100, 100);
    double segLenght = 20;
    Assert.IsTrue(OCUtils.SegmentWire_EqualSpaced(rect, segLenght).Count > 1);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void SegementateStraightEdge_MaxLengthTest()
  {
    // A line of length 10 with a maximum segment length of 5 needs two segments, so three points.
    var edge = OCUtils.MakeEdge(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(10, 0, 0));
    Assert.AreEqual(3, edge.GetSegementatedEdge(0.1, 5).Count());
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void ConnectionPointTest()
  {
    OCgp_Pnt p = new OCgp_Pnt(10, 13.5, 12.8775);
    OCgp_Pnt p0 = new OCgp_Pnt(1, 2.6, 4.5);
    var v0 = OCUtils.MakeVertex(OCgp.Origin());
    var v1 = OCUtils.MakeVertex(p);
    var v2 = OCUtils.MakeVertex(p0);
    var edge0 = OCUtils.MakeEdge(v0, v1);
    var edge1 = OCUtils.MakeEdge(v1, v2);
    Assert.IsNotNull(OCUtils.GetConnectionPoint(edge0, edge1, OCUtils.Precision), "exact point");

    // check tranformed location
    OCgp_Trsf trf = new OCgp_Trsf();
    trf.SetDisplacement(new OCgp_Ax3(OCgp.XOY()), new OCgp_Ax3(new OCgp_Pnt(5, 12, 19), new OCgp_Dir(14, 6, 7)));
    edge0.Location(new OCTopLoc_Location(trf));
    edge1.Location(new OCTopLoc_Location(trf));
    p = p.Transformed(trf);
    var pp = OCUtils.GetConnectionPoint(edge0, edge1, OCUtils.Precision);
    Assert.IsNotNull(pp);
    Assert.IsTrue(OCUtils.EqualPoint(pp, p));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void RangeTest()
  {
    var aLength = OCUtils.MakeEdge(Origin(), XPnt(100));
    OCUtils.Range(aLength, out double u1, out double u2);
    Assert.AreEqual(0, u1, "p1");
    Assert.AreEqual(100, u2, "p2");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void ProjectPointOnSurfaceTest()
  {
    var cPlane = new OCGeom_Plane(XYPlane());


    // inside
    OCgp_Pnt target = OCUtils.ProjectPointOnSurfaceBounded(new OCgp_Pnt(5, 5, 10), cPlane, true, 0, 10, 0, 10);
    Assert.IsNotNull(target);
    Assert.IsTrue(OCUtils.EqualPoint(target, new OCgp_Pnt(5, 5, 0)));

    // on border
    var target2 = OCUtils.ProjectPointOnSurfaceBounded(new OCgp_Pnt(10.0005, 10.0005, 10), cPlane, true, 0, 10, 0, 10);
    Assert.IsNotNull(target2);
    Assert.IsTrue(OCUtils.EqualPoint(target2, new OCgp_Pnt(10, 10, 0)));

    // outside, noting found
    Assert.IsNull(OCUtils.ProjectPointOnSurfaceBounded(new OCgp_Pnt(10.002, 10.002, 10), cPlane, true, 0, 10, 0, 10));
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void ProjectPointOnPlaneTest()
  {
    var pln = XZPlane();
    var target = OCUtils.ProjectPointOnPlane(YPnt(10), pln);
    Assert.IsNotNull(target);
    this.AssertEqual(Origin(), target);

    pln = XZPlane();
    target = OCUtils.ProjectPointOnPlane(Pnt(10, 20, 30), pln);
    Assert.IsNotNull(target);
    this.AssertEqual(Pnt(10, 0, 30), target);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void ProjectPointOnLineTest()
  {
    var aPoint = new OCgp_Pnt(5, 5, 5);
    var cLine = new OCGeom_Line(Origin(), XDir());
    OCgp_Pnt target = OCUtils.ProjectPointOnLine(aPoint, cLine);
    this.AssertEqual(new OCgp_Pnt(5, 0, 0), target);
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void ProjectPointOnFaceTest()
  {
    var pnt = new OCgp_Pnt(20, 100, 100);
    var face = new OCBRepBuilderAPI_MakeFace(XYPlane()).Face();
    Assert.IsTrue(OCUtils.EqualPoint(OCUtils.ProjectPointOnFace(pnt, face), new OCgp_Pnt(20, 100, 0)));
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void PointToStrTest()
  {
    OCgp_Pnt point = new OCgp_Pnt(1, 2, 3);
    string str = "(X:1 Y:2 Z:3)";
    var result = OCUtils.PointToStr(point);
    Assert.AreEqual(str, result);
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void ParametersTest()
  {
    var surf = new OCGeom_Plane(XYPlane());
    var pnt = new OCgp_Pnt(5, 3, 0);
    double ux = double.NaN, uy = double.NaN;
    Assert.IsTrue(OCUtils.GetParametersForPointOnSurface(surf, pnt, out ux, out uy));
    Assert.AreEqual(ux, 5);
    Assert.AreEqual(uy, 3);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void OnPositiveSideTest()
  {
    OCgp_Pnt p1 = ZPnt(100);
    OCgp_Pnt p2 = ZPnt(-100);
    OCgp_Pln plane = XYPlane();
    Assert.IsTrue(OCUtils.OnPositiveSide(p1, plane));
    Assert.IsFalse(OCUtils.OnPositiveSide(p2, plane));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void MovePointTest()
  {
    var direction = XDir();
    var distance = 3.0;
    var target = XPnt(3);
    Assert.IsTrue(OCUtils.EqualPoint(OCUtils.MovePoint(Origin(), direction, distance), target));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void MidPointTest()
  {
    var p1 = new OCgp_Pnt2d(0, 0);
    var p2 = new OCgp_Pnt2d(2, 0);
    Assert.AreEqual(OCUtils.MidPoint(p1, p2).X(), 1);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void MakeVertexTest()
  {
    double x = 0;
    double y = 100;
    double z = 200;
    var aResult = OCUtils.MakeVertex(x, y, z);
    Assert.IsNotNull(aResult);
    var aPnt = OCUtils.VertextToPnt(aResult);
    Assert.AreEqual(0, aPnt.X());
    Assert.AreEqual(100, aPnt.Y());
    Assert.AreEqual(200, aPnt.Z());
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void MakeSphereTest()
  {
    var pc = new OCgp_Pnt(0, 1, 2);
    var r = 10.0;
    var result = OCUtils.MakeSphere(pc, r);
    Assert.IsNotNull(result);
    var edges = GetEdges(result);
    Assert.AreEqual(4, edges.Count);

  }

  private static List<OCTopoDS_Edge> GetEdges(OCTopoDS_Shape face)
  {
    return new List<OCTopoDS_Edge>(OCIt.Edges(face));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void MakeRectangleWireTest()
  {
    var w = 5.0;
    var h = 10.0;
    var result = OCUtils.MakeRectangleWire(w, h);

    Assert.IsNotNull(result);
    var edges = new List<OCTopoDS_Edge>(OCIt.EdgesOfWire(result));
    Assert.AreEqual(4, edges.Count);
    double length = 0.0;
    foreach (var item in edges)
    {
      length += OCUtils.GetEdgeLength(item);
    }

    Assert.AreEqual(2 * w + 2 * h, length, 0.001);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void LowerDistanceOriginParametersTest()
  {
    var curve1 = new OCGeom_Line(Origin(), XDir());
    var curve2 = new OCGeom_Line(Origin(), YDir());

    Assert.IsTrue(OCUtils.LowerDistanceParameters(curve2, curve1, out double ux, out double uy), "ok");
    Assert.AreEqual<double>(0, ux, "ux");
    Assert.AreEqual<double>(0, uy, "uy");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void LowerDistanceParametersTest()
  {
    var d1 = 10;
    var d2 = 50;
    var curve1 = new OCGeom_Line(Pnt(-d1, 0, 0), XDir());
    var curve2 = new OCGeom_Line(Pnt(0, -d2, 0), YDir());

    var result = OCUtils.LowerDistanceParameters(curve1, curve2, out double ux, out double uy);
    Assert.IsTrue(result, "result");
    Assert.AreEqual<double>(d1, ux, "ux");
    Assert.AreEqual<double>(d2, uy, "uy");

    curve1 = new OCGeom_Line(Pnt(0, 1, 0), XDir());
    curve2 = new OCGeom_Line(Pnt(-1, 0, 0), YDir());

    result = OCUtils.LowerDistanceParameters(curve1, curve2, out ux, out uy);
    Assert.IsTrue(result, "result");
    Assert.AreEqual<double>(-1, ux, "ux");
    Assert.AreEqual<double>(1, uy, "uy");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void IsParallelToPlaneTest()
  {
    var line1 = new OCGeom_Line(Origin(), XDir());
    Assert.IsTrue(OCUtils.IsParallelToPlane(line1, XYPlane()));
    Assert.IsFalse(OCUtils.IsParallelToPlane(line1, YZPlane()));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void IsParallelPlanePointsTest()
  {
    Assert.IsTrue(OCUtils.IsParallel(OCgp.Origin(), XPnt(1), XZPlane()));
    Assert.IsFalse(OCUtils.IsParallel(OCgp.Origin(), YPnt(1), XZPlane()));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void IsParallelTest()
  {
    Assert.IsTrue(OCUtils.IsParallel(XVec(), XVec().Multiplied(2)));
    Assert.IsFalse(OCUtils.IsParallel(XVec(), YVec()));
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void IsPointOnPlaneTest()
  {
    // Plane at Y=0
    Assert.IsTrue(OCUtils.IsOnPlane(OCgp.Origin(), XZPlane()));
    Assert.IsTrue(OCUtils.IsOnPlane(XPnt(1), XZPlane()), "X");
    Assert.IsFalse(OCUtils.IsOnPlane(YPnt(1), XZPlane()), "Y");
    Assert.IsTrue(OCUtils.IsOnPlane(ZPnt(1), XZPlane()), "Z");

    // Plane at Z=0
    Assert.IsTrue(OCUtils.IsOnPlane(XPnt(1), XYPlane()), "X");
    Assert.IsTrue(OCUtils.IsOnPlane(YPnt(1), XYPlane()), "Y");
    Assert.IsFalse(OCUtils.IsOnPlane(ZPnt(1), XYPlane()), "Z");

    // Plane at X=0
    Assert.IsFalse(OCUtils.IsOnPlane(XPnt(1), YZPlane()), "X");
    Assert.IsTrue(OCUtils.IsOnPlane(YPnt(1), YZPlane()), "Y");
    Assert.IsTrue(OCUtils.IsOnPlane(ZPnt(1), YZPlane()), "Z");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void IsLineOnPlaneTest()
  {
    // Plane at Y=0
    Assert.IsTrue(OCUtils.IsOnPlane(new OCGeom_Line(OCgp.Origin(), XDir()), XZPlane()));
    Assert.IsTrue(OCUtils.IsOnPlane(new OCGeom_Line(OCgp.Origin(), ZDir()), XZPlane()));
    Assert.IsFalse(OCUtils.IsOnPlane(new OCGeom_Line(OCgp.Origin(), YDir()), XZPlane()));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void IsLineTest()
  {
    Assert.IsTrue(OCUtils.IsLine(new OCGeom_Line(OCgp.Origin(), YDir())));
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void IsFaceOnShellTest()
  {
    var box = new OCBRepPrimAPI_MakeBox(100, 100, 100);
    var box1Shape = box.Shape();

    var faces = box1Shape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE).ToList();
    Assert.IsTrue(faces.Count == 6);
#if DEBUG
    ShowShape(box1Shape, "box");
#endif
    foreach (var item in faces)
    {
      Assert.IsTrue(FacesOnShell.FaceOnShell(box1Shape, item));
    }
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void IsEllipseTest()
  {
    var curve = new OCGeom_Ellipse(new OCgp_Ax2(Origin(), new OCgp_Dir(1, 0, 0)), 100.0, 50.0);
    var expectedState = true;
    var result = OCUtils.IsEllipse(curve);
    Assert.AreEqual(expectedState, result);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void IsCircleTest()
  {
    var curve = new OCGeom_Circle(new OCgp_Ax2(Origin(), new OCgp_Dir(1,0,0)), 100.0);
    var expectedState = true;
    var result = OCUtils.IsCircle(curve);
    Assert.AreEqual(expectedState, result);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void TestWriteStepfileWithColors()
  {
    var box = new OCBRepPrimAPI_MakeBox(2, 5, 6);
    var shape = box.Shape();
    var item = new StepItem() { Shape = shape, Name = "box" };
    var faces = shape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE).ToList();
    item.AddSubItem(new StepItem() { Name = "face0", Shape = faces[0], Color = System.Drawing.Color.Blue });
    item.AddSubItem(new StepItem() { Name = "face1", Shape = faces[1], Color = System.Drawing.Color.Green });
    item.AddSubItem(new StepItem() { Name = "face2", Shape = faces[2], Color = System.Drawing.Color.Yellow });
    item.AddSubItem(new StepItem() { Name = "face3", Shape = faces[3], Color = System.Drawing.Color.Red });
    item.AddSubItem(new StepItem() { Name = "face4", Shape = faces[4], Color = System.Drawing.Color.Orange });
    item.AddSubItem(new StepItem() { Name = "face5", Shape = faces[5], Color = System.Drawing.Color.Magenta });
  }
  #endregion

  #region const_class_name_extentsions

  [TestMethod]
  [TestCategory("OCC")]
  public void IsSame_TopoDS_Shape_Test()
  {
    // create box
    var mkSolid1 = new OCBRepPrimAPI_MakeBox(2, 5, 6);
    var shape = mkSolid1.Shape();

    //only change the location, shape to change stays the same
    var shape2 = shape.Located(shape.Location());
    Assert.IsTrue(shape.IsPartner(shape2));
    Assert.IsTrue(shape.IsSame(shape2));
    Assert.IsTrue(shape.IsEqual(shape2));

    // transform only the location
    var dir = new OCgp_Vec(1, 0, 0);
    var trf = new OCgp_Trsf();
    trf.SetTranslationPart(dir);

    //only change the location,
    var shape3 = shape.Located(new OCTopLoc_Location(trf));
    Assert.IsTrue(shape.IsPartner(shape3));
    Assert.IsFalse(shape.IsSame(shape3));
    Assert.IsFalse(shape.IsEqual(shape3));

    trf = new OCgp_Trsf();
    trf.SetScale(new OCgp_Pnt(0, 0, 0), 10);
    shape3 = shape.Located(new OCTopLoc_Location(trf));
    Assert.IsTrue(shape.IsPartner(shape3));
    Assert.IsFalse(shape.IsSame(shape3));
    Assert.IsFalse(shape.IsEqual(shape3));

    // translate, depends of copy geometry, partner if no copy
    // false
    trf = new OCgp_Trsf();
    trf.SetTranslationPart(dir);
    var copyGeometry = false;
    var shape4 = new OCBRepBuilderAPI_Transform(shape, trf, copyGeometry).Shape();
    Assert.IsTrue(shape.IsPartner(shape4));
    Assert.IsFalse(shape.IsSame(shape4));
    Assert.IsFalse(shape.IsEqual(shape4));

    copyGeometry = true;
    shape4 = new OCBRepBuilderAPI_Transform(shape, trf, copyGeometry).Shape();
    Assert.IsFalse(shape.IsPartner(shape4));
    Assert.IsFalse(shape.IsSame(shape4));
    Assert.IsFalse(shape.IsEqual(shape4));

    //true, new geometry, sub shapes have other location
    trf = new OCgp_Trsf();
    trf.SetScale(new OCgp_Pnt(0, 0, 0), 10);

    copyGeometry = false;
    shape4 = new OCBRepBuilderAPI_Transform(shape, trf, copyGeometry).Shape();
    Assert.IsFalse(shape.IsPartner(shape4));
    Assert.IsFalse(shape.IsSame(shape4));
    Assert.IsFalse(shape.IsEqual(shape4));

    copyGeometry = true;
    shape4 = new OCBRepBuilderAPI_Transform(shape, trf, copyGeometry).Shape();
    Assert.IsFalse(shape.IsPartner(shape4));
    Assert.IsFalse(shape.IsSame(shape4));
    Assert.IsFalse(shape.IsEqual(shape4));
  }

  #endregion

  #region GetUtils
  // equal box
  [TestMethod]
  [TestCategory("OCC")]
  public void GetVecTestDoubleFactor()
  {
    var dir = XDir();
    var factor = 2.0;

    var result = OCUtils.GetVec(dir, factor);
    Assert.AreEqual(2.0, result.X());
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetVecTest()
  {
    var p0 = XPnt(0);
    var p1 = XPnt(100);
    var testVec = new OCgp_Vec(100, 0, 0);
    var result = OCUtils.GetVec(p0, p1);

    Assert.IsTrue(OCUtils.EqualXYZ(testVec.XYZ(), result.XYZ()));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetSurfaceTest()
  {
    var result = OCUtils.GetSurface(OCTopoDS.Face(OCUtils.CreateCircularFace(10.0)));
    Assert.IsNotNull(result);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetRandomColorTest()
  {
    var result = OCUtils.GetRandomColor();
    Assert.IsNotNull(result);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetNormalTest()
  {
    var pc = OCgp.Origin();
    var p1 = new OCgp_Pnt(1, 0, 0);

    Assert.IsTrue(OCUtils.IsNormal(OCUtils.GetNormal(pc, p1), OCUtils.GetDir(pc, p1)));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetFacesTest()
  {
    var face = OCUtils.CreateCircularFace(10);
    var results = new List<OCTopoDS_Face>(OCIt.Faces(face, OCTopAbs_ShapeEnum.TopAbs_SHAPE));
    Assert.IsTrue(results.Count > 0);
  }
  private static OCTopoDS_Shape FuseShapes(IEnumerable<OCTopoDS_Shape> shapes)
  {
    OCTopoDS_Shape result = null;
    foreach (var shape in shapes)
    {
      if (result != null)
      {
        var fuse = new OCBRepAlgo_Fuse(result.CopyShape(true), shape.CopyShape(true));
        fuse.Build();
        if (fuse.IsDone())
        {
          result = fuse.Shape().CopyShape(true);
        }
      }
      else
      {
        result = shape.CopyShape(true);
      }
    }
    return result;
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void UnifyCylindricalFacesTest()
  {
    var cyl = new OCGeom_CylindricalSurface(new OCgp_Ax3(), 3);
    var faces = new List<FaceInfo>();
    
    faces.Add(new FaceInfo(new OCBRepBuilderAPI_MakeFace(cyl, 0,Math.PI/2,0,10, 0.01).Face()));
    faces.Add(new FaceInfo(new OCBRepBuilderAPI_MakeFace(cyl, Math.PI/2,Math.PI,0,10, 0.01).Face()));
    faces.Add(new FaceInfo(new OCBRepBuilderAPI_MakeFace(cyl, Math.PI, 1.5*Math.PI, 10, 00, 0.01).Face()));

    var sewing = new OCBRepBuilderAPI_Sewing();
    var fuse = new OCBRepAlgoAPI_Fuse();

    var f1Stack = new OCBRepAlgo_Fuse(faces[0].Face, faces[1].Face);
    f1Stack.Build();

    var list = new OCTopTools_ListOfShape();
    var fuseShapeStack = FuseShapes(faces.Select(e => (OCTopoDS_Shape)e.Face));
    foreach (var item in faces)
    {
      list.Append(item.Face);
      sewing.Add(item.Face.CopyShape(true));
    }
    fuse.SetArguments(list);
    
    var shell = ShapeInfo.BuildShellFromFaces(faces);

    var sewShape = new OCShapeUpgrade_ShellSewing().ApplySewing(shell);

    var unifier = new OCShapeUpgrade_UnifySameDomain(shell);
    unifier.Build();
    

    fuse.Build();
    sewing.Perform();

    var sewedShape = sewing.SewedShape();
    var newShape = UnifyCylindricalFaces.Unify(sewedShape);
    var wires = OCUtils.ConnectEdgesToWires(OCIt.Edges(sewedShape));

    DebugShapes debugShapes = new DebugShapes(nameof(UnifyCylindricalFacesTest));
    debugShapes.AddFacesRandomColor("fuseShapes", fuseShapeStack);
    debugShapes.AddFacesRandomColor("OCBRepAlgo_Fuse", f1Stack.Shape());
    debugShapes.AddFacesRandomColor("OCBRepAlgoAPI_Fuse", fuse.Shape());
    debugShapes.AddFacesRandomColor("OCBRepBuilderAPI_Sewing_Shape", sewShape);
    debugShapes.AddWires("sewed wires", wires);
    debugShapes.AddFacesRandomColor("shell", shell);
    debugShapes.AddFacesRandomColor("OCShapeUpgrade_UnifySameDomain", unifier.Shape());
    debugShapes.AddFacesRandomColor("OCBRepBuilderAPI_Sewing", sewedShape);
    debugShapes.AddFacesRandomColor("UnifyCylindricalFaces shape", newShape);

  }

  [TestMethod]
  [TestCategory("OCC")]
  public void CilinderTest()
  {
    var cyl = new OCGeom_CylindricalSurface(new OCgp_Ax3(), 3);

    var fc1 = new OCBRepBuilderAPI_MakeFace(cyl, 0, Math.PI, 0, 10, 0.01).Face();
    var fc2 = new OCBRepBuilderAPI_MakeFace(cyl, Math.PI, 0, 0, 10, 0.01).Face();
    var fc3 = new OCBRepBuilderAPI_MakeFace(cyl, 0, Math.PI, 10, 0, 0.01).Face();
    var fc4 = new OCBRepBuilderAPI_MakeFace(cyl, Math.PI, 0, 10, 0, 0.01).Face();

    DebugShapes debugShapes = new DebugShapes("CilinderTest");
    debugShapes.AddShape("fc1", fc1, System.Drawing.Color.Blue);
    debugShapes.AddShape("fc2", fc2, System.Drawing.Color.Blue);
    debugShapes.AddShape("fc3", fc3, System.Drawing.Color.Blue);
    debugShapes.AddShape("fc4", fc4, System.Drawing.Color.Blue);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetEdgesTest()
  {
    var face = OCUtils.CreateCircularFace(10);
    var results = new List<OCTopoDS_Edge>(OCIt.Edges(face));
    Assert.IsTrue(results.Count > 0);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void MakeEdgeTest()
  {
    var result = OCUtils.MakeEdge(Origin(), XPnt(100));
    Assert.IsNotNull(result);
    var vtx = OCUtils.GetFirstVertex(result);
    this.AssertEqual(Origin(), OCUtils.VertextToPnt(vtx));

    vtx = OCUtils.GetLastVertex(result);
    this.AssertEqual(XPnt(100), OCUtils.VertextToPnt(vtx));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetFirstEdgeVertexTest()
  {
    var edge = OCUtils.MakeEdge(Origin(), XPnt(100));
    var result = OCUtils.GetFirstVertex(edge);
    Assert.IsNotNull(result);

    var vect = OCUtils.VertextToPnt(result);
    this.AssertEqual(Origin(), vect);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetLastEdgeVertexTest()
  {
    var edge = OCUtils.MakeEdge(Origin(), XPnt(100));
    Assert.IsNotNull(edge);
    var result = OCUtils.GetLastVertex(edge);
    Assert.IsNotNull(result);

    var vect = OCUtils.VertextToPnt(result);
    this.AssertEqual(XPnt(100), vect);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetEdgeLengthTest()
  {
    var a = 10.0;
    var edge = OCUtils.MakeEdge(Origin(), XPnt(a));
    Assert.AreEqual(a, OCUtils.GetEdgeLength(edge));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetDirTest()
  {
    var p1 = new OCgp_Pnt(50, 50, 50);
    var p2 = new OCgp_Pnt(100, 100, 100);
    var d1 = new OCgp_Dir(1.0, 1.0, 1.0);

    Assert.IsTrue(OCUtils.EqualDir(OCUtils.GetDir(p1, p2), d1));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetCurveLenghtTest()
  {
    var aLength = OCUtils.MakeEdge(Origin(), XPnt(100));
    var aCurve = OCUtils.GetCurveFromEdge(aLength, out var u1, out var u2);
    var length = OCUtils.GetCurveLenght(aCurve, u1, u2);
    Assert.IsTrue(OCUtils.EqualValue(length, 100));
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void GetCurveFromEdgeTest()
  {
    var result = OCUtils.CurveFromEdge(OCUtils.MakeEdge(Origin(), XPnt(100)));
    Assert.IsNotNull(result);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void GetNearestPointTest()
  {

    List<OCgp_Pnt> pts = new List<OCgp_Pnt>();
    pts.Add(new OCgp_Pnt(10, 0, 0));
    pts.Add(new OCgp_Pnt(20, 0, 0));

    var test = new OCgp_Pnt(18, 0, 0);
    Assert.IsTrue(OCUtils.EqualPoint(OCUtils.GetNearestPoint(pts, test), pts[1]));
  }
  [TestMethod]
  [TestCategory("OCC")]
  public void LessValueTest()
  {
    var v1 = 0.0;
    var v2 = v1 + (OCUtils.Precision / 2.0);
    Assert.IsFalse(OCUtils.LessValue(v1, v2), "0.01");

    v1 += 1;
    v2 += 1;
    Assert.IsFalse(OCUtils.LessValue(v1, v2), "+1");
    v2 *= 2;
    Assert.IsTrue(OCUtils.LessValue(v1, v2), "*2");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void EqualValueTest()
  {
    var v1 = 0.0;
    var off = 10.0 * OCUtils.Precision / 100.0;

    var offVal = OCUtils.Precision - off;
    var offValOut = OCUtils.Precision + off;
    var v2 = offVal;
    Assert.IsTrue(OCUtils.EqualValue(v1, v2), "0");
    v2 = offValOut;
    Assert.IsFalse(OCUtils.EqualValue(v1, v2), "0");

    v1 = 1; v2 = v1 + offVal; Assert.IsTrue(OCUtils.EqualValue(v1, v2), "+1+1"); Assert.IsTrue(OCUtils.EqualValue(v2, v1), "+1+1");
    v2 = v1 - offVal; Assert.IsTrue(OCUtils.EqualValue(v1, v2), "+1-1"); Assert.IsTrue(OCUtils.EqualValue(v2, v1), "+1-1");
    v1 = -1; v2 = v1 + offVal; Assert.IsTrue(OCUtils.EqualValue(v1, v2), "-1+1"); Assert.IsTrue(OCUtils.EqualValue(v2, v1), "-1+1");
    v2 = v1 - offVal; Assert.IsTrue(OCUtils.EqualValue(v1, v2), "-1-1"); Assert.IsTrue(OCUtils.EqualValue(v2, v1), "-1-1");

    v1 = 1; v2 = v1 + offValOut; Assert.IsFalse(OCUtils.EqualValue(v1, v2), "+1+1"); Assert.IsFalse(OCUtils.EqualValue(v2, v1), "+1+1");
    v2 = v1 - offValOut; Assert.IsFalse(OCUtils.EqualValue(v1, v2), "+1-1"); Assert.IsFalse(OCUtils.EqualValue(v2, v1), "+1-1");
    v1 = -1; v2 = v1 + offValOut; Assert.IsFalse(OCUtils.EqualValue(v1, v2), "-1+1"); Assert.IsFalse(OCUtils.EqualValue(v2, v1), "-1+1");
    v2 = v1 - offValOut; Assert.IsFalse(OCUtils.EqualValue(v1, v2), "-1-1"); Assert.IsFalse(OCUtils.EqualValue(v2, v1), "-1-1");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void IsZeroTest()
  {
    Assert.IsTrue(OCUtils.IsZero(0.0));
    Assert.IsTrue(OCUtils.IsZero(OCUtils.Precision));

    Assert.IsFalse(OCUtils.IsZero(2 * OCUtils.Precision));
    Assert.IsFalse(OCUtils.IsZero(1));
    Assert.IsFalse(OCUtils.IsZero(-1));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void EqualXYZTest()
  {
    var result = OCUtils.EqualXYZ(new OCgp_XYZ(0, 0, 0), new OCgp_XYZ(OCUtils.Precision, OCUtils.Precision, OCUtils.Precision));
    Assert.IsTrue(result);
    result = OCUtils.EqualXYZ(new OCgp_XYZ(0, 0, 0), new OCgp_XYZ(-OCUtils.Precision, -OCUtils.Precision, -OCUtils.Precision));
    Assert.IsTrue(result);

    result = OCUtils.EqualXYZ(new OCgp_XYZ(0, 0, 0), new OCgp_XYZ(2 * OCUtils.Precision, 2 * OCUtils.Precision, 2 * OCUtils.Precision));
    Assert.IsFalse(result);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void EqualPoint2DTest()
  {
    var point1 = new OCgp_Pnt2d(0, 0);
    var point2 = new OCgp_Pnt2d(OCUtils.Precision, OCUtils.Precision);
    var result = OCUtils.EqualPoint(point1, point2);
    Assert.IsFalse(result);
    point2 = new OCgp_Pnt2d((OCUtils.Precision / 2), (OCUtils.Precision / 2));
    result = OCUtils.EqualPoint(point1, point2);
    Assert.IsTrue(result);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void EqualPointTest()
  {
    double val = 0.0001;
    var point1 = new OCgp_Pnt(0, 0, 0);
    var point2 = new OCgp_Pnt(val, val, val);
    var result = OCUtils.EqualPoint(point1, point2);
    Assert.IsTrue(result, "pnt");
    Assert.IsTrue(OCUtils.EqualXYZ(point1.XYZ(), point2.XYZ()), "xyz");

    point2 = new OCgp_Pnt(2 * OCUtils.Precision, 2 * OCUtils.Precision, 2 * OCUtils.Precision);
    result = OCUtils.EqualPoint(point1, point2);
    Assert.IsFalse(result, "pnt");
    Assert.IsFalse(OCUtils.EqualXYZ(point1.XYZ(), point2.XYZ()), "xyz");

    point2 = new OCgp_Pnt(OCUtils.Precision / 2, OCUtils.Precision / 2, OCUtils.Precision / 2);
    result = OCUtils.EqualPoint(point1, point2);
    Assert.IsTrue(result, "pnt");
    Assert.IsTrue(OCUtils.EqualXYZ(point1.XYZ(), point2.XYZ()), "xyz");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void DirNormTest()
  {
    var dir1 = new OCgp_Dir(1, 2, -3); // {0.2672612419124244 , 0.5345224838248488, -0.8017837257372731}

    Assert.IsTrue(OCUtils.EqualXYZ(new OCgp_Dir(0.267261241912424, 0.534522483824849, -0.801783725737273).XYZ(), dir1.XYZ()));
  }
  #endregion
  #region offset

  /*
   * In OpenCASCADE, when offsetting a 2D wire (or face) using two corner types, 
   * the resulting offset wire is determined by the joint type and the clockwise/counterclockwise orientation of the wire. 
   * Here's what you can expect:
   *
   * Corner Types: OpenCASCADE typically supports two corner types for offsetting: 
   * BRepOffsetAPI_MakeOffset::AutoSolid (default) and BRepOffsetAPI_MakeOffset::JoinArc.
   * 
   * AutoSolid: This corner type automatically creates a solid structure with mitered edges at the corners. 
   * The offset wire will have sharp corners.JoinArc : This corner type approximates the corner offset 
   * using an arc, resulting in a smoother offset with arc transitions at the corners.
   * 
   * Clockwise and Counterclockwise Orientation:The behavior of the offset wire depends on the orientation of the input wire.
   *  The orientation is defined by the order in which the wire's vertices are connected.
   * 
   * Clockwise orientation: If the input wire is oriented in a clockwise direction (when viewed from above), the offset wire will also be oriented clockwise.
   * Counterclockwise orientation: If the input wire is oriented counterclockwise, the offset wire will also be oriented counterclockwise.
   * 
   * Offset Direction: The offsetting direction is determined by the sign of the specified offset value. 
   * A positive offset value will shrink the wire inward, while a negative offset value will expand the wire outward.
   * 
   * In summary, the offset wire obtained using corner types in OpenCASCADE will maintain the same clockwise or 
   * counterclockwise orientation as the input wire. 
   * The corner type determines the shape  or transition at the corners of the offset wire, with AutoSolid resulting in 
   * sharp mitered corners and JoinArc providing smoother arc transitions.
   */

  [TestMethod]
  [TestCategory("OCC")]
  public void TestOCCOffset()
  {
    DebugShapes debugShapes = new DebugShapes("Offset test");
    var offset = 4.0;
    var joinType = OCGeomAbs_JoinType.GeomAbs_Arc;
    var isOpenResult = true;
    var p1 = OC.Pnt(0, 0, 0);
    var p2 = OC.Pnt(6, 10, 0);
    var p3 = OC.Pnt(-3, 20, 0);
    var p4 = OC.Pnt(10, 25, 0);
    DebugShapes result = null;

    var points = new[] { p1, p2, p3 };
    result = OffsetWire("test1", points.WireFromPoints(), offset, joinType, isOpenResult);
    debugShapes.AddSubShape(result);

    points = Enumerable.Reverse(points).ToArray();
    result = OffsetWire("test1 reversed", points.WireFromPoints(), offset, joinType, isOpenResult);
    debugShapes.AddSubShape(result);

    points = new[] { p1, p2, p3, p4 };
    result = OffsetWire("test2", points.WireFromPoints(), offset, joinType, isOpenResult);
    debugShapes.AddSubShape(result);

    points = Enumerable.Reverse(points).ToArray();
    result = OffsetWire("test2 reversed", points.WireFromPoints(), offset, joinType, isOpenResult);
    debugShapes.AddSubShape(result);
    DebugView.ShowDebugShapes(debugShapes);
  }

  private DebugShapes OffsetWire(string name, OCTopoDS_Wire wire, double offset, OCGeomAbs_JoinType joinType, bool isOpenResult)
  {
    DebugShapes debugShapes = new DebugShapes(name);
    var isClockWise = TopoCast.PointsOfWire(wire).To2D().IsClockWise();
    var offsetter = new OCBRepOffsetAPI_MakeOffset(wire, joinType, isOpenResult);
    offsetter.Perform(offset);
    var wireOffsetted = TopoCast.AsWire(offsetter.Shape());
    debugShapes.AddShape("IsClockWise: " + isClockWise.ToString(), null);
    debugShapes.AddShape("Org Wire", wire, System.Drawing.Color.Blue);
    debugShapes.AddShape("Offset Wire", wireOffsetted, System.Drawing.Color.Red);
    return debugShapes;
  }
  #endregion
  #region Edge

  [TestMethod]
  [TestCategory("OCC")]
  public void FirstVertexOfEdge()
  {
    OCgp_Pnt pt1 = new OCgp_Pnt(0.0, 0.0, 0.0);
    OCgp_Pnt pt2 = new OCgp_Pnt(1.0, 1.0, 1.0);
    var l = pt1.Distance(pt2);
    OCgp_Dir dir = pt1.Direction(pt2);
    var mkEdge = new OCBRepBuilderAPI_MakeEdge(new OCGeom_Line(pt1, dir), 0.0, l);
    var edge1 = mkEdge.Edge();

    // tests non reverse
    Assert.IsTrue(edge1.FirstVertex().ToPoint().EqualPoint(pt1), "FirstVertex");
    Assert.IsTrue(edge1.LastVertex().ToPoint().EqualPoint(pt2), "LastVertex");
    Assert.IsTrue(edge1.FirstVertex(true).ToPoint().EqualPoint(pt1), "FirstVertex true");
    Assert.IsTrue(edge1.LastVertex(true).ToPoint().EqualPoint(pt2), "LastVertex true");

    // test reverse
    var edgeR = edge1.Reversed().AsEdge();
    Assert.IsTrue(edgeR.FirstVertex().ToPoint().EqualPoint(pt1), "R FirstVertex");
    Assert.IsTrue(edgeR.LastVertex().ToPoint().EqualPoint(pt2), "R LastVertex");
    Assert.IsTrue(edgeR.FirstVertex(true).ToPoint().EqualPoint(pt2), "R FirstVertex true");
    Assert.IsTrue(edgeR.LastVertex(true).ToPoint().EqualPoint(pt1), "R LastVertex true");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void CurveFromEdgeTest()
  {
    var crv = OCUtils.CurveFromEdge(OCUtils.MakeEdge(Origin(), XPnt(100)));
    Assert.IsNotNull(crv);
    var pnt = crv.Value(1);
    this.AssertEqual(Pnt(1, 0, 0), pnt, "Value(1)");
    pnt = crv.Value(100);
    this.AssertEqual(Pnt(100, 0, 0), pnt, "Value(100)");
  }

  #endregion

  #region Wire
  [TestMethod]
  [TestCategory("OCC")]
  public void CreateCircularContourTest()
  {
    var radius = 10.0;
    var contour2D = Contour2D.CreateCircularContour(radius, Pnt2D());
    Assert.IsNotNull(contour2D);
    var edges = contour2D.Edges;
    var first = OCUtils.GetFirstVertex(edges[0]);
    var last = OCUtils.GetLastVertex(edges[edges.Length - 1]);

    var pf = OCUtils.VertextToPnt(first);
    var pl = OCUtils.VertextToPnt(last);
  }

  #endregion

  #region Misc
  [TestMethod]
  [TestCategory("OCC")]
  public void ContainsPointTest()
  {
    // Test empty pnts
    List<OCgp_Pnt> pnts = new List<OCgp_Pnt>();
    Assert.IsFalse(OCUtils.ContainsPoint(Origin(), pnts));
    var pnt = Pnt(OCUtils.Precision / 2.0, OCUtils.Precision / 2.0, OCUtils.Precision / 2.0);
    pnts.Add(pnt);
    Assert.IsTrue(OCUtils.ContainsPoint(Origin(), pnts));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void ComparePointHash()
  {
    var hash1 = GeoHash.GetHash(OC.Pnt(1, 0, 0));
    var hash2 = GeoHash.GetHash(OC.Pnt(0, 1, 0));
    Assert.AreNotEqual(hash1, hash2, "Expect different hash");
    hash2 = GeoHash.GetHash(OC.Pnt(1, 0, 0));
    Assert.AreEqual(hash1, hash2, "Expect same hash");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void CompareProfileHash()
  {
    var p1 = MaterialDescription.CreateCircularProfile(50, 3, "").Profile;
    var p2 = MaterialDescription.CreateCircularProfile(51, 3, "").Profile;
    var hash1 = p1.GetHash();
    var hash2 = p2.GetHash();
    Assert.AreNotEqual(hash1, hash2, "Expect different hash");
    hash2 = MaterialDescription.CreateCircularProfile(50, 3, "").Profile.GetHash();
    Assert.AreEqual(hash1, hash2, "Expect same hash");
    // radius from 2d contour
    var p3 = MaterialDescription.CreateCircularProfile(50, 2, "").Profile;
    var hash3 = p3.GetHash();
    Assert.AreNotEqual(hash1, hash3, "Expect different hash");
    Assert.AreNotEqual(hash2, hash3, "Expect different hash");
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void CompareValuesTest()
  {
    var v1 = 0.0;
    var v2 = 0.0;
    var c = OCUtils.CompareValues(v1, v2);
    Assert.AreEqual(0, c);
    v1 = 1.0;
    c = OCUtils.CompareValues(v1, v2);
    Assert.AreEqual(1, c);
    v1 = 0.0;
    v2 = 1.0;
    c = OCUtils.CompareValues(v1, v2);
    Assert.AreEqual(-1, c);
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void LessPointTest2()
  {
    var start = Pnt(0, 0);
    var end = Pnt(1, 1);
    start = Pnt(0, 0);
    end = Pnt(1, 1);
    Assert.IsTrue(OCUtils.LessPoint(start, end));
    Assert.IsFalse(OCUtils.LessPoint(end, start));
    Assert.IsFalse(OCUtils.LessPoint(start, start));
    Assert.IsFalse(OCUtils.LessPoint(end, end));

    start = Pnt(-1, -1);
    end = Pnt(1, 1);
    Assert.IsTrue(OCUtils.LessPoint(start, end));
    Assert.IsFalse(OCUtils.LessPoint(end, start));
    Assert.IsFalse(OCUtils.LessPoint(start, start));
    Assert.IsFalse(OCUtils.LessPoint(end, end));
  }

  [TestMethod]
  [TestCategory("OCC")]
  public void MakeCircleTest()
  {
    var ax2 = new OCgp_Ax2(Origin(), ZDir());
    Assert.IsNotNull(new OCgp_Circ(ax2, 10));
    Assert.IsNotNull(OCUtils.MakeCircle(ax2, 10));
  }

  #endregion
}
}
