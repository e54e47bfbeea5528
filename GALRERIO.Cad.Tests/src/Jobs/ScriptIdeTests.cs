using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ScriptIDE;
using SOLSAREL.Models;
using SOLSAREL.Post;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ScriptIdeTests
    {
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] static extern bool XQueryPointer(IntPtr display, IntPtr window, out IntPtr root, out IntPtr child, out int rootX, out int rootY, out int x, out int y, out uint mask);
        [DllImport("libX11.so.6")] static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XKeyEvent e);

        [StructLayout(LayoutKind.Sequential, Size = 192)]
        struct XKeyEvent { public int type; public IntPtr serial; public int send_event; public IntPtr display, window, root, subwindow, time; public int x, y, x_root, y_root; public uint state, keycode; public int same_screen; }

        /// <summary>
        /// EditPost's way in: PostStarter.ShowIDE starts ScriptIDE.exe beside the host assembly and
        /// sends it the selected post; F5 in the editor saves and compiles what it shows and the host
        /// runs that build; the host's debug lines reach the editor; CloseIDE ends it.
        /// </summary>
        [TestMethod]
        public void EditorShowsThePostRunsItInTheHostShowsDebugLinesAndCloses()
        {
            // The editor compiles against the assemblies the host has loaded, as the program has
            // them loaded when it edits a post: the posts' and those of SharpZipLib (its files),
            // whose System.Memory clashes with Mono's mscorlib.
            foreach (var type in new[] { typeof(SOLSAREL.NCCode.GCodePostProcessorBase), typeof(ICSharpCode.SharpZipLib.Zip.ZipFile) })
                foreach (var name in type.Assembly.GetReferencedAssemblies())
                    System.Reflection.Assembly.Load(name);
            var ide = IDEStarter.Instance;
            var started = new ManualResetEventSlim();
            ide.OnExecuteStarted += (p) => started.Set();
            var script = PostLibrary.Instance.GetSelectedPPFullFilename();
            var text = File.ReadAllText(script);
            var log = Path.Combine(Path.GetDirectoryName(typeof(IDEStarter).Assembly.Location), "ScriptIDE", "ScriptIDELog.txt");
            var logStart = ReadLog(log, 0).Length;

            new PostStarter().ShowIDE(new PostInfo(new Dictionary<string, object>(), null));
            try
            {
                WaitFor(() => ReadLog(log, logStart).Contains("OpenScript"));
                ide.ShowIDE();
                WaitFor(() => ReadLog(log, logStart).Contains("BringIDEToFront"));
                PressKey(0xFFC2); // F5: Run
                Assert.IsTrue(started.Wait(60000));
                Assert.AreEqual(text, File.ReadAllText(script));

                var line = "post debug " + Guid.NewGuid();
                Debug.WriteLine(line);
                WaitFor(() => ReadLog(log, logStart).Contains(line));
            }
            finally
            {
                ide.CloseIDE();
            }
            WaitFor(() => !ide.IDEIsRunning());
        }

        /// <summary>
        /// Presses a key in the top window under the pointer: the editor, once brought to the front.
        /// </summary>
        static void PressKey(int keysym)
        {
            var display = XOpenDisplay(null);
            XQueryPointer(display, XDefaultRootWindow(display), out _, out var window, out _, out _, out _, out _, out _);
            var key = new XKeyEvent { type = 2, display = display, window = window, keycode = XKeysymToKeycode(display, (IntPtr)keysym), same_screen = 1 };
            XSendEvent(display, window, true, (IntPtr)1, ref key); // KeyPress
            key.type = 3;
            XSendEvent(display, window, true, (IntPtr)2, ref key); // KeyRelease
            XCloseDisplay(display);
        }

        static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
                Thread.Sleep(100);
            Assert.IsTrue(done());
        }

        /// <summary>
        /// The editor's log of the messages it handled, from offset on.
        /// </summary>
        static string ReadLog(string file, int offset)
        {
            if (!File.Exists(file))
                return "";
            using (var reader = new StreamReader(new System.IO.FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Substring(offset);
        }
    }
}
