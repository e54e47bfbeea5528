/*
 * Builds one face from a list of wires. The first wire makes the face, and each later wire is
 * added to it, optionally repaired first against the face made from the first wire alone. The
 * finished face can then go through shape fixing. wireList needs at least one element.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public static class FaceBuilder
    {
        public static OCTopoDS_Face BuildFaceFromWires(
            List<OCTopoDS_Wire> wireList, bool fixFace = false, bool fixWires = false)
        {
            OCTopoDS_Face result = null;
            var bmf = new OCBRepBuilderAPI_MakeFace(wireList[0], true);
            result = bmf.Face();
            foreach (var wire in wireList.GetRange(1, wireList.Count - 1))
            {
                if (fixWires)
                {
                    var fixedWire = FixWire(wire, result);
                    bmf.Add(fixedWire);
                }
                else
                {
                    bmf.Add(wire);
                }
            }
            // If building fails, the face made from the first wire alone is returned.
            if (bmf.IsDone())
            {
                result = bmf.Face();
                if (fixFace)
                {
                    result = FixFace(result);
                }
            }
            return result;
        }

        /// <summary>
        /// Any exception during fixing returns the input face unchanged.
        /// </summary>
        static OCTopoDS_Face FixFace(OCTopoDS_Face face)
        {
            try
            {
                var shapeFix = new OCShapeFix_Face(face);
                shapeFix.FixMissingSeam();
                shapeFix.FixSmallAreaWire();
                shapeFix.FixOrientation();
                shapeFix.FixIntersectingWires();
                shapeFix.Perform();
                return shapeFix.Face();
            }
            catch
            {
                return face;
            }
        }
        static OCTopoDS_Wire FixWire(OCTopoDS_Wire wire, OCTopoDS_Face face)
        {
            var shapeFix = new OCShapeFix_Wire(wire, face, 0.001);

            shapeFix.FixClosed(0.1);
            shapeFix.FixConnected(0.001);
            shapeFix.FixReorder();
            shapeFix.FixDegenerated();
            shapeFix.FixSelfIntersection();
            shapeFix.Perform();
            return shapeFix.Wire();
        }


    }
}
