using log4net;
using Newtonsoft.Json;
using ScriptInterface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ScriptIDE
{
    /// <summary>
    /// The script editor: shows the script the host sends, saves it, compiles it and asks the host
    /// to run it, and shows the host's debug output.
    /// </summary>
    public class FormScriptIDE : Form
    {
        static ILog Log = LogManager.GetLogger(typeof(FormScriptIDE));
        readonly int hostProcessId;
        DataTransmission transmission;
        string scriptFile;
        List<string> runningScripts = new List<string>();
        // MaxLength 0 lifts the text box's default limit of 32767 characters: a post script is
        // longer, and past the limit typed and pasted text is refused.
        TextBox editor = new TextBox { Multiline = true, AcceptsTab = true, MaxLength = 0, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 10) };
        TextBox output = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9) };
        ToolStripMenuItem runItem;

        public FormScriptIDE(int hostProcessId)
        {
            this.hostProcessId = hostProcessId;
            Text = "ScriptIDE";
            Size = new Size(900, 700);
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 480 };
            split.Panel1.Controls.Add(editor);
            split.Panel2.Controls.Add(output);
            var menu = new MenuStrip();
            menu.Items.Add(new ToolStripMenuItem("Save", null, (s, e) => Save()) { ShortcutKeys = Keys.Control | Keys.S });
            runItem = new ToolStripMenuItem("Run", null, (s, e) => Run()) { ShortcutKeys = Keys.F5, Enabled = false };
            menu.Items.Add(runItem);
            Controls.Add(split);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Listens only once the handle exists, so every message can be invoked onto the form;
            // until then the host's sender waits for this pipe.
            transmission = DataTransmission.Client(hostProcessId);
            transmission.OnDataRecieved += (message) => BeginInvoke(new Action(() => OnMessage(message)));
            transmission.Send(new RequestRunningScripts());
        }

        void OnMessage(object message)
        {
            switch (message)
            {
                case OpenScript open:
                    scriptFile = open.ScriptFile;
                    editor.Text = File.ReadAllText(scriptFile);
                    Text = "ScriptIDE - " + Path.GetFileName(scriptFile);
                    break;
                case BringIDEToFront _:
                    if (WindowState == FormWindowState.Minimized)
                        WindowState = FormWindowState.Normal;
                    Activate();
                    break;
                case CloseIDE _:
                    Close();
                    return;
                case DebugWriteLine line:
                    output.AppendText(line.Message + Environment.NewLine);
                    break;
                case DebugWrite write:
                    output.AppendText(write.Message);
                    break;
                case RunningScriptsRespone running:
                    runningScripts = running.RunningScripts.Select(s => s.ScriptFile).ToList();
                    break;
                case ExecuteScriptFinishInfo finish:
                    runningScripts.Remove(finish.ScriptFile);
                    output.AppendText("Finished " + Path.GetFileName(finish.ScriptFile) + Environment.NewLine);
                    break;
            }
            // A script runs once at a time: Run is off while the host runs the open script.
            runItem.Enabled = scriptFile != null && !runningScripts.Contains(scriptFile);
            Log.Debug(message.GetType().Name + " " + JsonConvert.SerializeObject(message));
        }

        void Save()
        {
            if (scriptFile != null)
                File.WriteAllText(scriptFile, editor.Text);
        }

        /// <summary>
        /// Saves and compiles the script; compile errors go to the output, a clean build is kept as
        /// the script's state (as PostLibrary.CompileScript keeps it) and the host is asked to run it.
        /// </summary>
        void Run()
        {
            Save();
            var result = new ScriptCompilerProvider().CompileScript(scriptFile);
            foreach (var error in result.Errors)
                output.AppendText($"({error.Line}) {error.ErrorText}{Environment.NewLine}");
            if (result.HasErrors)
                return;
            new ScriptState { Result = result }.Save(ScriptState.GetStateFile(scriptFile));
            transmission.Send(new StartExecuteScripInfo { AssemblyFile = result.PathToAssembly, ScriptFile = scriptFile });
        }
    }
}
