/*
 * Checks that a fresh collection's active project ends up holding two straight tubes built from
 * one rectangular profile, then empties the collection.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Model;
using SOLSAREL.ModelBase;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class CadProblemTests:CADTestBase
    {
        [TestMethod]
        [TestCategory("Project")]
        public void CreateProjectTest()
        {
            // With a bound of 1, the loop body runs exactly once.
            for (int i = 0; i < 1; i++)
            {
                var projects = new ProjectCollection();
                var p = MaterialDescription.CreateRectangularProfile(200, 100, 4, 8, "test");
                Assert.IsNotNull(p);
                Project proj = projects.NewProject();
                projects.ActiveProject = proj;

                // The direct cast throws if the builder returns something other than a Tube.
                Tube t = (Tube)CadModelBuilder.CreateStraightTube(XPnt(100), YPnt(100), p);
                Tube t1 = (Tube)CadModelBuilder.CreateStraightTube(XPnt(100), ZPnt(100), p);
                proj.AddTube(t);
                proj.AddTube(t1);
                Assert.AreEqual(proj.TubeCount, 2);
                projects.RemoveAllProjects();
            }
        }
    }
}
