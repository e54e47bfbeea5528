/*
 * Reads wires from DXF test files through DxfImport, builds a Profile2D from them, and checks the
 * edge counts of its outer and inner contours. MakeProfileFromDxf returns null when no wires are
 * read, so the IsNotNull assertions report that case.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BELTETRA.OCDotNet;
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using SOLSAREL.Models;
using SOLSAREL.Dxf;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class DxfProfileTests : CADTestBase
    {
        [ClassInitialize]
        public static void InitTests(TestContext testContext)
        {
            InitCadTests(testContext);
        }

        [TestMethod]
        [TestCategory("DXF")]
        public void TestProfileFromDxf()
        {
            // The file with a hole must give 7 outer edges and exactly one inner edge.
            GALRERIO.Cad.CoreLib.Profile2D profile = MakeProfileFromDxf("profile_fantasie_with hole.dxf");
            Assert.IsNotNull(profile, "Expect profile");
            var outerEdges =
                profile.OuterContour.Wire.EdgesOfWire().ToList();
            Assert.AreEqual(7, outerEdges.Count, "Expect 7 outer edge's");
            Assert.IsTrue(
                profile.InnerContour.Wire.EdgesOfWire().ToList().Count == 1, "Expect 1 inner  edge"
            );
        }

        [TestMethod]
        [TestCategory("DXF")]
        public void TestProfileFromDxfNoInner()
        {
            // Same 7 outer edges, but this file must produce no inner contour.
            GALRERIO.Cad.CoreLib.Profile2D profile = MakeProfileFromDxf("profile_fantasie1.dxf");
            Assert.IsNotNull(profile, "Expect profile");
            var outerEdges =
                profile.OuterContour.Wire.EdgesOfWire().ToList();
            Assert.AreEqual(7, outerEdges.Count, "Expect 7 outer edge's");
            Assert.IsFalse(profile.HasInnerContour, "Expect no inner contours");
        }

        private GALRERIO.Cad.CoreLib.Profile2D MakeProfileFromDxf(string dxfFilename)
        {
            // The file name goes through GetDxfFile before the wires are read.
            List<OCTopoDS_Wire> wires = DxfImport.ReadWiresFromDxfFile(GetDxfFile(dxfFilename));
            if (wires == null)
            {
                return null;
            }
            return GALRERIO.Cad.CoreLib.Profile2D.ProfileFromWires(wires);
        }
    }
}
