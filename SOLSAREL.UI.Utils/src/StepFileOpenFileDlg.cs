/*
 * Opens the standard open and save file dialogs with one shared filter for .step and .stp files
 * plus all files. It returns the chosen path or paths, or null when the dialog is not confirmed.
 */
using System.Windows.Forms;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// File dialogs for STEP files; each returns null when cancelled.
    /// </summary>
    public static class StepFileOpenFileDlg
    {
        /// <summary>
        /// Pairs of display text and semicolon-separated patterns; the first pair is the one
        /// selected when a dialog opens.
        /// </summary>
        private const string Filter = "STEP files (*.step;*.stp)|*.step;*.stp|All files (*.*)|*.*";

        public static string[] OpenStepFilesDlg()
        {
            using (var dlg = new OpenFileDialog { Filter = Filter, Multiselect = true })
                return dlg.ShowDialog() == DialogResult.OK ? dlg.FileNames : null;
        }

        public static string OpenStepFileDlg()
        {
            using (var dlg = new OpenFileDialog { Filter = Filter })
                return dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;
        }

        public static string SaveStepFileNameDlg()
        {
            // DefaultExt supplies .step when the typed name has no extension.
            using (var dlg = new SaveFileDialog { Filter = Filter, DefaultExt = "step" })
                return dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;
        }
    }
}
