/*
 * Tests drive ObjectVisualizer nodes attached to a View3D and check the results through the view's
 * interactive context. Each node is created per subject or by name and holds OCC edges or shapes.
 * The tests cover shallow and deep Show and Hide, Clear, Remove, composed transformations and
 * selection modes. A simulated left click checks that the selected subject is reported back, and
 * GetGridPoint is checked for snapping onto an offset grid plane.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ViewTests
    {
        /// <summary>
        /// Empty subject type; the tests compare nodes and selections by reference to these
        /// instances.
        /// </summary>
        class Item { }

        /// <summary>A View3D whose left click can be made from the test.</summary>
        class ClickView : View3D
        {
            public void LeftClick()
            {
                var e = new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0);
                // Down then up at pixel (10,10) stands for one click; the test sets the context's
                // selection beforehand, so the pixel position is not what picks the object.
                OnMouseDown(e);
                OnMouseUp(e);
            }
        }

        /// <summary>
        /// Builds a 100-long segment parallel to Y at the given x, so edges at different x never
        /// overlap.
        /// </summary>
        static OCTopoDS_Edge Edge(double x) => new OCBRepBuilderAPI_MakeEdge(new OCgp_Pnt(x, 0, 0), new OCgp_Pnt(x, 100, 0)).Edge();

        [TestMethod]
        public void VisualizerShowsHidesAndReportsSelection()
        {
            // Only this test puts the view in a shown 400 by 300 form before clicking; the others
            // use a bare View3D.
            using (var form = new Form { Width = 400, Height = 300 })
            {
                var view = new ClickView { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                var visualizer = new ObjectVisualizer();
                view.AddVisualizer(visualizer);
                VisualizerEventArgs reported = null;
                visualizer.ObjectsSelected += (s, a) => reported = a;

                var item1 = new Item();
                var item2 = new Item();
                var ais1 = visualizer.GetOrCreateNodeBySubject(item1).AddEdge(Edge(0), Color.Red);
                var node2 = visualizer.GetOrCreateNodeBySubject(item2);
                var ais2 = node2.AddShape(Edge(50), Color.Gray, 0.5);
                // Asking again for the same subject returns the existing node instead of a new
                // one.
                Assert.AreSame(node2, visualizer.GetOrCreateNodeBySubject(item2));
                // Adding a shape does not display it; nothing is shown until Show is called.
                Assert.IsFalse(view.Context.IsDisplayed(ais1), "hidden until shown");

                visualizer.RootNode.Show();
                Assert.IsTrue(view.Context.IsDisplayed(ais1) && view.Context.IsDisplayed(ais2));
                // Hiding one node leaves its sibling's shapes displayed.
                node2.Hide();
                Assert.IsFalse(view.Context.IsDisplayed(ais2));
                Assert.IsTrue(view.Context.IsDisplayed(ais1));
                node2.Show();
                Assert.IsTrue(view.Context.IsDisplayed(ais2));

                view.Context.SetSelected(ais2);
                view.LeftClick();
                Assert.AreEqual(1, reported.SelectedObjects.Length);
                Assert.AreSame(item2, reported.SelectedObjects[0].SelectedObject);
                Assert.AreSame(item2, view.LookupSelectedObject<Item>());

                view.Context.ClearSelected();
                view.LeftClick();
                // With nothing selected, the handler still fires and gets an empty array rather
                // than null.
                Assert.AreEqual(0, reported.SelectedObjects.Length, "a click on empty space reports nothing selected");
                form.Close();
            }
        }

        [TestMethod]
        public void ClearKeepsChildrenAndRemoveTakesThemFromTheView()
        {
            var view = new View3D();
            var visualizer = new ObjectVisualizer(view);
            var node = visualizer.RootNode.GetOrCreateNodeByName("parent");
            var own = node.AddEdge(Edge(0), Color.Black);
            var child = node.AddChild(new Item()).AddEdge(Edge(10), Color.Black);
            node.Show();

            // Clear removes only the node's own shapes, while child nodes and their displayed
            // shapes stay; Remove then takes the node and its children out of the view.
            node.Clear();
            Assert.IsFalse(view.Context.IsDisplayed(own));
            Assert.IsTrue(view.Context.IsDisplayed(child));
            Assert.AreEqual(1, node.Children.Count());

            node.Remove();
            Assert.IsFalse(view.Context.IsDisplayed(child));
            Assert.IsFalse(visualizer.RootNode.Children.Any());
        }

        [TestMethod]
        public void DeepTransformationsComposeAndUnselectableNodesLeaveSelection()
        {
            var view = new View3D();
            var visualizer = new ObjectVisualizer(view);
            var node = visualizer.RootNode.AddChild(new Item());
            var ais = node.AddChildByName("child").AddEdge(Edge(0), Color.Black);
            var move = new OCgp_Trsf();
            move.SetTranslation(new OCgp_Vec(10, 0, 0));
            var turn = new OCgp_Trsf();
            turn.SetRotation(OCgp.OZ(), System.Math.PI / 2);
            // Transforms compose in call order: the origin is first moved to (10,0,0), then turned
            // 90 degrees about Z to (0,10,0), which the asserts check.
            node.SetTransformationDeep(move, true);
            node.SetTransformationDeep(turn, true);
            var p = new OCgp_Pnt(0, 0, 0).Transformed(ais.LocalTransformation());
            Assert.AreEqual(0, p.X(), 1e-9, "moved first, then turned");
            Assert.AreEqual(10, p.Y(), 1e-9);

            node.Show();
            Assert.IsTrue(view.Context.IsActivated(ais));
            // A selection mode of -1 deactivates the node's shapes for picking.
            node.SetSelectionMode(-1);
            Assert.IsFalse(view.Context.IsActivated(ais));
        }

        [TestMethod]
        public void GridPointIsSnappedOnTheGridPlane()
        {
            var view = new View3D { Width = 400, Height = 300 };
            view.GridDescription.XStep = 10;
            view.GridDescription.YStep = 10;
            view.GridDescription.Offset = 50;
            view.SetProjection(OCV3d_TypeOfOrientation.V3d_Zpos);
            // The view is 400 by 300, so the point is 13 pixels right and 27 up from centre. The
            // asserts expect these to snap to X 10 and Y 30 on the 10-step grid, with Z taken from
            // the offset of 50.
            var p = view.GetGridPoint(view.Width / 2 + 13, view.Height / 2 - 27);
            Assert.AreEqual(10, p.X(), 1e-9);
            Assert.AreEqual(30, p.Y(), 1e-9);
            Assert.AreEqual(50, p.Z(), 1e-9);
            view.SetProjection(OCV3d_TypeOfOrientation.V3d_Xpos);
            // Looking along X, the line of sight runs parallel to the XY grid plane, so there is
            // no intersection and the result is null.
            Assert.IsNull(view.GetGridPoint(200, 150), "a line of sight along the plane meets no grid point");
        }

        [TestMethod]
        public void ShowWithoutDeepLeavesChildrenHidden()
        {
            var view = new View3D();
            var node = new ObjectVisualizer(view).RootNode.AddChild(new Item());
            var own = node.AddEdge(Edge(0), Color.Black);
            var child = node.AddChildByName("child").AddEdge(Edge(10), Color.Black);
            // With false, Show affects only the node's own shapes; Hide(false) below likewise
            // leaves the child displayed.
            node.Show(false);
            Assert.IsTrue(view.Context.IsDisplayed(own));
            Assert.IsFalse(view.Context.IsDisplayed(child));
            node.Show();
            node.Hide(false);
            Assert.IsFalse(view.Context.IsDisplayed(own));
            Assert.IsTrue(view.Context.IsDisplayed(child));
        }
    }
}
