/*
 * Writes the flattened windings of a FlattMakerResult as DXF. The 2D wire edges of each flat hole
 * are added to a DwgDxfWriter, which writes them to disk. ExportDxfToFolder writes "<name>.dxf"
 * into the chosen folder, replacing any existing file, and reports any exception as false.
 * AddToZipStream instead writes a temporary DXF through WriteDxf, copies it into a new zip entry
 * and deletes it.
 */
using System.IO;
using GALRERIO.Cad.CoreLib.Algorithms;
using GALRERIO.Cad.DxfLib;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using ICSharpCode.SharpZipLib.Zip;

namespace SOLSAREL.Models
{
    public class ExportWindingsToDxf
    {
        public bool ExportDxfToFolder(string selectedPath, FlattMakerResult windings, string name)
        {
            try
            {
                MakeDxfInFolder(selectedPath, windings, name);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void MakeDxfInFolder(string selectedPath, FlattMakerResult windings, string name)
        {
            string dxfFile = Path.Combine(selectedPath, name + ".dxf");
            if (File.Exists(dxfFile))
            {
                File.Delete(dxfFile);
            }
            WriteDxfFile(windings, dxfFile);
        }

        

        private void AddToZipStream(ZipOutputStream zipStream, FlattMakerResult winding, string name)
        {
            // WriteDxf returns null when writing failed, and then no zip entry is added.
            string tempFile = WriteDxf(winding, name);
            if (tempFile != null)
            {
                ZipEntry entry = new ZipEntry(Path.GetFileName(tempFile));
                zipStream.PutNextEntry(entry);
                FileStream fs = File.OpenRead(tempFile);
                try
                {
                    ZipHelper.CopyStream(fs, zipStream);
                }
                finally
                {
                    // The temp file is closed and deleted even if the copy throws, so no temporary
                    // DXF is left behind.
                    fs.Close();
                    File.Delete(tempFile);
                }
            }
        }

        private string WriteDxf(FlattMakerResult winding, string name)
        {
            string tempFile = Path.Combine(Path.GetTempPath(), name + ".dxf");
            try
            {
                WriteDxfFile(winding, tempFile);
                return tempFile;
            }
            catch
            {
                // Removes any partly written temp file before the method falls through to return
                // null.
                File.Delete(tempFile);
            }

            return null;
        }

        private static void WriteDxfFile(FlattMakerResult winding, string dxfFile)
        {
            var dxfWriter = new DwgDxfWriter(scale:0.05, lineScale:0.1);
            foreach (FlattHole fh in winding.FlatHoles)
            {
                dxfWriter.AddEdges(fh.WindingWireResult.Wire2D.EdgesOfWire(), lineType:DwgDxfLineType.BreakLeft);
            }
            dxfWriter.Write(dxfFile);
        }
    }
}
