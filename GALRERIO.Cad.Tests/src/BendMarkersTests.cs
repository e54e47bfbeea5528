/*
 * Builds a frame path from seven points in the XY plane with a small round bend tool and checks
 * how many parts FEFrameMaker.MakeFrameParts splits it into. Both yDir and profile2D are passed as
 * null.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BELTETRA.OCDotNet;
using System.Collections.Generic;
using GALRERIO.Cad.Utils;
using SOLSAREL.Models;


namespace GALRERIO.Cad.Tests
{

    [TestClass]
    public class BendMarkersTests : CADTestBase
    {
        [ClassInitialize]
        public static void InitBendMarkersTests(TestContext testContext)
        {
            InitTest(testContext);
        }

        [TestMethod]
        [TestCategory("BendedTubes")]
        public void TestBendedTube()
        {
            // The path runs up the Y axis from 0 to 10, over (5,12), then down at X=10 back to 0;
            // with 7 points the test expects 6 parts, one fewer than the point count.
            FEXYZPoints xyzPoints = new FEXYZPoints(new List<OCgp_Pnt>()
            {
                OC.Pnt(0,0,0),
                OC.Pnt(0,5,0),
                OC.Pnt(0,10,0),
                OC.Pnt(5,12,0),
                OC.Pnt(10,10,0),
                OC.Pnt(10,5,0),
                OC.Pnt(10,0,0),
            });
            FEFrameMaker feFrameMaker = new FEFrameMaker();
            BendTool tool = BendToolsLibrary.Instance.GetOrCreateRoundTool(0.1, 0.01, 1.0);
            var y0 = xyzPoints;
            var bendTool = tool;
            GALRERIO.Cad.CoreLib.Profile2D profile2D = null;
            OCgp_Dir yDir = null;
            var feTubeParts = feFrameMaker.MakeFrameParts(y0, bendTool, yDir, profile2D);
            Assert.AreEqual(6, feTubeParts.Count, "Expect 6 parts");
        }

    }
}
