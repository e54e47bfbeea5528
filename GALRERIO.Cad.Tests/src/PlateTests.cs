/*
 * Tests plate feature detection and classification on shapes loaded from resources and STEP files.
 * They check K-factor table availability, flat plate candidate detection, plate and tube counts in
 * projects built from STEP files, and flat plate dimensions. The shared TestPlates helper checks a
 * list of plates against expected bended and flat counts. Every bended plate in that list must
 * unbend, and every plate must yield a top planar face and at least one closed cutting wire.
 */
namespace GALRERIO.Cad.Tests;

using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Import;
using GALRERIO.Cad.CoreLib.KFactor;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.Tests.Resources;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Assert = Microsoft.VisualStudio.TestTools.UnitTesting.Assert;

[TestClass]
public class PlateTests : CADTestBase
{
    [ClassInitialize]
    public static void InitTests(TestContext testContext)
    {
        InitTest(testContext);
    }

    [TestMethod]
    [TestCategory("Utils")]
    public void TestBasicMachineIsPresent()
    {
        // The K-factor table singleton must hold at least one table, and that table must have a
        // TableID.
        KFactorTable? m = KFactorTables.Instance.FirstTable;
        Assert.IsNotNull(m);
        Assert.IsNotNull(m.TableID);
    }

    [TestMethod]
    [TestCategory("FlatPlates")]
    public void TestFlatPlateCandidates()
    {
        var c = FeatureCandidates.Make(LoadShapeFromResource(Shapes.FlatPlate));
        Assert.IsNotNull(c);
        Assert.IsTrue(c.ContainsPlates(), "ContainsPlates");
        Assert.IsFalse(c.ContainsTubes(), "ContainsTubes");
        // The flat plate resource must give exactly one candidate, and that candidate is flat, not
        // bended, and marked as detected.
        Assert.AreEqual(1, c.Count, "Count");
        foreach (FeatureCandidate fc in c)
        {
            Assert.IsTrue(fc.IsFlatPlate);
            Assert.IsFalse(fc.IsBendedPlate);
            Assert.IsTrue(fc.FlatPlateDetectionResult.IsDetected);
        }
    }

    [TestMethod]
    [TestCategory("FlatPlates")]
    public void TestDetectFlatPlateNumberPlate()
    {
        FlatPlateDetectionResult fpdr = FlatPlateDetection.DetetectFlatPlate(LoadShapeFromStepResource(Shapes.number_plate).Solids().First());
        Assert.IsNotNull(fpdr);
        Assert.IsTrue(fpdr.IsDetected);
    }

    [TestMethod]
    [TestCategory("FlatPlates")]
    public void TesFlatPlate_Samenstelling_V_poot_rond_Jun2016()
    {
        Project p = MakeProjectFromStepfileResource(Shapes.Samenstelling_V_poot_rond_121x5___H720___35gr_Jun2016);
        // The assembly STEP file is expected to split into three plates and one tube.
        Assert.AreEqual(3, p.Plates.Count, "Expect 3 plates");
        Assert.AreEqual(1, p.Tubes.Count, "Expect 1 tube");
    }

    [TestMethod]
    [TestCategory("FlatPlates")]
    public void TesFlatPlateDimensionsFromStepFile()
    {
        TestFlatPlates(MakeProjectFromStepfileResource(Shapes.flat_plates_test));
    }

    private static void TestFlatPlates(Project prj)
    {
        // The checks depend on plate order: index 0 must be 140 x 180 and index 1 must be 125 x
        // 120, each within 0.1 and with exactly one partner shape.
        Assert.AreEqual(2, prj.Plates.Count);
        FlatPlate fp0 = prj.Plates[0] as FlatPlate;
        Assert.IsNotNull(fp0);
        Assert.IsTrue(fp0.PartnerShapes.Count == 1);
        Assert.AreEqual(140, fp0.Width, 0.1);
        Assert.AreEqual(180, fp0.Height, 0.1);

        FlatPlate fp1 = prj.Plates[1] as FlatPlate;
        Assert.IsNotNull(fp1);
        Assert.IsTrue(fp1.PartnerShapes.Count == 1);
        Assert.AreEqual(125, fp1.Width, 0.1);
        Assert.AreEqual(120, fp1.Height, 0.1);
    }

    [TestMethod]
    [TestCategory("FlatPlates")]
    public void TestFlatPlateDetection()
    {
        OCTopoDS_Shape shape = LoadShapeFromResource(Shapes.flens);
        // No plates are expected from the flange shape, whether it is used as loaded or after
        // UnifyFlatFaces merges its flat faces.
        TestPlates(new FeatureCandidates(shape.Solids()).CollectPlates(), 0, 0);
        TestPlates(new FeatureCandidates(UnifyFlatFaces.Unify(shape).Solids()).CollectPlates(), 0, 0);
    }

    public static void TestPlates(List<Plate> plates, int bendCountExpected, int flatCountExpected)
    {
        Assert.IsNotNull(plates);
        // The plate count must equal the sum of the two expected counts before the per-type counts
        // are checked.
        int count = bendCountExpected + flatCountExpected;
        Assert.AreEqual(count, plates.Count, $"Expected {count} plates");
        int flat = 0;
        int bend = 0;
        foreach (Plate p in plates)
        {
            if (p is BendedPlate)
            {
                bend++;
                Assert.IsNotNull(p as BendedPlate, "Expect bended plate");
                BendedPlate bp = p as BendedPlate;
                // Each bended plate must unbend successfully with the false argument, and must
                // then report IsUnbended and have an unbended shape.
                Assert.IsTrue(bp.UnbendPlate(false) == UnbendResultType.OK, "Unbending is not done");
                Assert.IsTrue(bp.IsUnbended, "Should be unbended");
                Assert.IsNotNull(bp.UnBendedShape);
            }
            else
            {
                flat++;
            }
            Assert.IsNotNull(p.TopPlanerFace());
            // Every plate, bended or flat, must give at least one wire when its closed cuttings
            // from the DXF export items are joined.
            List<OCTopoDS_Wire> ws = p.GetDxfExportItems().ClosedCuttings.ConnectEdgesToWires();
            Assert.IsTrue(ws is not null, "bp.WiresXY != null");
            Assert.IsTrue(ws.Count > 0, "bp.WiresXY.Count >0");
        }
        Assert.AreEqual(flatCountExpected, flat, $"Expected {flatCountExpected} flat plates");
        Assert.AreEqual(bendCountExpected, bend, $"Expected {bendCountExpected} bended plates");
    }

    [TestMethod]
    [TestCategory("BendedPlates")]
    public void TestPart02()
    {
        OCTopoDS_Shape shape = LoadShapeFromStepResource(Shapes.PART02);
        shape.ShapeType();
        // PART02 is expected to give exactly one bended plate and no flat plates.
        TestPlates(new FeatureCandidates(shape.Solids()).CollectPlates(), 1, 0);
    }
}
