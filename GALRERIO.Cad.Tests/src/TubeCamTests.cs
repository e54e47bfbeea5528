/*
 * Runs the tube CAM pipeline on STEP and job files. Solids are imported into an ImportModel,
 * classified as straight or bent tubes, and converted to TubeCamItems whose contours and offset
 * wires are computed. Most tests check counts and wire lengths against fixed values, with a
 * tolerance of 0.001 on lengths. The funnel helpers build a non-uniform profile surface from a
 * meshed shape and send the resulting wires to DebugView instead of asserting. Shared helpers
 * chain a STEP file to a project, an ImportModel and a TubeCamItem, always segmenting with a
 * deflection of 0.1.
 */
namespace GALRERIO.Cad.Tests;

using BELTETRA.OCDotNet;

using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Import;
using GALRERIO.Cad.Tests.Resources;
using GALRERIO.Cad.View;

using SOLSAREL.AppFrameWork;
using SOLSAREL.Dxf;
using SOLSAREL.Models;
using SOLSAREL.Utils;

using Microsoft.VisualStudio.TestTools.UnitTesting;

using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

[TestClass]
public class TubeCamTests : CADTestBase
{
	/// <summary>
	/// MSTest runs this once before any test in the class, and it hands the setup to the base class
	/// helper.
	/// </summary>
	[ClassInitialize]
	public static void InitTests(TestContext testContext)
	{
		InitCadTests(testContext);
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void TestNestAxis()
	{
		// Each local axis direction of the nest frame must match one named constant: main to
		// TubeDirection, Y to ToolDirection and X to NormalDirection.
		var axis = TubeCamNestTube.Axis;
		Assert.IsTrue(axis.Direction().EqualDir(TubeCamNestTube.TubeDirection), "Expect TubeDirection");
		Assert.IsTrue(axis.YDirection().EqualDir(TubeCamNestTube.ToolDirection), "Expect ToolDirection");
		Assert.IsTrue(axis.XDirection().EqualDir(TubeCamNestTube.NormalDirection), "Expect NormalDirection");
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void Test_Funnels()
	{
		// Test_Funnel shows debug shapes and makes no assertions, so each of the six samples
		// passes unless a call throws.
		var f1 = LoadSingleShapeFromStepFile("SHROUID SAMPLE 1.STEP");
		var f2 = LoadSingleShapeFromStepFile("SHROUID SAMPLE 2.STEP");
		var f2slot = LoadSingleShapeFromStepFile("SHROUID SAMPLE 2 WITH SLOT.step");

		var f3 = LoadSingleShapeFromStepFile("CONUS WITH SLOTS.step");
		var f4 = LoadSingleShapeFromStepFile("fanatsie revolve.step");
		var f4slot = LoadSingleShapeFromStepFile("fanatsie revolve big slot.step");

		Test_Funnel(f1);
		Test_Funnel(f2);
		Test_Funnel(f2slot);
		Test_Funnel(f3);
		Test_Funnel(f4);
		Test_Funnel(f4slot);
	}

	public void Test_Funnel_MakeTube(OCTopoDS_Shape shape, bool reversed = false)
	{
		// Steps: mesh the shape, compute its surface, build a non-uniform tube, wrap it as an
		// import item, convert it and keep the first cam item. Then compute its contours and place
		// it in a model built from the item's own profile info before the model updates contours.
		EnsureMesh(shape);

		var surface = NonUniformProfileSurfaceCalculator.Make(shape, reversed);
		var tubeItem = ModelConvert.MakeTubeCamItemFromImportItem(ModelConvert.MakeTubeItem(NonUniformTubeMaker.Make(surface), "TestTube")).First();
		tubeItem.UpdateContours(null, null);
		var model = new TubeCamModel(tubeItem.Profile.ProfileInfo);
		model.AddUniqueCamItems(new[] { tubeItem });
		model.UpdateContours();

		DebugView.ShowDebugShapes(tubeItem.MakeDebugShapes());
	}

	public void Test_Funnel(OCTopoDS_Shape shape, bool reversed = false)
	{
		// The shape is triangulated before the surface calculation, with the same 0.1 deflection
		// that EnsureMesh always uses.
		EnsureMesh(shape);

		var surface = NonUniformProfileSurfaceCalculator.Make(shape, reversed);
		// The profile face is taken at the surface axis and meshed so DebugView can display it.
		var profile = EnsureMesh(NonUniformProfileMaker.Make(surface).Profile.GetFaceAt(surface.Axis));

		var debugShapes = new DebugShapes();
		debugShapes.AddShape("Profile face", profile, Color.Black);

		var shell = surface.NonUniformOuterShell;

		var ribs = debugShapes.AddSubShape("Sections");
		var neutralWire = NonUniformNeutralWire.Make(surface.NonUniformOuterShell, 20);

		var sections = shell.SurfaceSections;
		foreach (var section in sections)
		{
			var x1 = section.X1;
			var x2 = section.X2;

			// Ten evenly spaced positions include both ends, with a step of (x2 - x1) / 9. For X1
			// = 0 and X2 = 9 this gives 0, 1, ..., 9, and if X1 equals X2 all ten are the same.
			var xPositions = new List<double>();
			var xCount = 10;
			for (var i = 0; i < xCount; i++)
			{
				xPositions.Add(x1 + i * (x2 - x1) / (xCount - 1));
			}

			foreach (var xPos in xPositions)
			{
				var r = shell.GetRadius(xPos);
				var point = section.GetEdge(xPos);

				var color = Color.LightGray;
			}

			// Only the color depends on this check; Arc sections run V along the axis, U around it.
			var isNeutral = section.AXType == NonUniformSurfaceSection.XType.V;
			var color2 = isNeutral ? Color.Green : Color.Red;

			ribs.AddShape("", section.Face, color2, 0.8);
		}

		var wires = shell.FreeboundWires;

		var shape2d = debugShapes.AddSubShape("2D wires");

		// Each free boundary wire is drawn in five forms: the original in 3D (green), flattened to
		// 2D (red), offset in 2D (blue), mapped back to 3D (black), and the offset mapped back to
		// 3D (yellow).
		foreach (var wire in wires)
		{
			// The wire is split into points at a uniform deflection of 0.02, and the first point
			// is marked in cyan so the start of the wire is visible.
			var points = OCUtils.UniformDeflectionOfWire(wire, 0.02);
			shape2d.AddPoint("", points.First(), 4, Color.Cyan);

			shape2d.AddShape("", wire, Color.Green);
			var points2d = surface.To2D(points);
			var wire2d = points2d.WireFromPoints();
			shape2d.AddShape("", wire2d, Color.Red);

			var progressWith = 0.2;
			// The wire is offset by 0.2, and the last argument is true only for an open 2D wire.
			var offsetWire2d = Wire2DOffsetEx.MakeOffset(wire2d, progressWith, !wire2d.Closed());

			shape2d.AddShape("", offsetWire2d, Color.Blue);

			// The 2D points go straight back to 3D so the black wire can be compared with the
			// green original.
			var wire3d = surface.To3D(points2d).WireFromPoints();
			shape2d.AddShape("", wire3d, Color.Black);

			// MakeOffset can return null, so the yellow wire is drawn only when an offset exists.
			if (offsetWire2d is not null)
			{
				//dbg: show 2d wire as 3d
				var wire3d2 = surface.To3D(offsetWire2d.PointsOfWire().To2D()).WireFromPoints();
				// The wire mapped back to 3D is rebuilt from its own points through ConstructWire.
				wire3d2 = ConstructWireFromPoints.ConstructWire(wire3d2.PointsOfWire());
				shape2d.AddShape("", wire3d2, Color.Yellow);
			}
		}

		DebugView.ShowDebugShapes(debugShapes);
	}

	/// <summary>
	/// Meshes with a linear deflection of 0.1 and returns its argument, so it can wrap an
	/// expression as it does for the profile face.
	/// </summary>
	static OCTopoDS_Shape EnsureMesh(OCTopoDS_Shape shape)
	{
		var mesh = new OCBRepMesh_IncrementalMesh(shape, 0.1);
		mesh.Perform();
		return shape;
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void TestCamTubes()
	{
		// The resource holds one straight tube and one bent tube, so the import model must hold
		// exactly two items. Both are converted with a deflection of 0.1 and added to a new
		// model's Tubes.
		var project = MakeProjectFromStepfileResource(StepResource.tube_mode_test);
		Assert.AreEqual(1, project.Tubes.Count);
		Assert.AreEqual(1, project.BendedTubes.Count);

		var importModel = new ImportModel();
		importModel.AddItemsFromProject(project);
		Assert.AreEqual(2, importModel.Count, "Expect 2 items in model");

		var tube1 = importModel.GetByIndex(0) as TubeItem;
		var tube2 = importModel.GetByIndex(1) as TubeItem;

		var deflection = 0.1;
		var camItem1 = ConvertToCamItem(tube1, deflection);
		var camItem2 = ConvertToCamItem(tube2, deflection);

		var camModel = new TubeCamModel();
		camModel.Tubes.AddChild(camItem1);
		camModel.Tubes.AddChild(camItem2);
	}

	/// <summary>
	/// Builds segmentation parameters from the given deflection. Every caller in these tests passes
	/// 0.1.
	/// </summary>
	private static TubeCamItem ConvertToCamItem(TubeItem tubeItem, double deflection)
	{
		var p0 = new SegmentationParameters(deflection, true);
		var camItem = ModelConvert.ToTubeCamItem(tubeItem, p0);
		return camItem;
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void Test_BeamFrame()
	{
		// In each frame test the straight and bent counts add up to the total item count: 16 = 0 +
		// 16, 7 = 0 + 7 and 37 = 6 + 31.
		var importModel = new ImportModel(GetStepFilePathByName("beam_frame.step"), true);
		Assert.AreEqual(16, importModel.Count, "Expect 16 items in model");
		Assert.AreEqual(0, importModel.NrOfBendedTubes(), "Expect 0 bend tubes");
		Assert.AreEqual(16, importModel.NrOfStraightTubes(), "Expect 16 straight tubes");
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void Test_CrossFrame()
	{
		var importModel = new ImportModel(GetStepFilePathByName("Cross Frame.step"), true);
		Assert.AreEqual(7, importModel.Count, "Expect 7 items in model");
		Assert.AreEqual(0, importModel.NrOfBendedTubes(), "Expect 0 bend tubes");
		Assert.AreEqual(7, importModel.NrOfStraightTubes(), "Expect 7 straight tubes");
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void Test_GoKart()
	{
		var importModel = new ImportModel(GetStepFilePathByName("Go Kart.step"), true);
		Assert.AreEqual(37, importModel.Count, "Expect 37 items in model");
		Assert.AreEqual(6, importModel.NrOfBendedTubes(), "Expect 6 bend tubes");
		Assert.AreEqual(31, importModel.NrOfStraightTubes(), "Expect 31 straight tubes");
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void Test_RightShockTube()
	{
		// The saved job is loaded, and the first tube's contours are filtered down to holes.
		// Exactly two holes are expected, and the first must have an operation.
		var shockCam = FileLoader.LoadModel<TubeCamModel>(Path.Combine(JD2FilesDir, "Right shock tube.jd2job"));
		Assert.IsNotNull(shockCam, "Expect cam model");

		var camItem = shockCam.Tubes.GetByIndex(0) as TubeCamItem;
		var holes = camItem.Contours.Children.Where(c => c.BaseWires.IsHole).ToList();
		Assert.AreEqual(2, holes.Count, "Expect 2 holes");
		Assert.IsNotNull(shockCam.GetOperationForContour(holes[0]), "Expect operation");

		var debugShapes = new DebugShapes("Right shock tube");
		debugShapes.AddShape("tubeItem1.Shape", camItem.Shape);
		// Only Feed motion points are taken, so the wire follows the cut path without the other
		// motion types.
		var points = holes[0].Path.PointsByMotionType(MotionType.Feed).ToList();
		Assert.IsTrue(points.Count > 10, $"Expect points {points.Count}");
		debugShapes.AddWire("holes[0]", points.WireFromPoints());

		points = holes[1].Path.PointsByMotionType(MotionType.Feed).ToList();
		debugShapes.AddWire("holes[1]", points.WireFromPoints());
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void GoKart_problem_tube_bent1()
	{
		var solid1 = LoadSingleShapeFromStepFile("GoKart_problem_tube_bent1.step");
		// Every bent tube test follows one chain: detect on the first solid, build a material
		// profile from the detected profile information, then build the bent tube from that
		// profile and the detected parts.
		var result = BendedTubeDetection.Detect(solid1.Solids().FirstOrDefault());
		Assert.IsNotNull(result);
		Assert.IsTrue(result.IsDetected);
		var profileResult = FeatureMake.CreateMaterialProfileFromInformation(result.ProfileInformation);
		var bentTube = FEBendedTubeMaker.Make(profileResult.Profile, result.Parts);
		Assert.IsNotNull(bentTube);
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void S2000_Roll_Bar_bent_start()
	{
		var solid1 = LoadSingleShapeFromStepFile("S2000_Roll_Bar_bent_start.STEP");
		var result = BendedTubeDetection.Detect(solid1.Solids().FirstOrDefault());
		Assert.IsNotNull(result);
		Assert.IsTrue(result.IsDetected);
		var profileResult = FeatureMake.CreateMaterialProfileFromInformation(result.ProfileInformation);
		var bentTube = FEBendedTubeMaker.Make(profileResult.Profile, result.Parts);
		Assert.IsNotNull(bentTube);
		// The bent tube is straightened, and its length must equal 610.9558 to within 0.001.
		Assert.AreEqual(ModelConvert.MakeStraightInfoFromBentTube(bentTube!).TubeData.Length, 610.9558, 0.001, "Expect length 610.9558");
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void S2000_Roll_Bar_bent_not_connected()
	{
		var solid1 = LoadSingleShapeFromStepFile("S2000_Roll_Bar_bent_not_connected.step");
		var result = BendedTubeDetection.Detect(solid1.Solids().FirstOrDefault());
		Assert.IsNotNull(result);
		Assert.IsTrue(result.IsDetected);
		var profileResult = FeatureMake.CreateMaterialProfileFromInformation(result.ProfileInformation);
		var bentTube = FEBendedTubeMaker.Make(profileResult.Profile, result.Parts);
		Assert.IsNotNull(bentTube);
		Assert.AreEqual(ModelConvert.MakeStraightInfoFromBentTube(bentTube!).TubeData.Length, 2091.55, 0.001, "Expect length 2091.55");
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void GoKart_problem_tube_bent2()
	{
		var solid2 = LoadSingleShapeFromStepFile("GoKart_problem_tube_bent2.step");
		var result = BendedTubeDetection.Detect(solid2.Solids().FirstOrDefault());
		Assert.IsNotNull(result);
		Assert.IsTrue(result.IsDetected);
		var profileResult = FeatureMake.CreateMaterialProfileFromInformation(result.ProfileInformation);
		var bentTube = FEBendedTubeMaker.Make(profileResult.Profile, result.Parts);
		Assert.IsNotNull(bentTube);
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void Test_Miata_ND_Roll_Bar()
	{
		var importModel = new ImportModel(GetStepFilePathByName("Miata ND Roll Bar.STEP"), false);
		// The item at index 6 of the imported model is treated as a solid and forced through bent
		// tube creation, and it must yield 9 parts.
		var solid = importModel[6].GetShape().AsSolid();
		var featureCandidate = new FeatureCandidate(solid, true);
		var tubeResult = FeatureMake.MakeBendedTube(featureCandidate);
		var tubeItem = ImportModel.MakeBentTubeItem(tubeResult, "Test");
		Assert.IsNotNull(tubeItem);
		Assert.AreEqual(9, tubeItem.BendedTube.PartCount, "Expect 9 parts");
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void test_stair_and_raling()
	{
		// The first contour must have type 1 and the last type 2, as the assertion messages name
		// them START and END.
		var camItem = SingleCamItemFromStepfile("stair_and_railing.stp");
		var shellData = TubeShellDataDetect.Detect(camItem.TubeData, camItem.Shape, 0.5);
		Assert.IsNotNull(camItem);
		Assert.AreEqual(5, camItem.Contours.Count, "Expect 5 contour");
		camItem.UpdateContours(null, null);

		var firstContour = camItem.Contours.Children.First();
		var lastContour = camItem.Contours.Children.Last();
		Assert.AreEqual(1, firstContour.BaseWires.ContourType, "Expect START type");
		Assert.AreEqual(2, lastContour.BaseWires.ContourType, "Expect END type");
		Assert.AreEqual(143.2755, firstContour.Offsets!.OffsetWire3D.LengthOfWire(), 0.001);
		Assert.AreEqual(149.7044, lastContour.Offsets!.OffsetWire3D.LengthOfWire(), 0.001);

		var parameters = MakeParams(2.0);
		// Updating only the first contour with a progress of 2.0 changes its offset length from
		// 143.2755 to 143.2778. The difference of 0.0023 is larger than the 0.001 tolerance, so
		// the two assertions tell the states apart.
		camItem.ContourCalculator.UpdateContour(firstContour, parameters, null, null);
		Assert.AreEqual(143.2778, firstContour.Offsets!.OffsetWire3D.LengthOfWire(), 0.001);
	}

	[TestMethod]
	[TestCategory("JD2Models")]
	public void test_shape_rod_support()
	{
		var camItem = SingleCamItemFromStepfile("export_shape_rod_support.stp");
		Assert.IsNotNull(camItem);
		Assert.AreEqual(4, camItem.Contours.Count, "Expect 4 contour");

		var firstContour = camItem.Contours.Children.First();
		var lastContour = camItem.Contours.Children.Last();
		Assert.AreEqual(1, firstContour.BaseWires.ContourType, "Expect START type");
		Assert.AreEqual(2, lastContour.BaseWires.ContourType, "Expect END type");
		Assert.AreEqual(254.9425452, firstContour.BaseWires.CombinedWire3D.LengthOfWire(), 0.001);
		Assert.AreEqual(278.204475, lastContour.BaseWires.CombinedWire3D.LengthOfWire(), 0.001);
		// Conversion alone leaves Offsets null, and only UpdateContours fills them in. Afterwards
		// the offset wires measure 123.14406 and 130.3556537, against base wires of 254.9425452
		// and 278.204475.
		Assert.IsNull(firstContour.Offsets, "Expect NO offsets");
		Assert.IsNull(lastContour.Offsets, "Expect NO offsets");

		camItem.UpdateContours(null, null);
		Assert.IsNotNull(firstContour.Offsets, "Expect offsets");
		Assert.IsNotNull(lastContour.Offsets, "Expect offsets");
		Assert.AreEqual(123.14406, firstContour.Offsets!.OffsetWire3D.LengthOfWire(), 0.001);
		Assert.AreEqual(130.3556537, lastContour.Offsets!.OffsetWire3D.LengthOfWire(), 0.001);
	}

	/// <summary>
	/// Asserts that the file yields exactly one item and converts the item at index 0.
	/// </summary>
	private static TubeCamItem SingleCamItemFromStepfile(string filename)
	{
		var importModel = ModelFromStepFile(filename);
		Assert.AreEqual(1, importModel.Count, "Expect 1 items in model");

		var tubeItem1 = importModel.GetByIndex(0) as TubeItem;
		var deflection = 0.1;
		var camItem = ConvertToCamItem(tubeItem1, deflection);
		return camItem;
	}

	private static ImportModel ModelFromStepFile(string filename)
	{
		// Goes through ProjectFromStepFile and AddItemsFromProject rather than the ImportModel
		// path constructor used by the frame tests.
		var project = ProjectFromStepFile.MakeProject(GetStepFilePathByName(filename));

		var importModel = new ImportModel();
		importModel.AddItemsFromProject(project);
		return importModel;
	}

	/// <summary>
	/// Only the progress value is set, from the offset argument. Every distance, the pierce circle
	/// and both radius compensation limits are zero, and there is no start point info.
	/// </summary>
	private static ContourParameters MakeParams(double offset)
	{
		var distanceToRod = 0.0;
		var distanceToFrame = 0.0;
		var pierceCirle = 0.0;
		StartPointInfo startInfo = null;
		var progress = offset;
		var radiusCompMax = 0.0;
		var radiusCompMin = 0.0;

		return new ContourParameters(distanceToRod, distanceToFrame,
													 pierceCirle, startInfo,
													 progress, radiusCompMax, radiusCompMin);
	}
}
