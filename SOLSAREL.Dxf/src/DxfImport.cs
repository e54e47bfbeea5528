/*
 * Reads DXF files picked in an open dialog into wires and rescales them into the internal length
 * unit. ReadWiresFromDxfFile reads a drawing's edges and joins them into connected wires. The
 * dialog methods collect one ImportDXFResult per file, pairing its path with its wires, and then
 * hand the results to DxfUnitsConvert, which fetches the unit parameters once per call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.DxfLib;
using GALRERIO.Cad.DxfLib.Helpers;

namespace SOLSAREL.Dxf {
    public class ImportDXFResult {
        public ImportDXFResult(string fileName, List<OCTopoDS_Wire> wires) {
            FileName = fileName;
            Wires = wires;
        }

        public string FileName { get; }

        public List<OCTopoDS_Wire> Wires { get; }    
    }
    
    public static class DxfImport {
        /// <summary>
        /// Returns null on cancel or when no unit parameters come back. Files that yield no wires
        /// are skipped, so the list can be empty. Conversion runs once for all files, so a single
        /// unit choice applies to every file.
        /// </summary>
        public static List<ImportDXFResult> ImportWiresFromDxfFileMultipleDlg() {
            List<ImportDXFResult> results = null;
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "*.dxf|*dxf";
            ofd.Multiselect = true;
            
            if (ofd.ShowDialog() != DialogResult.Cancel) {
                results = new List<ImportDXFResult>();
                foreach (string fileName in ofd.FileNames) {
                    var wires = ReadWiresFromDxfFile(fileName);
                    if (wires != null) {
                        results.Add(new ImportDXFResult(fileName, wires));
                    }
                }

                // An empty list skips conversion, so no unit prompt appears when nothing was read.
                if (results.Count > 0) {
                    results = DxfUnitsConvert.ConvertImportResults(results);
                }
                    
            }
            
            ofd.Dispose();
            return results;
        }
        public static ImportDXFResult ImportWiresFromDxfFileDlg() {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "*.dxf|*dxf";
            string fileName = null;
            List<OCTopoDS_Wire> wires = null;
            if (ofd.ShowDialog() != DialogResult.Cancel) {
                fileName = ofd.FileName;
                wires = ReadWiresFromDxfFile(ofd.FileName);
            }
            
            ofd.Dispose();

            // Covers both a cancelled dialog and a file that gave no wires, before any unit prompt
            // is shown.
            if (wires == null) return null;

            return DxfUnitsConvert.ConvertImportResult(new ImportDXFResult(fileName, wires));
        }

        /// <summary>
        /// Returns wires in the file's own units, unscaled; callers convert them. Returns null when
        /// Read reports failure, when no edges are found, or when an exception is thrown.
        /// </summary>
        public static List<OCTopoDS_Wire> ReadWiresFromDxfFile(string fileName) {
            try {
                var dxfReader = new DwgDxfReader(fileName);
                if (dxfReader.Read()) {
                    var edges = dxfReader.Entities.GetEdges();
                    if (edges.Count > 0) {
                        return OCUtils.GetConnectEdgesToWires(edges, 0.001, false);
                    }
                }

                return null;
            }
            catch (Exception err) {
                Log(err);
                return null;
            }
        }

        private static void Log(Exception err) {
            
        }
    }
}
