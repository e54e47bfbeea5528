/*
 * Exercises a ProjectCollection built in the constructor. It starts with no active project, and
 * NewProject both sets one and raises ActiveprojectChanged exactly once. A Profile2D can also be
 * constructed.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.Models;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Tests;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class GALRERIOCadTests:CADTestBase
    {
        public GALRERIOCadTests()
        {
            // MSTest creates a new instance of the test class for every test method, so each test
            // starts from a freshly built collection with no active project.
            Projects = new ProjectCollection();
        }

        public ProjectCollection Projects { get; private set; }

        public TestContext MyTestContext { get; set; }


        [TestMethod]
        [TestCategory("Project")]
        public void TestCreate()
        {
            Assert.IsNotNull(Projects);
        }

        [TestMethod]
        [TestCategory("Project")]
        public void TestActiveProject()
        {
            Assert.IsNull(Projects.ActiveProject);
        }

        [TestMethod]
        [TestCategory("Project")]
        public void TestNewProject()
        {
            Assert.IsNull(Projects.ActiveProject);
            Projects.NewProject();
            Assert.IsNotNull(Projects.ActiveProject);
        }

        [TestMethod]
        [TestCategory("Project")]
        public void TestActiveProjectChangedOnNewProject()
        {
            var eo = new EventObserver();
            // The observer must be subscribed before NewProject is called. The count has to go
            // from 0 to exactly 1, so a missing raise or a second raise inside NewProject fails
            // the test.
            Projects.ActiveprojectChanged += eo.OnRaise;
            Assert.AreEqual<int>(0, eo.EventRaiseCount);
            Projects.NewProject();
            Assert.AreEqual<int>(1, eo.EventRaiseCount);
        }

        [TestMethod]
        [TestCategory("Project")]
        public void Profile2DTest()
        {
            Assert.IsNotNull(new Profile2D());
        }

        [TestMethod]
        [TestCategory("Project")]
        public void TestCadActiveProjectTest()
        {
            Assert.IsNull(Projects.ActiveProject);
        }

        /// <summary>
        /// Counts how many times its handler has run; the count starts at 0 and only OnRaise
        /// changes it.
        /// </summary>
        class EventObserver
        {
            public EventObserver()
            {
                EventRaiseCount = 0;
            }

            /// <summary>
            /// The (object, EventArgs) signature is what lets this handler be attached to
            /// ActiveprojectChanged.
            /// </summary>
            public void OnRaise(object sender, EventArgs args)
            {
                EventRaiseCount++;
            }

            public int EventRaiseCount { get; private set; }
        }

    }
}
