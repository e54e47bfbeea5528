/*
 * Checks that a contour made without parameters gets offsets once ContourCalculator.UpdateContour
 * applies new parameters. The helpers build a straight tube: MakeTool derives the bend tool from
 * the outside diameter, and MakeCamItem makes a two-point frame along Y and converts it to its
 * first TubecamItem.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using SOLSAREL.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.Tests
{

    [TestClass]
    public class ContourTest
    {

        [TestMethod]
        [TestCategory("JD2Models")]
        public void TestMakeContour()
        {
            // Length 1000 and outside diameter 40 give a tool with CLR 160 and wall 8.
            var tubecam = MakeCamItem(1000.0, 40.0);
            Assert.AreEqual(1000.0, tubecam.Length, "Expect L=1000");
            OCTopoDS_Wire outerWire = tubecam.Contours.Children.First().BaseWires.OuterWire3D;
            ContourCalculator contourCalculator = tubecam.ContourCalculator;
            ContourParameters newParams = MakeParams(2.0);
            // The contour is made from the outer 3D wire of the first child contour with null
            // parameters, so its parameters must differ from newParams and it has no offsets yet.
            ContourItem contourItem = ContourMaker.MakeContour(tubecam.SurfaceCalculator, outerWire,
                null, null, null, 3, false);
            Assert.IsFalse(contourItem.ContourParameters.Match(newParams), "Expect different parameters");
            Assert.IsNull(contourItem.Offsets, "Expect Offsets is null");
            contourCalculator.UpdateContour(contourItem, newParams, null, null);
            Assert.IsNotNull(contourItem.Offsets, "Expect Offsets not null");
            Assert.AreEqual(2.0, contourItem.Offsets.Offset, "Expect offset 2");
            Assert.IsTrue(contourItem.MatchOffset(newParams.WireOffset), "Expect same ofset");

        }

        private static ContourParameters MakeParams(double offset)
        {
            // Only the offset argument is non-zero; every other parameter is 0 or null.
            return new ContourParameters(0, 0, 0, null, offset, 0, 0);
        }

        private static TubeCamItem MakeCamItem(double length, double od)
        {
            var frame = FEFrameMaker.MakeFrame(new FEXYZPoints(new List<OCgp_Pnt>()
            {
                new OCgp_Pnt(0.0, 0.0, 0.0),
                new OCgp_Pnt(0.0, length, 0.0)
            }), null, MakeTool(od));
            return ModelConvert.ConvertToTubecamItems(frame).First();
        }

        private static BendTool MakeTool(double od)
        {
            return new BendTool() { CLR = od * 4, Wall = 0.2 * od, OD = od };
        }

    }
}
