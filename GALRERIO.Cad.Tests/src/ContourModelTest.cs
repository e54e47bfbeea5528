/*
 * Declares a test class on CADTestBase that has no test methods.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ContourModelTest : CADTestBase
    {
    }
}
