/*
 * Builds tube and plate CAM jobs in code, hosts the application's dock panel and ribbon in a
 * ViewHostForm, and drives the job views through their visible buttons, tool panels and dialogs as
 * a user would. Open registers the view types, adds the job to a new project and takes the view
 * the view manager created for it; Button, Box, ClickMenu and NestAll then find controls by their
 * text or label. Answering runs a UI timer that hands each newly shown form to the next queued
 * answer, so a modal dialog opened by a click is answered while that click is still running. Until
 * pumps the message loop while waiting for work such as the post processor writing its file. Tests
 * that change PostLibrary.Instance's selected post or LicensedFeatures.Instance's level put the
 * old values back in finally blocks, since these static instances outlive one test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Plates;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamView;
using SOLSAREL.CutAnimationView;
using SOLSAREL.Dxf;
using SOLSAREL.Models;
using SOLSAREL.NCCode;
using SOLSAREL.PlateCamView;
using SOLSAREL.Post;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;
using WeifenLuo.WinFormsUI.Docking;
using static GALRERIO.Cad.Tests.TestWindows;

namespace GALRERIO.Cad.Tests
{
    /// <summary>
    /// The CAM views as FormMain opens them: a job added to the project gets its registered view
    /// through the view manager; the jobs run from its ribbon, tool panels and dialogs.
    /// </summary>
    [TestClass]
    public class CamViewsTests
    {
        /// <summary>
        /// The N format gives 32 hex digits without dashes, so each call makes a new name such as
        /// CamViewsTests&lt;guid&gt;.dxf in the temp folder; only the path is made, not the file.
        /// </summary>
        static string TempPath(string name) => Path.Combine(Path.GetTempPath(), "CamViewsTests" + Guid.NewGuid().ToString("N") + name);

        /// <summary>
        /// Only a visible button matches, and the search stays under the given parent, so the
        /// ribbon's Nest Tubes and the panel's Nest Tubes are told apart by the parent passed in. A
        /// missing button fails the test with its text rather than with a NullReferenceException.
        /// </summary>
        static Button Button(Control parent, string text) => Find<Button>(parent, b => b.Text == text && b.Visible)
            ?? throw new AssertFailedException("no button " + text);

        /// <summary>
        /// Returns null when no box has that label; callers set Value straight away, so a changed
        /// label shows up as a NullReferenceException.
        /// </summary>
        static UnitTextBox Box(Control parent, string label) => Find<UnitTextBox>(parent, b => b.LabelText == label);

        /// <summary>
        /// Polls the condition every 20 ms by wall clock and fails with "timed out" once the given
        /// seconds, 60 by default, have passed.
        /// </summary>
        static void Until(Func<bool> done, int seconds = 60)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.IsTrue(DateTime.Now < end, "timed out");
                // Pumping messages here lets the Answering timer tick and queued BeginInvoke calls
                // run on this thread; without it the condition could never change while the UI
                // thread waits.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Runs the action and answers the dialogs it opens, one answer per dialog in turn; a
        /// dialog past the answers is closed and fails the test.
        /// </summary>
        static void Answering(Action action, params Action<Form>[] answers)
        {
            // Answers are used in the order the dialogs appear: the first new form gets the first
            // answer.
            var queue = new Queue<Action<Form>>(answers);
            // Forms already open before the action, the host window among them, count as seen, so
            // only forms shown afterwards are treated as dialogs.
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var unexpected = new List<string>();
            // A Windows Forms timer ticks through the message loop, including the nested loop of a
            // modal ShowDialog, which is how an answer reaches a dialog opened inside action()
            // before action() returns.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The most recently opened visible unseen form is taken; at most one dialog is
                    // handled per tick.
                    var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !seen.Contains(f));
                    if (dialog == null)
                        return;
                    // Marking the form seen before answering keeps a dialog that is still visible
                    // on the next tick from being answered twice.
                    seen.Add(dialog);
                    if (queue.Count > 0)
                        queue.Dequeue()(dialog);
                    else
                    {
                        // The unexpected dialog is closed so its modal loop ends and the test can
                        // get on to the assert below, which reports its title.
                        unexpected.Add(dialog.Text);
                        dialog.Close();
                    }
                };
                timer.Start();
                action();
                // Waits until every answer has been used, at most 30 seconds; the timer is
                // disposed when the using block ends.
                Until(() => queue.Count == 0, 30);
            }
            Assert.AreEqual(0, unexpected.Count, "unexpected dialogs: " + string.Join(", ", unexpected));
        }

        /// <summary>
        /// The answer clicks the dialog's visible button with that text.
        /// </summary>
        static Action<Form> Press(string text) => f => Button(f, text).PerformClick();

        /// <summary>Types the path as the file name of a file dialog and saves.</summary>
        static Action<Form> SaveAs(string path) => f =>
        {
            // The file name box of a file dialog is an editable combo box whose type is exactly
            // ComboBox; the exact type check leaves out derived combo boxes. The typed full path
            // is what Save then uses.
            Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
            Press("Save")(f);
        };

        /// <summary>
        /// Opens a ribbon drop-down by its button and clicks one of its entries by text.
        /// </summary>
        static void ClickMenu(Ribbon ribbon, string parent, string item)
        {
            // Pressing the parent button shows its drop-down, so the entry's Canvas exists for the
            // click below.
            Button(ribbon, parent).PerformClick();
            // Searches the drop-down items of every ribbon button in every tab and panel; First
            // throws if no entry has the text. The click then goes to the item with that text on
            // the shown canvas.
            var entry = ribbon.Tabs.SelectMany(t => t.Panels).SelectMany(p => p.Items).OfType<RibbonButton>()
                .SelectMany(b => b.DropDownItems).First(i => i.Text == item);
            ((ToolStripDropDown)entry.Canvas).Items.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick();
        }

        /// <summary>
        /// A circle of radius 20 centred on (x, 0, 0) with its axis along X, so it goes round a 40
        /// tube that lies along the X axis.
        /// </summary>
        static OCTopoDS_Wire Ring(double x) => new OCBRepBuilderAPI_MakeWire(new OCBRepBuilderAPI_MakeEdge(
            new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(x, 0, 0), OCgp.DX()), 20)).Edge()).Wire();

        /// <summary>A round 40x2 tube part along X with a cut ring 5 from each end.</summary>
        static TubeCamItem MakeTubePart(string name, double length)
        {
            // The ends are the rings at x = 0 and x = length; both parts use the circular 40, 2
            // profile.
            var part = new FETubeStraightPart(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(length, 0, 0), OCgp.DZ(),
                OCCBuilder.MakeCompound(new OCTopoDS_Shape[] { Ring(0), Ring(length) }), MaterialProfile2D.CreateCircularProfle(40, 2)) { Name = name };
            // The two marker rings, at 5 and length − 5 (5 and 595 for the 600 Rail), give each
            // tube its contours: the reset test expects four contours over the two tubes, and the
            // DXF export reads back two wires.
            part.MarkerWires.AddChild(new FEMarkerWire(Ring(5)));
            part.MarkerWires.AddChild(new FEMarkerWire(Ring(length - 5)));
            // The part goes through ModelConvert twice: first to a tube item, then to a
            // TubeCamItem.
            return ModelConvert.ToTubeCamItem(ModelConvert.MakeTubeItem(part));
        }

        /// <summary>
        /// A tube job of two parts, with a plasma operation on every layer cutting with the shipped
        /// machine's default material.
        /// </summary>
        static TubeCamModel MakeTubeJob()
        {
            // Model item types are registered before any item is made.
            RegisterModelItems.Register();
            var items = new[] { MakeTubePart("Rail", 600), MakeTubePart("Beam", 900) };
            // The model takes its profile from the first item; both parts share the same profile.
            var model = new TubeCamModel(items[0].ProfileInfo);
            model.AddUniqueCamItems(items);
            // Operations are added after the items, so each layer the items bring gets one.
            TestWindows.AddPlasmaOperations(model);
            return model;
        }

        /// <summary>
        /// The main window with a project; the job added to it opens in the view FormMain registers
        /// for its type.
        /// </summary>
        static Form Open<TView>(AppContext app, JD2Model job, out TView view) where TView : ModelView
        {
            // Test threads may have no synchronization context; installing the Windows Forms one
            // lets continuations posted by the views run on this thread when Until or DoEvents
            // pumps messages.
            if (!(System.Threading.SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The view manager picks the view class for a model from these registrations when the
            // job is added below; a cast in the caller fails if the registered view is not TView.
            JD2ViewRegister.Register(typeof(TubeCamModel), typeof(TubeCamModelView));
            JD2ViewRegister.Register(typeof(PlateCamModel), typeof(PlateCamModelView));
            JD2ViewRegister.Register(typeof(CamAnimationModel), typeof(TubeAnimationView));
            // Gives the shared image list 60 blank entries, so controls that pick icons by index
            // up to 59 find an image.
            for (int i = 0; i < 60; i++)
                app.Images.Images.Add(new Bitmap(16, 16));
            var form = new ViewHostForm { Width = 1400, Height = 900 };
            form.Controls.Add(app.MainDockPanel);
            form.Controls.Add(app.Ribbon);
            // The window is shown before the view manager and project exist, so the view for the
            // job is created inside a window that already has its handles.
            form.Show();
            // Each call starts a new project, so jobs from earlier tests are not in it.
            app.ViewManager = new JD2ViewManager(app) { Project = new JD2Project() };
            form.ViewManager = app.ViewManager;
            app.ViewManager.Project.AddChild(job);
            // The cast throws when the view made for the job is not of the requested type.
            view = (TView)app.ViewManager.FindViewForModel(job);
            // Lets pending layout and attach messages run before the caller clicks anything.
            Application.DoEvents();
            return form;
        }

        /// <summary>Nests all tubes on raw tubes of 6000 with the nest tool.</summary>
        static void NestAll(AppContext app, TubeCamModelView view)
        {
            // The ribbon button starts the nest tool; its settings panel is taken from the view's
            // ActiveTool.
            Button(app.Ribbon, "Nest Tubes").PerformClick();
            var panel = view.ActiveTool.GetPanel();
            // With a 6000 raw length, 50 at the end and 20 between tubes, the 600 Rail and 900
            // Beam need 50 + 600 + 20 + 900 = 1570, so both fit on one raw tube and one nesting
            // results.
            Box(panel, "Raw length").Value = 6000;
            Box(panel, "Space at tube end").Value = 50;
            Box(panel, "Space between tubes").Value = 20;
            Button(panel, "Nest Tubes").PerformClick();
        }

        [TestMethod]
        public void TubeJobOpensItsViewAndNestsAndClearsTheTubes()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            using (Open(app, job, out TubeCamModelView view))
            {
                Assert.AreSame(job, view.Model);
                Assert.IsNotNull(job.Material, "a material is picked when the view attaches");

                NestAll(app, view);
                var nest = job.NestTubes.Nestings.Single();
                // Each tube of the job appears once in the nesting, matched by ID against RefId.
                CollectionAssert.AreEquivalent(job.Tubes.Children.Select(t => t.ID).ToList(), nest.Tubes.Select(t => t.RefId).ToList());
                // Position is measured from the nest's Offset, so the first tube's raw position is
                // Position + Offset.
                Assert.AreEqual(50, nest.Tubes.Min(t => t.Position) + nest.Offset, 1e-6);

                Button(app.Ribbon, "Clear all nestings").PerformClick();
                // Clearing empties the nesting but keeps it, while removing deletes it; Undo then
                // brings back only the removed nesting.
                Assert.AreEqual(0, job.NestTubes.Nestings.Single().Count, "cleared but kept");
                Button(app.Ribbon, "Remove all nestings").PerformClick();
                Assert.AreEqual(0, job.NestTubes.Count);
                Button(app.Ribbon, "Undo").PerformClick();
                Assert.AreEqual(1, job.NestTubes.Count);
            }
        }

        [TestMethod]
        public void NestTubeIsSplitAndUnsplit()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            using (Open(app, job, out TubeCamModelView view))
            {
                NestAll(app, view);
                Button(app.Ribbon, "Split Tube").PerformClick();
                var panel = view.ActiveTool.GetPanel();
                // A split at distance 400 along the nested raw tube.
                Box(panel, "Distance: ").Value = 400;
                Button(panel, "Split Tube").PerformClick();
                // The active nest is cast to a tube nest to read its split state.
                var nest = (TubeCamNestTube)job.NestTubes.ActiveNest;
                Assert.IsTrue(nest.IsSPlitTube());

                // Unsplit works from the ribbon alone, without a panel value.
                Button(app.Ribbon, "Unsplit Tube").PerformClick();
                Assert.IsFalse(((TubeCamNestTube)job.NestTubes.ActiveNest).IsSPlitTube());
            }
        }

        [TestMethod]
        public void NestSpacingAndXOriginChange()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            using (Open(app, job, out TubeCamModelView view))
            {
                NestAll(app, view);
                Button(app.Ribbon, "Change Nest Spacing").PerformClick();
                var panel = view.ActiveTool.GetPanel();
                Box(panel, "Space at tube end").Value = 100;
                Box(panel, "Space between tubes").Value = 30;
                Button(panel, "Apply Spacings").PerformClick();
                var nest = job.NestTubes.Nestings.Single();
                var placed = nest.Tubes.OrderBy(t => t.Position).ToList();
                // After sorting by position, the first tube must start 100 into the raw tube. If
                // the 600 Rail comes first, the Beam starts at 100 + 600 + 30 = 730.
                Assert.AreEqual(100, placed[0].Position + nest.Offset, 1e-6);
                // The gap is the next tube's start minus the end of the one before it: Position −
                // (Position + Length).
                Assert.AreEqual(30, placed[1].Position - placed[0].Position - placed[0].Length, 1e-6);

                Button(app.Ribbon, "Change Origin").PerformClick();
                panel = view.ActiveTool.GetPanel();
                // The radio button is found by its text.
                Find<RadioButton>(panel, r => r.Text == "Place at tube end").Checked = true;
                Button(panel, "Apply").PerformClick();
                nest = job.NestTubes.Nestings.Single();
                // With the origin at the tube end, the offset equals the raw length, 6000 here.
                Assert.AreEqual(nest.RawLength, nest.Offset, 1e-6);
                Assert.AreEqual(100, nest.Tubes.Min(t => t.Position) + nest.Offset, 1e-6, "the parts stay on the raw tube");
            }
        }

        /// <summary>
        /// Adjust nesting moves the tubes picked in the nest view (as a click there selects them)
        /// by the displacement typed in.
        /// </summary>
        [TestMethod]
        public void PickedNestTubeIsMovedByAdjustNesting()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            using (Open(app, job, out TubeCamModelView view))
            {
                NestAll(app, view);
                Button(app.Ribbon, "Adjust Nesting").PerformClick();
                var panel = view.ActiveTool.GetPanel();
                // Takes the tube furthest along the raw tube.
                var picked = job.NestTubes.Nestings.Single().Tubes.OrderBy(t => t.Position).Last();
                // The position is kept before the move, since the tube object may be replaced; the
                // check below looks the tube up again by ID.
                double position = picked.Position;
                // The selection is made through the view's selection manager, as a click in the
                // nest view makes it.
                view.SelectionMgr.ToggelSelection(picked);
                Box(panel, "Displacement").Value = 100;
                // The button text carries the selection count, so this button is found only when
                // exactly one tube is selected.
                Button(panel, "Apply to 1 tubes").PerformClick();
                Assert.AreEqual(position + 100, job.NestTubes.Nestings.Single().GetFirstById(picked.ID).Position, 1e-6);
            }
        }

        /// <summary>
        /// The 3D part view paints the selected tubes aqua, and gray again once they are deselected.
        /// </summary>
        [TestMethod]
        public void TubesSelectedInThePartViewAreHighlightedUntilDeselected()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            using (Open(app, job, out TubeCamModelView view))
            {
                // Takes the first 3D part view inside the tube view.
                var partView = Find<PartView3D>(view, p => true);
                // Visualizer is not public, so it is read by reflection; if it is renamed,
                // GetProperty returns null and the call fails.
                var visualizer = (GALRERIO.Cad.View.ObjectVisualizer)typeof(PartView3D).GetProperty("Visualizer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(partView);
                // Reads the red part of the colour of the single displayed shape for the tube's
                // node. Aqua has red 0, and gray is 128/255 ≈ 0.502.
                double Red(TubeCamItem tube) => visualizer.RootNode.GetNodeBySubject(tube).AisShapes.Single().Color().Red();
                var tubes = job.Tubes.Children.ToList();

                view.SelectionMgr.ToggelSelection(tubes[0]);
                Assert.AreEqual(0, Red(tubes[0]), 1e-6, "aqua");
                view.SelectionMgr.UnSelectAll();
                Assert.AreEqual(Color.Gray.R / 255.0, Red(tubes[0]), 1e-6, "gray again");
            }
        }

        /// <summary>
        /// The reset buttons of the Contours panel take the contours back to their own start, after
        /// start points were picked on them: of the selected contour, of the active tube, then of all.
        /// </summary>
        [TestMethod]
        public void PickedStartPointsAreResetBySelectionActiveTubeAndAll()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            using (Open(app, job, out TubeCamModelView view))
            {
                // The list is taken tube by tube, two contours each, so the positions checked
                // below are Rail's two and then Beam's two.
                var contours = job.Tubes.Children.SelectMany(t => t.Contours.Children).ToList();
                foreach (var tube in job.Tubes.Children)
                    foreach (var contour in tube.Contours.Children.ToList())
                    {
                        // As the start point tool puts it: the opposite side of the ring.
                        var param = contour.ContourParameters.DeepClone();
                        // Mirroring about the X axis through the origin maps (x, y, z) to (x, −y,
                        // −z); for a ring round the X axis this is the point opposite the first
                        // path point.
                        param.StartPointInfo = new StartPointInfo(contour.Path.Points.First().Point.Mirrored(new OCgp_Ax1(new OCgp_Pnt(), OCgp.DX())));
                        tube.UpdateContour(contour, param, job.Layers, job.Operations);
                    }
                // A ring's default start is the middle of its longest segment, which any of its equal
                // segments may be: a reset contour is one without a picked start.
                bool AtOwnStart(ContourItem c) => !c.HasStartPointInfo;
                Assert.IsFalse(contours.Any(AtOwnStart), "picked");

                // Selection is set on the contour directly, not through a click.
                contours[0].Selected = true;
                Button(app.Ribbon, "Reset Startpoints for Selected Contours").PerformClick();
                CollectionAssert.AreEqual(new[] { true, false, false, false }, contours.Select(AtOwnStart).ToArray());

                // Making Beam the active tube limits the next reset to contours 3 and 4; contour 1
                // stays reset from before.
                job.ActiveTube = job.Tubes.Children.Last();
                Button(app.Ribbon, "Reset start points for active tube").PerformClick();
                CollectionAssert.AreEqual(new[] { true, false, true, true }, contours.Select(AtOwnStart).ToArray());

                Button(app.Ribbon, "Reset all startpoints").PerformClick();
                Assert.IsTrue(contours.All(AtOwnStart));
            }
        }

        [TestMethod]
        public void ContoursOfTheActiveTubeAreReordered()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            using (Open(app, job, out TubeCamModelView view))
            {
                // The order is copied before the change, since the children list is reordered in
                // place.
                var before = job.ActiveTube.Contours.Children.ToList();
                Button(app.Ribbon, "Order Contours").PerformClick();
                var panel = view.ActiveTool.GetPanel();
                Button(panel, "Select all").PerformClick();
                // The button text carries the selected count, so it is found only once Select all
                // has picked both contours.
                Button(panel, "Reverse Order 2 items").PerformClick();
                // Enumerable.Reverse is called statically because List<T>.Reverse would reverse
                // the list in place and return nothing.
                CollectionAssert.AreEqual(Enumerable.Reverse(before).ToList(), job.ActiveTube.Contours.Children.ToList());
            }
        }

        /// <summary>
        /// Behind the licence gate the post processor runs for every nest tube (here one, so the
        /// file is asked first) and the G-code is written to that file; the cut animation of the
        /// nest then steps through the traject's path points.
        /// </summary>
        [TestMethod]
        public void PostRunsBehindTheLicenceGateSavesTheGCodeAndIsAnimated()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            // The selected post and the licence level belong to static instances, so they are
            // saved here and restored in finally.
            var lib = PostLibrary.Instance;
            var selected = lib.SelectedPP;
            var level = LicensedFeatures.Instance.LicenseLevel;
            var file = TempPath(".ngc");
            try
            {
                // Makes a post from a template under a test name.
                lib.MakeFromTemplate("CamViewsTests_Post");
                using (Open(app, job, out TubeCamModelView view))
                {
                    NestAll(app, view);
                    var nest = job.NestTubes.Nestings.Single();
                    // FL_ADVANCED is below the gate: the one dialog that appears is closed, and no
                    // post result is made.
                    LicensedFeatures.Instance.LicenseLevel = LicensedFeatures.FeatureLevels.FL_ADVANCED;
                    Answering(() => Button(app.Ribbon, "Run Post Processor").PerformClick(), f => f.Close());
                    Assert.IsNull(nest.PostResult, "not licensed: no post");

                    LicensedFeatures.Instance.LicenseLevel = LicensedFeatures.FeatureLevels.FL_INDUSTRIAL;
                    // At FL_INDUSTRIAL the click asks for a file, and the save dialog is answered
                    // with the temp path.
                    Answering(() => Button(app.Ribbon, "Run Post Processor").PerformClick(), SaveAs(file));
                    // The file may be written after the click returns, so the test waits for it.
                    Until(() => File.Exists(file));
                    Assert.IsTrue(nest.HasValidGCode());
                    Assert.AreEqual(nest.PostResult.GCode, File.ReadAllText(file));
                    Assert.IsTrue(nest.PostResult.CodeLines.Contains("M2 (Program end)"));

                    // Animate adds a CamAnimationModel to the project, and the view manager opens
                    // its registered TubeAnimationView.
                    Button(app.Ribbon, "Animate").PerformClick();
                    var anim = (TubeAnimationView)app.ViewManager.FindViewForModel(app.ActiveProject.ItemsOfType<CamAnimationModel>().Single());
                    // Mono gives the dock panel no focus hook: it takes the active document over
                    // when its layout resumes.
                    anim.Activate();
                    app.MainDockPanel.SuspendLayout(true);
                    app.MainDockPanel.ResumeLayout(true, true);
                    Application.DoEvents();
                    // The animation state is private and read by reflection; the lambda reads it
                    // again on each call, so it sees every step.
                    var state = typeof(TubeAnimationView).GetField("AnimationState", BindingFlags.NonPublic | BindingFlags.Instance);
                    Func<int> index = () => ((AnimationState)state.GetValue(anim)).CurrentIndex;
                    var traject = nest.PostResult.CamTraject;
                    Assert.AreEqual(0, index());
                    // Each + moves one path point, so two clicks lead from 0 to 2.
                    Button(app.Ribbon, "+").PerformClick();
                    Button(app.Ribbon, "+").PerformClick();
                    Assert.AreEqual(2, index());
                    // The next contour starts at the path that follows the one holding point 2;
                    // back again is that path's start.
                    var at = traject.PathResults.FindIndex(p => p.StartPointIndex <= 2 && p.EndPointIndex > 2);
                    Button(app.Ribbon, ">").PerformClick();
                    Assert.AreEqual(traject.PathResults[at + 1].StartPointIndex, index());
                    Button(app.Ribbon, "<").PerformClick();
                    Assert.AreEqual(traject.PathResults[at].StartPointIndex, index());
                    // The track bar shows progress in percent with integer division: for example,
                    // at index 40 of 400 points, 100 · 40 / 400 = 10.
                    Assert.AreEqual(100 * index() / traject.AllPoints.Count, Find<TrackBar>(app.Ribbon, t => t.Name == "trackBar1").Value);
                }
            }
            finally
            {
                LicensedFeatures.Instance.LicenseLevel = level;
                lib.SelectedPP = selected;
                File.Delete(file);
            }
        }

        [TestMethod]
        public void ContoursOfTheActiveTubeAreExportedToDxf()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            var file = TempPath(".dxf");
            using (Open(app, job, out TubeCamModelView view))
            {
                // Export to Dxf sits in the drop-down of the Text contours ribbon button.
                ClickMenu(app.Ribbon, "Text contours", "Export to Dxf");
                // The first answer saves to the temp path, and the second presses No on the dialog
                // that follows.
                Answering(() => Button(view.ActiveTool.GetPanel(), "Export Rail to DXF").PerformClick(), SaveAs(file), Press("No"));
            }
            // The file is read after the view is closed. The two wires are Rail's two rings.
            var wires = DxfImport.ReadWiresFromDxfFile(file);
            File.Delete(file);
            Assert.AreEqual(2, wires.Count());
        }

        /// <summary>Needs a printer (CI: a CUPS PDF printer) for the paper sizes.</summary>
        [TestMethod]
        public void CutsOfTheActiveTubeShowInThePrintPreview()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            using (Open(app, job, out TubeCamModelView view))
            {
                // The preview control is taken from the dialog before the dialog is closed, so its
                // document can be checked afterwards.
                PrintPreviewControl preview = null;
                Answering(() => Button(app.Ribbon, "Print Cuts").PerformClick(), f =>
                {
                    preview = Find<PrintPreviewControl>(f, c => true);
                    f.Close();
                });
                // The band of one winding (40 tube) and its margin fit on A4.
                Assert.AreEqual("A4", preview.Document.DefaultPageSettings.PaperSize.PaperName);
            }
        }

        [TestMethod]
        public void MaterialIsEditedAndAnOperationAdded()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            using (Open(app, job, out TubeCamModelView view))
            {
                var material = job.Material;
                Answering(() => Button(app.Ribbon, "Edit Material").PerformClick(), f =>
                {
                    // The material list is the combo box with more than one entry.
                    var materials = Find<ComboBox>(f, c => c.Items.Count > 1);
                    // Picks the next entry, wrapping to 0 after the last; for example, index 2 of
                    // 3 becomes 0. With more than one entry, the pick always differs from the
                    // current one.
                    materials.SelectedIndex = (materials.SelectedIndex + 1) % materials.Items.Count;
                    Press("OK")(f);
                });
                Assert.AreNotEqual(material.Material.Name, job.Material.Material.Name);

                var count = job.Operations.Count;
                // The Operations panel's tool strip is looked for in each docked content; Find
                // gives null where it is absent, and First takes the first hit.
                var add = app.MainDockPanel.Contents.OfType<Control>().Select(c => Find<ToolStrip>(c, t => t.Name == "toolStrip1" && t.Parent.Name == "OperationsPanel"))
                    .First(t => t != null).Items["toolStripButtonAddOperation"];
                Answering(() => add.PerformClick(), f =>
                {
                    // Names the new operation so it can be recognised as the last child
                    // afterwards.
                    Find<TextBox>(f, t => t.Name == "textBoxName").Text = "Marking";
                    Press("OK")(f);
                });
                Assert.AreEqual(count + 1, job.Operations.Count);
                Assert.AreEqual("Marking", job.Operations.Children.Last().Name);
            }
        }

        [TestMethod]
        public void PlateJobOpensItsPlateView()
        {
            var app = new AppContext();
            RegisterModelItems.Register();
            var job = PlateMaker.MakeDefaultModelWithMaterial(2);
            // Corners of a 200 by 300 rectangle in z = 0.
            var corners = new[] { new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(200, 0, 0), new OCgp_Pnt(200, 300, 0), new OCgp_Pnt(0, 300, 0) };
            // The modulo closes the outline: the fourth edge runs from corners[3] back to
            // corners[0].
            var edges = corners.Select((p, i) => p.MakeEdgeTo(corners[(i + 1) % 4])).ToArray();
            var outline = new OCBRepBuilderAPI_MakeWire(edges[0], edges[1], edges[2], edges[3]).Wire();
            job.Plates.AddChild(PlateMaker.MakePlate("Plate", new[] { outline }, 2));
            using (Open(app, job, out PlateCamModelView view))
            {
                Assert.AreSame(job, view.Model);
                Assert.IsTrue(app.Ribbon.Tabs.Single(t => t.Text == "Plate Job").Visible);
                // Post processing is disabled while the plate job has no nesting.
                Assert.IsFalse(Button(app.Ribbon, "Run Post Processor").Enabled, "no nesting yet");
            }
        }

        /// <summary>
        /// The print button of the cuts' preview (Mono's tool bar button 0) opens the print
        /// dialog, and OK prints the pages: here into a file, as the dialog's Print to file does.
        /// </summary>
        [TestMethod]
        public void CutsOfTheActiveTubeArePrintedFromThePreview()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            var file = TempPath(".ps");
            try
            {
                using (Open(app, job, out TubeCamModelView view))
                {
                    Answering(() => Button(app.Ribbon, "Print Cuts").PerformClick(), f =>
                    {
                        // Setting PrintFileName sends the printer output to the temp file.
                        Find<PrintPreviewControl>(f, c => true).Document.PrinterSettings.PrintFileName = file;
                        var bar = Find<ToolBar>(f, b => true);
                        // ToolBar raises its button clicks through the non-public OnButtonClick,
                        // which is called by reflection with button 0.
                        var click = typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance);
                        // Clicked once this answer returns; the preview closes even when printing fails.
                        f.BeginInvoke((Action)(() =>
                        {
                            try { click.Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(bar.Buttons[0]) }); }
                            finally { f.Close(); }
                        }));
                    }, f =>
                    {
                        // The check box is matched on a prefix of its text.
                        Find<CheckBox>(f, c => c.Text.StartsWith("Print to fil")).Checked = true;
                        Press("OK")(f);
                    });
                    Until(() => File.Exists(file));
                    // Counts the PostScript %%Page: comments, one for each printed page.
                    Assert.AreEqual(2, File.ReadAllLines(file).Count(l => l.StartsWith("%%Page:")), "both pages of the tube");
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The contours of one tube, exported to DXF, are read back by the Dxf and Text tool and
        /// applied onto every tube of the job as one undoable command.
        /// </summary>
        [TestMethod]
        public void DxfOfATubeIsAppliedOntoAllTubes()
        {
            var app = new AppContext();
            var job = MakeTubeJob();
            var file = TempPath(".dxf");
            try
            {
                using (Open(app, job, out TubeCamModelView view))
                {
                    ClickMenu(app.Ribbon, "Text contours", "Export to Dxf");
                    Answering(() => Button(view.ActiveTool.GetPanel(), "Export Rail to DXF").PerformClick(), SaveAs(file), Press("No"));
                    // The contour counts of every cam item are kept, in item order.
                    var counts = job.CamItems().Select(i => i.Contours.Count).ToList();

                    ClickMenu(app.Ribbon, "Text contours", "Dxf and Text");
                    var panel = view.ActiveTool.GetPanel();
                    Answering(() => Button(panel, "Import DXF file").PerformClick(), f =>
                    {
                        // The open dialog has the same editable file name box as the save dialog.
                        Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = file;
                        Press("Open")(f);
                    });
                    Button(panel, "Apply to ALL cam items").PerformClick();
                    // Each cam item gains the two imported wires.
                    CollectionAssert.AreEqual(counts.Select(c => c + 2).ToList(), job.CamItems().Select(i => i.Contours.Count).ToList());
                    // Applying to all items leaves an undoable command.
                    Assert.IsTrue(Button(app.Ribbon, "Undo").Enabled);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>An outline of lines through the corners, with the arc through the given middle point at an arc's place.</summary>
        static OCTopoDS_Wire Outline(params OCgp_Pnt[][] pieces)
        {
            // Edges are added in the given order, so each piece must start where the one before it
            // ends.
            var wire = new OCBRepBuilderAPI_MakeWire();
            // A piece of three points is an arc through start, middle and end; any other piece is
            // a line from its first point to its second.
            foreach (var p in pieces)
                wire.Add(p.Length == 3 ? new OCBRepBuilderAPI_MakeEdge(new OCGC_MakeArcOfCircle(p[0], p[1], p[2]).Value()).Edge() : p[0].MakeEdgeTo(p[1]));
            return wire.Wire();
        }

        /// <summary>A plate 3 thick on the wires, as the frame editor's Add DXF makes it.</summary>
        static FEPlate Plate3(params OCTopoDS_Wire[] wires) =>
            new FEPlate(OCUtils.MakePrism(FaceBuilder.BuildFaceFromWires(WireSorter.SortWiresByMass(wires.ToList()), true, true), OCgp.DZ(), -1.5, 1.5));

        /// <summary>
        /// Pairs a flat list into points in z = 0, so P(0, 0, 200, 0) gives (0, 0, 0) and (200, 0,
        /// 0); an odd last value is dropped by the integer division.
        /// </summary>
        static OCgp_Pnt[] P(params double[] xy) => Enumerable.Range(0, xy.Length / 2).Select(i => new OCgp_Pnt(xy[2 * i], xy[2 * i + 1], 0)).ToArray();

        /// <summary>
        /// Plates 3 thick from the frame editor (200x100 with an R20 hole; an L with an R30 inner
        /// corner) make a plate job. The job is saved from its view and loaded back; the plate view
        /// nests it on a raw sheet, posts it behind the licence gate and animates it.
        /// </summary>
        [TestMethod]
        public void PlateJobIsSavedLoadedNestedPostedAndAnimated()
        {
            RegisterModelItems.Register();
            var frame = new FEDocument();
            // An R20 hole centred at (100, 50), in the middle of the 200x100 plate.
            var hole = new OCBRepBuilderAPI_MakeWire(new OCBRepBuilderAPI_MakeEdge(new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(100, 50, 0), OCgp.DZ()), 20)).Edge()).Wire();
            frame.AddChild(Plate3(Outline(P(0, 0, 200, 0), P(200, 0, 200, 100), P(200, 100, 0, 100), P(0, 100, 0, 0)), hole));
            // The arc from (80, 50) through (58.787, 58.787) to (50, 80) is the quarter circle of
            // radius 30 about (80, 80): 21.213 · √2 ≈ 30. The outline's length is 540 in lines
            // plus 15π ≈ 47.1 in arc, about 587.
            frame.AddChild(Plate3(Outline(P(0, 0, 150, 0), P(150, 0, 150, 50), P(150, 50, 80, 50), P(80, 50, 58.787, 58.787, 50, 80), P(50, 80, 50, 150), P(50, 150, 0, 150), P(0, 150, 0, 0))));
            // The frame document becomes an import model, and its children become plate cam items.
            var plates = ModelConvert.MakePlateCamItems(ImportModelFromFEDocument.ToImportModel(frame).Children);
            // Rounding to 6 places absorbs the floating-point error in the thickness; the prism
            // runs from −1.5 to 1.5, so each plate is 3 thick.
            CollectionAssert.AreEqual(new[] { 3.0, 3.0 }, plates.Select(p => Math.Round(p.Thickness, 6)).ToArray());
            var job = PlateMaker.MakeDefaultModelWithMaterial(3);
            job.AddUniqueCamItems(plates);
            TestWindows.AddPlasmaOperations(job);
            var file = TempPath(".jd2pjob");
            var gcode = TempPath(".ngc");
            var lib = PostLibrary.Instance;
            var selected = lib.SelectedPP;
            var level = LicensedFeatures.Instance.LicenseLevel;
            try
            {
                using (Open(new AppContext(), job, out PlateCamModelView view))
                    Answering(() => view.SaveModel(), SaveAs(file));
                // The nesting, post and animation below work on the loaded copy, not on the job
                // built in code.
                var loaded = FileLoader.LoadFromFile<PlateCamModel>(file);
                lib.MakeFromTemplate("CamViewsTests_Post");
                var app = new AppContext();
                using (Open(app, loaded, out PlateCamModelView view))
                {
                    // Nest Plates works without a panel and gives one nesting for both plates.
                    Button(app.Ribbon, "Nest Plates").PerformClick();
                    var nest = loaded.PlateNestings.Nestings.Single();
                    CollectionAssert.AreEquivalent(loaded.Plates.Children.Select(p => p.ID).ToList(), nest.Plates.Select(p => p.RefId).ToList());

                    LicensedFeatures.Instance.LicenseLevel = LicensedFeatures.FeatureLevels.FL_INDUSTRIAL;
                    Answering(() => Button(app.Ribbon, "Run Post Processor").PerformClick(), SaveAs(gcode));
                    Until(() => File.Exists(gcode));
                    Assert.IsTrue(nest.HasValidGCode());
                    Assert.AreEqual(nest.PostResult.GCode, File.ReadAllText(gcode));
                    Assert.IsTrue(nest.PostResult.CodeLines.Contains("M2 (Program end)"));
                    // The outlines (600 and 587 round) and the hole (2 pi 20 round) are cut along many points each.
                    CollectionAssert.AreEqual(new[] { 600.0, 125.0, 587.0 }, loaded.Plates.Children.SelectMany(p => p.Contours.Children).Select(c => Math.Round(c.Path.Length)).ToArray());
                    // One path result for each of the three contours.
                    Assert.AreEqual(3, nest.PostResult.CamTraject.PathResults.Count);
                    Assert.IsTrue(nest.PostResult.CamTraject.PathResults.All(p => p.EndPointIndex - p.StartPointIndex > 4));

                    Button(app.Ribbon, "Animate").PerformClick();
                    // Animate adds exactly one animation model to the project.
                    Assert.AreEqual(1, app.ActiveProject.ItemsOfType<CamAnimationModel>().Count());
                }
            }
            finally
            {
                LicensedFeatures.Instance.LicenseLevel = level;
                lib.SelectedPP = selected;
                File.Delete(file);
                File.Delete(gcode);
            }
        }
    }
}
