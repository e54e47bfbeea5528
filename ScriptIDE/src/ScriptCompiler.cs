/*
 * Compiles a C# script file into a DLL on disk using the CodeDom C# provider. CompileCode builds
 * the compiler parameters from a JSON list of referenced assemblies in the work folder, turns on
 * debug information and writes the output under a name in the bin folder that no existing file
 * uses. The CompilerResults come back unchanged, so the caller must read the errors and the
 * assembly path from them.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;
using SOLSAREL.Config;
using log4net;
using Newtonsoft.Json;

namespace ScriptIDE
{
    public class ScriptCompiler
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);   // Log4Net log:

        public ScriptCompiler()
        { }

        public CompilerResults CompileCode(string filename)
        {
            string script = Path.GetFileName(filename);
            Log.DebugFormat("Begin compile:  script = {0}", script);

            var codeProvider = new CSharpCodeProvider();
            var parameters = MakeParameters();
            parameters.IncludeDebugInformation = true;
            // With GenerateInMemory off, the compiler writes the assembly to OutputAssembly, and
            // that is the path the result reports.
            parameters.GenerateInMemory = false;
            // Every compile gets a name that is not yet taken, so a DLL from an earlier compile is
            // not overwritten.
            parameters.OutputAssembly = GetUniqueDllName(script);

            var result = codeProvider.CompileAssemblyFromFile(parameters, new string[] { filename });
            Log.DebugFormat("End compile:  script = {0}", script);
            return result;
        }

        /// <summary>
        /// Tries name.dll, then name_1.dll, name_2.dll and so on. For example, if Foo.dll and
        /// Foo_1.dll both exist, Foo.cs yields Foo_2.dll. The file is only chosen here, not
        /// created.
        /// </summary>
        public static string GetUniqueDllName(string scriptname)
        {
            string folder = Path.Combine(new string[] { GlobalPaths.BinFolder });

            string scriptBase = Path.GetFileNameWithoutExtension(scriptname);
            string attempt = Path.Combine(folder, scriptBase + ".dll");

            int ct = 1;
            while (File.Exists(attempt))
            {
                attempt = Path.Combine(folder, scriptBase + "_" + ct.ToString() + ".dll");
                ct++;
            }

            return attempt;
        }

        private CompilerParameters MakeParameters()
        {
            var parameters = new CompilerParameters();
            // The file holds a JSON array of assembly references; if it is missing or holds bad
            // JSON, this throws out of CompileCode.
            var deserialized = JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(Path.Combine(GlobalPaths.WorkFolder, GlobalPaths.LoadedAssembliesFilename)));
            parameters.ReferencedAssemblies.AddRange(deserialized.ToArray());
            // Under Mono, mscorlib has System.Span too, so a loaded System.Memory.dll (SharpZipLib's)
            // draws warning CS1685, which would count as an error; the compiler uses mscorlib's.
            parameters.CompilerOptions = "/nowarn:1685";
            return parameters;
        }
    }
}
