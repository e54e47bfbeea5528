/*
 * Offsets a planar wire by a given distance, chiefly through the OpenCascade offset API. If one
 * attempt fails, it tries other join types in a fixed order. An open wire whose points all lie on
 * one line is moved sideways point by point instead. Any exception or unfinished offset gives
 * null, so callers must check the result.
 */
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public static class OffsetMaker
    {
        public static OCTopoDS_Wire GetOffsetWire2DWithApi(OCTopoDS_Wire wire2D, double offset, bool isOpenWire)
        {
            try
            {
                // A zero offset returns the same wire instance, not a copy.
                if (offset.IsZero()) { return wire2D; }

                OCTopoDS_Wire result = null;
                OCTopoDS_Wire wireToOffset;
                if (isOpenWire)
                {
                    ColinearPoints colpoints = new ColinearPoints(wire2D.PointsOfWire());
                    // Collinear open wires skip the offset API. Their points are translated along
                    // the in-plane normal of the first point pair.
                    if (colpoints.IsColinear)
                    {
                        var p = colpoints.Pairs[0];
                        OCgp_Pnt p0 = p.P1;
                        OCgp_Pnt p1 = p.P2;
                        OCgp_Dir dir = p0.Direction(p1);
                        // Z crossed with the direction gives the perpendicular in the XY plane,
                        // and reversing it makes a positive offset go to the right. Example: a
                        // direction of +X gives DZ×X = +Y, reversed to -Y, so an offset of 2
                        // shifts the points by (0,-2,0).
                        OCgp_Vec vec = OCgp.DZ().Crossed(dir).Reversed().ToVec(offset);
                        p.Points.MovePoints(vec);
                        return TopoCast.WireFromPoints(p.Points);
                    }
                }

                wireToOffset = wire2D;
                // Fallback order: Arc joins first. A closed wire then gets Tangent joins on a wire
                // rebuilt from its collinear pairs. After that come Intersection and then Tangent
                // on the original wire.
                result = MakeOffset(wireToOffset, OCGeomAbs_JoinType.GeomAbs_Arc, isOpenWire, offset);
                if (result != null) { return result; }
                if (!isOpenWire)
                {
                    result = MakeOffset(BuildWireFromColinearPoints(new ColinearPoints(wire2D.PointsOfWire())), OCGeomAbs_JoinType.GeomAbs_Tangent, isOpenWire, offset);
                    if (result != null) { return result; }
                }

                result = MakeOffset(wireToOffset, OCGeomAbs_JoinType.GeomAbs_Intersection, isOpenWire, offset);
                if (result != null) { return result; }
                result = MakeOffset(wireToOffset, OCGeomAbs_JoinType.GeomAbs_Tangent, isOpenWire, offset);
                return result;
            }
            catch { return null; }
        }

        /// <summary>
        /// Returns null when Perform does not finish or any call throws. Exceptions therefore never
        /// reach the fallback chain.
        /// </summary>
        private static OCTopoDS_Wire MakeOffset(OCTopoDS_Wire wireToOffset, OCGeomAbs_JoinType joinType, bool isOpenWire, double offset)
        {
            try
            {
                OCBRepOffsetAPI_MakeOffset offsetMaker = new OCBRepOffsetAPI_MakeOffset(wireToOffset, joinType, isOpenWire);

                offsetMaker.Perform(offset);
                if (offsetMaker.IsDone())
                {
                    return offsetMaker.Shape().AsWire();
                }

                return null;
            }
            catch { return null; }
        }


        /// <summary>
        /// Makes one straight edge per point pair and skips pairs whose ends coincide. The edges
        /// are joined with tolerance 0.001 and only the first resulting wire is kept, or null if
        /// none forms.
        /// </summary>
        private static OCTopoDS_Wire BuildWireFromColinearPoints(ColinearPoints colinearPoints)
        {
            var edges = new List<OCTopoDS_Edge>();
            foreach (var pair in colinearPoints.Pairs)
            {
                if (pair.P1.EqualPoint(pair.P2))
                {
                    continue;
                }
                var edge = pair.P1.MakeEdgeTo(pair.P2);
                edges.Add(edge);
            }
            return edges.ConnectEdgesToWires(0.001, false).FirstOrDefault();
        }
    }
}
