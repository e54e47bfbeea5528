/*
 * Tests path addressing in a JD2Node tree. The test builds a small tree and checks that GetPath
 * gives the expected string from an ancestor to a descendant. It also checks that
 * GetOffspringByPath maps each string back to the same node and that a DeepClone keeps the same
 * names at those paths. CAD setup from CADTestBase runs once for the class before the test.
 */
namespace GALRERIO.Cad.Tests
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using GALRERIO.Cad.CoreLib;
    using SOLSAREL.AppFrameWork;
    using SOLSAREL.Models;

    [TestClass]
    public class NodeTests : CADTestBase
    {
        /// <summary>
        /// Runs once before any test in the class and passes the MSTest context to the shared CAD
        /// setup.
        /// </summary>
        [ClassInitialize]
        public  static void InitBendedTubesTestt(TestContext testContext)
        {
            InitCadTests(testContext);
        }
        
        [TestMethod, TestCategory("Nodes")]
        public void TestNodePath()
        {
            var root = JD2Node.MakeWithName("node1");
            var child1 = JD2Node.MakeWithName("child1");
            var child2 = JD2Node.MakeWithName("child2");
            var child3 = JD2Node.MakeWithName("child3");
            var child4 = JD2Node.MakeWithName("child4");
            // Tree: root has child1, child1 has child2 then child3, and child3 has child4; the
            // order of the AddChild calls fixes each child's index.
            child3.AddChild(child4);
            child1.AddChild(child2);
            child1.AddChild(child3);
            root.AddChild(child1);
            // Relative to child1, a path is a dot plus the zero-based child index, so child2,
            // added first, is .0 and child3, added second, is .1.
            Assert.AreEqual(".0", child1.GetPath(child2));
            Assert.AreEqual(".1", child1.GetPath(child3));
            Assert.AreEqual(child2, child1.GetOffspringByPath(".0"));
            Assert.AreEqual(child3, child1.GetOffspringByPath(".1"));

            // From root, paths have more segments; each string is checked in both directions,
            // through GetPath and through GetOffspringByPath.
            Assert.AreEqual(".0", root.GetPath(child1));
            Assert.AreEqual(".0.0", root.GetPath(child2));
            Assert.AreEqual(".1.0", root.GetPath(child3));
            Assert.AreEqual(".0.1.0", root.GetPath(child4));
            Assert.AreEqual(child1, root.GetOffspringByPath(".0"));
            Assert.AreEqual(child2, root.GetOffspringByPath(".0.0"));
            Assert.AreEqual(child3, root.GetOffspringByPath(".1.0"));
            Assert.AreEqual(child4, root.GetOffspringByPath(".0.1.0"));
            // The clone is checked by Name rather than by identity, since a deep clone holds its
            // own node objects.
            var rootCopy = root.DeepClone();
            Assert.AreEqual("child1", rootCopy.GetOffspringByPath(".0").Name);
            Assert.AreEqual("child2", rootCopy.GetOffspringByPath(".0.0").Name);
            Assert.AreEqual("child3", rootCopy.GetOffspringByPath(".1.0").Name);
            Assert.AreEqual("child4", rootCopy.GetOffspringByPath(".0.1.0").Name);
        }
    }

}
