/*
 * Tests tube nesting. MakeCamItem bends a two-leg path into a CAM item, and the test passes that
 * single item to TubeNestOptimized with 8000-long stock and then asserts on the nestings it
 * returns. The item is built through the whole chain of bend tool, bend points, frame, first bent
 * tube and CAM conversion, so a failure may come from any step of that chain as well as from the
 * nesting itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;


namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class NestingTests
    {
        [TestMethod,TestCategory("KFactor")]
        public void TestNestingFit()
        {
            var item = MakeCamItem();
            Assert.IsNotNull(item);
            var itemLength = item.Length;
            var items = new List<TubeCamItem>() { item };
            var tubeLength = 8000;
            var minLength = 10;
            var combLength = 10;
            var maxTubes = 2;
            // The empty list, the 5 and the false are passed as given; the result is read from the
            // optimizer's NestTubes property.
            var nestings = new TubeNestOptimized(
                new List<double>(),
                items,
                tubeLength,
                minLength,
                combLength,
                maxTubes,
                5,
                false).
                    NestTubes;
            var cnt = nestings.Count();
            // Exactly one nesting is expected, on stock of the full 8000 length, with the item
            // used twice.
            Assert.AreEqual(1, cnt, "Expect 1 nesting");
            var nest = nestings.FirstOrDefault();
            Assert.AreEqual(nest.RawLength, tubeLength, "Expect same length");
            Assert.AreEqual(2, nest.GetNumberOfUses(item));
        }

        static TubeCamItem MakeCamItem()
        {
            // Two 1000-long legs at a right angle, from (0,0,0) to (0,1000,0) to (1000,1000,0),
            // giving one bend.
            var points = new List<OCgp_Pnt>();
            points.Add(new OCgp_Pnt(0, 0, 0));
            points.Add(new OCgp_Pnt(0, 1000, 0));
            points.Add(new OCgp_Pnt(1000, 1000, 0));
            var clr = 300;
            var btool = new BendTool() { CLR = clr, Wall = 5, OD = 50 };

            // The K-factor 0.4 is converted into the stretch factor the tool carries into frame
            // making.
            btool.StrechFactor = KFactorConvert.KFactorToStretchFactor(btool, 0.4);
            var feXyz = new FEXYZPoints(points);
            feXyz.MakeBendAll();
            var frame = FEFrameMaker.MakeFrame(feXyz, null, btool);

            var straightTube = frame.GetFirstBendTube();
            var camItem = ModelConvert.MakeCamItemFromBentTube(straightTube);
            // Contours are refreshed before the item is handed to the nesting.
            camItem.UpdateContours();
            return camItem;
        }
    }
   
}
