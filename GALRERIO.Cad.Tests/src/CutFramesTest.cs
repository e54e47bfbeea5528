/*
 * Builds two straight tube frames, registers one as the cutting tool for the other through an
 * FECutInfo in a shared FEDocument, and checks the cut result. The frames are added to the
 * document before FECutInfoUpdater.UpdateCuts runs, since the cut info is given only their IDs.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.Models;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Utils;


namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class CutFramesTest : CADTestBase
    {
        #region Additional test attributes

        [ClassInitialize]
        public static void InitBendMarkersTests(TestContext testContext)
        {
            InitTest(testContext);
        }

        #endregion

        [TestMethod]
        [TestCategory("CutFrames")]
        public void TestCutFrame()
        {
            BendTool tool1 = BendToolsLibrary.Instance.GetOrCreateRoundTool(40, 5, 300);
            BendTool tool2 = BendToolsLibrary.Instance.GetOrCreateRoundTool(20, 3, 300);
            // A frame from XPnt(0) to XPnt(1000) with the larger tool is cut by a frame with the
            // smaller tool running from XPnt(500) to (500,1000,0).
            FEFrame frameToCut = MakeStraightTubeFrame(XPnt(0), XPnt(1000), tool1);
            FEFrame cuttingFrame =  MakeStraightTubeFrame(XPnt(500), Pnt(500,1000,0),  tool2);
            FEDocument fEDocument = new FEDocument();
            fEDocument.AddChild(frameToCut);
            fEDocument.AddChild(cuttingFrame);
            FECutInfo fECutInfo = FECutInfo.New();
            // The second argument 0 is passed both for the tool and for the shape to cut.
            fECutInfo.AddTool(cuttingFrame.ID, 0);
            fECutInfo.AddShapeToCut(frameToCut.ID, 0);
            fEDocument.CutInfos.AddChild(fECutInfo);
            // Exactly one updated item is expected, and it must keep the ID of the frame that was
            // cut.
            FEXYZItemUpdateResult rr = FECutInfoUpdater.UpdateCuts(fEDocument, null);
            Assert.AreEqual(1, rr.Items.Count);
            FEFrame cutframe = rr.Items[0].NewItem as FEFrame;
            Assert.AreEqual(frameToCut.ID, cutframe.ID);
            var tube0 = cutframe.AllStraightParts().FirstOrDefault();
            // The first straight part of the cut frame is converted to a cam item, which must
            // carry 3 contours.
            var camItem = ModelConvert.MakeCamItemFromStraightPart(tube0);
            Assert.AreEqual(3, camItem.Contours.Count, "Expect 3 contours" );
        }

        /// <summary>
        /// Builds a two-point frame with a null second argument and the given tool.
        /// </summary>
        private static FEFrame MakeStraightTubeFrame(OCgp_Pnt p1, OCgp_Pnt p2, BendTool tool)
        {
            return FEFrameMaker.MakeFrame(new FEXYZPoints(new OCgp_Pnt[] { p1, p2 }), null, tool);
        }
    }
}
