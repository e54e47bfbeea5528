/*
 * Tests the import model's view and the job and bend features reached from it, without the
 * application's main form. The nested App supplies the ribbon, dock panel, image list and single
 * project that the view manager needs, and Open registers the model views, shows a host form and
 * adds the model so its view gets built. Tubes are made straight from geometry: StraightTube from
 * two end rings and a circular profile, BentTube from three points and one bend tool. Answerer
 * answers modal windows on a timer while a click is blocked in them. The bend-table test needs no
 * window at all.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ImportView;
using SOLSAREL.Models;
using VelviZa.Unbending;
using WeifenLuo.WinFormsUI.Docking;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ImportBendTests
    {
        /// <summary>
        /// App doubles as its own main view; SaveModel writes a model's bytes straight to the given
        /// file.
        /// </summary>
        class App : IJD2AppContext, IMainView
        {
            public DockPanel MainDockPanel { get; } = new PersistDockMgr().DockPanel;
            public IMainView MainView => this;
            public Ribbon Ribbon { get; } = new Ribbon();
            public ImageList Images { get; } = new ImageList();
            public JD2ViewManager ViewManager { get; set; }
            /// <summary>
            /// One fixed project: Open hands it to the view manager as well, so jobs the view adds
            /// show up in ActiveProject.
            /// </summary>
            public JD2Project ActiveProject { get; } = new JD2Project { Name = "Frames" };
            public void SaveModel(string fileName, JD2Model model) => File.WriteAllBytes(fileName, model.ToByteArray());
        }

        /// <summary>
        /// As the main window opens a project: the import model's view is the one FormMain registers,
        /// made by the view manager when the model joins the project.
        /// </summary>
        static (Form form, App app, ImportModelView view) Open(ImportModel model)
        {
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            RegisterModelItems.Register();
            JD2ViewRegister.Register(typeof(ImportModel), typeof(ImportModelView));
            // Tube and plate job views are registered too, for the jobs that Make Job For All
            // Items adds to the project.
            JD2ViewRegister.Register(typeof(TubeCamModel), typeof(SOLSAREL.CamView.TubeCamModelView));
            JD2ViewRegister.Register(typeof(PlateCamModel), typeof(SOLSAREL.PlateCamView.PlateCamModelView));
            var app = new App();
            // A hundred blank images, so image indexes up to 99 exist for the ribbon and views.
            for (int i = 0; i < 100; i++)
                app.Images.Images.Add(new Bitmap(16, 16));
            var form = new ViewHostForm { Width = 1100, Height = 700 };
            form.Controls.Add(app.MainDockPanel);
            form.Controls.Add(app.Ribbon);
            form.Show();
            app.ViewManager = new JD2ViewManager(app) { Project = app.ActiveProject };
            // The host form and the app share one view manager, set before the model joins the
            // project.
            form.ViewManager = app.ViewManager;
            app.ActiveProject.AddChild(model);
            // Pumps once so the work queued by adding the model runs before its view is looked up.
            Application.DoEvents();
            return (form, app, (ImportModelView)app.ViewManager.FindViewForModel(model));
        }

        /// <summary>
        /// Walks the control tree depth-first, each control before its children; parent itself is
        /// not in the result.
        /// </summary>
        static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// First throws when no button's caption passes text.
        /// </summary>
        static Button FindButton(Control parent, Func<string, bool> text) => All(parent).OfType<Button>().First(b => text(b.Text));

        /// <summary>
        /// Answers modal windows while the test waits on them: a save dialog with the given file, a
        /// message box with No (or OK), any other window by closing it; keeps the captions.
        /// </summary>
        class Answerer : IDisposable
        {
            /// <summary>
            /// A Forms timer ticks on the UI thread, where a modal window's own loop pumps it while
            /// the test is blocked.
            /// </summary>
            readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            public readonly List<string> Captions = new List<string>();

            public Answerer(string file)
            {
                timer.Tick += (s, e) =>
                {
                    // ToList takes a copy, since clicking or closing a window changes OpenForms
                    // while the loop runs.
                    foreach (var dlg in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        // Save As dialogs are filled with the file and saved, and their caption is
                        // not recorded.
                        if (dlg.Text == "Save As")
                        {
                            All(dlg).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = file;
                            FindButton(dlg, t => t == "Save").PerformClick();
                            continue;
                        }
                        Captions.Add(dlg.Text);
                        // Message boxes are told by the form's type name and get No, or OK when
                        // they have no No button.
                        if (dlg.GetType().Name == "MessageBoxForm")
                            FindButton(dlg, t => t == "No" || t == "OK").PerformClick();
                        else
                            dlg.Close();
                    }
                };
                timer.Start();
            }

            /// <summary>
            /// Disposing the timer stops further answers.
            /// </summary>
            public void Dispose() => timer.Dispose();
        }

        static TubeItem StraightTube(string name, double length)
        {
            // A circle of radius 20 whose axis is X, at x along the axis: an end section of a 40
            // outer-diameter tube.
            OCTopoDS_Wire Ring(double x) => new OCBRepBuilderAPI_MakeWire(new OCBRepBuilderAPI_MakeEdge(
                new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(x, 0, 0), OCgp.DX()), 20)).Edge()).Wire();
            // The part runs from the origin to length along X, with Z as up, the two end rings as
            // its shape and a round 40 x 2 profile.
            var part = new FETubeStraightPart(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(length, 0, 0), OCgp.DZ(),
                OCCBuilder.MakeCompound(new OCTopoDS_Shape[] { Ring(0), Ring(length) }), MaterialProfile2D.CreateCircularProfle(40, 2)) { Name = name };
            return ModelConvert.MakeTubeItem(part);
        }

        /// <summary>A 40x2 tube from (0,0,0) over (500,0,0) to (500,400,0), bent on a 100 radius at the corner.</summary>
        static FEBendedTube BentTube()
        {
            // Only the middle point is marked Bend, so the tube has exactly one bend, at 500,0,0.
            var points = new List<FEXYZPoint> { new FEXYZPoint(0, 0, 0), new FEXYZPoint(500, 0, 0) { ConnectionType = ConnectionType.Bend }, new FEXYZPoint(500, 400, 0) };
            // The tool's OD and wall match the 40 x 2 profile; CLR 100 is the bend radius.
            var tool = new BendTool { Name = "R100", CLR = 100, OD = 40, Wall = 2 };
            return new FEXYZBendTubeMaker(points, MaterialProfile2D.CreateCircularProfle(40, 2), new List<BendTool> { tool }, OCgp.DZ(), false).Make();
        }

        /// <summary>
        /// Opening a project that holds an import model shows the import view on that model, the
        /// Frame tab and an enabled Make Job For All Items button.
        /// </summary>
        [TestMethod]
        public void ProjectWithAnImportModelOpensTheImportViewOnTheFrameTab()
        {
            var model = new ImportModel();
            model.AddChild(StraightTube("Rail", 600));
            var (form, app, view) = Open(model);
            using (form)
            {
                Assert.IsInstanceOfType(view.ActiveView, typeof(SOLSAREL.ImportView.ImportView));
                Assert.AreSame(model, view.ActiveView.Model);
                Assert.IsTrue(app.Ribbon.Tabs.Single(t => t.Text == "Frame").Visible);
                Assert.IsTrue(FindButton(app.Ribbon, t => t == "Make Job For All Items").Enabled);
            }
        }

        /// <summary>
        /// One straight tube and one flat sheet become a tube job and a plate job, once the licence
        /// level allows tube cutting.
        /// </summary>
        [TestMethod]
        public void MakeJobsForAllItemsAddsATubeJobAndAPlateJobToTheProject()
        {
            var model = new ImportModel();
            model.AddChild(StraightTube("Rail", 600));
            // A 300 x 200 flat face, added as an unknown shape, is the sheet that becomes the
            // plate job.
            model.AddChild(new UnknownShape(OCUtils.MakeRectangleFace(300, 200)) { Name = "Sheet" });
            var level = LicensedFeatures.Instance.LicenseLevel;
            var file = Path.Combine(Path.GetTempPath(), "ImportBendTests" + Guid.NewGuid().ToString("N") + ".jd2job");
            var (form, app, view) = Open(model);
            using (form)
            using (var answer = new Answerer(file))
            {
                try
                {
                    // At the advanced level tube cutting is refused: a single message box caption
                    // and no tube job.
                    LicensedFeatures.Instance.LicenseLevel = LicensedFeatures.FeatureLevels.FL_ADVANCED;
                    FindButton(app.Ribbon, t => t == "Make Job For All Items").PerformClick();
                    CollectionAssert.AreEqual(new[] { "Cutting of tubes is not licensed" }, answer.Captions);
                    Assert.AreEqual(0, app.ActiveProject.ItemsOfType<TubeCamModel>().Count());

                    LicensedFeatures.Instance.LicenseLevel = LicensedFeatures.FeatureLevels.FL_INDUSTRIAL;
                    FindButton(app.Ribbon, t => t == "Make Job For All Items").PerformClick();
                    // Waits up to 500 rounds of 10 ms while FormWait still reports running jobs.
                    for (int i = 0; i < 500 && VelviZa.FormWait.HasJobs(); i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                }
                finally
                {
                    LicensedFeatures.Instance.LicenseLevel = level;
                }
                // Single proves the refused first click added no tube job before the second click.
                var tubeJob = app.ActiveProject.ItemsOfType<TubeCamModel>().Single();
                Assert.AreEqual(600, tubeJob.Tubes.Children.Single().Length, 1e-6);
                // The job was saved through the Save As dialog that Answerer filled with file.
                Assert.IsTrue(File.Exists(file), "the new tube job is saved as");
                File.Delete(file);
                Assert.AreEqual(1, app.ActiveProject.ItemsOfType<PlateCamModel>().Single().Plates.Children.Count());
            }
        }

        /// <summary>"Edit bends" opens the bend view on the bent tube; "Next" steps the unbend animation.</summary>
        [TestMethod]
        public void BendViewListsTheBendsAndStepsTheUnbendAnimation()
        {
            // A tube with no name, holding the bent tube from BentTube.
            var model = new ImportModel();
            model.AddChild(new TubeItem(null, BentTube()));
            var (form, app, view) = Open(model);
            using (form)
            {
                FindButton(app.Ribbon, t => t == "Edit bends").PerformClick();
                var bentView = (BentView)view.ActiveView;
                // One bend in the tube gives one entry in the bend list.
                Assert.AreEqual(1, All(bentView).OfType<BendListItem>().Count());
                var track = All(form).OfType<TrackBar>().Single(t => t.Name == "trackBar1");
                var before = track.Value;
                var next = All(form).OfType<Button>().Single(b => b.Name == "buttonNext");
                // Twenty steps should move the animation's track bar past its starting value.
                for (int i = 0; i < 20; i++)
                    next.PerformClick();
                Assert.IsTrue(track.Value > before);
            }
        }

        /// <summary>
        /// The bend table's rows for the one bend, first from the start of the tube, then from its
        /// end.
        /// </summary>
        [TestMethod]
        public void BendTableListsEachBendAndAFlipBeforeABendFromTheOtherEnd()
        {
            var tube = BentTube();
            // The bend data is calculated before the table reads it.
            BendedTubeModel.EnsureCalculated(tube);
            var table = new CtrlBendTable();
            // Rebuilds the table on each call and returns its nonblank text lines with runs of
            // spaces squeezed to one, so column padding does not matter.
            string[] Rows()
            {
                table.Update(tube);
                return table.Controls.OfType<RichTextBox>().Single().Lines.Where(l => l.Length > 0)
                    .Select(l => string.Join(" ", l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))).ToArray();
            }
            // Order, bend, position of the bend start along the tube, bend angle, tilt (the bend lies
            // across the up direction), side.
            Assert.AreEqual("1 1 400 90 90 From start", string.Join("|", Rows().Skip(1)));
            // Bending from the end puts a Flip row before the bend, while its numbers stay the
            // same.
            tube.OrderedBends().Single().BendParameters.BendLocation = BendLocation.End;
            Assert.AreEqual("Flip|1 1 400 90 90 From end", string.Join("|", Rows().Skip(1)));
        }
    }
}
