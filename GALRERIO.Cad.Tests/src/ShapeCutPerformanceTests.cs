/*
 * Performance tests compare two ways of cutting ten cylinders out of one long base cylinder: one
 * boolean cut per tool, or a single call against all tools through OCUtils.CutShapesMakeCompund.
 * The constructor builds the base and the tool shapes, and each cut test overwrites baseShape with
 * its result. Each test therefore relies on MSTest making a fresh class instance, and so fresh
 * shapes, for every test method. Both cut paths end with the same check on the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ShapeCutPerformanceTests : CADTestBase
    {
        private static int numberOfCuttingCylinders = 10;
        private static double baseCylinderRadius = 100;
        /// <summary>
        /// With 10 tools and radius 100, the base is 3 × 100 × 10 = 3000 long, which leaves 300 per
        /// tool.
        /// </summary>
        private static double baseCylinderLength = 3 * baseCylinderRadius * numberOfCuttingCylinders;
        /// <summary>
        /// Tools are 10 smaller in radius than the base, giving 90.
        /// </summary>
        private static double cuttingCylinderRadius = baseCylinderRadius - 10;
        private static double cuttingCylinderLength = baseCylinderLength;

        private OCTopoDS_Shape baseShape;
        private List<OCTopoDS_Shape> cuttingShapes = new List<OCTopoDS_Shape>();
        Stopwatch _stopWatch = new Stopwatch();

        public ShapeCutPerformanceTests()
        {
            CreateShapes();
        }

        private void CreateShapes()
        {
            var cPoint = OCGP.Pnt();
            var dir = OCGP.ZDir();
            baseShape = CreateCylinder(baseCylinderRadius, baseCylinderLength, cPoint, dir);
            // The step is 3000 / 10 = 300, so tool i sits at distance 300·i along Z: 0, 300, …,
            // 2700.
            var step = baseCylinderLength / numberOfCuttingCylinders;
            CreateCuttingCylinders(cuttingShapes,cuttingCylinderRadius, cuttingCylinderLength, step, numberOfCuttingCylinders, cPoint, dir);
        }

        void StartTimer()
        {
            // Reset comes before Start so that each measurement covers only the code between
            // StartTimer and StopTimer.
            _stopWatch.Reset();
            _stopWatch.Start();
        }
        void StopTimer(string message)
        {
            _stopWatch.Stop();
        }
        [TestMethod]
        [TestCategory("OCC")]
        public void TestCreatesShapesAreValid()
        {
            Assert.AreEqual(numberOfCuttingCylinders, cuttingShapes.Count);
            Assert.IsNotNull(baseShape);
            OCTopAbs_ShapeEnum shapeType = baseShape.ShapeType();
            Assert.AreEqual(OCTopAbs_ShapeEnum.TopAbs_SOLID, shapeType, "BaseShape After Create");
        }

        [TestMethod]
        [TestCategory("OCC")]
        public void CutIndividualPerformanceTest()
        {
            StartTimer();
            // Each cut takes the previous result as its base, so the cuts run in list order.
            foreach (var shape in cuttingShapes)
            {
                baseShape = OCUtils.CutShape(baseShape, shape);
            }
            StopTimer("Individual cut");
            AssertCuttedBaseShapeIsValid();
        }

        [TestMethod]
        [TestCategory("OCC")]
        public void CutCompoundPerformanceTest()
        {
            StartTimer();

            baseShape = OCUtils.CutShapesMakeCompund(baseShape, cuttingShapes);
            StopTimer("Compound cut");
            AssertCuttedBaseShapeIsValid();
        }

        private void AssertCuttedBaseShapeIsValid()
        {
            Assert.IsNotNull(baseShape);
            OCTopAbs_ShapeEnum shapeType = baseShape.ShapeType();
            // A cut result is expected as a compound rather than a bare solid.
            Assert.AreEqual(OCTopAbs_ShapeEnum.TopAbs_COMPOUND, shapeType, "BaseShape After Cut");
            var solids = new List<OCTopoDS_Solid>(baseShape.Solids());
            // Exactly one solid must remain; a result split into more solids fails the test.
            Assert.AreEqual(1, solids.Count, "expected 1 solid in base");

        }

        /// <summary>
        /// Places numberOfShapes tools along direction at multiples of step from point. Each tool's
        /// own axis is the direction OCUtils.GetNormal returns for direction, not direction itself.
        /// </summary>
        private static void CreateCuttingCylinders(List<OCTopoDS_Shape> shapes, double radius, double length,double step, int numberOfShapes, OCgp_Pnt point, OCgp_Dir direction)
        {
            var normal = OCUtils.GetNormal(direction);
            for (int i = 0; i < numberOfShapes; i++)
            {
                var distance = i * step;
                OCgp_Pnt position = point.Translated(OCUtils.GetVec(direction,distance));
                OCTopoDS_Shape shape;
                shape = CreateCylinder(radius, length, position, normal);
                shapes.Add(shape);
            }
        }

        /// <summary>
        /// Builds a cylinder along Z at the origin, then moves it with a displacement that maps the
        /// origin/Z frame onto the frame at point with direction. The cylinder's base ends up at
        /// point and its axis follows direction.
        /// </summary>
        private static OCTopoDS_Shape CreateCylinder(double radius, double length, OCgp_Pnt point, OCgp_Dir direction)
        {
            OCTopoDS_Shape cylinder = CreateCylinderOnZ(radius, length);
            var ax31 = new OCgp_Ax3(OCGP.Pnt(), OCGP.ZDir());
            var ax32 = new OCgp_Ax3(point, direction);
            var trsf = new OCgp_Trsf();
            trsf.SetDisplacement(ax31, ax32);
            return cylinder.TransformShape(trsf);
        }

        /// <summary>
        /// Extrudes a circular face of the given radius along Z from 0 to length, which gives a
        /// cylinder starting at the origin.
        /// </summary>
        private static OCTopoDS_Shape CreateCylinderOnZ(double radius, double length)
        {
            var circularFace = OCUtils.CreateCircularFace(radius);
            var cylinder = OCUtils.MakePrism(circularFace, OCGP.ZDir(), 0, length);
            return cylinder;
        }
    }
}
