using System;
using System.CodeDom.Compiler;

namespace ScriptIDE
{
    public class ScriptCompilerProvider
    {
        public ScriptCompileResult CompileScript(string filename)
        {
            ScriptCompileResult result = new ScriptCompileResult
            {
                ScriptFilename = filename
            };

            try
            {
                var sc = new ScriptCompiler();
                var f = sc.CompileCode(filename);
                // The path is copied even when compilation failed, which is why CanExecute also
                // checks HasErrors and whether the file exists.
                result.PathToAssembly = f.PathToAssembly;

                FillErrors(result, f);
            }
            catch (Exception ex)
            {
                result.Errors.Add(new ScriptCompileError()
                {
                    ErrorText = ex.Message,
                    Line = 0
                });
            }
            return result;
        }

        static void FillErrors(ScriptCompileResult result, CompilerResults compileResult)
        {
            if (compileResult.Errors != null && compileResult.Errors.Count > 0)
            {
                // Warnings are also in this collection and are skipped, so a warning alone does not
                // make the result have errors.
                foreach (CompilerError err in compileResult.Errors)
                {
                    if (err.IsWarning)
                        continue;
                    result.Errors.Add(new ScriptCompileError()
                    {
                        ErrorText = err.ErrorText,
                        Line = err.Line
                    });
                }
            }
        }
    }
}
