/*
 * Drives the application's main form end to end. OpenMain builds FormMain without its Load handler
 * and shows it, and Open wraps it in a disposable that closes it, answering No to each question.
 * Ribbon items are clicked through their non-public PerformClick, menu items are found by caption
 * one level under the menu bar, and dialog controls are found by name. Answering runs an action
 * that blocks in a modal window while a timer answers each window in turn. Tests that change
 * global settings put them back, and the class setup first makes sure the domain has an entry
 * assembly.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using Microsoft.CSharp;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units;
using VelviZa;
using WeifenLuo.WinFormsUI.Docking;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class MainTests
    {
        /// <summary>
        /// Each call builds a new unique folder name; the callers create the directory themselves.
        /// </summary>
        static string TempPath(string name) => Path.Combine(Path.GetTempPath(), "MainTests" + Guid.NewGuid().ToString("N"), name);

        /// <summary>
        /// The tests run in an AppDomain of their own, which has no entry assembly; FormMain shows
        /// the entry assembly's date. An empty program run in this domain becomes it.
        /// </summary>
        [ClassInitialize]
        public static void SetEntryAssembly(TestContext context)
        {
            if (Assembly.GetEntryAssembly() != null)
                return;
            var exe = TempPath("Entry.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(exe));
            // A program whose Main does nothing, so running it has no effect besides loading it.
            new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe }, "class P { static void Main() { } }");
            // ExecuteAssembly returns as soon as the empty Main ends.
            AppDomain.CurrentDomain.ExecuteAssembly(exe);
        }

        /// <summary>
        /// The main window as Program.cs makes it, shown without its Load handler: the tests begin
        /// behind the licence check.
        /// </summary>
        static FormMain OpenMain()
        {
            // The splash is shown as the program shows it before the main form.
            Splasher.Show();
            var main = new FormMain();
            // The handler removed is a delegate bound to this form's private FormMain_Load; a
            // delegate with the same target and method takes the subscribed one out.
            main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), main, "FormMain_Load");
            main.Show();
            // Pumps once so the work queued by showing the form runs before the test begins.
            Application.DoEvents();
            return main;
        }

        /// <summary>The main window, closed as the user closes it (saving no job) when the test is done.</summary>
        static IDisposable Open(out FormMain main)
        {
            var form = main = OpenMain();
            // Rx runs the action once, on Dispose.
            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                // Closing may ask questions; each window that comes up is answered No.
                Answering(form.Close, box => box.DialogResult = DialogResult.No);
                form.Dispose();
            });
        }

        /// <summary>
        /// Searches every tab's panels, hidden tabs included, and clicks the first item with that
        /// text.
        /// </summary>
        static void ClickRibbon(FormMain main, string text) => typeof(RibbonItem).GetMethod("PerformClick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(main.AppContext.Ribbon.Tabs.SelectMany(t => t.Panels).SelectMany(p => p.Items).First(i => i.Text == text), null);

        /// <summary>
        /// Only items directly under a top-level menu are searched; deeper submenu items are not
        /// found.
        /// </summary>
        static ToolStripMenuItem Menu(FormMain main, string text) => main.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
            .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(i => i.Text == text);

        /// <summary>
        /// Searches all descendants by name; Single requires exactly one match.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Reads the message box's private msgbox_text field, which holds the message itself rather
        /// than the caption.
        /// </summary>
        static string MessageText(Form box) => (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);

        /// <summary>
        /// Runs the job and answers the modal windows it opens (dialogs, message boxes) one by one
        /// from their own modal loop; the last answer serves any further ones.
        /// </summary>
        static void Answering(Action job, params Action<Form>[] answers)
        {
            int next = 0;
            // The window answered last is skipped, so a window still closing is not answered a
            // second time.
            Form last = null;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Picks the newest visible modal window, since a dialog opened from another
                    // dialog comes later in OpenForms.
                    var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && f != last);
                    if (dialog != null)
                        answers[Math.Min(next++, answers.Length - 1)](last = dialog);
                };
                timer.Start();
                // job blocks in the modal window's loop, and the timer ticks inside that loop; the
                // timer is disposed once job returns.
                job();
            }
        }

        /// <summary>A tube job holding one round 40x2 tube part of 500.</summary>
        static TubeCamModel TubeJob(string partName)
        {
            // The same end ring of radius 20 as in the import tests, centred at x on the X axis.
            OCTopoDS_Wire Ring(double x) => new OCBRepBuilderAPI_MakeWire(new OCBRepBuilderAPI_MakeEdge(
                new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(x, 0, 0), OCgp.DX()), 20)).Edge()).Wire();
            var part = new FETubeStraightPart(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(500, 0, 0), OCgp.DZ(),
                OCCBuilder.MakeCompound(new OCTopoDS_Shape[] { Ring(0), Ring(500) }), MaterialProfile2D.CreateCircularProfle(40, 2)) { Name = partName };
            var job = new TubeCamModel();
            // The tube item is converted into a cam item and added to a new job.
            job.AddUniqueCamItems(new[] { ModelConvert.ToTubeCamItem(ModelConvert.MakeTubeItem(part)) });
            return job;
        }

        /// <summary>
        /// Two frames and a sheet metal job made from the ribbon each get their own view.
        /// </summary>
        [TestMethod]
        public void NewFramesAndSheetMetalJobOpenTheirViews()
        {
            using (Open(out var main))
            {
                ClickRibbon(main, "Create frame");
                // A second Create frame gets the next number in the name, Frame2.
                ClickRibbon(main, "Create frame");
                ClickRibbon(main, "Create sheet metal job");

                CollectionAssert.AreEqual(new[] { "Frame1", "Frame2" }, main.ActiveProject.ItemsOfType<ImportModel>().Select(f => f.Name).ToArray());
                var job = main.ActiveProject.FirstOfType<PlateCamModel>();
                Assert.AreEqual("Mild Steel", job.Material.Material.Name);
                Assert.AreEqual("12 GA", job.Material.Thickness.FriendlyName);
                Assert.AreEqual(0.105, job.Material.Thickness.Thickness);
                // Three models, so three views.
                Assert.AreEqual(3, main.ViewManager.Count);
                Assert.IsInstanceOfType(main.ViewManager.FindViewForModel(job), typeof(SOLSAREL.PlateCamView.PlateCamModelView));
            }
        }

        /// <summary>
        /// A click on a document's tab makes the view its pane's active content; the active view,
        /// the title and the ribbon tabs follow it.
        /// </summary>
        [TestMethod]
        public void ClickedDocumentTabMakesItsViewActive()
        {
            using (Open(out var main))
            {
                ClickRibbon(main, "Create frame");
                ClickRibbon(main, "Create sheet metal job");
                var frame = main.ViewManager.FindViewForModel(main.ActiveProject.FirstOfType<ImportModel>());
                string[] Tabs() => main.AppContext.Ribbon.Tabs.Where(t => t.Visible).Select(t => t.Text).ToArray();
                // The view created last, the sheet metal job's, is active at first.
                Assert.IsInstanceOfType(main.ViewManager.GetActiveView(), typeof(SOLSAREL.PlateCamView.PlateCamModelView));
                CollectionAssert.Contains(Tabs(), "Plate Job");

                // Sets the frame view as its pane's active content, as a click on its document tab
                // does.
                frame.Pane.ActiveContent = frame;
                Assert.AreSame(frame, main.ViewManager.GetActiveView());
                Assert.AreEqual("Cam-A-Lot Rotary Frame1*", main.Text);
                CollectionAssert.Contains(Tabs(), "Frame");
                CollectionAssert.DoesNotContain(Tabs(), "Plate Job");
            }
        }

        /// <summary>
        /// The settings are read back by opening the dialog again, which then puts the old values
        /// back.
        /// </summary>
        [TestMethod]
        public void UnitsSettingsAndProfileLibraryDialogs()
        {
            // The global settings are saved first so they can be put back at the end.
            var units = GlobalUnitSystem.Units;
            var leadIn = CalclationParameters.Default.LeadInLength;
            var axis = DefaultNestParams.AxisPlacement;
            var fontSize = DefaultVisuals.FontSize;
            using (Open(out var main))
            {
                Answering(() => ClickRibbon(main, "Units"),
                    d => { Find<ComboBox>(d, "comboBoxLength").SelectedItem = LengthUnit.Inch; ((Button)d.AcceptButton).PerformClick(); });
                Assert.AreEqual(LengthUnit.Inch, GlobalUnitSystem.Units.Length);
                // The units are put back directly rather than through the dialog.
                GlobalUnitSystem.Units = units;

                Answering(() => ClickRibbon(main, "Settings"), d =>
                {
                    Find<UnitTextBox>(d, "unitTextBoxLeadinLength").Value = 7;
                    Find<RadioButton>(d, "radioButtonManual").Checked = true;
                    Find<UnitTextBox>(d, "unitTextBoxFontSize").Value = 14;
                    Find<Button>(d, "buttonOK").PerformClick();
                });
                Assert.AreEqual(7.0, CalclationParameters.Default.LeadInLength);
                Assert.AreEqual(AxisPlacement.Manual, DefaultNestParams.AxisPlacement);
                Assert.AreEqual(14, DefaultVisuals.FontSize);

                // The values are read back by reopening the dialog, and old ones are written back
                // through it.
                Answering(() => ClickRibbon(main, "Settings"), d =>
                {
                    Assert.AreEqual(7.0, Find<UnitTextBox>(d, "unitTextBoxLeadinLength").Value);
                    Assert.IsTrue(Find<RadioButton>(d, "radioButtonManual").Checked);
                    Assert.AreEqual(14.0, Find<UnitTextBox>(d, "unitTextBoxFontSize").Value);
                    Find<UnitTextBox>(d, "unitTextBoxLeadinLength").Value = leadIn;
                    // Any axis placement other than End or Start maps to the manual radio button.
                    Find<RadioButton>(d, axis == AxisPlacement.End ? "radioButtonEnd" : axis == AxisPlacement.Start ? "radioButtonStart" : "radioButtonManual").Checked = true;
                    Find<UnitTextBox>(d, "unitTextBoxFontSize").Value = fontSize;
                    Find<Button>(d, "buttonOK").PerformClick();
                });
                Assert.AreEqual(axis, DefaultNestParams.AxisPlacement);

                string library = null;
                // Caption plus the count of tube grids directly in the dialog: "Profile Library1"
                // means one grid.
                Answering(() => ClickRibbon(main, "Profile Library"), d => { library = d.Text + d.Controls.OfType<SOLSAREL.ModelUI.CtrlTubeGrid>().Count(); d.Close(); });
                Assert.AreEqual("Profile Library1", library);
            }
        }

        /// <summary>
        /// A frame saved through Save Active View As shows up in the recent files and loads again
        /// into a new project.
        /// </summary>
        [TestMethod]
        public void SavedViewLoadsAgainFromTheRecentFiles()
        {
            var path = TempPath("Rail frame.jd2frame");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Open(out var main))
            {
                ClickRibbon(main, "Create frame");
                Answering(Menu(main, "Save Active View As").PerformClick, d =>
                {
                    // The save dialog's editable combo box takes the full path.
                    d.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    d.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                });
                Assert.IsTrue(File.Exists(path));

                Menu(main, "New project").PerformClick();
                Assert.AreEqual(0, main.ActiveProject.Count);
                var recent = Menu(main, "Recent files");
                // The File menu is the first item of the menu bar; its dropdown is opened and
                // closed once before the recent entries are read.
                var file = (ToolStripMenuItem)main.MainMenuStrip.Items[0];
                file.ShowDropDown();
                file.HideDropDown();
                // An entry shows the file name, padding spaces and the file type in brackets.
                Assert.AreEqual("Rail frame.jd2frame    [SOLSAREL Frame File]", recent.DropDownItems[0].Text);
                recent.DropDownItems[0].PerformClick();
                var frame = main.ActiveProject.FirstOfType<ImportModel>();
                Assert.AreEqual("Rail frame.jd2frame", frame.Name);
                Assert.AreEqual(path, frame.FilePath);
                Assert.IsNotNull(main.ViewManager.FindViewForModel(frame));
                // The file just loaded is first in the recent list.
                Assert.AreEqual(path, RecentFiles.Items.First());
            }
        }

        [TestMethod]
        public void PartsExportedAndImportedAgain()
        {
            var folder = TempPath("parts");
            Directory.CreateDirectory(folder);
            using (Open(out var main))
            {
                main.ActiveProject.AddChild(TubeJob("Rail"));
                main.ActiveProject.ExportPath = folder;
                // The export dialog gets OK and the message box after it gets No.
                Answering(Menu(main, "Export Parts").PerformClick, d => d.DialogResult = DialogResult.OK, box => box.DialogResult = DialogResult.No);

                Menu(main, "New project").PerformClick();
                main.ActiveProject.ExportPath = folder;
                string message = null;
                // The import dialog gets OK; the message box after it reports the outcome, which
                // is kept.
                Answering(Menu(main, "Import Parts").PerformClick, d => d.DialogResult = DialogResult.OK, box => { message = MessageText(box); box.DialogResult = DialogResult.OK; });
                Assert.AreEqual("Import Succes", message);
                // Imported parts are named after their file, with the .jd2part extension.
                Assert.AreEqual("Rail.jd2part", main.ActiveProject.FirstOfType<TubeCamModel>().Tubes.Children.Single().Name);
            }
        }

        [TestMethod]
        public void WindowsCascadeTileAndCloseAll()
        {
            using (Open(out var main))
            {
                ClickRibbon(main, "Create frame");
                ClickRibbon(main, "Create sheet metal job");
                var views = main.ActiveProject.Children.Select(m => main.ViewManager.FindViewForModel(m)).Cast<DockContent>().ToList();
                // Cascade floats each view; Tile docks them back as documents.
                Menu(main, "&Cascade").PerformClick();
                Assert.IsTrue(views.All(v => v.DockState == DockState.Float));
                Menu(main, "Tile").PerformClick();
                Assert.IsTrue(views.All(v => v.DockState == DockState.Document));
                // Sure to close all: yes; save the unsaved new jobs: no.
                Answering(Menu(main, "C&lose All").PerformClick, box => box.DialogResult = DialogResult.OK, box => box.DialogResult = DialogResult.No);
                Assert.AreEqual(0, main.ViewManager.Count);
            }
        }

        /// <summary>
        /// No update server answers here. The licence stand-in refuses, and a refused licence
        /// lowers a stored level to basic.
        /// </summary>
        [TestMethod]
        public void UpToDateWithoutUpdateAndRefusedLicenceIsBasic()
        {
            using (Open(out var main))
            {
                string message = null;
                Answering(Menu(main, "Check for update").PerformClick, box => { message = MessageText(box); box.DialogResult = DialogResult.OK; });
                Assert.AreEqual("CamALot is up to date", message);

                LicensedFeatures.Instance.LicenseLevel = LicensedFeatures.FeatureLevels.FL_INDUSTRIAL;
                // IsValidLicense is private and is reached by reflection.
                Assert.IsFalse((bool)typeof(FormMain).GetMethod("IsValidLicense", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null));
                Assert.AreEqual(LicensedFeatures.FeatureLevels.FL_BASIC, LicensedFeatures.Instance.LicenseLevel);
            }
        }

        /// <summary>
        /// A file dropped again while its job is open activates that job instead of loading it twice.
        /// </summary>
        [TestMethod]
        public void DroppedJobFileOpensItsView()
        {
            var path = TempPath("rails.jd2job");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, TubeJob("Rail").ToByteArray());
            using (Open(out var main))
            {
                // A FileDrop carrying the one job file, as a drag from the shell delivers it.
                var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                var onDragDrop = typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance);
                // The same file is dropped twice; Single below proves the second drop loaded no
                // second job.
                onDragDrop.Invoke(main, new object[] { drop });
                onDragDrop.Invoke(main, new object[] { drop });

                var job = main.ActiveProject.ItemsOfType<TubeCamModel>().Single();
                Assert.AreEqual(path, job.FilePath);
                Assert.IsInstanceOfType(main.ViewManager.FindViewForModel(job), typeof(SOLSAREL.CamView.TubeCamModelView));
            }
        }

        // The settings dialog's machine flags.

        /// <summary>
        /// The machine panel's flags are stored where the posts read them and read back on
        /// reopening; the old values are then put back.
        /// </summary>
        [TestMethod]
        public void SettingsKeepTheMachineFlags()
        {
            var names = new[] { "checkBoxEnableBrake", "checkBoxEnableWAxis", "checkBoxEnableDrillSafetyCovers" };
            var machine = SOLSAREL.PlasmaTech.MachineDefaultParams.Instance;
            // The singleton's flags are saved first so they can be put back at the end.
            var old = new[] { machine.EnableBrake, machine.EnableWAxis, machine.EnableDrillSafetyCovers };
            using (Open(out var main))
            {
                Answering(() => ClickRibbon(main, "Settings"), d =>
                {
                    foreach (var name in names)
                        Find<CheckBox>(d, name).Checked = true;
                    Find<Button>(d, "buttonOK").PerformClick();
                });
                // The stored copy is read from the config resources to check what was written
                // there.
                var stored = SOLSAREL.Config.ResourceManager.GetTypedObject<SOLSAREL.PlasmaTech.MachineDefaultParams>("MachineDefaultParams");
                CollectionAssert.AreEqual(new[] { true, true, true }, new[] { stored.EnableBrake, stored.EnableWAxis, stored.EnableDrillSafetyCovers });

                Answering(() => ClickRibbon(main, "Settings"), d =>
                {
                    CollectionAssert.AreEqual(new[] { true, true, true }, names.Select(n => Find<CheckBox>(d, n).Checked).ToArray());
                    // Restores each flag through the dialog, in the same order as names.
                    for (int i = 0; i < names.Length; i++)
                        Find<CheckBox>(d, names[i]).Checked = old[i];
                    Find<Button>(d, "buttonOK").PerformClick();
                });
            }
        }
    }
}
