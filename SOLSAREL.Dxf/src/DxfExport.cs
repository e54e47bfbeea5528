/*
 * Exports wires to a DXF file picked in a save dialog, returning the saved path. The path runs
 * from the dialog to WriteWiresToDxf, which first rescales the wires into the chosen file unit
 * through DxfUnitsConvert and only then writes every wire's edges into one file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.DxfLib;

namespace SOLSAREL.Dxf {
    public class DxfExport {
        /// <summary>
        /// Returns the written path, or null when the dialog is cancelled or writing fails.
        /// </summary>
        public static string Export(IEnumerable<OCTopoDS_Wire> wires, string fileNameHint = null){
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "*.dxf|*dxf";
            if (!string.IsNullOrEmpty(fileNameHint)) {
                // The check ignores case, so a hint of "part" becomes "part.dxf" while "Part.DXF"
                // is kept as given.
                if (!fileNameHint.ToLower().EndsWith(".dxf")) {
                    fileNameHint += ".dxf";
                }
                sfd.FileName = fileNameHint;
            }

            string fileName = null;
            if (sfd.ShowDialog() != DialogResult.Cancel) {
                fileName = WriteWiresToDxf(wires, sfd.FileName) ? sfd.FileName : null;
            }

            sfd.Dispose();
            return fileName;
        }

        /// <summary>
        /// Returns false without writing when unit conversion yields null, which happens when no
        /// import/export parameters come back, and also when any step throws.
        /// </summary>
        private static bool WriteWiresToDxf(IEnumerable<OCTopoDS_Wire> wiresToExport, string fileName) {
            try {
                var wires = DxfUnitsConvert.ConvertExportWires(wiresToExport);
                if (wires != null) {
                    var dxfWriter = new DwgDxfWriter(true, 0.05, 0.1);
                    foreach (OCTopoDS_Wire wire in wires) {
                        // Every wire goes to the same writer with the same arguments, so all of
                        // them land in a single file.
                        dxfWriter.AddEdges(OCIt.EdgesOfWire(wire), "0", null, DwgDxfLineType.Continuous, -1);
                    }

                    dxfWriter.Write(fileName);
                    return true;
                }
                return false;
            }
            catch {
                
                return false;
            }
            
        }
    }
}
