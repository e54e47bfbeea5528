using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static GALRERIO.Cad.Tests.TubeStuff;
using static GALRERIO.Cad.CCUtils.Support.DirectionTools;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class TubeInsert : CADTestBase
    {
        [ClassInitialize]
        static public void TubeInsertInit(TestContext testContext)
        {
            // Only the shared class setup; this class defines no test methods.
            InitTest(testContext);
        }
    }
}
