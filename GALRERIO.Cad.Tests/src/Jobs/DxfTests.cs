using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.DxfLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SOLSAREL.Dxf;
using SOLSAREL.Units;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class DxfTests
    {
        /// <summary>Writes group code / value pairs as an ASCII DXF file.</summary>
        private static string WriteDxf(params object[] pairs)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dxf");
            File.WriteAllLines(file, pairs.Select(p => Convert.ToString(p, System.Globalization.CultureInfo.InvariantCulture)));
            return file;
        }

        private static object[] Line(double x1, double y1, double x2, double y2) =>
            new object[] { 0, "LINE", 8, "0", 10, x1, 20, y1, 30, 0, 11, x2, 21, y2, 31, 0 };

        /// <summary>Wire lengths, shortest first, to compare drawings edge for edge.</summary>
        private static double[] Lengths(IEnumerable<OCTopoDS_Wire> wires) =>
            wires.Select(w => w.EdgesOfWire().Sum(e => OCUtils.GetEdgeLength(e))).OrderBy(l => l).ToArray();

        [TestMethod]
        public void DxfImportGivesConnectedWiresScaledByUnit()
        {
            // A 10 x 5 box whose top is a half circle (an arc from 0° to 180°), a circle of radius 2
            // and a closed lwpolyline 10 x 10 whose right side bulges out as a half circle (bulge 1).
            var file = WriteDxf(new object[] { 0, "SECTION", 2, "ENTITIES" }
                .Concat(Line(0, 0, 10, 0)).Concat(Line(10, 0, 10, 5)).Concat(Line(0, 5, 0, 0))
                .Concat(new object[] { 0, "ARC", 8, "0", 10, 5, 20, 5, 30, 0, 40, 5, 50, 0, 51, 180 })
                .Concat(new object[] { 0, "CIRCLE", 8, "0", 10, 30, 20, 0, 30, 0, 40, 2 })
                .Concat(new object[] { 0, "LWPOLYLINE", 8, "0", 90, 4, 70, 1, 10, 50, 20, 0, 10, 60, 20, 0, 42, 1, 10, 60, 20, 10, 10, 50, 20, 10 })
                .Concat(new object[] { 0, "ENDSEC", 0, "EOF" }).ToArray());

            var wires = DxfImport.ReadWiresFromDxfFile(file);
            Assert.AreEqual(3, wires.Count);
            CollectionAssert.AreEqual(new[] { 1, 4, 4 }, wires.Select(w => w.EdgesOfWire().Count()).OrderBy(n => n).ToArray());
            var expected = new[] { 4 * Math.PI, 20 + 5 * Math.PI, 30 + 5 * Math.PI };
            var inMeters = DxfUnitsConvert.ConvertImportResults(new[] { new ImportDXFResult(file, wires) }, LengthUnit.Meter).Single();
            var lengths = Lengths(inMeters.Wires);
            for (int i = 0; i < 3; i++) Assert.AreEqual(expected[i] * 1000, lengths[i], 1e-6);
            File.Delete(file);
        }

        [TestMethod]
        public void DxfExportReadsBackTheSameEntities()
        {
            // An open wire: a line (0,0)-(10,0) and a quarter arc of radius 10 around (0,0) back to (0,10).
            var line = new OCBRepBuilderAPI_MakeEdge(new OCgp_Pnt(0, 0, 0), new OCgp_Pnt(10, 0, 0)).Edge();
            var circle = new OCgp_Circ(new OCgp_Ax2(new OCgp_Pnt(0, 0, 0), OCgp.DZ()), 10);
            var arc = new OCBRepBuilderAPI_MakeEdge(circle, new OCgp_Pnt(10, 0, 0), new OCgp_Pnt(0, 10, 0)).Edge();
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dxf");
            var writer = new DwgDxfWriter(true, 0.05, 0.1);
            writer.AddEdges(new[] { line, arc }, "0", null, DwgDxfLineType.Continuous, -1);
            writer.Write(file);

            var reader = new DwgDxfReader(file);
            Assert.IsTrue(reader.Read());
            CollectionAssert.AreEqual(new[] { "DxfLine", "DxfArc" }, reader.DxfModel.Entities.Select(e => e.GetType().Name).ToArray());
            var wires = DxfImport.ReadWiresFromDxfFile(file);
            Assert.AreEqual(1, wires.Count);
            Assert.AreEqual(10 + 5 * Math.PI, Lengths(wires)[0], 1e-6);
            Assert.AreEqual(DwgDxfLineType.Solid, reader.Entities[0].LineType);
            File.Delete(file);
        }

        [TestMethod]
        public void DxfImportKeepsBulgeSidesAndBlockPlacements()
        {
            // A clockwise half circle (bulge -1) from (0,0) to (10,0), closed by a line; and a block
            // "D" (an arc from 270° through 0° to 90° and a line) inserted at (100,0), scaled 2 and
            // turned 90°.
            var file = WriteDxf(new object[] { 0, "SECTION", 2, "BLOCKS", 0, "BLOCK", 2, "D", 10, 0, 20, 0, 30, 0,
                    0, "ARC", 8, "0", 10, 0, 20, 0, 30, 0, 40, 1, 50, 270, 51, 90 }
                .Concat(Line(0, 1, 0, -1))
                .Concat(new object[] { 0, "ENDBLK", 0, "ENDSEC", 0, "SECTION", 2, "ENTITIES",
                    0, "LWPOLYLINE", 8, "0", 90, 2, 70, 1, 10, 0, 20, 0, 42, -1, 10, 10, 20, 0,
                    0, "INSERT", 8, "0", 2, "D", 10, 100, 20, 0, 30, 0, 41, 2, 42, 2, 43, 2, 50, 90, 0, "ENDSEC", 0, "EOF" }).ToArray());

            var wires = DxfImport.ReadWiresFromDxfFile(file);
            var lengths = Lengths(wires);
            Assert.AreEqual(4 + 2 * Math.PI, lengths[0], 1e-6);
            Assert.AreEqual(10 + 5 * Math.PI, lengths[1], 1e-6);
            var midPoints = wires.SelectMany(w => w.EdgesOfWire()).Select(e => e.MidPoint()).ToList();
            Assert.IsTrue(midPoints.Any(p => p.Distance(new OCgp_Pnt(5, 5, 0)) < 1e-6), "bulge -1 runs clockwise, above the chord");
            Assert.IsTrue(midPoints.Any(p => p.Distance(new OCgp_Pnt(100, 2, 0)) < 1e-6), "the block's arc is turned to the top");
            File.Delete(file);
        }

        [TestMethod]
        public void DxfImportTurnsBulgesAboutThePolylineAxis()
        {
            // Half circles (bulge 1) from (0,0) to (10,0) in their own coordinate systems: one whose
            // Z axis is world X at elevation 3, so X runs along world Y and Y along world Z, and a
            // mirrored one whose Z axis is world -Z, so X runs along world -X.
            var file = WriteDxf(new object[] { 0, "SECTION", 2, "ENTITIES",
                0, "LWPOLYLINE", 8, "0", 90, 2, 70, 0, 38, 3, 10, 0, 20, 0, 42, 1, 10, 10, 20, 0, 210, 1, 220, 0, 230, 0,
                0, "LWPOLYLINE", 8, "0", 90, 2, 70, 0, 10, 0, 20, 0, 42, 1, 10, 10, 20, 0, 210, 0, 220, 0, 230, -1,
                0, "ENDSEC", 0, "EOF" });

            var edges = DxfImport.ReadWiresFromDxfFile(file).SelectMany(w => w.EdgesOfWire()).ToList();
            Assert.AreEqual(2, edges.Count);
            foreach (var e in edges) Assert.AreEqual(5 * Math.PI, OCUtils.GetEdgeLength(e), 1e-6);
            var midPoints = edges.Select(e => e.MidPoint()).ToList();
            Assert.IsTrue(midPoints.Any(p => p.Distance(new OCgp_Pnt(3, 5, -5)) < 1e-6), "counter-clockwise about world X");
            Assert.IsTrue(midPoints.Any(p => p.Distance(new OCgp_Pnt(-5, -5, 0)) < 1e-6), "counter-clockwise about world -Z");
            File.Delete(file);
        }
    }
}
