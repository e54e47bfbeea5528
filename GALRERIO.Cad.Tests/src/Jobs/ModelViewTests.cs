/*
 * Drives the application's WinForms controls and model services from MSTest methods. It covers the
 * profile library grid, the k-factor calculator form, part export and import, reloading saved
 * models through FileLoader, and a docked tool view with its ribbon tab and undo buttons. Controls
 * are hosted in a shown form and found by designer name, and Application.DoEvents lets queued
 * messages run before the asserts read any state. Tests that write or read models call
 * RegisterModelItems.Register first. They use temp paths made unique by a GUID and delete what
 * they wrote.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelUI;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;
using WeifenLuo.WinFormsUI.Docking;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ModelViewTests
    {
        /// <summary>
        /// The GUID makes every path unique, so repeated or parallel runs never share a file or
        /// folder. With an empty name the result is a fresh folder path that does not exist yet,
        /// which the callers create or use as a missing folder.
        /// </summary>
        static string TempPath(string name) => Path.Combine(Path.GetTempPath(), "ModelViewTests" + Guid.NewGuid().ToString("N") + name);

        /// <summary>
        /// Searches the whole control tree by Name and casts the result. Single throws when the
        /// name is missing or used twice, so a renamed designer field fails the test at once.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Depth-first search by caption: the buttons directly in parent come first, then each
        /// child is searched in order. It returns null when no button at any depth has that text,
        /// and is used for ribbon buttons whose Name is not known.
        /// </summary>
        static Button FindButton(Control parent, string text) => parent.Controls.OfType<Button>().FirstOrDefault(b => b.Text == text)
            ?? parent.Controls.Cast<Control>().Select(c => FindButton(c, text)).FirstOrDefault(b => b != null);

        /// <summary>
        /// Hosts the control filling a fixed-size form and shows it, so handles exist and layout
        /// has run. The caller disposes the returned form, and with it the control.
        /// </summary>
        static Form Show(Control control)
        {
            var form = new Form { Width = 1100, Height = 700 };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>A round 40x2 tube part along X with a cut ring 5 from each end.</summary>
        static TubeCamItem MakeTubePart(string name, double length)
        {
            // A circle of radius 20, the outside of the 40 tube, centred at x on the X axis in the
            // plane normal to X, as a single-edge wire.
            OCTopoDS_Wire Ring(double x) => new OCBRepBuilderAPI_MakeWire(new OCBRepBuilderAPI_MakeEdge(
                new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(x, 0, 0), OCgp.DX()), 20)).Edge()).Wire();
            var part = new FETubeStraightPart(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(length, 0, 0), OCgp.DZ(),
                OCCBuilder.MakeCompound(new OCTopoDS_Shape[] { Ring(0), Ring(length) }), MaterialProfile2D.CreateCircularProfle(40, 2)) { Name = name };
            // These two marker wires become the part's cut contours; ModelsTests expects exactly
            // two of them.
            part.MarkerWires.AddChild(new FEMarkerWire(Ring(5)));
            part.MarkerWires.AddChild(new FEMarkerWire(Ring(length - 5)));
            return ModelConvert.ToTubeCamItem(ModelConvert.MakeTubeItem(part));
        }

        /// <summary>As after a restart: the library is read again from the stored settings.</summary>
        static void ReopenProfileLibrary()
        {
            // Clearing the private static instance field means Init runs as on a fresh start, so
            // the library that follows holds only what was stored.
            typeof(BendToolsLibrary).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            BendToolsLibrary.Init();
        }

        [TestMethod]
        public void ProfileLibraryKeepsAnAddedProfileAfterSaveAndReopen()
        {
            // The library raises its events on the context it was opened on: the form's one.
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Reopened before the grid is built, so the grid lists the stored library and the
            // library binds to the context set just above.
            ReopenProfileLibrary();
            // The GUID keeps this die apart from any profile already in the stored library.
            var name = "Rail " + Guid.NewGuid().ToString("N");
            var grid = new CtrlTubeGrid();
            using (Show(grid))
            {
                // The round profile page is selected before its fields are filled and Add is
                // clicked.
                Find<TabControl>(grid, "tabControlProfileType").SelectedTab = Find<TabPage>(grid, "tabPageRound");
                Find<UnitTextBox>(grid, "unitTextBoxOD").Value = 40;
                Find<UnitTextBox>(grid, "unitTextBoxWallRound").Value = 2;
                Find<UnitTextBox>(grid, "unitTextBoxAchievedCLR").Value = 120;
                Find<UnitTextBox>(grid, "unitTextBoxKFactor").Value = 0.4;
                Find<TextBox>(grid, "textBoxDieName").Text = name;
                Find<TextBox>(grid, "textBoxMatName").Text = "Steel";
                Find<Button>(grid, "buttonAdd").PerformClick();
                Application.DoEvents();
                // After Add and a message pump, the new die must be the one selected row of the
                // list.
                Assert.AreEqual(name, Find<ListView>(grid, "listViewDies").SelectedItems.Cast<ListViewItem>().Single().Text);
            }
            // Store writes the library out; the reopen then proves the profile comes back from
            // storage and not from memory.
            BendToolsLibrary.Store();
            ReopenProfileLibrary();

            var tool = BendToolsLibrary.Instance.BendTools.Single(t => t.Name == name);
            Assert.AreEqual(40, tool.OD, 1e-9);
            Assert.AreEqual(120, tool.CLR, 1e-9);
            // The library keeps a stretch factor, not the k factor. Converting it back with the
            // stored CLR and OD must give the 0.4 typed in.
            Assert.AreEqual(0.4, KFactorConvert.StretchFactorToKactor(tool.StrechFactor, tool.CLR, tool.OD), 1e-9);
            grid = new CtrlTubeGrid();
            using (Show(grid))
                Assert.IsTrue(Find<ListView>(grid, "listViewDies").Items.Cast<ListViewItem>().Any(i => i.Text == name && i.SubItems[5].Text == "Steel"));
            // Removes the test profile and stores again, so the saved library is left without it.
            BendToolsLibrary.Instance.Remove(tool);
            BendToolsLibrary.Store();
        }

        [TestMethod]
        public void KFactorCalculatorTakesOverOnlyAKFactorBetweenZeroAndOne()
        {
            // The form is opened with 50 and 20, which come back below as the result's ClR and
            // Diameter.
            using (var form = new FormKFactorCalc(50, 20))
            {
                form.Show();
                var ok = Find<Button>(form, "buttonOK");
                Find<UnitTextBox>(form, "unitTextBoxL1").Value = 160;
                Find<UnitTextBox>(form, "unitTextBoxL2").Value = 160;
                Find<Button>(form, "buttonCalculate").PerformClick();
                // With only the leg lengths filled, Calculate leaves OK disabled.
                Assert.IsFalse(ok.Enabled, "the tube length is missing");

                // Legs of 160 and a tube of 278.54 bend on the 50 radius itself: no stretch.
                Find<UnitTextBox>(form, "unitTextBoxL").Value = 278.54;
                Find<Button>(form, "buttonCalculate").PerformClick();
                Assert.IsTrue(ok.Enabled);
                // A stretch factor of 1.0 within 1e-4 means no stretch.
                Assert.AreEqual(1.0, form.Result.StretchFactor, 1e-4);
                Assert.AreEqual(50, form.Result.ClR);
                Assert.AreEqual(20, form.Result.Diameter);

                // A tube far too long for the legs gives a k factor out of range.
                Find<UnitTextBox>(form, "unitTextBoxL").Value = 400;
                Find<Button>(form, "buttonCalculate").PerformClick();
                // OK turns off again after an earlier good result, so a result out of range can't
                // be taken over.
                Assert.IsFalse(ok.Enabled);
            }
        }

        [TestMethod]
        public void ExportedPartsAreReadBackIntoAProjectOnceEach()
        {
            // Registration lets the model item types be written to and read from files.
            RegisterModelItems.Register();
            var parts = new[] { MakeTubePart("A", 600), MakeTubePart("B", 400) };
            // The job takes its profile from the first part; both parts share the same round 40x2
            // profile.
            var model = new TubeCamModel(parts[0].ProfileInfo) { Name = "Job 40x2" };
            model.AddUniqueCamItems(parts);
            var project = new JD2Project { Name = "Rack" };
            project.AddChild(model);
            var folder = TempPath("");
            Directory.CreateDirectory(folder);

            // Export makes a folder named after the project under the target folder. Inside it
            // there is one folder per job, named with its spaces dropped ("Job 40x2" becomes
            // "Job40x2"), and one .jd2part file per part.
            var export = new PartExport().ExportParts(project, folder);
            Assert.IsTrue(export.IsDone, export.ErrorMessage);
            Assert.AreEqual(Path.Combine(folder, "Rack"), export.ExportFolder);
            CollectionAssert.AreEquivalent(new[] { "A.jd2part", "B.jd2part" },
                Directory.GetFiles(Path.Combine(export.ExportFolder, "Job40x2")).Select(Path.GetFileName).ToArray());
            // A second export into the same folder doesn't reuse "Rack"; it gets the suffix 0 and
            // becomes "Rack0".
            Assert.AreEqual(Path.Combine(folder, "Rack0"), new PartExport().ExportParts(project, folder).ExportFolder);

            var target = new JD2Project();
            Assert.IsTrue(new PartImport().ImportParts(target, export.ExportFolder).IsDone);
            // A is imported a second time by its own file. The asserts below still find one model
            // holding each part ID once.
            PartImport.ImportPartFile(target, Path.Combine(export.ExportFolder, "Job40x2", "A.jd2part"));
            var back = target.ItemsOfType<TubeCamModel>().Single();
            Assert.IsTrue(back.MatchProfile(model.Profile));
            CollectionAssert.AreEquivalent(parts.Select(p => p.ID).ToArray(), back.Tubes.Children.Select(t => t.ID).ToArray());
            // The 600 length of part A survives the round trip.
            Assert.AreEqual(600, back.Tubes.Children.Single(t => t.ID == parts[0].ID).Length, 1e-9);

            // A fresh temp path names no existing folder: the import reports failure and gives an
            // error message.
            var empty = new PartImport().ImportParts(target, TempPath(""));
            Assert.IsFalse(empty.IsDone);
            Assert.IsNotNull(empty.ErrorMessage);
            // Deletes both the Rack and Rack0 exports.
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void ExportWritesAPartWhoseNameHoldsASlash()
        {
            RegisterModelItems.Register();
            // A slash can't stand in a file name; the export writes it as an underscore, giving
            // "Rail 1_2.jd2part".
            var part = MakeTubePart("Rail 1/2", 600);
            var model = new TubeCamModel(part.ProfileInfo) { Name = "Job" };
            model.AddUniqueCamItems(new[] { part });
            var project = new JD2Project { Name = "Slash" };
            project.AddChild(model);
            var folder = TempPath("");
            Directory.CreateDirectory(folder);

            var export = new PartExport().ExportParts(project, folder);
            Assert.IsTrue(export.IsDone, export.ErrorMessage);
            CollectionAssert.AreEqual(new[] { "Rail 1_2.jd2part" },
                Directory.GetFiles(Path.Combine(export.ExportFolder, "Job")).Select(Path.GetFileName).ToArray());
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void SavedJobsAndFramesLoadBackThroughFileLoader()
        {
            RegisterModelItems.Register();
            var tubeJob = new TubeCamModel(MakeTubePart("A", 600).ProfileInfo);
            tubeJob.AddUniqueCamItems(new[] { MakeTubePart("A", 600) });
            // Each model is saved with its extension and loaded back as the base JD2Model. The
            // asserts require its concrete type, ID, file name and full path to come back.
            var files = new (JD2Model model, string extension)[] { (tubeJob, ".jd2job"), (new PlateCamModel(), ".jd2pjob"), (new ImportModel(), ".jd2frame") };
            foreach (var (model, extension) in files)
            {
                // Saved as the main window saves a model.
                var file = TempPath(extension);
                File.WriteAllBytes(file, model.ToByteArray());
                var loaded = FileLoader.LoadFromFile<JD2Model>(file);
                Assert.AreEqual(model.GetType(), loaded.GetType());
                Assert.AreEqual(model.ID, loaded.ID);
                // The loaded model is named after the file, extension included, not after the name
                // it was saved with.
                Assert.AreEqual(Path.GetFileName(file), loaded.Name);
                Assert.AreEqual(file, loaded.FilePath);
                File.Delete(file);
            }
            var jobFile = TempPath(".jd2job");
            File.WriteAllBytes(jobFile, tubeJob.ToByteArray());
            // LoadModel returns the typed model when the file holds that type, and null when it
            // holds another one.
            Assert.AreEqual(tubeJob.Tubes.Children.Single().ID, FileLoader.LoadModel<TubeCamModel>(jobFile).Tubes.Children.Single().ID);
            Assert.IsNull(FileLoader.LoadModel<PlateCamModel>(jobFile));
            File.Delete(jobFile);
        }

        /// <summary>
        /// A minimal host for a tool view: a dock panel from PersistDockMgr, a ribbon and an image
        /// list, with no main view.
        /// </summary>
        class AppContext : IJD2AppContext
        {
            public DockPanel MainDockPanel { get; } = new PersistDockMgr().DockPanel;
            public IMainView MainView => null;
            public Ribbon Ribbon { get; } = new Ribbon();
            public ImageList Images { get; } = new ImageList();
        }

        /// <summary>
        /// Builds its ribbon controller and the Undo and Redo buttons on a ribbon tab with the
        /// given name, all in the constructor.
        /// </summary>
        class JobView : ToolModelView
        {
            public JobView(IJD2AppContext appContext, string tabName) : base(appContext)
            {
                CreateRibbonController();
                MakeUndoButtons(tabName);
            }
        }

        /// <summary>
        /// Mono gives the dock panel no focus hook: it takes the active document over when its
        /// layout resumes.
        /// </summary>
        static void Activate(DockPanel dockPanel, DockContent content)
        {
            content.Activate();
            dockPanel.SuspendLayout(true);
            dockPanel.ResumeLayout(true, true);
            Application.DoEvents();
        }

        [TestMethod]
        public void ToolModelViewShowsItsRibbonTabAndUndoRedoWhileItIsTheActiveDocument()
        {
            var app = new AppContext();
            // Sixty blank 16x16 images give the ribbon an image list with indexes 0 to 59.
            for (int i = 0; i < 60; i++)
                app.Images.Images.Add(new Bitmap(16, 16));
            using (var form = new Form { Width = 1000, Height = 700 })
            {
                // Dock panel and ribbon share one shown form, so the view has a visible host to
                // dock into.
                form.Controls.Add(app.MainDockPanel);
                form.Controls.Add(app.Ribbon);
                form.Show();
                var model = new JD2Model { Name = "A" };
                var view = new JobView(app, "Job") { Model = model };
                view.Show(app.MainDockPanel, DockState.Document);
                Application.DoEvents();
                var tab = app.Ribbon.Tabs.Single(t => t.Text == "Job");
                Assert.IsTrue(tab.Visible && view.Visible);
                Assert.AreSame(view, app.MainDockPanel.ActiveDocument);
                var undo = FindButton(app.Ribbon, "Undo");
                var redo = FindButton(app.Ribbon, "Redo");
                // A fresh view has nothing to undo or redo, so both buttons are off.
                Assert.IsFalse(undo.Enabled || redo.Enabled);

                // The command runs through the view, so it lands on the undo stack: Undo turns on
                // and Redo stays off.
                view.ExecuteCommand(new ChangeNameCmd(model, "B"));
                Assert.IsTrue(undo.Enabled);
                Assert.IsFalse(redo.Enabled);
                // Clicking Undo restores the name "A" and swaps which button is enabled.
                undo.PerformClick();
                Assert.AreEqual("A", model.Name);
                Assert.IsTrue(redo.Enabled && !undo.Enabled);

                // Another document takes the ribbon; this view's tab comes back with it.
                var other = new JobView(app, "Other");
                other.Show(app.MainDockPanel, DockState.Document);
                Activate(app.MainDockPanel, other);
                Assert.IsFalse(tab.Visible);
                Assert.IsTrue(app.Ribbon.Tabs.Single(t => t.Text == "Other").Visible);
                Activate(app.MainDockPanel, view);
                Assert.IsTrue(tab.Visible);
                Assert.IsFalse(app.Ribbon.Tabs.Single(t => t.Text == "Other").Visible);
                // Closing the view removes its tab from the ribbon altogether, not just hides it.
                view.Close();
                Assert.IsFalse(app.Ribbon.Tabs.Contains(tab));
            }
        }
    }
}
