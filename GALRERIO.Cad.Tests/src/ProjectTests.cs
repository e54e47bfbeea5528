/*
 * Tests for Project cover a four-tube closed square and the hook and T tube layouts built by
 * CadModelBuilder, each run through hole creation. Holes are made per tube by
 * TubeHoles.CreateHoles and stored back on the tube, so creation has to run before any check of
 * TubeHoles.
 */
using GALRERIO.Cad.CoreLib;
using System;
using System.Diagnostics;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using Microsoft.VisualStudio.TestTools.UnitTesting;


namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ProjectTests : CADTestBase
    {


        [TestMethod]
        [TestCategory("Project")]
        public void TestCreate()
        {
            Assert.IsNotNull(new Project());
        }

        [TestMethod]
        [TestCategory("Project")]
        public void TestTubeHoles()
        {

            // The four tubes trace the sides of a 100-unit square in the order p1→p2→p4→p3→p1, so
            // each tube ends where the next one starts and the loop closes.
            var project = new Project();
            var length = 100f;
            var p1 = Pnt(0, 0);
            var p2 = Pnt(length, 0);
            var p3 = Pnt(0, length);
            var p4 = Pnt(length, length);

            project.AddTube(CreateStraightCircularTube(p1, p2));
            project.AddTube(CreateStraightCircularTube(p2, p4));
            project.AddTube(CreateStraightCircularTube(p4, p3));
            project.AddTube(CreateStraightCircularTube(p3, p1));

            // Holes are created for every tube in one pass, and only then checked, so all four
            // tubes are already in the project when each CreateHoles call runs.
            foreach (var tube in project.Tubes)
            {
                tube.TubeHoles = TubeHoles.CreateHoles(tube);
            }
            foreach (var tube in project.Tubes)
            {
                Assert.IsNotNull(tube.TubeHoles, "Holes");
                Assert.IsNotNull(tube.TubeHoles.StartContour, "StartContour");
                Assert.IsNotNull(tube.TubeHoles.EndContour, "EndContour");
                // Each tube is expected to carry exactly two contours, the start and end ones
                // checked above.
                Assert.AreEqual(tube.TubeHoles.Count, 2);
            }
        }

        /// <summary>
        /// Builds a project whose frame tubes come from CadModelBuilder, using a length of 1000.
        /// </summary>
        protected Project CreateProjectWithFrame()
        {
            var p = new Project();
            var length = 1000f;
            CadModelBuilder.AddFrameTubes(p, length);
            return p;
        }

        /// <summary>
        /// Each tube's CreateHoles call is wrapped on its own in the StartTiming/StopTiming pair,
        /// so timings are per tube rather than per project.
        /// </summary>
        private void CreateHoles(Project project)
        {
            foreach (var tube in project.Tubes)
            {
                StartTiming();
                tube.TubeHoles = TubeHoles.CreateHoles(tube);
                StopTiming("TubeHoles");
            }
        }


        [TestMethod]
        [TestCategory("Project")]
        public void TestRecalcHookProject()
        {
            var project = new Project();
            CadModelBuilder.AddHookTubes(project);
            CalculateProject(project);
        }
        [TestMethod]
        [TestCategory("Project")]
        public void TestRecalcTProject()
        {
            var project = new Project();
            CadModelBuilder.AddTTubes(project);

            CalculateProject(project);
        }

        /// <summary>
        /// Runs hole creation over every tube, and passes as long as each tube ends with a non-null
        /// TubeHoles.
        /// </summary>
        private void CalculateProject(Project project)
        {
            Stopwatch _stopWatch = new Stopwatch();
            _stopWatch.Start();
            CreateHoles(project);
            _stopWatch.Stop();
            foreach (var tube in project.Tubes)
            {
                Assert.IsNotNull(tube.TubeHoles);
            }
        }

    }

}
