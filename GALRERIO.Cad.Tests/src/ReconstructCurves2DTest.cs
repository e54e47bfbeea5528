/*
 * Both tests load a STEP shape from test resources, take the first tube found among its feature
 * candidates, flatten it with FlattMaker, and rebuild the 2D contours of the flattened holes with
 * ReconstructCurves2D, using a 0.01 error tolerance and the period of the tube profile's outer
 * contour. Each result is added to a named DebugShapes tree, mapped back through the flattening
 * transformation so it overlays the tube. One test covers a single hole; the other covers every
 * hole.
 */
using System.Drawing;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Commands;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Algorithms;
using GALRERIO.Cad.CoreLib.Import;
using SOLSAREL.AppFrameWork;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ReconstructCurves2DTest : CADTestBase
    {
        [ClassInitialize]
        public static void InitTests(TestContext testContext)
        {
            // Runs the base-class setup once, before any test in this class.
            InitTest(testContext);
        }


        [TestMethod, TestCategory("Tubes")]
        public void TestRectangularTubeHole5()
        {
            var debug = new DebugShapes("TestRectangularTube");
            var featureEdges = FeatureCandidates.Make(LoadShapeFromStepResource(GALRERIO.Cad.Tests.Resources.Shapes.Round1));
            // First() throws if no tube was collected from the shape.
            var tube = featureEdges.CollectTubes().First();
            debug.AddShape("Tube", tube.Shape, Color.Gray, 0.6);
            //Shell(local) 坐标系
            var tp = new ShellMakerInputParams();
            var flatResult = new FlattMaker().Make(tube, tp);
            debug.AddShape("flattResult.BoundedWire3D", flatResult.BoundedWire3D, Color.LightGray);
            var period = tube.Profile.OuterContour.Period;
            var errTol = 0.01;

            int i = 5;
            // The hole number is 1-based, so hole 5 reads FlatHoles[4]; this throws if fewer than
            // five holes were flattened.
            var flatHole = flatResult.FlatHoles[i - 1];
            var reContours = new ReconstructCurves2D().Make(flatHole, errTol, period);

            var debugHole = new DebugShapes($"Hole{i}");
            debug.AddSubShape(debugHole);

            var debugResult = ReconstructCurves2DDebug.Make(reContours, flatResult.Transformation, $"Reconstruct Hole{i}");
            debugHole.AddSubShape(debugResult);
            // The raw flat hole goes under the same hole node, beside its reconstruction, for
            // comparison.
            var hole = FlattMaker.MakeDebugShapes(flatHole, flatResult.Transformation, $"Flat Hole[{i}]");
            debugHole.AddSubShape(hole);
        }

        [TestMethod, TestCategory("Tubes")]
        public void TestRectangularTube()
        {
            var debug = new DebugShapes("TestRectangularTube");
            var shape = LoadShapeFromStepResource(GALRERIO.Cad.Tests.Resources.Shapes.Rectangular);
            debug.AddShape("Shape", shape, Color.Blue, 0.6);

            var featureEdges = FeatureCandidates.Make(shape);
            var tube = featureEdges.CollectTubes().First();
            debug.AddShape("Tube", tube.Shape, Color.Gray, 0.6);
            //Shell(local) 坐标系
            var tp = new ShellMakerInputParams();
            var flatResult = new FlattMaker().Make(tube, tp);
            debug.AddShape("flattResult.BoundedWire3D", flatResult.BoundedWire3D, Color.LightGray);
            var period = tube.Profile.OuterContour.Period;
            var errTol = 0.01;

            // 1-based counter, used only to name each hole's debug node.
            var i = 1;
            foreach (var flatHole in flatResult.FlatHoles)
            {
                var reContours = new ReconstructCurves2D().Make(flatHole, errTol, period);
                //== null,表示需跳过后续的算法
                var debugHole = new DebugShapes($"Hole{i}");                
                debug.AddSubShape(debugHole);
                // A null result means the later steps are skipped. The hole node is still kept,
                // but renamed, e.g. "Error Hole3".
                if (reContours != null)
                {
                    var debugResult = ReconstructCurves2DDebug.Make(reContours, flatResult.Transformation, $"Reconstruct Hole{i}");
                    debugHole.AddSubShape(debugResult);
                }
                else
                {
                    debugHole.Name = "Error " + debugHole.Name;
                }

                i++;
            }
        }


    }
}
