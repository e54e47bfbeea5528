using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Groups;

namespace GALRERIO.Cad.CoreLib.Import
{
	public class OriginalDataZipfile
	{
		public static void WriteZipFile(Project project, string zipfilename)
		{
			using (ZipOutputStream ZipStream = new ZipOutputStream(File.Create(zipfilename)))
			{
				// Zip64 is off, so no entry or archive may exceed the classic 4 GB zip limits.
				ZipStream.UseZip64 = UseZip64.Off;
				var usedEntryNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				foreach (ItemGroup ig in project.ItemGroups)
				{
					if (ig.RawImportData != null)
					{
						// Only the file name goes into the archive, never its folder path; a name
						// already used gets a numeric suffix so every entry name stays distinct.
						string baseEntryName = Path.GetFileName(Path.GetFileName(ig.FullPathImportFileName));
						string entryName = baseEntryName;
						int suffix = 1;
						while (!usedEntryNames.Add(entryName))
						{
							suffix++;
							entryName = Path.GetFileNameWithoutExtension(baseEntryName) + "_" + suffix + Path.GetExtension(baseEntryName);
						}
						ZipEntry ZipEntry = new ZipEntry(entryName);
						ZipStream.PutNextEntry(ZipEntry);
						using (var ms = new MemoryStream(ig.RawImportData))
						{
							ZipHelper.CopyStream(ms, ZipStream);
						}
					}
				}
				// Finish writes the central directory; the using block then closes the file
				// stream.
				ZipStream.Finish();
			}
		}
	}
}
