/*
 * Keeps one selected post-processor script, persisted by name under a resource key, and turns it
 * into a compiled, runnable state. The lazily built singleton loads the stored name, then falls
 * back to a default script when the library is empty, nothing is selected or the selection is not
 * in the library. Validate and GetSelectedPPState follow the same path: load the saved state,
 * compile when it cannot execute, and recompile when its assembly predates ModifiedStamp. Before
 * compiling, the paths of the loaded assemblies are written as JSON to the work folder. Selection
 * changes raise SelectedChanged, which the script combo box listens to.
 */
using SOLSAREL.Config;
using SOLSAREL.NCCode;
using Newtonsoft.Json;
using ScriptIDE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SOLSAREL.Post
{
    public class PostLibrary
    {
        /// <summary>
        /// Single shared object, built by the Instance getter on first use.
        /// </summary>
        private static PostLibrary instance;
        /// <summary>
        /// Compiled assemblies whose file was last written before this tick count are treated as
        /// stale and recompiled by EnsureAssemblyIsUpToDate.
        /// </summary>
        private long ModifiedStamp = new DateTime(2021, 7, 12).Ticks;
        /// <summary>
        /// Script name without folder or .cs extension; GetFullScripFilename turns it into a path.
        /// </summary>
        private string selectedPostP;
        /// <summary>
        /// Key under which Store saves and Load reads the selected name.
        /// </summary>
        private static string RESOURCE_ID = "Default_Postprocessor.v2.0";
        /// <summary>
        /// Name of the fallback script, written from the template when its file is missing.
        /// </summary>
        private static string DEFAULT_PP_NAME = "DefaultPostProcessor.v2.0";

        /// <summary>
        /// Shared with ComboPP and built from the .cs files in the script folder when this type is
        /// first used.
        /// </summary>
        public static ScriptLibrary ScriptLib { get; } = new ScriptLibrary(GlobalPaths.ScriptFolder);

        private PostLibrary()
        {
        }

        /// <summary>
        /// Saves the selection when the object is finalized, if one is set.
        /// </summary>
        ~PostLibrary()
        {
            Store();
        }

        public static PostLibrary Instance
        {
            get
            {
                if (instance == null)
                {
                    // The field is assigned before Load so that MakeDefaultPP and
                    // MakeFromTemplate, which go back through Instance, reach this object instead
                    // of building another one.
                    instance = new PostLibrary();
                    instance.Load();
                    // Runs even after a stored name was loaded, so a name whose file is not in the
                    // library is replaced by the default.
                    instance.EnsureDefaultState();
                }
                return instance;
            }
        }

        private void Load()
        {
            if (ResourceManager.Exist(RESOURCE_ID))
            {
                // A stored value that is not a string yields null, which EnsureDefaultState then
                // treats as no selection.
                SelectedPP = ResourceManager.GetObject(RESOURCE_ID, null) as string;
            }
            else Validate();
        }

        public void Store()
        {
            if (HaveSelected())
                ResourceManager.StoreObject(RESOURCE_ID, selectedPostP);
        }

        /// <summary>
        /// Selects the default when needed, then checks that the selected script has a file and
        /// compiles; a script that neither loads nor compiles, and is not rescued by the default,
        /// gives ActiveScriptInvalid.
        /// </summary>
        public PostLibValidateResult Validate()
        {
            EnsureDefaultState();

            if (string.IsNullOrEmpty(selectedPostP))
            {
                return PostLibValidateResult.NoActiveScript;
            }
            else
            {
                string fullScriptFilename = GetSelectedPPFullFilename();

                if (!File.Exists(fullScriptFilename))
                {
                    return PostLibValidateResult.NoActiveScript; //File not found
                }

                // Reuses the saved compile state while it can still execute, so a compile is not
                // run on every call.
                ScriptState state = ScriptState.LoadState(fullScriptFilename);
                if (state == null || !state.CanExecute())
                    state = CompileScript(fullScriptFilename);

                // A null state passes through unchanged.
                state = EnsureAssemblyIsUpToDate(fullScriptFilename, state);

                //Make default if the rest failed
                if (state == null && MakeDefaultPP() != null)
                    state = CompileScript(GetSelectedPPFullFilename());

                //If still not valid state => error
                return state == null ? PostLibValidateResult.ActiveScriptInvalid : PostLibValidateResult.AllOK;
            }
        }

        /// <summary>
        /// Tries the first script in the library; only when that one cannot execute does it select
        /// the script of the default name, writing it from the template if it does not exist yet.
        /// </summary>
        private static ScriptState MakeDefaultPP()
        {
            // First entry of the library, in folder listing order followed by later additions.
            ScriptState state = ScriptLib.GetDefaultScript();
            if (state == null || !state.CanExecute())
            {
                // An existing default script may hold the user's edits, so it is never overwritten;
                // the assembly list its compile needs is written as the template path does.
                string fullScriptFilename = GetFullScripFilename(DEFAULT_PP_NAME);
                if (!File.Exists(fullScriptFilename))
                    fullScriptFilename = Instance.MakeFromTemplate(DEFAULT_PP_NAME);
                else
                    WriteLoadedAssemblyFile();
                if (!string.IsNullOrEmpty(fullScriptFilename))
                {
                    state = ScriptState.LoadState(fullScriptFilename);
                    ScriptLib.AddScriptFile(fullScriptFilename);
                    Instance.SelectedPP = DEFAULT_PP_NAME;
                }
            }
            // Also reached when the first script was usable; then only an empty selection is
            // replaced by the default name.
            if (string.IsNullOrEmpty(Instance.SelectedPP)) Instance.SelectedPP = DEFAULT_PP_NAME;

            // The returned state may belong to the first script rather than the selected one;
            // callers here only test it for null or ignore it.
            return state;
        }

        /// <summary>
        /// Returns null when no script can be selected; otherwise the state of the selected script,
        /// compiled or recompiled as in Validate, or null when that compile fails.
        /// </summary>
        public ScriptState GetSelectedPPState()
        {
            if (!HasSelected())
            {
                MakeDefaultPP();
            }

            if (!HasSelected()) return null;

            string fullScriptFilename = GetSelectedPPFullFilename();

            // Refreshes the assembly list before any compile below.
            WriteLoadedAssemblyFile();

            ScriptState state = ScriptState.LoadState(fullScriptFilename);
            if (state == null || !state.CanExecute())
                state = CompileScript(fullScriptFilename);
            state = EnsureAssemblyIsUpToDate(fullScriptFilename, state);

            return state;
        }

        private ScriptState EnsureAssemblyIsUpToDate(string scriptFilename, ScriptState state)
        {
            //Version check
            try
            {
                // When Result or its assembly path is missing, the exception is swallowed and the
                // state is returned as it was.
                if (state != null)
                {
                    FileInfo fi = new FileInfo(state.Result.PathToAssembly);
                    if (fi.LastWriteTime.Ticks < ModifiedStamp)
                        state = CompileScript(scriptFilename);
                }
            }
            catch { }

            return state;
        }

        private bool HasSelected() => !string.IsNullOrEmpty(selectedPostP);

        /// <summary>
        /// Returns null when no concrete IGCodePostProcessor can be created from the file, because
        /// ObjectCreator logs and swallows the failure.
        /// </summary>
        public static IGCodePostProcessor MakePP(string assemblyFile)
        {
            ObjectCreator pp = new ObjectCreator();
            var instance = pp.MakeInstance<SOLSAREL.NCCode.IGCodePostProcessor>(assemblyFile);
            return instance;
        }

        /// <summary>
        /// Same test as HasSelected, made through the property.
        /// </summary>
        public bool HaveSelected() => !string.IsNullOrEmpty(SelectedPP);

        public string GetSelectedPPFullFilename()
        {
            return GetFullScripFilename(SelectedPP);
        }

        public string SelectedPP
        {
            get => selectedPostP;
            // Raises SelectedChanged only on a real change; ComboPP's handler sets the combo
            // index, which sets this property back to the same value, so the round trip stops
            // there.
            set
            {
                if (selectedPostP != value)
                {
                    selectedPostP = value;
                    SelectedChanged?.Invoke();
                }
            }
        }

        public event Action SelectedChanged;

        /// <summary>
        /// Returns null when the compile has errors and leaves any earlier state file untouched; on
        /// success the state is saved to the state file derived from the script path, so a later
        /// LoadState can reuse it.
        /// </summary>
        public static ScriptState CompileScript(string fullScriptFilename)
        {
            ScriptState state = null;

            var res = new ScriptCompilerProvider().CompileScript(fullScriptFilename);
            if (!res.HasErrors)
            {
                state = new ScriptState();
                state.Result = res;

                //update state file
                string stateFile = ScriptState.GetStateFile(fullScriptFilename);
                state.Save(stateFile);
            }

            return state;
        }

        public void EnsureDefaultState()
        {
            string scriptFile = GetSelectedPPFullFilename();
            // With nothing selected scriptFile is null and ContainsScript returns false, so the
            // default is chosen; the library check compares full paths ignoring case.
            if (!ScriptLib.HasScrips || !HasSelected() || !ScriptLib.ContainsScript(scriptFile))
                MakeDefaultPP();
        }

        /// <summary>
        /// Overwrites any file of that name with the template code, compiles it and selects it; the
        /// path is returned whether or not the compile succeeded.
        /// </summary>
        public string MakeFromTemplate(string name)
        {
            string postFile = GetFullScripFilename(name);
            string ppCode = GCodeTemplate.TemplateCode();
            File.WriteAllText(postFile, ppCode);
            WriteLoadedAssemblyFile();

            ScriptState ss = CompileScript(postFile);

            ScriptLib.AddScriptFile(postFile);
            Instance.SelectedPP = name;

            return postFile;
        }

        public static string GetFullScripFilename(string name)
        {
            // Example: "Mill" gives ScriptFolder/Mill.cs; a null or empty name gives null, which
            // File.Exists reports as not existing.
            if (string.IsNullOrEmpty(name)) return null;
            string postFilename = Path.Combine(GlobalPaths.ScriptFolder, name + ".cs");
            return postFilename;
        }

        public static void WriteLoadedAssemblyFile()
        {
            string file = Path.Combine(GlobalPaths.WorkFolder, GlobalPaths.LoadedAssembliesFilename);
            // The template post uses what SOLSAREL.NCCode references; a fresh program may not have
            // loaded those yet.
            foreach (AssemblyName name in typeof(GCodeTemplate).Assembly.GetReferencedAssemblies()) Assembly.Load(name);
            // Serialized as an indented JSON array of file paths, replacing the previous file.
            string json = JsonConvert.SerializeObject(GetLoadedAssemblies(), Formatting.Indented);
            File.WriteAllText(file, json);
        }

        /// <summary>
        /// Collects distinct file paths of the assemblies loaded in the current domain, skipping
        /// dynamic ones, paths that no longer exist and paths not ending in dll or exe; that suffix
        /// test is case-sensitive.
        /// </summary>
        private static List<string> GetLoadedAssemblies()
        {
            List<string> loadedAssemblies = new List<string>();
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in assemblies)
            {
                if (!a.IsDynamic)
                {
                    string filename = a.Location;
                    if (filename.EndsWith("dll") || filename.EndsWith("exe"))
                    {
                        if (File.Exists(a.Location) && !loadedAssemblies.Contains(a.Location))
                        {
                            loadedAssemblies.Add(filename);
                        }
                    }
                }
            }
            return loadedAssemblies;
        }


        /// <summary>
        /// Asking may compile the script and rewrite the assembly list and the state file, through
        /// GetSelectedPPState.
        /// </summary>
        public bool HasCompileErrors()
        {
            ScriptState state = GetSelectedPPState();
            return state == null || state.Result == null || state.Result.HasErrors;
        }

        public static bool RunDebugPP = false;
    }
}
