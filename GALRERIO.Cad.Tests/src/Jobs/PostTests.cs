using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ScriptIDE;
using SOLSAREL.Models;
using SOLSAREL.NCCode;
using SOLSAREL.Post;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class PostTests
    {
        /// <summary>
        /// A fresh program's first post, here in a new application domain that has loaded only what
        /// the post library needs: the post made from the template compiles against the list of
        /// assemblies the host writes.
        /// </summary>
        [TestMethod]
        public void DefaultPostFromTemplateCompilesInAFreshProgram()
        {
            var domain = AppDomain.CreateDomain("PostTests", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(MakeDefaultPost);
                Assert.AreEqual(GCodeTemplate.TemplateCode(), File.ReadAllText(PostLibrary.GetFullScripFilename("PostTests_Default")));
                Assert.AreEqual("PostTests_Default", domain.GetData("Selected"));
                Assert.AreEqual("", domain.GetData("Errors"));
                Assert.IsTrue((bool)domain.GetData("IsPost"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void MakeDefaultPost()
        {
            var lib = PostLibrary.Instance;
            var selected = lib.SelectedPP;
            try
            {
                var file = PostLibrary.GetFullScripFilename("PostTests_Default");
                File.Delete(ScriptState.GetStateFile(file));
                lib.MakeFromTemplate("PostTests_Default");
                AppDomain.CurrentDomain.SetData("Selected", lib.SelectedPP);
                var state = lib.GetSelectedPPState();
                var errors = (state?.Result ?? new ScriptCompilerProvider().CompileScript(file)).Errors;
                AppDomain.CurrentDomain.SetData("Errors", string.Join("; ", errors.Select(e => e.Line + ": " + e.ErrorText)));
                AppDomain.CurrentDomain.SetData("IsPost", state != null && PostLibrary.MakePP(state.Result.PathToAssembly) is GCodePostProcessorBase);
            }
            finally
            {
                lib.SelectedPP = selected;
            }
        }

        /// <summary>
        /// A start without a stored selection, here in a new application domain with a settings
        /// folder of its own, finds the default post left by the user with a compile error: it is
        /// selected and reported invalid, and not written over with the template.
        /// </summary>
        [TestMethod]
        public void BrokenDefaultPostIsKeptOnStart()
        {
            var data = Path.Combine(Path.GetTempPath(), "PostTests" + Guid.NewGuid().ToString("N"));
            var xdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            var domain = AppDomain.CreateDomain("PostTests", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(StartWithBrokenDefaultPost);
                Assert.IsTrue((string)domain.GetData("Code") == (string)domain.GetData("Kept"), "The default post was written over.");
                Assert.AreEqual("DefaultPostProcessor.v2.0", domain.GetData("Selected"));
                Assert.AreEqual(PostLibValidateResult.ActiveScriptInvalid, domain.GetData("Result"));
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", xdg);
                Directory.Delete(data, true);
            }
        }

        private static void StartWithBrokenDefaultPost()
        {
            var file = Path.Combine(SOLSAREL.Config.GlobalPaths.ScriptFolder, "DefaultPostProcessor.v2.0.cs");
            var code = GCodeTemplate.TemplateCode().Replace("WriteLine(\"M2 (Program end)\");", "WriteLine(\"M2 (Program end)\";");
            File.WriteAllText(file, code);
            var lib = PostLibrary.Instance;
            AppDomain.CurrentDomain.SetData("Result", lib.Validate());
            AppDomain.CurrentDomain.SetData("Selected", lib.SelectedPP);
            AppDomain.CurrentDomain.SetData("Code", code);
            AppDomain.CurrentDomain.SetData("Kept", File.ReadAllText(file));
        }

        static OCTopoDS_Wire Ring(double x)
        {
            var edge = new OCBRepBuilderAPI_MakeEdge(new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(x, 0, 0), OCgp.DX()), 20)).Edge();
            return new OCBRepBuilderAPI_MakeWire(edge).Wire();
        }

        /// <summary>
        /// A tube job with one round 40x2 part of 600 cut by a ring 5 from its start (the end cuts'
        /// stand-in, as in ModelsTests), a plasma operation with the shipped machine's cut data on
        /// every layer, nested on one raw tube.
        /// </summary>
        static TubeCamModel MakeTubeJob()
        {
            RegisterModelItems.Register();
            var shape = OCCBuilder.MakeCompound(new OCTopoDS_Shape[] { Ring(0), Ring(600) });
            var part = new FETubeStraightPart(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(600, 0, 0), OCgp.DZ(), shape,
                MaterialProfile2D.CreateCircularProfle(40, 2)) { Name = "Rail" };
            part.MarkerWires.AddChild(new FEMarkerWire(Ring(5)));
            var item = ModelConvert.ToTubeCamItem(ModelConvert.MakeTubeItem(part));
            var model = new TubeCamModel(item.ProfileInfo);
            model.AddUniqueCamItems(new[] { item });
            TestWindows.AddPlasmaOperations(model);
            model.UpdateContours();
            model.NestTubes.AddChilds(new TubeNestOptimized(new List<double>(), model.Tubes.Children, 6000, 50.8, 25.4, null, 20).NestTubes);
            return model;
        }

        /// <summary>
        /// RunPostForAll's way: PostHelpers.StartPost runs the template post over the nest tube
        /// through PostStarter and IDEStarter. The post turns the tube about its axis (B, degrees)
        /// until the cut point's normal is the tool axis: X 0, Y along the tube, Z the radius, in
        /// inches (the sign of Z follows the normals' side).
        /// </summary>
        [TestMethod]
        public void TemplatePostOnTubeJobWritesTheCutPathInInches()
        {
            var lib = PostLibrary.Instance;
            var selected = lib.SelectedPP;
            var model = MakeTubeJob();
            lib.MakeFromTemplate("PostTests_Default");
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var starter = new PostStarter();
            starter.Connect();
            PostInfo info = null;
            PostPResult result = null;
            var finished = new ManualResetEventSlim();
            starter.WriterFinished += (i, r) => { info = i; result = r; finished.Set(); };
            var gcodeFile = Path.Combine(Path.GetTempPath(), "PostTests" + Guid.NewGuid().ToString("N") + ".nc");
            try
            {
                PostHelpers.StartPost(new Dictionary<string, object>(), model, starter, gcodeFile);
                Assert.IsTrue(finished.Wait(60000));
            }
            finally
            {
                starter.Disconnect();
                lib.SelectedPP = selected;
            }

            Assert.IsNull(result.Error, result.Error?.ToString());
            Assert.AreEqual(gcodeFile, info.FileName);
            Assert.AreSame(model.NestTubes.Nestings.Single(), info.Nesting);
            Assert.IsTrue(result.CodeLines.Contains("G54 G90 G40 G20 G17 G94"));

            // The modal Y and B after each motion line.
            double y = double.NaN, b = double.NaN;
            var positions = new List<(double Y, double B)>();
            foreach (var line in result.CodeLines.Where(l => l.StartsWith("G") || l.StartsWith("Y") || l.StartsWith("B")))
            {
                foreach (var word in line.Split(' '))
                {
                    if (word.StartsWith("Y")) y = double.Parse(word.Substring(1), CultureInfo.InvariantCulture);
                    if (word.StartsWith("B")) b = double.Parse(word.Substring(1), CultureInfo.InvariantCulture);
                }
                positions.Add((y, b));
            }
            // Each path point in turn: along the tube in inches, turned by its angle about the axis.
            var path = result.CamTraject.AllPoints;
            Func<PathPoint, double> angle = p => Math.Atan2(p.Point.Z(), p.Point.Y()) * 180 / Math.PI;
            var offset = positions.First(q => !double.IsNaN(q.B)).B - angle(path[0]);
            int at = 0;
            foreach (var p in path)
            {
                while (at < positions.Count && !(Math.Abs(positions[at].Y - p.Point.X() / 25.4) < 0.0015
                    && Math.Abs(GCodeMod(positions[at].B - angle(p) - offset + 180, 360) - 180) < 0.15))
                    at++;
                Assert.IsTrue(at < positions.Count, $"no move to {p.Point.X()} {p.Point.Y()} {p.Point.Z()}");
            }
            // The ring is cut all round: the tube turns a full turn.
            var turns = positions.Where(q => !double.IsNaN(q.B)).Select(q => q.B).ToList();
            Assert.IsTrue(turns.Max() - turns.Min() >= 360, string.Join(" ", turns));
            // Z is the radius, 20 mm, in inches.
            var zs = result.CodeLines.Where(l => l.StartsWith("G01 Z[")).Select(l => double.Parse(l.Substring(l.LastIndexOf("+ ") + 2).Split(']')[0], CultureInfo.InvariantCulture)).ToList();
            Assert.IsTrue(zs.Count > 0 && zs.All(z => Math.Abs(Math.Abs(z) - 0.787) < 0.0005));
        }

        static double GCodeMod(double v, double m) => v - Math.Floor(v / m) * m;

        /// <summary>
        /// The editor shows the errors from the compiler; the host (CamModelViewBase.CanRunPost,
        /// PostStarter.RunPost) sees a post that does not compile and starts nothing.
        /// </summary>
        [TestMethod]
        public void PostWithSyntaxErrorReportsErrorsAndWritesNothing()
        {
            var lib = PostLibrary.Instance;
            var selected = lib.SelectedPP;
            var file = PostLibrary.GetFullScripFilename("PostTests_Broken");
            var gcodeFile = Path.Combine(Path.GetTempPath(), "PostTests_Broken" + Guid.NewGuid().ToString("N") + ".nc");
            var code = GCodeTemplate.TemplateCode();
            var line = code.Substring(0, code.IndexOf("WriteLine(\"M2 (Program end)\");")).Count(c => c == '\n') + 1;
            File.WriteAllText(file, code.Replace("WriteLine(\"M2 (Program end)\");", "WriteLine(\"M2 (Program end)\";"));
            try
            {
                var result = new ScriptCompilerProvider().CompileScript(file);
                Assert.IsFalse(result.CanExecute());
                Assert.IsTrue(result.Errors.Any(e => e.Line == line), string.Join("; ", result.Errors.Select(e => e.Line + ": " + e.ErrorText)));

                lib.SelectedPP = "PostTests_Broken";
                Assert.IsTrue(lib.HasCompileErrors());
                new PostStarter().RunPost(new PostInfo(new Dictionary<string, object>(), null) { FileName = gcodeFile });
                Assert.IsFalse(IDEStarter.Instance.HasRunningJobs);
                Assert.IsNull(ScriptState.LoadState(file));
                Assert.IsFalse(File.Exists(gcodeFile));
            }
            finally
            {
                lib.SelectedPP = selected;
                File.Delete(file);
            }
        }

        /// <summary>
        /// A post that compiles with only a warning (an unused variable) has no errors and can run.
        /// </summary>
        [TestMethod]
        public void PostWithOnlyAWarningCanRun()
        {
            var file = PostLibrary.GetFullScripFilename("PostTests_Warning");
            File.WriteAllText(file, GCodeTemplate.TemplateCode().Replace("WriteLine(\"M2 (Program end)\");", "int unused; WriteLine(\"M2 (Program end)\");"));
            try
            {
                var result = new ScriptCompilerProvider().CompileScript(file);
                Assert.AreEqual(0, result.Errors.Count, string.Join("; ", result.Errors.Select(e => e.Line + ": " + e.ErrorText)));
                Assert.IsTrue(result.CanExecute());
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The selection is stored and read back by the PostLibrary of the next start, here one in
        /// a new application domain.
        /// </summary>
        [TestMethod]
        public void SelectedPostIsStoredAndReadBack()
        {
            var lib = PostLibrary.Instance;
            var selected = lib.SelectedPP;
            var domain = AppDomain.CreateDomain("PostTests", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                lib.MakeFromTemplate("PostTests_Stored");
                lib.Store();

                domain.DoCallBack(ReadSelectedPP);
                Assert.AreEqual("PostTests_Stored", domain.GetData("SelectedPP"));
            }
            finally
            {
                AppDomain.Unload(domain);
                lib.SelectedPP = selected;
                lib.Store();
            }
        }

        private static void ReadSelectedPP()
        {
            AppDomain.CurrentDomain.SetData("SelectedPP", PostLibrary.Instance.SelectedPP);
        }
    }
}
