/*
 * Checks only that constructing a ModelItem with a null argument yields an object.
 */
#region

using GALRERIO.Cad.CoreLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;

#endregion

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ModelItemTest
    {
        public TestContext TestContext { get; set; }

        [TestMethod, TestCategory("Utils")]
        public void ModelItemConstructorTest()
        {
            Assert.IsNotNull(new ModelItem(null));
        }
    }
}
