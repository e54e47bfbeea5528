/*
 * Runs the built launcher as its own process from a fresh temp install folder filled with the
 * launcher, its config and the update library from the test output folder. The first test puts a
 * tiny compiled program beside it under the local program's file name, which writes down its
 * arguments; the second copies in the real program and calls a silent uninstall. Under Mono the
 * launcher runs through the mono command. Each test removes its folder at the end.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.CSharp;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class LauncherTests
    {
        /// <summary>
        /// StartApp installed beside a CamALot.exe that writes down its arguments: a start with a
        /// file hands that file on to it.
        /// </summary>
        [TestMethod]
        public void StartWithFileHandsTheFileToTheLocalProgram()
        {
            // The test output folder, found from the location of the update library's assembly.
            var output = Path.GetDirectoryName(typeof(UpdateLib.UpdateManager).Assembly.Location);
            var install = Path.Combine(Path.GetTempPath(), "StartAppTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(install);
            foreach (var name in new[] { "StartApp.exe", "StartApp.exe.config", "UpdateLib.dll" })
                File.Copy(Path.Combine(output, name), Path.Combine(install, name));
            var received = Path.Combine(install, "received.txt");
            // The program writes its arguments joined by "|" to received.txt, so any extra or
            // split argument shows up in the text.
            var program = "class P { static void Main(string[] a) { System.IO.File.WriteAllText(@\"" + received + "\", string.Join(\"|\", a)); } }";
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(install, "CamALot.exe") }, program);
            Assert.IsFalse(compiled.Errors.HasErrors);
            // The file name has a space in it, so it reaches the program unchanged only if it
            // stays quoted as one argument.
            var file = Path.Combine(install, "a frame.jd2frame");
            File.WriteAllText(file, "");

            // The Mono.Runtime type exists only under Mono, where the launcher is run as mono's
            // first argument.
            var mono = Type.GetType("Mono.Runtime") != null;
            var launcher = Path.Combine(install, "StartApp.exe");
            var start = new ProcessStartInfo(mono ? "mono" : launcher, (mono ? "\"" + launcher + "\" " : "") + "\"" + file + "\"") { UseShellExecute = false };
            Process.Start(start).WaitForExit(30000);
            // The program can finish after the launcher, so received.txt is polled for up to 100 ×
            // 200 ms.
            for (int i = 0; i < 100 && !File.Exists(received); i++)
                Thread.Sleep(200);

            Assert.AreEqual(file, File.ReadAllText(received));
            Directory.Delete(install, true);
        }

        /// <summary>
        /// A silent uninstall removes the installed program but keeps the running launcher.
        /// </summary>
        [TestMethod]
        public void UninstallKeepsTheRunningLauncher()
        {
            var output = Path.GetDirectoryName(typeof(UpdateLib.UpdateManager).Assembly.Location);
            var install = Path.Combine(Path.GetTempPath(), "StartAppTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(install);
            // The real program file is copied in as well, so there is something for the uninstall
            // to remove.
            foreach (var name in new[] { "StartApp.exe", "StartApp.exe.config", "UpdateLib.dll", "CamALot.exe" })
                File.Copy(Path.Combine(output, name), Path.Combine(install, name));

            var mono = Type.GetType("Mono.Runtime") != null;
            var launcher = Path.Combine(install, "StartApp.exe");
            var start = new ProcessStartInfo(mono ? "mono" : launcher, (mono ? "\"" + launcher + "\" " : "") + "uninstall_silent") { UseShellExecute = false };
            // Fails the test if the launcher does not exit within 30 s.
            Assert.IsTrue(Process.Start(start).WaitForExit(30000));

            Assert.IsFalse(File.Exists(Path.Combine(install, "CamALot.exe")));
            Assert.IsTrue(File.Exists(launcher));
            Directory.Delete(install, true);
        }
    }
}
