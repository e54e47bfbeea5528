/*
 * Keeps an ordered list of shapes addressed by index, and converts it to and from a binary stream
 * or byte array. The stored form is a 32-bit id, a 32-bit shape count, the OpenCascade shape table
 * built from all shapes, and then each shape written against that table. LoadFromStream reads
 * these parts back in the same order. Static helpers downcast a shape to a specific topology type
 * and pass null through.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;
using System.IO;

namespace GALRERIO.Cad.CCUtils
{
    public class ShapeSet
    {
        private readonly List<OCTopoDS_Shape> _shapes = new();

        public ShapeSet()
        {
        }

        /// <summary>
        /// A null shape is not stored and gives -1; otherwise the new zero-based index is returned.
        /// </summary>
        public int Add(OCTopoDS_Shape shape)
        {
            if (shape == null)
            {
                return -1;
            }

            _shapes.Add(shape);
            return _shapes.Count - 1;
        }

        public int Count => _shapes.Count;

        /// <summary>
        /// A null shape or an index outside 0..Count-1 is ignored without error.
        /// </summary>
        public void Set(int index, OCTopoDS_Shape s)
        {
            if (s == null)
            {
                return;
            }

            if (index < 0 || index > Count - 1)
            {
                return;
            }

            _shapes[index] = s;
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public OCTopoDS_Shape this[int index]
        {
            get
            {
                if (index < 0 || index > Count - 1)
                {
                    return null;
                }

                return _shapes[index];
            }
        }

        public IEnumerable<OCTopoDS_Shape> Shapes => _shapes;

        /// <summary>
        /// Null in gives null out; any other input goes straight to the OCTopoDS cast.
        /// </summary>
        public static OCTopoDS_Compound Compound(OCTopoDS_Shape S)
        {
            return S == null ? null : OCTopoDS.Compound(S);
        }

        public static OCTopoDS_CompSolid CompSolid(OCTopoDS_Shape S)
        {
            return S == null ? null : OCTopoDS.CompSolid(S);
        }

        public static OCTopoDS_Edge Edge(OCTopoDS_Shape S)
        {
            return S == null ? null : OCTopoDS.Edge(S);
        }

        public static OCTopoDS_Face Face(OCTopoDS_Shape S)
        {
            return S == null ? null : OCTopoDS.Face(S);
        }

        public static OCTopoDS_Shell Shell(OCTopoDS_Shape S)
        {
            return S == null ? null : OCTopoDS.Shell(S);
        }

        public static OCTopoDS_Solid Solid(OCTopoDS_Shape S)
        {
            return S == null ? null : OCTopoDS.Solid(S);
        }

        public static OCTopoDS_Vertex Vertex(OCTopoDS_Shape S)
        {
            return S == null ? null : OCTopoDS.Vertex(S);
        }

        public static OCTopoDS_Wire Wire(OCTopoDS_Shape S)
        {
            return S == null ? null : OCTopoDS.Wire(S);
        }

        public static ShapeSet FromByteArray(byte[] array)
        {
            var stream = new MemoryStream(array);
            var result = LoadFromStream(stream);
            stream.Close();
            return result;
        }

        public static ShapeSet LoadFromStream(Stream stream)
        {
            var result = new ShapeSet();

            var br = new BinaryReader(stream);
            // The leading id is read but not checked. The count says how many shapes follow the
            // table.
            br.ReadInt32();
            var count = br.ReadInt32();

            var sh = new OCBRepTools_ShapeSet(new OCBRep_Builder(), true);
            // The table must be read before any shape, because each shape is then read as a
            // reference into it.
            sh.Read(stream);

            for (var i = 0; i < count; i++)
            {
                var s = new OCTopoDS_Shape();
                sh.Read(s, stream);
                result.Add(s);
            }

            return result;
        }

        public void StoreToStream(Stream stream)
        {
            // The id is written first as a 32-bit value, and LoadFromStream skips it.
            var id = 1;
            var bw = new BinaryWriter(stream);
            bw.Write(id);
            bw.Write(_shapes.Count);

            var sh = new OCBRepTools_ShapeSet(true);
            // All shapes go into the table before it is written, so each shape written afterwards
            // can refer to entries in it.
            foreach (var s in _shapes)
            {
                sh.Add(s);
            }

            sh.Write(stream);
            foreach (var s in _shapes)
            {
                sh.Write(s, stream);
            }
        }

        /// <summary>
        /// Returns the whole set in the StoreToStream format, which FromByteArray reads back.
        /// </summary>
        public byte[] ToByteArray()
        {
            var stream = new MemoryStream();
            StoreToStream(stream);

            byte[] result = stream.ToArray();
            stream.Close();
            return result;
        }
    }
}
