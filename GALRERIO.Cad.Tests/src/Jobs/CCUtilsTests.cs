using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WindMill.Archive;

namespace GALRERIO.Cad.Tests
{
    /// <summary>Shapes built, moved and stored by GALRERIO.Cad.CCUtils on the OCDotNet stand-in.</summary>
    [TestClass]
    public class CCUtilsTests
    {
        private static OCTopoDS_Wire Triangle() =>
            new[] { OC.Pnt(0, 0, 0), OC.Pnt(10, 0, 0), OC.Pnt(10, 5, 0), OC.Pnt(0, 0, 0) }.WireFromPoints();

        [TestMethod]
        public void ShapeStorage_ShapesComeBackFromDataDictionaryThroughShapeSetBytes()
        {
            var set = new ShapeSet();
            var dd = new DataDictionary();
            var wire = Triangle();
            dd.AddShape("wire", wire, set);
            dd.AddShapes("list", new OCTopoDS_Shape[] { OC.Pnt(0, 0, 0).MakeEdgeTo(OC.Pnt(0, 0, 7)), wire }, set);

            var loaded = ShapeSet.FromByteArray(set.ToByteArray());
            var w = dd.GetWire("wire", loaded);
            var list = dd.GetShapes("list", loaded);

            Assert.IsTrue(w.Closed());
            Assert.AreEqual(3, w.EdgesOfWire().Count());
            Assert.AreEqual(10 + 5 + System.Math.Sqrt(125), w.LengthOfWire(), 1e-9);
            Assert.AreEqual(2, list.Count);
            Assert.AreEqual(7, list[0].AsEdge().Length(), 1e-9);
            // The same wire stored twice is one shape after loading, and a new one.
            Assert.IsTrue(list[1].IsSame(w));
            Assert.IsFalse(w.IsPartner(wire));
        }

        [TestMethod]
        public void OCSerialize_ShapeBytesInDataDictionaryKeepPlacement()
        {
            var dd = new DataDictionary();
            var moved = OCUtils.TranslateShape(Triangle(), OCgp.DZ(), 3);
            OCSerialize.AddShapeToDataDicTionary(dd, "shape", moved);

            var back = OCSerialize.GetShapeFromDataDicTionary(dd, "shape").AsWire();
            var points = back.PointsOfWire();

            Assert.AreEqual(4, points.Count);
            Assert.IsTrue(points[2].EqualPoint(OC.Pnt(10, 5, 3)));
            Assert.IsTrue(points[0].EqualPoint(points[3]));
        }

        /// <summary>
        /// Texts with a quote, a line break or a semicolon come back the same from the CSV file
        /// ExportToCSV writes and ReadCSV reads.
        /// </summary>
        [TestMethod]
        public void TranslationsWithQuotesAndLineBreaksComeBackFromCSV()
        {
            var tr = new GALRERIO.Cad.Translator.TR();
            tr.SetTranslation("Tube 2\" \"round\"", "de-DE", "Rohr 2\"\nrund; \"gebogen\"");
            tr.SetTranslation("Line\nbreak", "de-DE", "Zeile;Umbruch");
            var path = System.IO.Path.GetTempFileName();
            try
            {
                tr.ExportToCSV(path);
                var back = GALRERIO.Cad.Translator.TR.ReadCSV(path);
                Assert.AreEqual("Rohr 2\"\nrund; \"gebogen\"", back.GetTranslation("Tube 2\" \"round\"", "de-DE", false));
                Assert.AreEqual("Zeile;Umbruch", back.GetTranslation("Line\nbreak", "de-DE", false));
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        [TestMethod]
        public void SplitWireWithPoints_CutsAtEveryPointOnOneEdge()
        {
            // Cuts at x = 3 and x = 6 on the edge (0,0)-(10,0), each leaving the default gap of 0.1;
            // the stand-in projects the points to within 0.01.
            var cuts = new[] { OC.Pnt(6, 0, 0), OC.Pnt(3, 0, 0) };
            var open = new[] { OC.Pnt(0, 0, 0), OC.Pnt(10, 0, 0), OC.Pnt(10, 10, 0) }.WireFromPoints();
            var pieces = new SplitWireWithPoints().SplitWire(open, cuts.Concat(new[] { OC.Pnt(10, 5, 0) })).Wires.ToList();
            var expected = new[] { 2.95, 2.9, 3.95 + 4.95, 4.95 };
            Assert.AreEqual(expected.Length, pieces.Count);
            for (int i = 0; i < expected.Length; i++) Assert.AreEqual(expected[i], pieces[i].LengthOfWire(), 0.01);

            // In the closed triangle the cut at x = 6 falls on what is left of the edge cut first.
            pieces = new SplitWireWithPoints().SplitWire(Triangle(), cuts).Wires.ToList();
            Assert.AreEqual(2, pieces.Count);
            Assert.AreEqual(2.9, pieces[0].LengthOfWire(), 0.01);
            Assert.AreEqual(3.95 + 5 + System.Math.Sqrt(125) + 2.95, pieces[1].LengthOfWire(), 0.01);
        }
    }
}
