/*
 * Pairs each wire of a flattened bend with the 3D wire of the bend face it came from, and looks a
 * flat wire up to find its 3D wire. The pairs are written to a DataDictionary as shape indices in
 * a ShapeSet and read back in the same numbered order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using WindMill.Archive;
using WindMill.StructStorage;

namespace GALRERIO.Cad.CoreLib.Plates
{
    /// <summary>
    /// Either wire may be null; AllWiresFound and the debug output treat such a pair as incomplete.
    /// </summary>
    public class WireMapping
    {
        public OCTopoDS_Wire Wire2D;
        public OCTopoDS_Wire Wire3D;
    }

    public class WireMappings
    {
        public List<WireMapping> Mappings = new List<WireMapping>();

        /// <summary>
        /// 根据二维线框找三维线框
        /// </summary>
        /// <param name="wire2d"></param>
        /// <returns></returns>
        public OCTopoDS_Wire Lookup3DWire(OCTopoDS_Wire wire2d)
        {
            // Pairs are tried in list order and the first match wins. A shared edge is checked
            // before a vertex within 0.001, pairs without a 2D wire are skipped, and null is
            // returned when nothing matches.
            foreach (var mapPair in Mappings)
            {
                if (mapPair.Wire2D == null)
                {
                    continue;
                }

                if (mapPair.Wire2D.HasSharedEdges(wire2d))
                {
                    return mapPair.Wire3D;
                }

                if (HasSharedVertices(mapPair.Wire2D, wire2d))
                {
                    return mapPair.Wire3D;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares every vertex of one wire with every vertex of the other, so a single close
        /// vertex is enough.
        /// </summary>
        private bool HasSharedVertices(OCTopoDS_Wire wire1, OCTopoDS_Wire wire2)
        {
            foreach (var vertex in wire1.Vertices())
            {
                if (ShareVertex(wire2, vertex)) return true;
            }
            return false;
        }

        private bool ShareVertex(OCTopoDS_Wire w, OCTopoDS_Vertex v1)
        {
            foreach (var v2 in w.Vertices())
            {
                if (v2.ToPoint().IsEqual(v1.ToPoint(), 0.001)) return true;
            }

            return false;
        }

        /// <summary>
        /// Keys are Count plus Wire2D0, Wire3D0, Wire2D1 and so on; FromDataDictonary relies on the
        /// same names and numbering.
        /// </summary>
        public DataDictionary ToDataDictonary(ShapeSet shapes)
        {
            var dd = new DataDictionary();
            dd.AddValue("Count", Mappings.Count);

            int count = 0;
            foreach (var wm in Mappings)
            {
                dd.AddValue("Wire2D" + count, shapes.Add(wm.Wire2D));
                dd.AddValue("Wire3D" + count, shapes.Add(wm.Wire3D));

                count++;
            }

            return dd;
        }

        public static WireMappings FromDataDictonary(DataDictionary dd, ShapeSet shapes)
        {
            var result = new WireMappings();

            var count = dd.GetInt32("Count");
            for (int i = 0; i < count; i++)
            {
                var wm = new WireMapping();
                wm.Wire2D = ShapeSet.Wire(shapes[dd.GetInt32("Wire2D" + i)]);
                wm.Wire3D = ShapeSet.Wire(shapes[dd.GetInt32("Wire3D" + i)]);

                result.Mappings.Add(wm);
            }

            return result;
        }

        /// <summary>
        /// True for an empty list.
        /// </summary>
        public bool AllWiresFound()
        {
            foreach (var mp in Mappings)
            {
                if (mp.Wire2D == null || mp.Wire3D == null) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first wire of the face that contains some partner of the given wire's edges,
        /// or null.
        /// </summary>
        internal static OCTopoDS_Wire LookupWire(OCTopoDS_Wire wire3d, OCTopoDS_Face planer)
        {
            var edges = wire3d.Edges().ToList();

            foreach (var planerWire in planer.Wires())
            {
                if (planerWire.ContainsSomePartnerEdges(edges))
                {
                    return planerWire;
                }
            }

            return null;
        }

        /// <summary>
        /// Pairs missing either wire are coloured red.
        /// </summary>
        public DebugShapes CreateDebugshapes(string name = "WireMappings")
        {
            var ds = new DebugShapes(name);

            int count = 0;
            foreach (var mp in Mappings)
            {
                var map = ds.AddSubShape("map" + count++);
                map.AddShape("Wire2D", mp.Wire2D);
                map.AddShape("Wire3D", mp.Wire3D);

                if (mp.Wire2D == null || mp.Wire3D == null)
                {
                    map.NodeColor = System.Drawing.Color.Red;
                }
            }

            return ds;
        }
    }
}
