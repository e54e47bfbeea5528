/*
 * Declares an MSTest class whose only member is a once-per-class initializer calling InitTest; it
 * holds no test methods.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class TubeInsert : CADTestBase
    {
        [ClassInitialize]
        static public void TubeInsertInit(TestContext testContext)
        {
            InitTest(testContext);
        }
    }
}
