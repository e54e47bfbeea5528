/*
 * Rescales wires between the internal length unit and the unit used for DXF files. Both directions
 * first fetch ImportExportParameters, shown as a dialog when the settings ask for units every
 * time. A null result makes the whole conversion return null. Export multiplies by the size of one
 * internal unit in the file unit, import by the inverse, and both scale uniformly about the origin
 * through ConvertWires.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units;

namespace SOLSAREL.Dxf {
    public static class DxfUnitsConvert {
        private static List<OCTopoDS_Wire> ConvertExportWires(IEnumerable<OCTopoDS_Wire> wiresToExport, LengthUnit unit) {
            // The internal unit (mm) needs no scaling; any other unit is scaled by how many of
            // that unit make one internal unit.
            if (unit == LengthUnit.Milimeter) return wiresToExport.ToList();

            // For Meter, 1 mm gives 0.001, so a 250 mm edge is written as 0.25.
            var scale = Converter.ConvertLength(1, Converter.InternalLength, unit);
            return ConvertWires(wiresToExport, scale);
        }

        /// <summary>
        /// Builds new results rather than changing the inputs. For the internal unit, the same
        /// result objects come back in a new list.
        /// </summary>
        public static List<ImportDXFResult> ConvertImportResults(IEnumerable<ImportDXFResult> results, LengthUnit unit) {
            List<ImportDXFResult> newResults = new List<ImportDXFResult>();
            if (unit != LengthUnit.Milimeter) {
                // Import uses the inverse factor of export: one drawing unit expressed in internal
                // units, e.g. 1000 for Meter as the internal unit is mm.
                var scale = Converter.ConvertLength(1, unit, Converter.InternalLength);
                foreach (var importDxfResult in results) {
                    var wires = ConvertWires(importDxfResult.Wires, scale);
                    newResults.Add(new ImportDXFResult(importDxfResult.FileName, wires));
                }
            }
            else {
                newResults = results.ToList();
            }

            return newResults;
        }

        /// <summary>
        /// Gathers the wires into one compound so a single transform scales them all, then reads
        /// the wires back out of the transformed shape. Because the scaling is centred on the
        /// origin, positions scale along with sizes: a point at (10, 0) becomes (10000, 0) for a
        /// scale of 1000.
        /// </summary>
        public static List<OCTopoDS_Wire> ConvertWires(IEnumerable<OCTopoDS_Wire> wires, double scale) {
            var compoundWires = wires.ToCompound();
            OCgp_Trsf trsf = new OCgp_Trsf();
            trsf.SetScale(OCgp.Origin(), scale);

            return compoundWires.Transformed(trsf).Wires().ToList();
        }

        /// <summary>
        /// Wraps one result in a list to reuse the list overload. Returns null when that overload
        /// returns null, which happens when no parameters come back.
        /// </summary>
        public static ImportDXFResult ConvertImportResult(ImportDXFResult result) {
            var newResults = ConvertImportResults(new List<ImportDXFResult>() {result});
            if (newResults != null && newResults.Count == 1) {
                return newResults.First();
            }
            return null;
        }

        /// <summary>
        /// A single argument selects this overload over the two-argument one. A null return tells
        /// callers that no unit was available.
        /// </summary>
        public static List<ImportDXFResult> ConvertImportResults(List<ImportDXFResult> results) {
            var importExportParameters = GetImportExportParameters();
            results = importExportParameters == null ? null : ConvertImportResults(results, importExportParameters.Unit);
            return results;
        }

        internal static List<OCTopoDS_Wire> ConvertExportWires(IEnumerable<OCTopoDS_Wire> wiresToExport) {
            var result = GetImportExportParameters();
            List<OCTopoDS_Wire> wires = result == null ? null : ConvertExportWires(wiresToExport, result.Unit);

            return wires;
        }

        /// <summary>
        /// Returns the shared Instance unless AlwaysAskForUnits is set. In that case the dialog's
        /// return value replaces it, and every caller here stops when that value is null.
        /// </summary>
        public static ImportExportParameters GetImportExportParameters() {
            ImportExportParameters result = ImportExportParameters.Instance;
            if (result.AlwaysAskForUnits) {
                result = ImportExportUnitsControl.ShowDialog();
            }

            return result;
        }
    }
}
