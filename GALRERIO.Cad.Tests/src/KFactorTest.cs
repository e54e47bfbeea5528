using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using SOLSAREL.Models;

namespace GALRERIO.Cad.Tests
{
    /// <summary>
    /// Tests for KFactor and Stretch Factor
    /// </summary>
    [TestClass]
    public class KFactorTest
    {
        /// <summary>
        /// Test convert from KFactor to Stretch Factor
        /// </summary>
        [TestMethod, TestCategory("KFactor")]
        public void TestKFactorConvert()
        {
            double tol = 0.001;

            // With k factor 0.5, a radius of 300 and a diameter of 30, the stretch factor is 1.0,
            // so the neutral axis stays on the tube centre line.
            double stretchFactor = KFactorConvert.KFactorToStretchFactor(0.5, 300, 30);
            Assert.AreEqual(1.0, stretchFactor, tol, "Expect 1");
            // Converting back must give the k factor again, so the two conversions have to stay
            // inverse to each other.
            double kFactor = KFactorConvert.StretchFactorToKactor(stretchFactor, 300, 30);
            Assert.AreEqual(0.5, kFactor, tol, "Expect 0.5");
        }

        /// <summary>
        /// Berechnet die gebogene Länge eines Rohrs
        /// mit Einflussnahme des KFactors
        /// </summary>
        /// <param name="tubeDiam">Rohrdurchmesser</param>
        /// <param name="clr">Biege Radius</param>
        /// <param name="bendAngleDeg">Biegewinkel in Grad</param>
        /// <param name="kFactor">KFactor der Biegung</param>
        /// <returns>Länge des gebogenen Teil bezogen auf die neutrale Achse</returns>
        double GetBendLength(double tubeDiam, double clr, double bendAngleDeg, double kFactor)
        {
            // The argument order is kFactor, clr, tubeDiam, which is not the order of this
            // method's parameters.
            double strechFactor = KFactorConvert.KFactorToStretchFactor(kFactor, clr, tubeDiam);
            double bendAngle = bendAngleDeg.ToRadians();
            // The arc length is the radius times the angle in radians times the stretch factor; 90
            // degrees at a radius of 300 gives about 471.24.
            return 2 * clr * Math.PI * bendAngle / (2 * Math.PI) * strechFactor;
        }

        /// <summary>
        /// Tests the unbent length of a tube with one 90 degree bend
        /// </summary>
        [TestMethod, TestCategory("KFactor")]
        public void TestUnbendLength()
        {
            int clr = 300;
            var plist = new List<OCgp_Pnt>();
            plist.Add(new OCgp_Pnt(0, 0, 0));
            plist.Add(new OCgp_Pnt(0, 1000, 0));
            plist.Add(new OCgp_Pnt(1000, 1000, 0));

            SOLSAREL.Models.BendTool bendTool = new SOLSAREL.Models.BendTool();
            bendTool.CLR = clr;
            bendTool.Wall = 2;
            bendTool.OD = 30;
            bendTool.StrechFactor = 1.0;
            // The polyline corner sits at 1000, and a 90 degree bend at a radius of 300 uses 300
            // of each leg, leaving 700 straight on each side.
            int length1 = 1000 - clr;
            int length2 = 1000 - clr;
            // A quarter circle is 0.5·π·r, so with a stretch factor of 1.0 it is about 471.24, and
            // the total length is about 1871.24.
            double bentLength = 0.5 * clr * Math.PI * bendTool.StrechFactor;

            SOLSAREL.Models.FEXYZPoints points = new SOLSAREL.Models.FEXYZPoints(plist);
            // The bend is applied to the single inner point, so the point count stays at 3.
            points.MakeBendAll();
            Assert.AreEqual(3, points.PointCount, "Expect 3 points");
            var frame = SOLSAREL.Models.FEFrameMaker.MakeFrame(points, null, bendTool, false, null, null);
            Assert.IsNotNull(frame, "Expect frame");
            Assert.AreEqual(1, frame.BaseParts.Count, "Expect 1 part");
            var bentTube = frame.GetFirstBendTube();
            Assert.IsNotNull(bentTube, "Expect bent tube");
            // The unbent shape is still null here, so the length below must come from the bent
            // tube itself.
            Assert.IsNull(bentTube.UnbendedShape, "Expect bent shape is null");
            var camItem = ModelConvert.MakeCamItemFromBentTube(bentTube);
            Assert.IsNotNull(camItem, "Expect camItem");
            Assert.AreEqual(length1 + length2 + bentLength, camItem.Length, 0.001, "Invalid tube length");
        }

        /// <summary>
        /// Tests that convert from KFactor to StretchFactor
        /// </summary>
        [TestMethod, TestCategory("KFactor")]
        public void TestKFactorToStrechConvert()
        {
            SOLSAREL.Models.BendTool bendTool = new SOLSAREL.Models.BendTool() { CLR = 300, Wall = 2, OD = 30 };
            // A k factor below 0.5 moves the neutral axis inward and gives a stretch factor below
            // 1; a k factor above 0.5 gives one above 1.
            bendTool.StrechFactor = KFactorConvert.KFactorToStretchFactor(bendTool, 0.4);
            // negative sfactor
            Assert.IsTrue(bendTool.StrechFactor < 1.0, "Expect stretch factor smaller than 1");

            bendTool.StrechFactor = KFactorConvert.KFactorToStretchFactor(bendTool, 0.6);
            // positive sfactor
            Assert.IsTrue(bendTool.StrechFactor > 1.0, "Expect stretch factor greater than 1");
        }
    }
}
