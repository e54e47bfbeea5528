/*
 * Writes post-processed G-code to .ngc files. SaveGCode decides: with exactly one nesting it asks
 * for a single file name, seeded from a hint. With any other count it asks for a base name and a
 * folder, and SaveToDir writes one numbered file per nesting. FileNameMaker builds the names and
 * flags clashes with files already on disk. GCodeSaveInfo returns what was chosen, and its fields
 * stay null when nothing was picked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SOLSAREL.Models;
using SOLSAREL.Post;
using SOLSAREL.AppFrameWork;
using SOLSAREL.UI.Utils;
using GALRERIO.Cad.Utils;
using System.Diagnostics;

namespace SOLSAREL.CamViewBase
{
	/// <summary>
	/// The single-file path fills only LastSaveFileName; the folder path fills LastSaveBaseName and
	/// LastSaveFolder.
	/// </summary>
	public class GCodeSaveInfo
	{
		public string LastSaveFolder { get; set; }
		public string LastSaveBaseName { get; set; }
		public string LastSaveFileName { get; set; }
	}

	public static class GCodeSave
	{
		const string GCodeFileExtension = ".ngc";

		/// <summary>
		/// Prefers the model's FilePath and falls back to LastSaveFileName, swapping the extension
		/// for .ngc; "frame.dxf" gives "frame.ngc". Returns null when both are empty.
		/// </summary>
		public static string  GetGCodeFilenameHint(this CamModelBase model)
		{
			string filenameHint = null;
			if (!string.IsNullOrEmpty(model.FilePath)) {
				filenameHint = Path.GetFileNameWithoutExtension(model.FilePath) + GCodeFileExtension;
			}
			if (filenameHint == null) {
				if (!string.IsNullOrEmpty(model.LastSaveFileName)) {
					filenameHint = Path.GetFileNameWithoutExtension(model.LastSaveFileName) + GCodeFileExtension;
				}
			} 
			return filenameHint;
		}

		public static GCodeSaveInfo SaveGCode(CamModelBase camModel)
		{
			GCodeSaveInfo gcSaveInfo = new GCodeSaveInfo();

			NestingCollection nestings = camModel.Nestings();
			// A count of zero takes the folder path, which returns empty info.
			if (nestings.Count == 1) {
				string filenameHint = camModel.GetGCodeFilenameHint();
				gcSaveInfo.LastSaveFileName = SaveSingleItem(nestings.Children.First(), filenameHint);
			} else {
				gcSaveInfo = SaveGCodeToFolder(camModel);
			}
			return gcSaveInfo;
		}

		/// <summary>
		/// Returns null when the nesting has no valid code or the dialog is cancelled; otherwise
		/// writes the file, replacing any existing content, and returns its path.
		/// </summary>
		public static string SaveSingleItem(CamNesting item, string filenameHint)
		{
			if (!item.HasValidGCode()) {
				return null;
			}
			string fn = GetGCodeFilename(filenameHint);
			if (fn != null) {
				File.WriteAllText(fn, item.PostResult.GCode);
			}
			return fn;
		}

		internal static GCodeSaveInfo SaveGCodeToFolder(CamModelBase camModel)
		{
			GCodeSaveInfo gcSaveInfo = new GCodeSaveInfo();
			if (camModel == null) {
				return gcSaveInfo;
			}
			// Nothing is saved unless every nesting has G-code, so a folder never receives a
			// partial set.
			if (camModel.Nestings().Count == 0 || !camModel.AllHaveGCode()) {
				return gcSaveInfo;
			}
			string filenameHint = camModel.GetGCodeFilenameHint();
			string baseName = "";
			if (!string.IsNullOrEmpty(filenameHint)) {
				baseName = Path.GetFileNameWithoutExtension(filenameHint);
			}
			// A null answer is treated as cancel; an empty base name continues and later becomes
			// "gcode".
			baseName = InputBox.GetText(baseName, "Give the base name");
			if (baseName == null) {
				return gcSaveInfo;
			}

			gcSaveInfo.LastSaveBaseName = baseName;

			FolderBrowserDialog frm = new FolderBrowserDialog();
			if (camModel.LastSaveFolder != null) {
				frm.SelectedPath = camModel.LastSaveFolder;
			}
			// Any result other than Cancel counts as confirmation.
			if (frm.ShowDialog()  != DialogResult.Cancel) {
				gcSaveInfo.LastSaveFolder = frm.SelectedPath;

				SaveToDir(frm.SelectedPath, camModel, baseName);
			}
			frm.Dispose();

			return gcSaveInfo;
		}

		class FileNameItem
		{
			public CamNesting Tube;
			public string FileName;
			public bool ExistFile;
		}

		/// <summary>
		/// Builds one file name per nesting, in collection order, and records whether each name
		/// already exists in the folder.
		/// </summary>
		class FileNameMaker
		{
			string dir;
			bool unique;
			string baseName;
			public List<FileNameItem> items { get; } = new List<FileNameItem>();
			/// <summary>
			/// The counter is shared by all items and only increases, so numbers are not reused
			/// within one save.
			/// </summary>
			int count = 1;

			public FileNameMaker(string dir, bool unique, CamModelBase camModel, string basename)
			{
				this.dir = dir;
				this.unique = unique;
				this.baseName = basename;
				if (string.IsNullOrEmpty(this.baseName)) { this.baseName = "gcode"; }
				foreach (CamNesting tube in camModel.Nestings().Children) {
					AddItem(tube);
				}
			}

			public bool HasExistingFiles()
			{
				foreach (FileNameItem item in items) {
					if (item.ExistFile) return true;
				}
				return false;
			}

			void AddItem(CamNesting item)
			{
				items.Add(MakeFilename(item));
			}

			FileNameItem MakeFilename(CamNesting tube)
			{
				string name = tube.Name;
				// Every file is named from the base name, not from the nesting's own name.
				name = this.baseName;
				string fn = BuildFileName(name, tube, count);
				// Example with unique on, base "part" and part_1.ngc already on disk: the first
				// nesting gets part_2 and the second, finding 2 taken in the list, gets part_3.
				while (!IsvalidName(fn)) {
					count++;
					fn = BuildFileName(name, tube, count);
				}
				return new FileNameItem { FileName = fn, Tube = tube, ExistFile = ExistFile(dir, fn) };
			}
			string BuildFileName(string name, CamNesting tube, int count)
			{
				return name + "_"  + (count).ToString() + GCodeFileExtension;
			}

			/// <summary>
			/// A name is valid when no earlier item uses it and, in unique mode, no file with that
			/// name is in the folder.
			/// </summary>
			bool IsvalidName(string filename)
			{
				if (unique && ExistFile(dir, filename)) {
					return false;
				}
				return !ContainsName(filename);
			}

			bool ContainsName(string filename)
			{
				foreach (FileNameItem item in items) {
					if (item.FileName == filename) { return true; }
				}
				return false;
			}

			public void SaveItems()
			{
				foreach (FileNameItem item in items) {
					// File.WriteAllText replaces files that already exist.
					File.WriteAllText(Path.Combine(dir, item.FileName), item.Tube.PostResult.GCode);
				}
			}
		}

		static void SaveToDir(string dir, CamModelBase camModel, string basename)
		{
			// A first pass without uniqueness detects clashes. Yes keeps these names and
			// overwrites, No rebuilds them to skip existing files, and Cancel writes nothing.
			FileNameMaker maker = new FileNameMaker(dir, false, camModel, basename);
			if (maker.HasExistingFiles()) {
				DialogResult res = MessageBox.Show("Override existing items ?", "Duplicates found !",
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
				if (res == DialogResult.Cancel) {
					return;
				} else if (res == DialogResult.No) {
					maker = new FileNameMaker(dir, true, camModel, basename);
				}
			}
			maker.SaveItems();

			if (MessageBox.Show("Open containing folder?", "Files are saved", MessageBoxButtons.YesNo) == DialogResult.Yes) {
				// Passing a folder path to Process.Start opens it in the shell.
				Process.Start(dir);
			}
		}
		static bool ExistFile(string dir, string filename)
		{
			string path = Path.Combine(dir, filename);
			return File.Exists(path);
		}

		/// <summary>
		/// Returns null when cancelled; otherwise returns the chosen path.
		/// </summary>
		public static string GetGCodeFilename(string filenameHint = null)
		{
			string fn = null;

			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Title = "Save G-Code";
			sfd.Filter = "gcode Files|*.ngc;";
			if (!string.IsNullOrEmpty(filenameHint)) {
				sfd.FileName = filenameHint;
			}
			if (sfd.ShowDialog() != DialogResult.Cancel) {
				fn = sfd.FileName;
			}
			sfd.Dispose();
			return fn;
		}
	}
}
