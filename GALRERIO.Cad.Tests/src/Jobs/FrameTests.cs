/*
 * Drives the frame editor through its own user interface, as a user would. Open builds a shown
 * main window with ribbon and dock panel, then adds an empty ImportModel whose view is the frame
 * editor. The tests then click ribbon and tool-panel buttons and type into point boxes. Results
 * that the editor posts back later are awaited with Until, which pumps the message loop, while
 * modal dialogs are answered by the timer from Answer. Shared static state (the bend tool
 * selection, the licence level) is saved first and put back in finally blocks, so later tests see
 * it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using VelviZa.FrameEditor;
using WeifenLuo.WinFormsUI.Docking;
using static GALRERIO.Cad.Tests.TestWindows;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class FrameTests
    {
        /// <summary>
        /// Matches a button by its exact Text anywhere under parent, using Find from TestWindows.
        /// </summary>
        static Button Button(Control parent, string text) => Find<Button>(parent, b => b.Text == text);

        /// <summary>
        /// LINQ Single throws unless exactly one ribbon tab carries this text.
        /// </summary>
        static void Tab(AppContext app, string text) => app.Ribbon.ActiveTab = app.Ribbon.Tabs.Single(t => t.Text == text);

        /// <summary>Types into a box of the active tool's point editor and presses Return.</summary>
        static void Type(FormFrameEditor editor, string textBoxName, double value)
        {
            // Visible is part of the match, so a hidden box of the same name is not the one typed
            // into.
            var box = Find<TextBox>(editor.ActiveTool.GetPanel(), t => t.Name == textBoxName && t.Visible);
            // Formatted in the thread's culture, so 1.5 would become "1,5" under a comma culture;
            // the whole numbers typed here read the same everywhere.
            box.Text = value.ToString(System.Globalization.CultureInfo.CurrentCulture);
            // OnKeyDown is protected, so reflection raises the Return key directly on the box,
            // with no focus or real key press needed.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
        }

        /// <summary>Lets the editor's background updates post their results until done holds.</summary>
        static void Until(Func<bool> done)
        {
            // At most 250 rounds of 20 ms sleep, roughly five seconds plus event handling; it
            // stops early as soon as done holds.
            for (int i = 0; i < 250 && !done(); i++)
            {
                // Runs pending window messages, including work posted back to this thread through
                // the synchronization context.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // Checks once more after the loop, so a timeout fails the test instead of letting it
            // go on with stale state.
            Assert.IsTrue(done());
        }

        /// <summary>Answers each modal dialog that comes up with the given action.</summary>
        static Timer Answer(Action<Form> answer)
        {
            // A Windows Forms timer ticks on the UI thread, and a modal dialog's own message loop
            // keeps it ticking, so the dialog can be answered while ShowDialog blocks the test.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Every 100 ms the first visible modal form gets the answer; callers dispose the
                // returned timer through using, which stops it.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog != null)
                    answer(dialog);
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// The main window with a project, and a new frame added to it as "Create frame" adds one:
        /// an empty ImportModel, whose view opens the frame editor on it.
        /// </summary>
        static Form Open(AppContext app, out ImportModel model, out FormFrameEditor editor)
        {
            // Posts made through the current context then run on this thread, so Until's DoEvents
            // can deliver them.
            if (!(System.Threading.SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            BendToolsLibrary.Init();
            RegisterModelItems.Register();
            // Without this mapping FindViewForModel below would have no view type for an
            // ImportModel.
            JD2ViewRegister.Register(typeof(ImportModel), typeof(SOLSAREL.ImportView.ImportModelView));
            for (int i = 0; i < 60; i++)
                app.Images.Images.Add(new Bitmap(16, 16));
            var form = new Form { Width = 1200, Height = 800 };
            form.Controls.Add(app.MainDockPanel);
            form.Controls.Add(app.Ribbon);
            form.Show();
            // A fresh project per test; adding the model to it at the next step opens the model's
            // view.
            app.ViewManager = new JD2ViewManager(app) { Project = new JD2Project() };
            model = new ImportModel { Name = "Frame1" };
            app.ViewManager.Project.AddChild(model);
            // The model's view holds child views, and its active one is cast to the frame editor;
            // the cast throws if another view is active.
            editor = (FormFrameEditor)((ModelViewWithChildViews)app.ViewManager.FindViewForModel(model)).ActiveView;
            return form;
        }

        /// <summary>
        /// A tube from the origin to 500 along X: the add tool makes the frame from the second
        /// point and hands over to the edit tool.
        /// </summary>
        static void AddTube(AppContext app, FormFrameEditor editor)
        {
            Tab(app, "Tube");
            Button(app.Ribbon, "Add New Tube").PerformClick();
            // Starts the next point; typing 500 into the X box sets it.
            Button(editor.ActiveTool.GetPanel(), "Add Point").PerformClick();
            Type(editor, "textBoxAX", 500);
            // The frame appears only once the editor has processed the point, so the test waits
            // for it.
            Until(() => editor.Document.ItemsOfType<FEFrame>().Any());
        }

        [TestMethod]
        public void TubeFrameFromPointsEditedAndReprofiledIsAppliedToTheProject()
        {
            var app = new AppContext();
            // Saved so the shared library selection can be restored in the finally block below.
            var before = BendToolsLibrary.Instance.Selected;
            using (Open(app, out var model, out var editor))
            {
                var doc = editor.Document;
                AddTube(app, editor);
                // Appends a third point; typing 300 into its Y box gives it Y 300, and the check
                // after the wait reads that value back.
                Button(editor.ActiveTool.GetPanel(), "Add Point at end").PerformClick();
                Type(editor, "textBoxAY", 300);
                Until(() => doc.ItemsOfType<FEFrame>().Single().XyzPoints.PointCount == 3);
                Assert.AreEqual(300, doc.ItemsOfType<FEFrame>().Single().XyzPoints.Points.Last().GetPoint().Y(), 1e-6);

                // The corner point moves to X 400.
                Find<ListView>(editor.ActiveTool.GetPanel(), l => l.GetType().Name == "PointsListView").Items[1].Selected = true;
                // Item 1 is the corner point selected just above, so the X box now edits that
                // point.
                Type(editor, "textBoxAX", 400);
                Until(() => doc.ItemsOfType<FEFrame>().Single().XyzPoints.Points.ElementAt(1).GetPoint().X() == 400);

                // The active profile becomes a round 30 x 2 and is applied to the frame.
                var tool = new BendTool(30, 2, 90, "FrameTests 30x2");
                // The library instance is shared, so the selection is restored even if a click or
                // wait fails.
                BendToolsLibrary.Instance.Selected = tool;
                try
                {
                    Button(app.Ribbon, "Modify Profile").PerformClick();
                    Button(editor.ActiveTool.GetPanel(), "Apply to selected Tubes").PerformClick();
                    // Reference comparison: the frame must hold this very tool instance.
                    Until(() => doc.ItemsOfType<FEFrame>().Single().GetBendTool() == tool);
                }
                finally
                {
                    BendToolsLibrary.Instance.Selected = before;
                }

                // Writes the edited frame back to the model, where it is read from FrameItems.
                Button(app.Ribbon, "Apply and close").PerformClick();
                var frame = model.FrameItems.Single().Frame;
                // The end point stays where it was typed: 500, 300.
                CollectionAssert.AreEqual(new[] { 400, Math.Round(Math.Sqrt(100 * 100 + 300 * 300), 6) }, frame.AllStraightParts().Select(p => Math.Round(p.GetLength(), 6)).ToArray());
                Assert.AreEqual(30, frame.GetProfile().ProfileInfo.Diameter, 1e-6);
            }
        }

        /// <summary>
        /// An L of two tubes whose corner point is set to Miter: the mitre finds the corner where
        /// the tubes' axes meet and gives each tube its result, the fuse of its mitre piece and its
        /// rest, in place of its plain swept solid.
        /// </summary>
        [TestMethod]
        public void TwoTubesAtACornerSetToMiterAreMitered()
        {
            var app = new AppContext();
            using (Open(app, out _, out var editor))
            {
                var doc = editor.Document;
                AddTube(app, editor);
                Button(editor.ActiveTool.GetPanel(), "Add Point at end").PerformClick();
                Type(editor, "textBoxAY", 300);
                Until(() => doc.ItemsOfType<FEFrame>().Single().XyzPoints.PointCount == 3);
                // Before the mitre, each straight part's shape is a single solid.
                Assert.IsTrue(doc.ItemsOfType<FEFrame>().Single().AllStraightParts().All(p => p.Shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SOLID));

                Find<ListView>(editor.ActiveTool.GetPanel(), l => l.GetType().Name == "PointsListView").Items[1].Selected = true;
                var type = Find<ComboBox>(editor.ActiveTool.GetPanel(), c => c.Name == "comboBoxConType");
                type.SelectedItem = type.Items.Cast<object>().Single(i => i.ToString() == "Miter");
                // After the mitre both tubes carry a compound, the fuse of mitre piece and rest.
                Until(() => doc.ItemsOfType<FEFrame>().Single().AllStraightParts().Count(p => p.Shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_COMPOUND) == 2);
                Assert.AreEqual(ConnectionType.Mitter, doc.ItemsOfType<FEFrame>().Single().XyzPoints.Points.ElementAt(1).ConnectionType);
            }
        }

        [TestMethod]
        public void DxfOutlineIsInsertedAsAPlateOnTheGrid()
        {
            // A closed 200 x 100 outline drawn at 1000, 1000.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dxf");
            // Corners (1000,1000), (1200,1000), (1200,1100), (1000,1100), closed by flag 70 = 1,
            // so the plate is 200 x 100.
            File.WriteAllLines(file, new[] { "0", "SECTION", "2", "ENTITIES", "0", "LWPOLYLINE", "8", "0", "90", "4", "70", "1",
                "10", "1000", "20", "1000", "10", "1200", "20", "1000", "10", "1200", "20", "1100", "10", "1000", "20", "1100", "0", "ENDSEC", "0", "EOF" });
            var app = new AppContext();
            using (Open(app, out _, out var editor))
            using (Answer(dialog =>
            {
                // The file dialog's editable path box is a plain ComboBox, so subclasses are
                // skipped by the exact type test.
                Find<ComboBox>(dialog, c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = file;
                Button(dialog, "Open").PerformClick();
            }))
            {
                Tab(app, "Geometry");
                Button(app.Ribbon, "Add DXF").PerformClick();
                // Opens the modal file dialog, which the timer fills with the path and confirms.
                Button(editor.ActiveTool.GetPanel(), "Import DXF file").PerformClick();
                Button(editor.ActiveTool.GetPanel(), "Apply").PerformClick();

                var box = new OCBnd_Box();
                // The last argument false makes the box come from the shape's geometry rather than
                // a triangulation.
                OCBRepBndLib.Add(editor.Document.ItemsOfType<FEPlate>().Single().Shape, box, false);
                // The outline's lower corner is placed on the grid origin.
                Assert.AreEqual(0, box.CornerMin().Distance(new OCgp_Pnt(0, 0, 0)), 1e-6);
                Assert.AreEqual(0, box.CornerMax().Distance(new OCgp_Pnt(200, 100, 0)), 1e-6);
            }
            // Deleted after the using blocks, once the timer and window are disposed.
            File.Delete(file);
        }

        [TestMethod]
        public void ASecondTubeNeedsTheMultiTubeLicence()
        {
            var app = new AppContext();
            // The licence level is shared state, restored in the finally block.
            var level = LicensedFeatures.Instance.LicenseLevel;
            var refused = new List<string>();
            using (Open(app, out _, out var editor))
            using (Answer(dialog => { refused.Add(dialog.Text); dialog.Close(); }))
            {
                try
                {
                    LicensedFeatures.Instance.LicenseLevel = LicensedFeatures.FeatureLevels.FL_BASIC;
                    AddTube(app, editor);
                    // A second tube at basic level is refused with one dialog, and the edit tool
                    // that AddTube left stays active.
                    Button(app.Ribbon, "Add New Tube").PerformClick();
                    CollectionAssert.AreEqual(new[] { "More than 1 tubes is not licensed" }, refused);
                    Assert.AreEqual("Edit Frame", editor.ActiveTool.Name);

                    LicensedFeatures.Instance.LicenseLevel = LicensedFeatures.FeatureLevels.FL_MULTI_TUBE;
                    // At multi-tube level the add tool starts, and no new dialog is recorded.
                    Button(app.Ribbon, "Add New Tube").PerformClick();
                    Assert.AreEqual("Add new Tube", editor.ActiveTool.Name);
                    Assert.AreEqual(1, refused.Count);
                }
                finally
                {
                    LicensedFeatures.Instance.LicenseLevel = level;
                }
            }
        }

        /// <summary>
        /// A tube with a cut part that no cut info names: Remove Cut's rebuilds it without the cut,
        /// and undo brings the tube back with its cut part.
        /// </summary>
        [TestMethod]
        public void CutPartsRemovedByRemoveCutsComeBackOnUndo()
        {
            var app = new AppContext();
            using (Open(app, out _, out var editor))
            {
                var doc = editor.Document;
                AddTube(app, editor);
                var frame = doc.ItemsOfType<FEFrame>().Single();
                // The box spans X 450 to 550 around the tube's end at 500, so it overlaps the
                // tube's last 50.
                var box = new OCBRepPrimAPI_MakeBox(new OCgp_Pnt(450, -50, -50), new OCgp_Pnt(550, 50, 50)).Shape();
                frame.CutPartInfos.AddChild(new FECutPartInfo(box, frame.GetPaths(frame.AllStraightParts())));
                frame.ApplyCutParts();

                Button(app.Ribbon, "Cut Tubes").PerformClick();
                var entry = app.Ribbon.Tabs.SelectMany(t => t.Panels).SelectMany(p => p.Items).OfType<RibbonButton>()
                    .SelectMany(b => b.DropDownItems).First(i => i.Text == "Remove Cut's");
                ((ToolStripDropDown)entry.Canvas).Items.Cast<ToolStripItem>().First(i => i.Text == "Remove Cut's").PerformClick();
                // With one frame selected, the panel button's text counts 1 tube.
                editor.ActiveTool.SelectionMgr.SetSelected(new[] { frame });
                Button(editor.ActiveTool.GetPanel(), "Delete cuts for 1 tubes").PerformClick();
                Assert.AreEqual(0, doc.ItemsOfType<FEFrame>().Single().CutPartInfos.Count);

                editor.Undo();
                // Undo brings back the same frame instance, with its one cut info.
                Assert.AreSame(frame, doc.ItemsOfType<FEFrame>().Single());
                Assert.AreEqual(1, frame.CutPartInfos.Count);
            }
        }
    }
}
