/*
 * Removes a hole's geometry from a tube shape. RemoveHole queues the hole's side faces and the
 * edges of its outer and inner wires in a single reshape, applies it to the tube shape, and then
 * runs shape fixing. The private helpers sort a shell's faces by whether one of their wires shares
 * an edge with a given wire.
 */
namespace GALRERIO.Cad.CoreLib
{
    using System.Collections.Generic;
    using System.Linq;

    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;

    public class RemoveTubeHolesResult
    {
        public OCTopoDS_Shape NewTubeShape;

        public RemoveTubeHolesResult()
        {

        }
    }

    public static class RemoveTubeHoles
    {
        public static RemoveTubeHolesResult ReomeTubeHoles(Tube tube, IEnumerable<TubeHole> holes)
        {
            return null;
        }

        public static OCTopoDS_Shape RemoveHole(Tube tube, TubeHole hole)
        {
            /*
             * Wires:
             * OuterWire:
             * InnerWire:
             * 
             * Faces:
             * side faces (start or end)
             */

            var shape = tube.Shape;

            var reshape = new OCShapeBuild_ReShape();

            // Each part of the hole is optional, and null parts are skipped; a hole with no parts
            // leaves the shape as the reshape returns it.
            if (hole.SideFacesCompound != null)
            {
                foreach (var face in hole.SideFacesCompound.Faces())
                {
                    reshape.Remove(face);
                }
            }

            if (hole.OuterWire != null)
            {
                foreach (var edge in hole.OuterWire.Edges())
                {
                    reshape.Remove(edge);
                }
            }

            if (hole.InnerWire != null)
            {
                foreach (var edge in hole.InnerWire.Edges())
                {
                    reshape.Remove(edge);
                }
            }

            // All removals are recorded first and then applied to the tube shape in one pass.
            var newShape = reshape.Apply(shape);
            var fixer = new OCShapeFix_Shape(newShape);
            // The fixed shape replaces the reshaped one only when Perform returns true; otherwise
            // the unfixed result is returned.
            if (fixer.Perform())
            {
                newShape = fixer.Shape();
            }

            newShape.ShapeType();

            return newShape;
        }

        /// <summary>
        /// Result of GetFaces: faces that hold a wire touching the given wire, each paired with
        /// that wire, plus every other face.
        /// </summary>
        private class ShellFaces
        {
            public List<WireOnFace> WireOnFace = new List<WireOnFace>();
            public List<OCTopoDS_Face> OtherFaces = new List<OCTopoDS_Face>();
        }

        private class WireOnFace
        {
            public OCTopoDS_Wire Wire;
            public OCTopoDS_Face Face;

            public WireOnFace(OCTopoDS_Wire w, OCTopoDS_Face f)
            {
                Wire = w;
                Face = f;
            }
        }

        /// <summary>
        /// Each face of the shell goes into exactly one list. It goes to WireOnFace when one of its
        /// wires shares an edge with the given wire, and to OtherFaces otherwise.
        /// </summary>
        private static ShellFaces GetFaces(OCTopoDS_Shape shell, OCTopoDS_Wire wire)
        {
            var edges = wire.MapEdges();
            var result = new ShellFaces();

            foreach (var f in shell.Faces())
            {
                var wf = ContainsWire(f, edges);
                if (wf != null)
                {
                    result.WireOnFace.Add(wf);
                }
                else
                {
                    result.OtherFaces.Add(f);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns only the face's first matching wire, or null when no wire of the face shares an
        /// edge.
        /// </summary>
        private static WireOnFace ContainsWire(OCTopoDS_Face face, OCTopTools_IndexedMapOfShape mapOfEdges)
        {
            var wires = OCIt.Wires(face);
            foreach (var wire in wires)
            {
                if (ContainsEdge(wire, mapOfEdges))
                {
                    return new WireOnFace(wire, face);
                }
            }

            return null;
        }

        /// <summary>
        /// One shared edge is enough.
        /// </summary>
        private static bool ContainsEdge(OCTopoDS_Wire wire, OCTopTools_IndexedMapOfShape edges)
        {
            foreach (var e in wire.Edges())
            {
                if (edges.Contains(e))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
