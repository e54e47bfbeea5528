/*
 * Writes every tube of every TubeCamModel in a project to its own part file, and reads such files
 * back into a project. Export picks a new folder under the chosen one, named from the project,
 * with one subfolder per model; each tube's ToByteArray bytes go into a file named after the tube,
 * using the shared part extension. Import searches a folder and all its subfolders for that
 * extension, loads each file as a TubeCamItem, groups the items by profile and adds them to
 * matching models. The instance entry points catch every exception and return its message as a
 * failed result; the static import methods let exceptions reach the caller.
 */
using SOLSAREL.Models;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.Utils{
    public class PartExport {
        /// <summary>
        /// An exception from creating folders or writing files ends the whole export and becomes
        /// the result's message; files written before it stay on disk.
        /// </summary>
        public ImportExportResult ExportParts(JD2Project project, string folder) {
            try {
                return _ExportParts(project, folder);
            } catch (Exception exc) {
                return new ImportExportResult(exc.Message);
            }
        }

        ImportExportResult _ExportParts(JD2Project project, string folder) {
            // The folder is not created here: Directory.CreateDirectory for the first model's
            // subfolder creates it too, so a project with no models creates nothing on disk.
            var exportFolder = GetNonExistSubFolder(folder, project.Name);
            var models = project.ItemsOfType<TubeCamModel>().ToList();
            var success = true;
            foreach (var model in models) {
                // A failing model only clears the flag; the loop still goes on to the remaining
                // models.
                if (!ExportPartsInModel(model, exportFolder))
                    success = false;
            }
            return new ImportExportResult(success, exportFolder);
        }

        private bool ExportPartsInModel(TubeCamModel model, string subFolder) {
            
            var profileFolder = model.Name;
     
            // Every unnamed model maps to this same subfolder, so their part files end up
            // together.
            if (String.IsNullOrEmpty(profileFolder))
                profileFolder = "JD2Export";

            // GetValidFilename turns dots and colons into spaces, removes all spaces and drops
            // square brackets, e.g. "Frame.A:1 [x]" becomes "FrameA1x".
            var profileSubFolder= Path.Combine(subFolder, GetValidFilename(profileFolder));
            Directory.CreateDirectory(profileSubFolder);
            
            var fileExtension = "." + PartImport.PartFileExtension;
            var invalidChars = Path.GetInvalidFileNameChars();
            foreach (var tube in model.Tubes.Children) {
                // Each character that is invalid in a file name, or is a slash, backslash or
                // colon, becomes '_', so "A/B:1" gives "A_B_1"; a null name gives an empty base
                // name.
                var tubeFileName = string.Concat((tube.Name ?? "").Select(c => invalidChars.Contains(c) || c == '/' || c == '\\' || c == ':' ? '_' : c));
                // File.WriteAllBytes overwrites an existing file, so two tubes whose names map to
                // the same file name leave only the later tube's bytes.
                File.WriteAllBytes(Path.Combine(profileSubFolder, tubeFileName + fileExtension), tube.ToByteArray());
            }
            return true;
        }

        private string GetValidFilename(string FullfileOrFoldername) {
            // Null is returned for an empty name; both callers pass a non-empty name.
            if (String.IsNullOrEmpty(FullfileOrFoldername))
                return null;
            return FullfileOrFoldername.Replace('.', ' ').Replace(':', ' ').Replace(" ", "").Replace("[", "").Replace("]", "");
        }
        /// <summary>
        /// Returns a path under folder that does not exist at the time of the check, built from
        /// baseName or the fallback name.
        /// </summary>
        string GetNonExistSubFolder(string folder, string baseName) {
            var rootDirName = baseName;
            if (string.IsNullOrEmpty(rootDirName))
                rootDirName = "SOLSAREL Parts";
            string fullPath = Path.Combine(folder, GetValidFilename(rootDirName));
            int i = 0;
            while (System.IO.Directory.Exists(fullPath)) {
                var iString = i; i++;
                // The counter is appended to the already suffixed name: if "Proj" exists, "Proj0"
                // is tried next, then "Proj01", then "Proj012".
                rootDirName = rootDirName + $"{iString}";
                fullPath = Path.Combine(folder, GetValidFilename(rootDirName));
            }
            return fullPath;
        }
    }

    public class PartImport {
        public ImportExportResult ImportParts(JD2Project project, string folder) {
            try {
                return _ImportParts(project, folder);
            } catch (Exception exc) {
                return new ImportExportResult(exc.Message);
            }
        }

        ImportExportResult _ImportParts(JD2Project project, string folder) {
            var searchPattern = "*." + PartFileExtension;
            // The recursive search picks up the per-model subfolders that an export creates.
            List<TubeCamItem> tubes = PartsFromFiles(Directory.GetFiles(folder, searchPattern, SearchOption.AllDirectories));
            // The parts are added before the count check; with no files the method returns the
            // translated "No items to import" error.
            AddPartsToProject(tubes, project);
            if (tubes.Count > 0)
                return new ImportExportResult(true, folder);
            else
                return new ImportExportResult(TR.Translate("No items to import"));
        }

        /// <summary>
        /// All files are loaded before AddPartsToProject adds anything, so a file that fails to
        /// load throws before the project is changed.
        /// </summary>
        private static List<TubeCamItem> PartsFromFiles(IEnumerable<string> partFiles) {
            var tubes = new List<TubeCamItem>();
            foreach (var partFile in partFiles) {
                var tube = FileLoader.LoadFromFile<TubeCamItem>(partFile);
                tubes.Add(tube);
            }
            return tubes;
        }

        /// <summary>
        /// sort by profile, find or create model based on profile, add tubes once, if new model is created
        /// it wil be added to tha project
        /// </summary>
        /// <param name="tubes"></param>
        /// <param name="project"></param>
        private static void AddPartsToProject(List<TubeCamItem> tubes, JD2Project project) {
            // sorting groups tubes with equal profiles.
            foreach (var keyValue in ModelConvert.SortByProfile(tubes)) {
                var model = project.FindOrCreateModelByProfile(keyValue.Key);
                model.AddUniqueCamItems(keyValue.Value);
                // Only a model that is not yet a child is attached, so a model found by profile is
                // not added a second time.
                if (!project.IsChild(model))
                    project.AddChild(model);
            }
        }
        /// <summary>
        /// Unlike ImportParts, these static entry points have no try/catch, so load errors reach
        /// the caller.
        /// </summary>
        public static void ImportPartFile(JD2Project activeProject, string partFile) {
            AddPartsToProject(PartsFromFiles(new string[] { partFile }), activeProject);
        }

        public static void ImportPartFiles(JD2Project activeProject, IEnumerable<string> partFiles) {
            AddPartsToProject(PartsFromFiles(partFiles), activeProject);
        }

        /// <summary>
        /// Shared by export (file names) and import (search pattern), and written without the
        /// leading dot, which both sides add.
        /// </summary>
        public static string PartFileExtension = "jd2part";
    }
}
