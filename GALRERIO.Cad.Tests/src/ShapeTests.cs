/*
 * Checks that a cylinder built by extruding a circular face can be written to and read back from a
 * memory stream through OCBRepTools; with no assertions, the test passes as long as neither call
 * throws.
 */
using System.IO;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ShapeTests : CADTestBase
    {
        [TestMethod]
        [TestCategory("OCC")]
        public void Test_Serialize_Cylinder()
        {
            OCTopoDS_Shape cylinder = CreateCylinderOnZ(50, 200);
            var strm = new MemoryStream();
            OCBRepTools.Write(cylinder, strm, null);
            // Rewinds the stream so Read starts at the data just written.
            strm.Position = 0;

            var newShape = new OCTopoDS_Shape();
            var builder = new OCBRep_Builder();
            // newShape is filled in place by Read, using the supplied builder.
            OCBRepTools.Read(newShape, strm, builder, null);
        }

        private static OCTopoDS_Shape CreateCylinderOnZ(double radius, double length)
        {
            var circularFace = OCUtils.CreateCircularFace(radius);
            var cylinder = OCUtils.MakePrism(circularFace, OCGP.ZDir(), 0, length);
            return cylinder;
        }
    }
}
