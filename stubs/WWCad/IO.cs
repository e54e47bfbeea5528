// Replaces the commercial WW.Cad DXF library (file part): reads and writes the DXF text format, pairs of
// a group code line and a value line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.IO
{
    public static class CadReader
    {
        /// <summary>
        /// Reads the layer, line type and viewport tables, the blocks and the model-space
        /// entities of an ASCII DXF file. Entity kinds this library does not know are left out.
        /// </summary>
        public static DxfModel Read(string path)
        {
            // Unlike the library's CadReader, which also opens DWG and binary DXF files, this stub
            // reads only text lines taken two at a time, so a binary file or a group code line
            // that is not a number makes int.Parse throw.
            var lines = File.ReadAllLines(path);
            var pairs = new List<KeyValuePair<int, string>>();
            for (int k = 0; k + 1 < lines.Length; k += 2) pairs.Add(new KeyValuePair<int, string>(int.Parse(lines[k].Trim()), lines[k + 1]));

            var model = new DxfModel();
            string section = null;
            DxfBlock block = null;
            DxfEntity owner = null;
            for (int i = 0; i < pairs.Count;)
            {
                // One record: the 0 pair naming it and the pairs up to the next 0 pair.
                string type = pairs[i].Value.Trim();
                int j = i + 1;
                while (j < pairs.Count && pairs[j].Key != 0) j++;
                var record = pairs.GetRange(i + 1, j - i - 1);
                i = j;
                if (type == "EOF") break;
                if (type == "SECTION") section = Text(record, 2);
                else if (type == "ENDSEC") section = null;
                else if (section == "TABLES") ReadTableEntry(model, type, record);
                else if (section != "BLOCKS" && section != "ENTITIES") continue;
                else if (type == "BLOCK")
                {
                    block = new DxfBlock(Text(record, 2)) { BasePoint = Point(record, 10) };
                    if (!model.Blocks.Contains(block.Name)) model.Blocks.Add(block);
                }
                else if (type == "ENDBLK") block = null;
                else if (type == "VERTEX")
                    owner?.AddVertex(Point(record, 10), record.Where(p => p.Key == 42).Select(p => DxfEntity.D(p.Value)).FirstOrDefault(),
                        record.Where(p => p.Key == 70).Select(p => DxfEntity.I(p.Value)).FirstOrDefault());
                else if (type == "SEQEND") owner = null;
                else
                {
                    owner = CreateEntity(model, type, record);
                    if (owner != null) (block?.Entities ?? model.Entities).Add(owner);
                }
            }
            foreach (var insert in model.Entities.Concat(model.Blocks.SelectMany(b => b.Entities)).OfType<DxfInsert>())
                if (insert.BlockName != null && model.Blocks.Contains(insert.BlockName)) insert.Block = model.Blocks[insert.BlockName];
            return model;
        }

        static string Text(List<KeyValuePair<int, string>> record, int code) => record.Where(p => p.Key == code).Select(p => p.Value.Trim()).FirstOrDefault() ?? "";

        static Point3D Point(List<KeyValuePair<int, string>> record, int code)
        {
            var p = new Point3D();
            foreach (var pair in record)
                if (pair.Key == code || pair.Key == code + 10 || pair.Key == code + 20) p = p.With(pair.Key, DxfEntity.D(pair.Value));
            return p;
        }

        static DxfLayer Layer(DxfModel model, string name)
        {
            if (!model.Layers.Contains(name)) model.Layers.Add(new DxfLayer(name));
            return model.Layers[name];
        }

        static DxfLineType LineType(DxfModel model, string name)
        {
            if (!model.LineTypes.Contains(name)) model.LineTypes.Add(new DxfLineType(name));
            return model.LineTypes[name];
        }

        static void ReadTableEntry(DxfModel model, string type, List<KeyValuePair<int, string>> record)
        {
            string name = Text(record, 2);
            if (type == "LAYER")
            {
                var layer = Layer(model, name);
                foreach (var p in record)
                {
                    if (p.Key == 70) layer.Frozen = (DxfEntity.I(p.Value) & 1) != 0;
                    else if (p.Key == 62)
                    {
                        int index = DxfEntity.I(p.Value);
                        layer.Enabled = index >= 0;
                        layer.Color = Color.FromIndex((short)System.Math.Abs(index));
                    }
                    else if (p.Key == 420) layer.Color = new Color { Rgb = DxfEntity.I(p.Value) & 0xFFFFFF };
                    else if (p.Key == 6) layer.LineType = LineType(model, p.Value.Trim());
                    else if (p.Key == 370) layer.LineWeight = (short)DxfEntity.I(p.Value);
                }
            }
            else if (type == "LTYPE")
                LineType(model, name).Elements.AddRange(record.Where(p => p.Key == 49).Select(p => DxfEntity.D(p.Value)));
            else if (type == "VPORT" && !model.VPorts.Contains(name))
            {
                var direction = Point(record, 16);
                model.VPorts.Add(new DxfVPort(name)
                {
                    Center = new Point2D(Point(record, 12).X, Point(record, 12).Y),
                    Direction = record.Any(p => p.Key == 16) ? new Vector3D(direction.X, direction.Y, direction.Z) : new Vector3D(0, 0, 1),
                    Target = Point(record, 17),
                    Height = record.Where(p => p.Key == 40).Select(p => DxfEntity.D(p.Value)).FirstOrDefault(),
                    TwistAngle = record.Where(p => p.Key == 51).Select(p => DxfEntity.D(p.Value)).FirstOrDefault() * System.Math.PI / 180,
                });
            }
        }

        static DxfEntity CreateEntity(DxfModel model, string type, List<KeyValuePair<int, string>> record)
        {
            int flags = record.Where(p => p.Key == 70).Select(p => DxfEntity.I(p.Value)).FirstOrDefault();
            DxfEntity e;
            switch (type)
            {
                case "LINE": e = new DxfLine(); break;
                case "POINT": e = new DxfPoint(); break;
                case "CIRCLE": e = new DxfCircle(); break;
                case "ARC": e = new DxfArc(); break;
                case "ELLIPSE": e = new DxfEllipse(); break;
                case "LWPOLYLINE": e = new DxfLwPolyline(); break;
                // Polyline flags: 8 a 3D polyline, 16 a mesh, 64 a polyface mesh, 4 spline-fit.
                case "POLYLINE":
                    e = (flags & 80) != 0 ? null : (flags & 8) != 0 ? new DxfPolyline3D() : (flags & 4) != 0 ? new DxfPolyline2DSpline() : (DxfEntity)new DxfPolyline2D();
                    break;
                case "SPLINE": e = new DxfSpline(); break;
                case "INSERT": e = new DxfInsert(); break;
                case "TEXT": e = new DxfText(); break;
                case "MTEXT": e = new DxfMText(); break;
                default: e = null; break;
            }
            if (e == null) return null;
            e.Layer = Layer(model, "0");
            foreach (var p in record)
            {
                switch (p.Key)
                {
                    case 8: e.Layer = Layer(model, p.Value.Trim()); break;
                    case 6: e.LineType = LineType(model, p.Value.Trim()); break;
                    case 62: e.Color = new EntityColor { Index = (short)DxfEntity.I(p.Value), Rgb = e.Color.Rgb }; break;
                    case 420: e.Color = new EntityColor { Index = e.Color.Index, Rgb = DxfEntity.I(p.Value) & 0xFFFFFF }; break;
                    case 370: e.LineWeight = (short)DxfEntity.I(p.Value); break;
                    case 60: e.Visible = DxfEntity.I(p.Value) == 0; break;
                    case 210: case 220: case 230: e.ZAxis = e.ZAxis.With(p.Key, DxfEntity.D(p.Value)); break;
                    default: e.Set(p.Key, p.Value); break;
                }
            }
            return e;
        }
    }

    public class DxfWriter
    {
        readonly TextWriter writer;
        DxfWriter(TextWriter writer) { this.writer = writer; }

        /// <summary>
        /// Writes an ASCII DXF file: the line type and layer tables and the model-space lines,
        /// circles, arcs, ellipses, splines, 2D polylines and points.
        /// </summary>
        public static void Write(string path, DxfModel model)
        {
            using (var file = new StreamWriter(path))
            {
                var w = new DxfWriter(file);
                var lineTypes = model.LineTypes.Concat(model.Layers.Select(l => l.LineType)).Concat(model.Entities.Select(e => e.LineType))
                    .Where(t => t != null).GroupBy(t => t.Name, StringComparer.OrdinalIgnoreCase).Select(g => g.First()).ToList();
                // The header holds only the version variable, and no BLOCKS or OBJECTS section is
                // written, so the model's blocks, viewports and any entity inside a block never
                // reach the file; the library's DxfWriter writes a complete drawing.
                w.Pair(0, "SECTION"); w.Pair(2, "HEADER"); w.Pair(9, "$ACADVER"); w.Pair(1, "AC1015"); w.Pair(0, "ENDSEC");
                w.Pair(0, "SECTION"); w.Pair(2, "TABLES");
                w.Pair(0, "TABLE"); w.Pair(2, "LTYPE"); w.Pair(70, lineTypes.Count);
                foreach (var t in lineTypes)
                {
                    w.Pair(0, "LTYPE"); w.Pair(2, t.Name); w.Pair(70, 0); w.Pair(3, ""); w.Pair(72, 65);
                    w.Pair(73, t.Elements.Count); w.Pair(40, t.Elements.Sum(System.Math.Abs));
                    foreach (var element in t.Elements) w.Pair(49, element);
                }
                w.Pair(0, "ENDTAB");
                w.Pair(0, "TABLE"); w.Pair(2, "LAYER"); w.Pair(70, model.Layers.Count);
                foreach (var l in model.Layers)
                {
                    w.Pair(0, "LAYER"); w.Pair(2, l.Name); w.Pair(70, l.Frozen ? 1 : 0);
                    // A negative index marks a layer that is off.
                    w.Pair(62, (l.Color.Rgb == null ? l.Color.Index : 7) * (l.Enabled ? 1 : -1));
                    if (l.Color.Rgb != null) w.Pair(420, l.Color.Rgb.Value);
                    if (l.LineType != null) w.Pair(6, l.LineType.Name);
                    w.Pair(370, l.LineWeight);
                }
                w.Pair(0, "ENDTAB");
                w.Pair(0, "ENDSEC");
                w.Pair(0, "SECTION"); w.Pair(2, "ENTITIES");
                foreach (var e in model.Entities.Where(e => e.DxfName != null))
                {
                    w.Pair(0, e.DxfName);
                    w.Pair(8, e.Layer?.Name ?? "0");
                    if (e.LineType != null) w.Pair(6, e.LineType.Name);
                    if (e.Color.Rgb != null) w.Pair(420, e.Color.Rgb.Value);
                    else if (!e.Color.IsByLayer) w.Pair(62, e.Color.Index);
                    if (e.LineWeight != -1) w.Pair(370, e.LineWeight);
                    if (!e.Visible) w.Pair(60, 1);
                    e.WriteBody(w);
                }
                w.Pair(0, "ENDSEC");
                w.Pair(0, "EOF");
            }
        }

        internal void Pair(int code, object value)
        {
            writer.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            writer.WriteLine(value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        internal void Point(int code, Point3D p) { Pair(code, p.X); Pair(code + 10, p.Y); Pair(code + 20, p.Z); }
        internal void Point(int code, Vector3D v) => Point(code, new Point3D(v.X, v.Y, v.Z));
    }
}
