using GALRERIO.Cad.Translator;
using SOLSAREL.Post;
using ScriptIDE;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace ScriptIDE
{
    /// <summary>
    /// Shows a modal name dialog and creates a new script from the template under that name.
    /// </summary>
    public static class AddNewPP
    {
        private static ScriptLibrary ScriptLib = PostLibrary.ScriptLib;

        /// <summary>
        /// Gets the static instance of the PostLibrary.
        /// </summary>
        /// <value>
        /// The post library.
        /// </value>
        private static PostLibrary PostLib => PostLibrary.Instance;

        /// <summary>
        /// Opens a dialog box where a new script file can be created from the template.
        /// </summary>
        /// <returns>
        /// Whether the operation was successful.
        /// </returns>
        public static bool Add()
        {
            var frm = new FormAddNewPostName();
            frm.ValidateText += Frm_ValidateText;
            frm.Location = Cursor.Position;

            var result = false;
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // Success requires MakeFromTemplate to return a non-empty string; cancelling the
                // dialog also returns false.
                result = !string.IsNullOrEmpty(PostLib.MakeFromTemplate(frm.PostName));
            }

            frm.ValidateText -= Frm_ValidateText;
            frm.Dispose();

            return result;
        }

        private static ValidateResult Frm_ValidateText(string scriptName)
        {
            var result = new ValidateResult();

            // Starts as a pass; only the two checks below can turn it into a failure.
            result.Succes = true;
            result.FailReason = string.Empty;


            var filename = PostLibrary.GetFullScripFilename(scriptName);
            // The empty check runs first, so an empty name reports only that reason and is never
            // tested for duplicates.
            if (string.IsNullOrEmpty(scriptName))
            {
                result.Succes = false;
                result.FailReason = TR.Translate("Script name cannot be empty");
            }
            else if (ScriptLib.ContainsScript(filename))
            {
                result.Succes = false;
                result.FailReason = TR.Translate("Script already exists");
            }

            return result;
        }
    }

    /// <summary>
    /// Outcome of a name check; when Succes is false, FailReason holds the translated text to show.
    /// </summary>
    public class ValidateResult
    {
        public bool Succes;
        public string FailReason;
    }

}
