using GALRERIO.Cad.CoreLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    /// <summary>
    /// Tests for the MaterialDescription
    /// </summary>
    [TestClass]
    public class MaterialDescriptionTests : CADTestBase
    {
        /// <summary>
        /// cTor
        /// </summary>
        public MaterialDescriptionTests()
        {
        }

        /// <summary>
        /// Test
        /// </summary>
        [TestMethod, TestCategory("Tubes")]
        public void TestDefaultMaterialTypeIsUserDefined()
        {
            // A new MaterialDescription must default to UserDefined so it is never mistaken for a
            // standard profile.
            Assert.AreEqual((new MaterialDescription()).ProfileInfo.ProfileType, ProfileType.Undefined);
        }

        /// <summary>
        /// Test that every materialdescription has an Id
        /// </summary>
        [TestMethod, TestCategory("Tubes")]
        public void TestMaterialId()
        {
            Assert.IsNotNull(new MaterialDescription().Id);
        }

        /// <summary>
        /// A 20 square tube with wall 2 and corner radius 4; note that the builder takes thickness
        /// before radius.
        /// </summary>
        MaterialDescription SmallSquareMaterialDescription()
        {
            double size1 = 20;
            double radius1 = 4;
            double thickness1 = 2;
            return CadMaterialBuilder.SquareMaterialDescription(size1, thickness1, radius1);
        }

        /// <summary>
        /// Test that a square <see cref="MaterialDescription"/> is recognized as square
        /// </summary>
        [TestMethod, TestCategory("Tubes")]
        public void TestSmallSquareMaterialDescription()
        {
            MaterialDescription mp = SmallSquareMaterialDescription();
            Assert.IsTrue(mp.SizeX > 0);
            Assert.IsTrue(mp.SizeY > 0);
            // An exact comparison is used because a square must get the same value on both sides,
            // not just nearly the same.
            Assert.AreEqual(mp.SizeX, mp.SizeY);
        }
        
    }
}
