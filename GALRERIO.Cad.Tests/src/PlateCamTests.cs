/*
 * Unit tests for plate CAM: raw sheet nestings, rectangular and DXF-imported plates,
 * polar-coordinate round trips, contour generation for inside and outside layers, and automatic
 * nesting of plates on a sheet. Most tests build their objects through PlateMaker, often adding
 * them to a PlateCamModel before asserting on the result. The class-level initializer runs
 * InitCadTests once before any test method. Only the two polar-coordinate tests use random input,
 * and it is unseeded, so their values differ on every run.
 */
namespace GALRERIO.Cad.Tests;

using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Dxf;
using SOLSAREL.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Assert = Microsoft.VisualStudio.TestTools.UnitTesting.Assert;

[TestClass]
public class PlateCamTests : CADTestBase
{
    [ClassInitialize]
    public static void InitTests(TestContext testContext)
    {
        InitCadTests(testContext);
    }

    [TestMethod]
    [TestCategory("JD2Plates")]
    public void TestRawPlateCreation()
    {
        // A raw nesting made from the two sizes reports the first as DimX and the second as DimY.
        PlateCamNesting knex = PlateMaker.MakeRawPlateNesting(1000, 2000);
        Assert.IsNotNull(knex);
        Assert.AreEqual(1000, knex.DimX);
        Assert.AreEqual(2000, knex.DimY);
    }

    [TestMethod]
    [TestCategory("JD2Plates")]
    public void TestPlateCreation()
    {
        // The rectangle face's width and height should come back as the plate's bounds Width and
        // Height.
        PlateCamItem plate = MakeRectPlate("name", 200.0, 300.0, 5.0);
        Assert.IsNotNull(plate);
        BoundsXYZ bnds = plate.GetBounds();
        Assert.AreEqual(200.0, bnds.Width);
        Assert.AreEqual(300.0, bnds.Height);
        Assert.AreEqual(5.0, plate.Thickness);
    }

    [TestMethod]
    [TestCategory("JD2Plates")]
    public void TestCartesianToPolar()
    {
        // Radius is drawn from 0 to 1000, azimuth from 0 to 2π and inclination from 0 to π, then
        // taken through a full polar-to-Cartesian-to-polar round trip.
        Random r = new();
        for (int i = 0; i < 10; i++)
        {
            double r0 = r.NextDouble() * 1000;
            double a0 = r.NextDouble() * Math.PI * 2;
            double i0 = r.NextDouble() * Math.PI;
            PolarCoords.CartesianToPolar(PolarCoords.PolarToCartesian(r0, a0, i0), out double r1, out double a1, out double i1);
            // The recovered angles pass through SameAngle with the originals before the
            // comparison, so the assertions check the value SameAngle returns rather than the raw
            // output of CartesianToPolar.
            a1 = PolarCoords.SameAngle(a0, a1);
            i1 = PolarCoords.SameAngle(i0, i1);
            Assert.AreEqual(r0, r1, 0.01, "Expect same radius");
            Assert.AreEqual(a0, a1, 0.01, "Expect same azimuth");
            Assert.AreEqual(i0, i1, 0.01, "Expect same inclination");
        }
    }

    [TestMethod]
    [TestCategory("JD2Plates")]
    public void TestPolarToCartesian()
    {
        Random r = new();
        for (int i = 0; i < 10; i++)
        {
            // This is the reverse round trip: a random point in a 1000-unit cube goes to polar
            // form and back, and EqualPoint decides whether it matches.
            double x0 = r.NextDouble() * 1000;
            double y0 = r.NextDouble() * 1000;
            double z0 = r.NextDouble() * 1000;
            OCgp_Pnt p0 = new OCgp_Pnt(x0, y0, z0);
            PolarCoords.CartesianToPolar(p0, out double r1, out double a1, out double i1);
            OCgp_Pnt p1 = PolarCoords.PolarToCartesian(r1, a1, i1);
            Assert.IsTrue(p0.EqualPoint(p1), "Expect same point");
        }
    }

    [TestMethod]
    [TestCategory("JD2Plates")]
    public void TestPlateWithHoles()
    {
        var wires = DxfImport.ReadWiresFromDxfFile(GetDxfFile("Plate with Various Holes.dxf"));
        // The wires read from the DXF file are scaled by a factor of 25.4 before the plate is
        // built from them.
        wires = DxfUnitsConvert.ConvertWires(wires, 25.4);

        PlateCamItem plate = PlateMaker.MakePlate("name", wires, 5);

        PlateCamModel model = new();
        model.Plates.AddChild(plate);
        // The plate is added first so that EnsureAllLayersExist has its contours to work from, and
        // exactly two layers are expected.
        model.EnsureAllLayersExist();
        Assert.AreEqual(2, model.Layers.Count, "Expect to layers");

        // One operation is made per layer, each with a manual offset of 2.0, so that
        // UpdateContours produces a path for every contour.
        Operation ocio = new();
        ocio.ManualOffset = 2.0;
        ocio.UseManualOffset = true;
        ocio.LayerID = PlateMaker.LAYER_INSIDE;
        model.Operations.AddChild(ocio);
        Operation ocoo = new();
        ocoo.ManualOffset = 2.0;
        ocoo.UseManualOffset = true;
        ocoo.LayerID = PlateMaker.LAYER_OUTSIDE;
        model.Operations.AddChild(ocoo);

        model.UpdateContours();

        int countInternal = 0;
        int countExternal = 0;
        foreach (var co in plate.Contours.Children)
        {
            OCTopoDS_Wire origWire = co.BaseWires.OuterWire2D;
            OCTopoDS_Wire compWire = co.Path.Points2DByMotionType(MotionType.Feed).WireFromPoints();
            // The winding test uses the original outer wire, not the compensated feed path:
            // external contours must be clockwise and internal ones counter-clockwise.
            bool fullOrig = origWire.PointsOfWire().To2D().IsClockWise();
            WindingCoordinates.LengthOfWire(origWire);
            WindingCoordinates.LengthOfWire(compWire);
            if (co.BaseWires.IsInternal)
            {
                Assert.IsFalse(fullOrig, "Expect NOT clock wise for internal");
                countInternal++;
            }
            else
            {
                Assert.IsTrue(fullOrig, "Expect clock wise for external");
                countExternal++;
            }
        }
        // The DXF part is expected to have one outer outline and four holes.
        Assert.AreEqual(1, countExternal, "Expect 1 external");
        Assert.AreEqual(4, countInternal, "Expect 4 internal");
    }


    [TestMethod]
    [TestCategory("JD2Plates")]
    public void TestNesting()
    {
        PlateCamModel model = new();
        PlateCamNesting knex = PlateMaker.MakeRawPlateNesting(1000, 2000);
        model.PlateNestings.AddChild(knex);
        PlateCamItem plate = MakeRectPlate("name", 200.0, 300.0, 5.0);
        model.Plates.AddChild(plate);
        // GetNumberOfUses counts the references to a plate inside the model's nestings, so it is
        // zero until a reference is added.
        Assert.AreEqual(0, model.GetNumberOfUses(plate));
        PlateCamItemNestRef ref1 = new(plate.ID);
        knex.AddChild(ref1);
        Assert.AreEqual(1, model.GetNumberOfUses(plate));
        PlateCamItemNestRef ref2 = new(plate.ID);
        knex.AddChild(ref2);
        Assert.AreEqual(2, model.GetNumberOfUses(plate));
        // clone nesting
        model.PlateNestings.AddChild(knex.DeepCloneNewIds());
        // The deep clone carries both references, and the count covers every nesting in the model,
        // so the total doubles from 2 to 4.
        Assert.AreEqual(4, model.GetNumberOfUses(plate));
    }

    [TestMethod]
    [TestCategory("JD2Plates")]
    public void TestOrginOfNesting()
    {
        PlateCamNesting knex = PlateMaker.MakeRawPlateNesting(1000, 2000);
        // A new raw nesting starts at the default origin, and the changed origin must survive
        // DeepClone.
        Assert.IsTrue(knex.EqualOrigin(new()), "Expect origin");
        knex.ChangeOrigin(new(200, 100));
        Assert.IsTrue(knex.EqualOrigin(new(200, 100)), "Expect origin");
        Assert.IsTrue(knex.DeepClone().EqualOrigin(new(200, 100)), "Expect origin");
    }

    [TestMethod]
    [TestCategory("JD2Plates")]
    public void TestSizeOfNesting()
    {
        PlateCamNesting knex = PlateMaker.MakeRawPlateNesting(1000, 2000);
        Assert.IsTrue(knex.EqualSize(1000, 2000), "Expect size");
        knex.ChangeOrigin(new(200, 100));
        Assert.IsTrue(knex.EqualOrigin(new(200, 100)), "Expect origin");
        Assert.IsTrue(knex.EqualSize(1000, 2000), "Expect size");
        // Changing the size keeps the origin at (200, 100), and the clone must keep both origin
        // and size.
        knex.ChangeSize(500, 700);
        Assert.IsTrue(knex.EqualOrigin(new(200, 100)), "Expect origin");
        Assert.IsTrue(knex.EqualSize(500, 700), "Expect size");
        PlateCamNesting nex = knex.DeepClone();
        Assert.IsTrue(nex.EqualOrigin(new(200, 100)), "Expect origin");
        Assert.IsTrue(nex.EqualSize(500, 700), "Expect size");
    }

    [TestMethod]
    [TestCategory("JD2Plates")]
    public void TestPlateAutoNesting()
    {
        PlateCamItem p = MakeRectPlate("name", 100, 100, 5);
        double l = 2000;
        double w = 1000;
        List<PlateCamItem> ps = new() { p };
        OCTopoDS_Face f = PlateMaker.MakeBinFace(l, w);
        NestOptions opt = new();
        // With the override on, the desired count of 4 applies to all plates and is placed, giving
        // four 100 x 100 parts on one 2000 x 1000 sheet.
        opt.OverrideDesiredNumberForAll = BoolYesNo.Yes;
        opt.DesiredNumberForAll = 4;
        // The nesting run is limited to one second.
        opt.TimeOutInSeconds = 1;
        PlateNest pn = new(f, ps, opt);
        Assert.IsNotNull(pn);
        pn.StartNesting();
        List<PlateCamNesting> knests = pn.Nestings.ToList();
        Assert.AreEqual(1, knests.Count);
        PlateCamNesting knex = knests[0];
        Assert.AreEqual(4, knex.Count);
        // The bin face was built with length 2000 and width 1000, and these map to DimX and DimY
        // within a 0.1 tolerance.
        Assert.AreEqual(2000, knex.DimX, 0.1);
        Assert.AreEqual(1000, knex.DimY, 0.1);
    }

    /// <summary>
    /// Builds a rectangular face of the given size and turns it into a named plate with the given
    /// thickness.
    /// </summary>
    private static PlateCamItem MakeRectPlate(string name, double width, double height, double thickness)
    {
        OCTopoDS_Face f = OCUtils.MakeRectangleFace(width, height);
        return PlateMaker.MakePlate(name, f, thickness);
    }
}
