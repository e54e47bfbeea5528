/*
 * Runs part import and export from WinForms folder dialogs, which open in the project's ExportPath
 * when one is set. The chosen folder is handed to PartImport or PartExport, and it becomes the new
 * ExportPath only on success; failures show the result's error message. After a successful export
 * the user can open the folder that was created.
 */
using SOLSAREL.Models;
using SOLSAREL.AppFrameWork;
using System;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.Utils {
    public static class PartsImportExport {
        public static void ImportParts(JD2Project ActiveProject) {
            var folderBrowserDialog = new FolderBrowserDialog();
            if (!String.IsNullOrEmpty(ActiveProject.ExportPath))
                folderBrowserDialog.SelectedPath = ActiveProject.ExportPath;
            // Any dialog result other than Cancel goes ahead with the selected path.
            if (folderBrowserDialog.ShowDialog() != DialogResult.Cancel) {
                var folder = folderBrowserDialog.SelectedPath;
                PartImport importer = new PartImport();
                var result = importer.ImportParts(ActiveProject, folder);
                if (result.IsDone) {
                    // The folder is stored only on success, so the next dialog opens there.
                    ActiveProject.ExportPath = folder;
                    MessageBox.Show("Import Succes", "Import Succes", MessageBoxButtons.OK);
                }
                else {
                    MessageBox.Show(result.ErrorMessage, "Import failed", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            // The dialog is disposed on both the cancel path and the completed path.
            folderBrowserDialog.Dispose();
        }
        public static void ExportParts(JD2Project ActiveProject) {
            var folderBrowserDialog = new FolderBrowserDialog();
            if (!String.IsNullOrEmpty(ActiveProject.ExportPath))
                folderBrowserDialog.SelectedPath = ActiveProject.ExportPath;
            if (folderBrowserDialog.ShowDialog() != DialogResult.Cancel) {
                var folder = folderBrowserDialog.SelectedPath;
                PartExport exporter = new PartExport();
                var exportResult = exporter.ExportParts(ActiveProject, folder);
                if (exportResult.IsDone) {
                    ActiveProject.ExportPath = folder;

                    var question = MessageBox.Show("Open folder ?", "Export done", MessageBoxButtons.YesNo);
                    if (question == DialogResult.Yes) {
                        // This opens the new export subfolder returned in the result, not the
                        // parent folder the user chose.
                        System.Diagnostics.Process.Start(exportResult.ExportFolder);
                    }
                } else {
                    MessageBox.Show(exportResult.ErrorMessage, "Export fails", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            folderBrowserDialog.Dispose();
        }
    }
}
