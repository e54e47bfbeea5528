/*
 * Converts OpenCascade geometry (points, directions, axis frames, planes and B-Rep shapes) to and
 * from several storage forms: keyed entries in a DataDictionary, packed byte arrays, a
 * BinaryWriter/BinaryReader stream, an IFile archive, and STEP files. Each Add/Store/Serialize
 * method has a matching Get/Load/DeSerialize method that must read the same keys or the same field
 * order it wrote. Dictionary-wide marker keys ("SHAPE_BYTEARRAY_SCHEMA", "AX3.SCHEMA") choose
 * which decoding path the readers take. STEP import runs under a static lock and tries the OCAF
 * document path first, falling back to a plain STEP reader.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WindMill.Archive;



namespace GALRERIO.Cad.CCUtils
{
    public static partial class OCSerialize
    {
        /// <summary>
        /// Value stored under both marker keys; readers only test whether the key exists, not what
        /// it holds.
        /// </summary>
        const int SHAPE_BYTEARRAY_SCHEMA = 1;

        /// <summary>
        /// Copies until Read returns 0, so the whole remaining source is consumed; each chunk is at
        /// most 32768 bytes, and only the i bytes actually read are written.
        /// </summary>
        internal static void CopyStream(Stream source, Stream target)
        {
            var tmpBuffer = new byte[32768];
            int i;
            while ((i = source.Read(tmpBuffer, 0, 32768)) > 0)
            {
                target.Write(tmpBuffer, 0, i);
            }
        }
        /// <summary>
        /// Copies at most size bytes. Each Read asks only for what is still missing, e.g. size 100:
        /// a first read of 60 leaves pos 60, so the next asks for 40. Stops early when the source
        /// ends; size 0 requests nothing and exits at once.
        /// </summary>
        internal static void CopyStream(Stream source, Stream target, int size)
        {
            var tmpBuffer = new byte[size];
            int i = 0;
            int pos = 0;
            while (true)
            {
                int len = size - pos;
                i = source.Read(tmpBuffer, 0, len);
                pos += i;
                if (i > 0)
                {
                    target.Write(tmpBuffer, 0, i);
                }
                if (pos == size || i == 0)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Returns null when name is absent. The marker check covers the whole dictionary: without
        /// "SHAPE_BYTEARRAY_SCHEMA" the bytes are decoded through a temporary file, and with it
        /// they are decoded in memory.
        /// </summary>
        public static OCTopoDS_Shape GetShapeFromDataDicTionary(DataDictionary dd, string name)
        {
            if (dd.Contains(name))
            {
                if (!dd.Contains("SHAPE_BYTEARRAY_SCHEMA"))
                {
                    return ShapeFromByteArray_FILE(dd.GetValue(name) as byte[]);
                }
                else
                {
                    return ShapeFromByteArray(dd.GetValue(name) as byte[]);

                }
            }

            return null;
        }

        /// <summary>
        /// A null shape writes nothing, not even the marker. The marker is added only once per
        /// dictionary, so GetShapeFromDataDicTionary later picks the in-memory decoder for every
        /// shape in it.
        /// </summary>
        public static void AddShapeToDataDicTionary(DataDictionary dd, string name, OCTopoDS_Shape s)
        {
            if (s != null)
            {
                if (!dd.Contains("SHAPE_BYTEARRAY_SCHEMA"))
                {
                    dd.AddValue("SHAPE_BYTEARRAY_SCHEMA", SHAPE_BYTEARRAY_SCHEMA);
                }

                dd.AddValue(name, ShapeToByteArray(s));
            }
        }

        /// <summary>
        /// Blob layout: an Int32 count followed by X, Y, Z doubles per point, so 2 points give 4 +
        /// 2 × 24 = 52 bytes. points is enumerated twice, once by Count() and once by foreach.
        /// </summary>
        public static void AddPointsToDataDicTionary(DataDictionary dd, string name, IEnumerable<OCgp_Pnt> points)
        {
            MemoryStream stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // 先写入个数
            writer.Write(points.Count());

            foreach (OCgp_Pnt item in points)
            {
                WriteXYZ(writer, item.XYZ());
            }

            byte[] buffer = stream.ToArray();

            writer.Close();
            stream.Close();

            dd.AddValue(name, buffer);
        }
        /// <summary>
        /// Layout is an Int32 count then X, Y doubles per point (4 + 16n bytes). A null sequence
        /// writes no key, so GetPoints2DFromDataDicTionary then returns an empty list.
        /// </summary>
        public static void AddPoints2DToDataDicTionary(DataDictionary dd, string name, IEnumerable<OCgp_Pnt2d> points)
        {
            if (points == null)
            {
                return;
            }

            MemoryStream stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // 先写入个数
            writer.Write(points.Count());

            foreach (OCgp_Pnt2d item in points)
            {
                WriteXY(writer, item.XY());
            }

            byte[] buffer = stream.ToArray();

            writer.Close();
            stream.Close();

            dd.AddValue(name, buffer);
        }
        private static void WriteXY(BinaryWriter writer, OCgp_XY xyz)
        {
            writer.Write(xyz.X());
            writer.Write(xyz.Y());
        }
        private static void WriteXYZ(BinaryWriter writer, OCgp_XYZ xyz)
        {
            writer.Write(xyz.X());
            writer.Write(xyz.Y());
            writer.Write(xyz.Z());
        }
        /// <summary>
        /// Returns an empty list when name is absent. Otherwise it expects exactly the
        /// count-plus-triples layout of AddPointsToDataDicTionary; a shorter array makes
        /// BinaryReader throw EndOfStreamException.
        /// </summary>
        public static List<OCgp_Pnt> GetPointsFromDataDicTionary(DataDictionary dd, string name)
        {
            List<OCgp_Pnt> result = new List<OCgp_Pnt>();
            if (dd.Contains(name))
            {

                MemoryStream stream = new MemoryStream(dd.GetValue(name) as byte[]);
                var reader = new BinaryReader(stream);

                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    OCgp_Pnt p = new OCgp_Pnt(ReadXYZ(reader));
                    result.Add(p);
                }
                reader.Close();
                stream.Close();
            }

            return result;
        }

        /// <summary>
        /// Mirror of AddPoints2DToDataDicTionary: count, then pairs of doubles read back in write
        /// order.
        /// </summary>
        public static List<OCgp_Pnt2d> GetPoints2DFromDataDicTionary(DataDictionary dd, string name)
        {
            List<OCgp_Pnt2d> result = new List<OCgp_Pnt2d>();
            if (dd.Contains(name))
            {

                MemoryStream stream = new MemoryStream(dd.GetValue(name) as byte[]);
                var reader = new BinaryReader(stream);

                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    OCgp_Pnt2d p = new OCgp_Pnt2d(ReadXY(reader));
                    result.Add(p);
                }
                reader.Close();
                stream.Close();
            }

            return result;
        }
        /// <summary>
        /// The first double read becomes X and the second Y, matching WriteXY.
        /// </summary>
        private static OCgp_XY ReadXY(BinaryReader reader)
        {
            double v = reader.ReadDouble();
            double u = reader.ReadDouble();
            return new OCgp_XY(v, u);
        }
        private static OCgp_XYZ ReadXYZ(BinaryReader reader)
        {
            double x = reader.ReadDouble();
            double v = reader.ReadDouble();
            double u = reader.ReadDouble();
            return new OCgp_XYZ(x, v, u);
        }
        /// <summary>
        /// Writes three keys, name.X, name.Y and name.Z. AddXYZ, AddDir and AddPoint use the same
        /// key scheme, so any of GetPointFromDataDicTionary, GetXYZ, GetDir or GetPoint can read
        /// the result.
        /// </summary>
        public static void AddPointToDataDicTionary(DataDictionary dd, string name, OCgp_XYZ p)
        {

            dd.AddValue(name + ".X", p.X());
            dd.AddValue(name + ".Y", p.Y());
            dd.AddValue(name + ".Z", p.Z());
        }
        public static OCgp_XYZ GetPointFromDataDicTionary(DataDictionary dd, string name)
        {
            return new OCgp_XYZ(dd.GetDouble(name + ".X"), dd.GetDouble(name + ".Y"), dd.GetDouble(name + ".Z"));
        }
        /// <summary>
        /// Same ".X"/".Y" keys as AddXY and AddPoint2D, so GetPoint2DFromDataDicTionary and
        /// GetPoint2D read either.
        /// </summary>
        public static void AddPoint2DToDataDicTionary(this DataDictionary dd, string name, OCgp_XY p)
        {

            dd.AddValue(name + ".X", p.X());
            dd.AddValue(name + ".Y", p.Y());
        }
        public static OCgp_XY GetPoint2DFromDataDicTionary(DataDictionary dd, string name)
        {
            return new OCgp_XY(dd.GetDouble(name + ".X"), dd.GetDouble(name + ".Y"));
        }
        /// <summary>
        /// Reads three doubles in the order StorePointToArchive wrote them; the archive has no
        /// field names, so the order is the only contract.
        /// </summary>
        public static OCgp_XYZ LoadPointFromArchive(IFile file)
        {
            file.LoadFromArchive(out double x);
            file.LoadFromArchive(out double y);
            file.LoadFromArchive(out double z);

            return new OCgp_XYZ(x, y, z);
        }
        public static void StorePointToArchive(IFile file, OCgp_XYZ p)
        {
            file.StoreToArchive(p.X());
            file.StoreToArchive(p.Y());
            file.StoreToArchive(p.Z());
        }
        /// <summary>
        /// Reads location, main (Z) direction and X direction, then the Direct flag, in
        /// StoreAx3ToArchive order. The Ax3 constructor builds a right-handed frame, so YReverse is
        /// applied when Direct was false to restore a left-handed one.
        /// </summary>
        internal static OCgp_Ax3 LoadAx3FromArchive(IFile file)
        {
            OCgp_Ax3 ax3 = null;
            OCgp_XYZ p = LoadPointFromArchive(file);
            OCgp_Pnt l = new OCgp_Pnt(p);
            p = LoadPointFromArchive(file);
            OCgp_Dir z = new OCgp_Dir(p);
            p = LoadPointFromArchive(file);
            OCgp_Dir x = new OCgp_Dir(p);
            bool direct = true;
            file.LoadFromArchive(out direct);

            ax3 = new OCgp_Ax3(l, z, x);
            if (!direct)
            {
                ax3.YReverse();
            }

            return ax3;
        }
        /// <summary>
        /// Writes 10 values: three triples and the handedness flag, which LoadAx3FromArchive needs
        /// to restore a left-handed frame.
        /// </summary>
        internal static void StoreAx3ToArchive(IFile file, OCgp_Ax3 ax3)
        {
            StorePointToArchive(file, ax3.Location().XYZ());
            StorePointToArchive(file, ax3.Direction().XYZ());
            StorePointToArchive(file, ax3.XDirection().XYZ());
            file.StoreToArchive(ax3.Direct());
        }
        /// <summary>
        /// Writes 24 bytes, X then Y then Z; DeSerializeXYZ reads them in the same order.
        /// </summary>
        public static void SerializeXYZ(OCgp_XYZ xyz, BinaryWriter w)
        {
            w.Write(xyz.X());
            w.Write(xyz.Y());
            w.Write(xyz.Z());
        }
        public static OCgp_XYZ DeSerializeXYZ(BinaryReader r)
        {
            return new OCgp_XYZ(r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
        }
        /// <summary>
        /// Only the plane's position frame is written (72 bytes via SerializeAx3), and
        /// DeSerializePlane rebuilds the plane from that frame.
        /// </summary>
        public static void SerializePlane(OCgp_Pln plane, BinaryWriter w)
        {
            SerializeAx3(plane.Position(), w);
        }
        public static OCgp_Pln DeSerializePlane(BinaryReader r)
        {
            return new OCgp_Pln(DeSerializeAx3(r));
        }
        /// <summary>
        /// Null writes nothing. Writes name.Location.*, name.Direction.*, name.XDirection.* and
        /// name.Direct, then sets the dictionary-wide "AX3.SCHEMA" marker. GetAx3FromDataDicTionary
        /// uses that marker to read XDirection and Direct rather than the YDirection layout.
        /// </summary>
        public static void AddAx3ToDataDicTionary(DataDictionary dd, string name, OCgp_Ax3 ax3)
        {
            if (ax3 == null)
            {
                return;
            }

            AddPointToDataDicTionary(dd, name + ".Location", ax3.Location().XYZ());
            AddPointToDataDicTionary(dd, name + ".Direction", ax3.Direction().XYZ());
            AddPointToDataDicTionary(dd, name + ".XDirection", ax3.XDirection().XYZ());
            dd.AddValue(name + ".Direct", ax3.Direct());

            if (!dd.Contains("AX3.SCHEMA"))
            {
                dd.AddValue("AX3.SCHEMA", SHAPE_BYTEARRAY_SCHEMA);
            }
        }
        public static OCgp_XYZ GetXYZ(this DataDictionary dd, string name)
        {
            return new OCgp_XYZ(dd.GetDouble(name + ".X"), dd.GetDouble(name + ".Y"), dd.GetDouble(name + ".Z"));
        }

        public static void AddXY(this DataDictionary dd, string name, OCgp_XY p)
        {
            dd.AddValue(name + ".X", p.X());
            dd.AddValue(name + ".Y", p.Y());
        }

        /// <summary>
        /// Returns null unless the bare name key exists. AddAx2 writes that key as true, but AddAx3
        /// does not, so an Ax3 entry cannot be read back through this method.
        /// </summary>
        public static OCgp_Ax2 GetAx2(this DataDictionary dd, string name)
        {
            if (!dd.Contains(name))
            {
                return null;
            }

            OCgp_Pnt location = new OCgp_Pnt(GetXYZ(dd, name + ".Location"));
            OCgp_Dir z = new OCgp_Dir(GetXYZ(dd, name + ".Direction"));
            OCgp_Dir x = new OCgp_Dir(GetXYZ(dd, name + ".XDirection"));

            return new OCgp_Ax2(location, z, x);
        }
        /// <summary>
        /// The bare name = true entry is what lets GetAx2 detect the frame; the three vectors
        /// follow under the .Location, .Direction and .XDirection prefixes.
        /// </summary>
        public static void AddAx2(this DataDictionary dd, string name, OCgp_Ax2 ax2)
        {
            if (ax2 == null)
            {
                return;
            }
            dd.AddValue(name, true);
            AddXYZ(dd, name + ".Location", ax2.Location().XYZ());
            AddXYZ(dd, name + ".Direction", ax2.Direction().XYZ());
            AddXYZ(dd, name + ".XDirection", ax2.XDirection().XYZ());
        }
        /// <summary>
        /// Produces exactly the same keys and marker as AddAx3ToDataDicTionary, since AddXYZ and
        /// AddPointToDataDicTionary write identical ".X/.Y/.Z" entries.
        /// </summary>
        public static void AddAx3(this DataDictionary dd, string name, OCgp_Ax3 ax3)
        {
            if (ax3 == null)
            {
                return;
            }

            AddXYZ(dd, name + ".Location", ax3.Location().XYZ());
            AddXYZ(dd, name + ".Direction", ax3.Direction().XYZ());
            AddXYZ(dd, name + ".XDirection", ax3.XDirection().XYZ());
            dd.AddValue(name + ".Direct", ax3.Direct());

            if (!dd.Contains("AX3.SCHEMA"))
            {
                dd.AddValue("AX3.SCHEMA", SHAPE_BYTEARRAY_SCHEMA);
            }
        }
        public static OCgp_Dir GetDir(this DataDictionary dd, string name)
        {
            return new OCgp_Dir(dd.GetDouble(name + ".X"), dd.GetDouble(name + ".Y"), dd.GetDouble(name + ".Z"));
        }
        /// <summary>
        /// True only when all three component keys exist; the bare name key is not checked.
        /// </summary>
        public static bool ContainsXYZ(this DataDictionary dd, string name)
        {
            return dd.Contains(name + ".X") && dd.Contains(name + ".Y") && dd.Contains(name + ".Z");
        }
        public static void AddDir(this DataDictionary dd, string name, OCgp_Dir p)
        {

            dd.AddValue(name + ".X", p.X());
            dd.AddValue(name + ".Y", p.Y());
            dd.AddValue(name + ".Z", p.Z());
        }
        /// <summary>
        /// Also writes name = true, so callers can test for the point with Contains(name). GetPoint
        /// reads only the three components.
        /// </summary>
        public static void AddPoint(this DataDictionary dd, string name, OCgp_Pnt p)
        {

            dd.AddValue(name, true);
            dd.AddValue(name + ".X", p.X());
            dd.AddValue(name + ".Y", p.Y());
            dd.AddValue(name + ".Z", p.Z());
        }
        public static void AddPoint2D(this DataDictionary dd, string name, OCgp_Pnt2d p)
        {

            dd.AddValue(name + ".X", p.X());
            dd.AddValue(name + ".Y", p.Y());
        }
        public static OCgp_Pnt2d GetPoint2D(this DataDictionary dd, string name)
        {
            return new OCgp_Pnt2d(dd.GetDouble(name + ".X"), dd.GetDouble(name + ".Y"));
        }

        public static OCgp_Pnt GetPoint(this DataDictionary dd, string name)
        {
            return new OCgp_Pnt(dd.GetDouble(name + ".X"), dd.GetDouble(name + ".Y"), dd.GetDouble(name + ".Z"));
        }
        public static void AddXYZ(this DataDictionary dd, string name, OCgp_XYZ p)
        {

            dd.AddValue(name + ".X", p.X());
            dd.AddValue(name + ".Y", p.Y());
            dd.AddValue(name + ".Z", p.Z());
        }

        /// <summary>
        /// With the "AX3.SCHEMA" marker, the frame is rebuilt from XDirection and the Direct flag,
        /// with YReverse restoring a left-handed frame.
        /// </summary>
        public static OCgp_Ax3 GetAx3FromDataDicTionary(DataDictionary dd, string name)
        {
            if (dd.Contains("AX3.SCHEMA"))
            {
                OCgp_Pnt location = new OCgp_Pnt(GetPointFromDataDicTionary(dd, name + ".Location"));
                OCgp_Dir z = new OCgp_Dir(GetPointFromDataDicTionary(dd, name + ".Direction"));
                OCgp_Dir x = new OCgp_Dir(GetPointFromDataDicTionary(dd, name + ".XDirection"));
                bool direct = dd.GetBoolean(name + ".Direct");
                OCgp_Ax3 ax3 = new OCgp_Ax3(location, z, x);

                if (!direct)
                {
                    ax3.YReverse();
                }

                return ax3;
            }
            else
            {
                // 兼容旧的DataDictionary存储方式
                OCgp_Pnt location = new OCgp_Pnt(GetPointFromDataDicTionary(dd, name + ".Location"));
                // Dictionaries without the marker store YDirection instead of XDirection, and no
                // Direct flag. X is derived as Y × Z, e.g. Y = (0,1,0), Z = (0,0,1) gives X =
                // (1,0,0), and the resulting frame is always right-handed.
                OCgp_Dir z = new OCgp_Dir(GetPointFromDataDicTionary(dd, name + ".Direction"));
                OCgp_Dir y = new OCgp_Dir(GetPointFromDataDicTionary(dd, name + ".YDirection"));
                OCgp_Dir x = y.Crossed(z);
                return new OCgp_Ax3(location, z, x);
            }
        }


        /// <summary>
        /// Stores location, main direction and Y direction, with no handedness flag, 72 bytes in
        /// total.
        /// </summary>
        public static void SerializeAx3(OCgp_Ax3 ax3, BinaryWriter w)
        {
            SerializeXYZ(ax3.Location().XYZ(), w);
            SerializeXYZ(ax3.Direction().XYZ(), w);
            SerializeXYZ(ax3.YDirection().XYZ(), w);
        }

        /// <summary>
        /// Reads back SerializeAx3's order. X is recomputed as Y × Z and the frame is built
        /// right-handed; this equals the stored X when the stored frame was right-handed.
        /// </summary>
        public static OCgp_Ax3 DeSerializeAx3(BinaryReader r)
        {
            OCgp_Pnt location = new OCgp_Pnt(DeSerializeXYZ(r));
            OCgp_Dir z = new OCgp_Dir(DeSerializeXYZ(r));
            OCgp_Dir y = new OCgp_Dir(DeSerializeXYZ(r));
            OCgp_Dir x = y.Crossed(z);
            return new OCgp_Ax3(location, z, x);
        }


        /// <summary>
        /// Decodes an OpenCascade B-Rep text or binary stream into a new shape, using a fresh
        /// builder.
        /// </summary>
        public static OCTopoDS_Shape ShapeFromStream(Stream stream)
        {
            OCBRep_Builder brepBuilder = new OCBRep_Builder();
            OCTopoDS_Shape shape = new OCTopoDS_Shape();
            OCBRepTools.Read(shape, stream, brepBuilder);

            return shape;
        }
        public static void ShapeToStream(OCTopoDS_Shape shape, Stream stream)
        {
            OCBRepTools.Write(shape, stream);
        }

        /// <summary>
        /// The whole B-Rep output is buffered in memory; ToArray returns every written byte
        /// regardless of the stream position.
        /// </summary>
        public static byte[] ShapeToByteArray(OCTopoDS_Shape shape)
        {
            MemoryStream stream = new MemoryStream();
            ShapeToStream(shape, stream);

            return stream.ToArray();
        }

        public static OCTopoDS_Shape ShapeFromByteArray(byte[] bytes)
        {
            return ShapeFromStream(new MemoryStream(bytes));
        }
        /// <summary>
        /// Decodes through a temporary file instead of a stream. GetShapeFromDataDicTionary takes
        /// this path for dictionaries lacking the shape marker. The temp file is deleted after
        /// reading, but not if Read throws.
        /// </summary>
        private static OCTopoDS_Shape ShapeFromByteArray_FILE(byte[] bytes)
        {
            string fName = Path.GetTempFileName();
            File.WriteAllBytes(fName, bytes);

            var shape = new OCTopoDS_Shape();
            var builder = new OCBRep_Builder();
            OCBRepTools.Read(shape, fName, builder);

            File.Delete(fName);

            return shape;
        }
        /// <summary>
        /// GetTempFileName creates an empty file, so it is deleted first and the B-Rep writer
        /// starts from a fresh path; the bytes are read back before the file is removed.
        /// </summary>
        private static byte[] ShapeToByteArray_FILE(OCTopoDS_Shape shape)
        {
            string fName = Path.GetTempFileName();
            if (File.Exists(fName))
            {
                File.Delete(fName);
            }

            OCBRepTools.Write(shape, fName);
            var result = File.ReadAllBytes(fName);

            File.Delete(fName);

            return result;
        }

        /// <summary>
        /// Serializes ShapeFromStepFile calls so that only one STEP/OCAF import runs at a time
        /// through that entry point.
        /// </summary>
        private static object threadLock = new object();

        /// <summary>
        /// Delegates to the three-argument overload with STEPControl_AsIs, letting the writer pick
        /// the STEP representation from the shape type.
        /// </summary>
        public static bool ShapeToStepFile(OCTopoDS_Shape shape, string fileName)
        {
            return ShapeToStepFile(shape, fileName, OCSTEPControl_StepModelType.STEPControl_AsIs);
        }

        /// <summary>
        /// Returns null when ReadFile reports error or fail. Otherwise it transfers each root and
        /// collects the resulting shapes, dropping any shape that shares geometry with one already
        /// kept. It returns a compound of those shapes.
        /// </summary>
        public static OCTopoDS_Shape SingleShapeFromStepFile(string filename)
        {
            OCSTEPControl_Reader STEPReader = new OCSTEPControl_Reader();
            OCIFSelect_ReturnStatus status = STEPReader.ReadFile(filename);

            if (status == OCIFSelect_ReturnStatus.IFSelect_RetError
                || status == OCIFSelect_ReturnStatus.IFSelect_RetFail)
            {
                Logger.Logger.LogError("SingleShapeFromStepFile.ReadFile failed");
                return null;
            }

            List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>();
            OCXSControl_WorkSession WS = STEPReader.WS();
            OCTransfer_TransientProcess transfer = WS.MapReader();

            // The previous trace level is read here, but the code does not restore it afterwards.
            int level = transfer.TraceLevel();

            // Debug
            transfer.SetTraceLevel(5000);

            OCInterface_InterfaceModel model = WS.Model();



            bool print = false;
            STEPReader.PrintCheckLoad(print, OCIFSelect_PrintCount.IFSelect_ItemsByEntity);


            int nroots = STEPReader.NbRootsForTransfer();
            STEPReader.PrintCheckTransfer(print, OCIFSelect_PrintCount.IFSelect_ItemsByEntity);

            OCBRep_Builder brepBuilder = new OCBRep_Builder();
            OCTopoDS_Compound compound = new OCTopoDS_Compound();
            brepBuilder.MakeCompound(compound);

            // STEP roots and shapes are numbered from 1, hence the inclusive 1..n loops.
            for (int i = 1; i <= nroots; i++)
            {
                STEPReader.TransferRoot(i);
            }

            // Collecting resulting entities
            int nbs = STEPReader.NbShapes();
            if (nbs > 0)
            {
                if (nbs > 0)
                {
                    OCTopTools_HSequenceOfShape sequenceOfShapes = new OCTopTools_HSequenceOfShape();
                    for (int i = 1; i <= nbs; i++)
                    {
                        OCTopoDS_Shape shape = STEPReader.Shape(i);

                        sequenceOfShapes.Append(shape);

                        // The local compound receives every shape, duplicates included, but the
                        // returned value is built from the deduplicated list instead.
                        brepBuilder.Add(compound, shape);

                        if (!ContainsPartner(shapes, shape))
                        {
                            shapes.Add(shape);
                        }
                    }
                }
            }
            else
            {
                // Only reached when the transfer produced no shapes; the model's entities are
                // passed on instead.
                AddLinesFromStepModel(shapes, model);
            }

            return OCCBuilder.CreateCompoundShape(shapes);

        }
        /// <summary>
        /// Item1 is the combined shape; Item2 maps component shapes to their label names and may be
        /// empty.
        /// </summary>
        public static Tuple<OCTopoDS_Shape, Dictionary<OCTopoDS_Shape, string>> ShapeFromStepFile(string filename)
        {
            lock (threadLock)
            {
                return _ShapeFromStepFile(filename);
            }
        }

        /// <summary>
        /// Uses the OCAF model when AddShapesFromOCAFModel succeeds. Otherwise it falls back to
        /// SingleShapeFromStepFile, passing along whatever names were already collected.
        /// </summary>
        private static Tuple<OCTopoDS_Shape, Dictionary<OCTopoDS_Shape, string>> _ShapeFromStepFile(string filename)
        {
            List<OCTopoDS_Shape> shapes = new List<OCTopoDS_Shape>();
            Dictionary<OCTopoDS_Shape, string> shapeNames = new Dictionary<OCTopoDS_Shape, string>();
            if (AddShapesFromOCAFModel(filename, shapes, shapeNames))
            {
                return new Tuple<OCTopoDS_Shape, Dictionary<OCTopoDS_Shape, string>>(OCCBuilder.CreateCompoundShape(shapes), shapeNames);
            }

            return new Tuple<OCTopoDS_Shape, Dictionary<OCTopoDS_Shape, string>>(SingleShapeFromStepFile(filename), shapeNames);
        }

        /// <summary>
        /// Walks the labels from 1 to Length(). Free (top-level) labels contribute geometry: a
        /// shell is turned into a solid when possible, and only compounds, compsolids and solids
        /// are kept. Non-free labels contribute no geometry, only a shape-to-name entry.
        /// </summary>
        private static void AddShapes(OCTDF_LabelSequence labels, List<OCTopoDS_Shape> shapes, OCXCAFDoc_ShapeTool root, Dictionary<OCTopoDS_Shape, string> shapeNames)
        {
            int count = labels.Length();
            for (int i = 1; i <= count; i++)
            {
                OCTDF_Label label = labels.Value(i);
                OCTDF_Label referredLabel = new OCTDF_Label();
                OCXCAFDoc_ShapeTool.GetLocation(label);
                OCXCAFDoc_ShapeTool.IsShape(label);
                OCXCAFDoc_ShapeTool.GetReferredShape(label, referredLabel);
                OCXCAFDoc_ShapeTool.IsSubShape(label);
                OCXCAFDoc_ShapeTool.IsAssembly(label);
                OCXCAFDoc_ShapeTool.IsComponent(label);
                bool isFree = OCXCAFDoc_ShapeTool.IsFree(label);
                OCTDF_LabelSequence components = new OCTDF_LabelSequence();
                OCXCAFDoc_ShapeTool.GetComponents(label, components, false);
                OCTopoDS_Shape shape = OCXCAFDoc_ShapeTool.GetShape(label);

                if (isFree)
                {
                    OCTopAbs_ShapeEnum shapeType = shape.ShapeType();
                    if (shapeType == OCTopAbs_ShapeEnum.TopAbs_SHELL)
                    {
                        OCBRepBuilderAPI_MakeSolid makeSolid = new OCBRepBuilderAPI_MakeSolid(OCTopoDS.Shell(shape));
                        if (makeSolid.IsDone())
                        {
                            shape = makeSolid.Solid();
                            shapeType = shape.ShapeType();
                        }
                    }

                    if (shapeType == OCTopAbs_ShapeEnum.TopAbs_COMPOUND
                        || shapeType == OCTopAbs_ShapeEnum.TopAbs_COMPSOLID
                        || shapeType == OCTopAbs_ShapeEnum.TopAbs_SOLID)
                    {
                        shapes.Add(shape);
                    }
                }
                else
                {
                    // Dictionary.Add throws ArgumentException if an equal shape key is already
                    // present.
                    shapeNames.Add(shape, GetLabelString(label));
                }
            }
        }

        /// <summary>
        /// Uses the label's TDataStd_Name attribute if one exists; otherwise falls back to "Node: "
        /// plus the label tag. Two fixed substrings are then stripped, e.g. "Bolt_Default&lt;As
        /// Machined&gt;" becomes "Bolt".
        /// </summary>
        private static string GetLabelString(OCTDF_Label label)
        {
            string name = null;
            if (label.HasAttribute())
            {
                OCTDataStd_Name nameAttribute = new OCTDataStd_Name();
                if (label.FindAttribute(OCTDataStd_Name.GetID(), nameAttribute))
                {
                    name = nameAttribute.Get().ToExtString();
                }
            }

            if (name == null)
            {
                name = "Node: " + label.Tag().ToString();
            }

            name = name.Replace("Open CASCADE STEP translator", "");
            name = name.Replace("_Default<As Machined>", "");
            return name;
        }

        private static void AddLinesFromStepModel(List<OCTopoDS_Shape> shapes, OCInterface_InterfaceModel model)
        {
            int count = model.NbEntities();
            for (int i = 1; i <= count; i++)
            {
                OCStandard_Transient entity = model.Value(i);
                entity.GetType().ToString();
            }
        }

        /// <summary>
        /// Linear scan. In OpenCascade, IsPartner means the same underlying shape regardless of
        /// location or orientation, so a located copy of a kept shape counts as present.
        /// </summary>
        private static bool ContainsPartner(List<OCTopoDS_Shape> shapes, OCTopoDS_Shape shape)
        {
            foreach (var item in shapes)
            {
                if (item.IsPartner(shape) || item.IsEqual(shape))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stores each shape in set and records only the index set.Add returns. Keys are baseName =
        /// true, baseName.Count, and baseName.Item0 through Item(n-1); for 2 shapes, Item0 and
        /// Item1. ToList enumerates shapes once so Count and the items agree.
        /// </summary>
        public static void AddShapesToDic(string baseName, DataDictionary dic, ShapeSet set, IEnumerable<OCTopoDS_Shape> shapes)
        {
            var list = shapes.ToList();

            dic.AddValue(baseName, true);
            dic.AddValue(baseName + ".Count", list.Count);
            int pos = 0;

            foreach (var item in list)
            {
                dic.AddValue(baseName + ".Item" + pos.ToString(), set.Add(item));
                pos++;
            }
        }
        /// <summary>
        /// Returns an empty list if baseName.Count is missing. Each stored index is looked up in
        /// set, so set must hold the same shapes at the same indices as when AddShapesToDic ran.
        /// </summary>
        public static List<OCTopoDS_Shape> GetShapesFromDict(string baseName, DataDictionary dic, ShapeSet set)
        {
            List<OCTopoDS_Shape> list = new List<OCTopoDS_Shape>();
            if (!dic.Contains(baseName + ".Count"))
            {

                return list;
            }

            int count = dic.GetInt32(baseName + ".Count");
            for (int i = 0; i < count; i++)
            {
                int si = dic.GetInt32(baseName + ".Item" + i.ToString());
                list.Add(set[si]);
            }

            return list;
        }
    }
}
