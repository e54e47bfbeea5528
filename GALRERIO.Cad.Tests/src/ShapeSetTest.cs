/*
 * Round-trip tests check that shared topology survives serialization. Two boxes and one edge from
 * each are written to a memory stream and read back, first through OCBRepTools_ShapeSet directly
 * and then through the project's ShapeSet wrapper. A test passes only if each reloaded edge is
 * found in its reloaded box's edge map while the original edges are not. This means the edges come
 * back as references into the restored solids, not as free copies.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.IO;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ShapeSetTest
    {
        [TestMethod]
        [TestCategory("OCC")]
        public void Test_BRepTools_ShapeSet()
        {
            var makeBox1 = new OCBRepPrimAPI_MakeBox(10.0, 10.0, 10.0);
            var shape1 = makeBox1.Shape();
            var makeBox2 = new OCBRepPrimAPI_MakeBox(20.0, 20.0, 20.0);
            var shape2 = makeBox2.Shape();
            Assert.IsTrue(shape1.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID);
            Assert.IsTrue(shape2.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID);

            var edges1 = new List<OCTopoDS_Edge>(shape1.Edges());
            var edges2 = new List<OCTopoDS_Edge>(shape2.Edges());
            // Takes the first edge of each box; the asserts confirm the membership check succeeds
            // on the originals before anything is serialized.
            var edge1 = edges1[0];
            var edge2 = edges2[0];
            Assert.IsTrue(IsSharedEdge(edge1, shape1));
            Assert.IsTrue(IsSharedEdge(edge2, shape2));

            var shapeSet = new OCBRepTools_ShapeSet(true);
            var memStream = new MemoryStream();
            // Shapes are added before Write(memStream) so that the table written first holds every
            // sub-shape the later per-shape writes refer to.
            shapeSet.Add(shape1);
            shapeSet.Add(shape2);

            // The stream holds the table first, then one entry per shape in this order, and the
            // reads below follow the same order.
            shapeSet.Write(memStream);
            shapeSet.Write(shape1, memStream);
            shapeSet.Write(shape2, memStream);
            shapeSet.Write(edge1, memStream);
            shapeSet.Write(edge2, memStream);

            // Rewinds the stream so reading starts at the table written first.
            memStream.Position = 0;

            // These empty shapes are filled in place by Read, and the IsNull asserts show that any
            // content they hold afterwards came from the stream.
            shape1 = new OCTopoDS_Shape();
            shape2 = new OCTopoDS_Shape();
            Assert.IsTrue(shape1.IsNull());
            Assert.IsTrue(shape2.IsNull());
            OCTopoDS_Edge edge3 = new OCTopoDS_Edge();
            OCTopoDS_Edge edge4 = new OCTopoDS_Edge();
            var shapeSet2 = new OCBRepTools_ShapeSet(GALRERIO.Cad.CCUtils.OCCBuilder.BRepBuilder, false);
            // Reading the table first rebuilds the sub-shapes that the following per-shape reads
            // resolve against.
            shapeSet2.Read(memStream);
            shapeSet2.Read(shape1, memStream);
            shapeSet2.Read(shape2, memStream);
            shapeSet2.Read(edge3, memStream);
            shapeSet2.Read(edge4, memStream);

            Assert.IsFalse(shape1.IsNull());
            Assert.IsFalse(shape2.IsNull());

            Assert.IsTrue(shape1.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID);
            Assert.IsTrue(shape2.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID);


            Assert.IsTrue(IsSharedEdge(edge3, shape1));
            Assert.IsTrue(IsSharedEdge(edge4, shape2));
            // The original edges belong to the old boxes, not the rebuilt ones, so they must not
            // be found.
            Assert.IsFalse(IsSharedEdge(edge1, shape1));
            Assert.IsFalse(IsSharedEdge(edge2, shape2));

        }

        [TestMethod]
        [TestCategory("OCC")]
        public void Test_ShapeSet()
        {
            var makeBox1 = new OCBRepPrimAPI_MakeBox(10.0, 10.0, 10.0);
            var shape1 = makeBox1.Shape();
            var makeBox2 = new OCBRepPrimAPI_MakeBox(20.0, 20.0, 20.0);
            var shape2 = makeBox2.Shape();
            Assert.IsTrue(shape1.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID);
            Assert.IsTrue(shape2.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID);

            var edges1 = new List<OCTopoDS_Edge>(shape1.Edges());
            var edges2 = new List<OCTopoDS_Edge>(shape2.Edges());
            var edge1 = edges1[0];
            var edge2 = edges2[0];
            Assert.IsTrue(IsSharedEdge(edge1, shape1));
            Assert.IsTrue(IsSharedEdge(edge2, shape2));

            // The wrapper stores all four items in one StoreToStream call. Loaded items are read
            // back by index in the order they were added, and ShapeSet.Edge turns a stored entry
            // back into an edge.
            var shapeSet = new ShapeSet();
            var memStream = new MemoryStream();
            shapeSet.Add(shape1);
            shapeSet.Add(shape2);
            shapeSet.Add(edge1);
            shapeSet.Add(edge2);

            shapeSet.StoreToStream(memStream);

            memStream.Position = 0;

            var loadedShapeSet = ShapeSet.LoadFromStream(memStream);
            shape1 = loadedShapeSet[0];
            shape2 = loadedShapeSet[1];
            OCTopoDS_Edge edge3 = ShapeSet.Edge(loadedShapeSet[2]);
            OCTopoDS_Edge edge4 = ShapeSet.Edge(loadedShapeSet[3]);

            Assert.IsFalse(shape1.IsNull());
            Assert.IsFalse(shape2.IsNull());

            Assert.IsTrue(shape1.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID);
            Assert.IsTrue(shape2.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID);

            Assert.IsTrue(IsSharedEdge(edge3, shape1));
            Assert.IsTrue(IsSharedEdge(edge4, shape2));
            Assert.IsFalse(IsSharedEdge(edge1, shape1));
            Assert.IsFalse(IsSharedEdge(edge2, shape2));

        }
        /// <summary>
        /// Tests membership in the shape's map of edges, so a result of true means the edge is a
        /// sub-shape of that very shape; an edge with the same geometry from another shape does not
        /// count.
        /// </summary>
        public bool IsSharedEdge(OCTopoDS_Edge edge, OCTopoDS_Shape shape)
        {

            return shape.MapEdges().Contains(edge);
        }


    }
}
