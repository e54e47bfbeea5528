/*
 * Offsets 2D wires with the OCCT offset algorithm and corrects the result's side and winding.
 * OffsetWire is the entry point: it calls MakeOffset, compares the result's bounding box with the
 * original and, if the offset went to the wrong side for the contour kind, recomputes with the
 * opposite sign. MakeOffset tries several join types in turn and passes its result through
 * FixWire. OffsetLineEdge2D separately shifts one straight edge sideways in the XY plane.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Linq;


namespace GALRERIO.Cad.CoreLib
{
    public static class Wire2DOffsetEx
    {
        /// <summary>
        /// Returns a null input as null, and returns the input unchanged when Perform reports
        /// false.
        /// </summary>
        public static OCTopoDS_Wire FixWire(OCTopoDS_Wire wire, double precision = 1e-07)
        {
            if (wire == null)  return null;

            // Create a face from the wire (temporary)
            OCTopoDS_Face face = new OCBRepBuilderAPI_MakeFace(wire).Face();
            var sw = new OCShapeFix_Wire(wire, face, precision);
            if (sw.Perform())
            {
                return sw.Wire();
            }
            return wire;

        }



        /// <summary>
        /// For closed wires, and for open wires that are neither start (1) nor end (2), a positive
        /// offset must not widen the contour and a negative one must not narrow it. For example, a
        /// contour 10 wide offset by 1 that comes back 12 wide is recomputed with -1. Any exception
        /// yields null.
        /// </summary>
        public static OCTopoDS_Wire OffsetWire(OCTopoDS_Wire wire, double offset, int wireType)
        {
            try
            {
                if (offset.IsZero()) return wire;

                var contourBounds = wire.PointsOfWire().To2D().ToList().Bounds();
                bool isClosed = wire.Closed();
                bool isNegativeOffset = offset < 0.0;
                OCTopoDS_Wire newWire = null;
                if (isClosed)
                {
                    newWire = Wire2DOffsetEx.MakeOffset(wire, offset, false);
                    if (newWire != null)
                    {
                        var newContourBounds = newWire.PointsOfWire().To2D().Bounds();
                        if (!isNegativeOffset && newContourBounds.Width > contourBounds.Width)
                        {
                            newWire = Wire2DOffsetEx.MakeOffset(wire, -1.0 * offset, false);
                        }
                        else if (isNegativeOffset && newContourBounds.Width < contourBounds.Width)
                        {
                            newWire = Wire2DOffsetEx.MakeOffset(wire, -1.0 * offset, false);
                        }
                    }
                }
                else
                {
                    // For a start wire, a negative offset must not raise X.Min and a positive one
                    // must not lower X.Max. An end wire flips the sign first, so the same tests
                    // check the mirrored side.
                    var isStart = (wireType == 1);
                    var isEnd = (wireType == 2);
                    newWire = Wire2DOffsetEx.MakeOffset(wire, offset, true);
                    if (newWire != null)
                    {
                        var newContourBounds = newWire.PointsOfWire().To2D().Bounds();
                        if (isStart || isEnd)
                        {
                            if (isEnd)
                            {
                                isNegativeOffset = !isNegativeOffset;
                            }
                            if (isNegativeOffset && newContourBounds.X.Min > contourBounds.X.Min)
                            {
                                newWire = Wire2DOffsetEx.MakeOffset(wire, -1.0 * offset, true);
                            }
                            else if (!isNegativeOffset && newContourBounds.X.Max < contourBounds.X.Max)
                            {
                                newWire = Wire2DOffsetEx.MakeOffset(wire, -1.0 * offset, true);
                            }
                        }
                        else if (!isNegativeOffset && newContourBounds.Width > contourBounds.Width)
                        {
                            newWire = Wire2DOffsetEx.MakeOffset(wire, -1.0 * offset, true);
                        }
                        else if (isNegativeOffset && newContourBounds.Width < contourBounds.Width)
                        {
                            newWire = Wire2DOffsetEx.MakeOffset(wire, -1.0 * offset, true);
                        }
                    }
                }
                // Null when every join type failed, including on a sign-flipped retry.
                return newWire;
            }
            catch
            {
                return null;
            }


        }

        /// <summary>
        /// Repairs the wire, runs one offset at the given distance and returns the first resulting
        /// wire, or null when the algorithm is not done or throws.
        /// </summary>
        static OCTopoDS_Wire MakeOffset(OCTopoDS_Wire wire, double offset, OCGeomAbs_JoinType joinType, bool isOpen)
        {
            try
            {
                wire = FixWire(wire);
                if (wire == null) return null;

                var ocMakeOffset = new OCBRepOffsetAPI_MakeOffset(wire, joinType: joinType, isOpen: isOpen);
                ocMakeOffset.Perform(offset);
                if (!ocMakeOffset.IsDone()) return null;
                var result = ocMakeOffset.Shape().Wires().ToList().FirstOrDefault();
                return result;
            }
            catch
            {
                return null;
            }
        }

        public static OCTopoDS_Wire MakeOffset(OCTopoDS_Wire wire, double offset, bool isOpen)
        {
            // Attempts run in order: an arc join; then, for closed wires only, a wire rebuilt from
            // ColinearPoints with a tangent join; then intersection and tangent joins on the
            // original wire. The first non-null result is used.
            OCTopoDS_Wire offsetWire = MakeOffset(wire, offset, OCGeomAbs_JoinType.GeomAbs_Arc, isOpen);
            if (offsetWire == null && !isOpen)
            {
                var colinearWire = BuildWireFromColinearPoints(new ColinearPoints(wire.PointsOfWire()));
                offsetWire = MakeOffset(colinearWire, offset, OCGeomAbs_JoinType.GeomAbs_Tangent, isOpen);
            }
            if (offsetWire == null)
            {
                offsetWire = MakeOffset(wire, offset, OCGeomAbs_JoinType.GeomAbs_Intersection, isOpen);
            }
            if (offsetWire == null)
            {
                offsetWire = MakeOffset(wire, offset, OCGeomAbs_JoinType.GeomAbs_Tangent, isOpen);
            }

            if (offsetWire != null)
            {
                // Winding is compared against the input wire even when the rebuilt wire produced
                // the offset; a mismatched result is reversed and then repaired again.
                var originalClockWise = wire.PointsOfWire().To2D().IsClockWise();
                var offsetClockWise = offsetWire.PointsOfWire().To2D().IsClockWise();
                if (originalClockWise != offsetClockWise)
                {
                    offsetWire = offsetWire.Reversed().AsWire();
                }
                offsetWire = FixWire(offsetWire);
            }
            return offsetWire;
        }

        private static OCTopoDS_Wire BuildWireFromColinearPoints(ColinearPoints colinearPoints)
        {
            var edges = new List<OCTopoDS_Edge>();
            foreach (var pair in colinearPoints.Pairs)
            {
                // Coincident endpoints are skipped because they would give a zero-length edge.
                if (pair.P1.EqualPoint(pair.P2))
                {
                    continue;
                }
                var edge = pair.P1.MakeEdgeTo(pair.P2);
                edges.Add(edge);
            }
            // Only the first connected wire is used, and the result is null when none comes back.
            return edges.ConnectEdgesToWires().FirstOrDefault();
        }

        internal static OCTopoDS_Wire OffsetLineEdge2D(OCTopoDS_Edge lineEge2d, double offset)
        {
            var lineCurve = lineEge2d.Curve() as OCGeom_Line;
            if (lineCurve == null)
            {
                return null;
            }
            var direction = lineCurve.Lin().Direction();
            if (direction.IsParallel(OCgp.DZ(), 0.01)) // parallel to Z axis , means vertial line can not be offseted
            {
                return null;
            }

            // The cross product with Z lies in the XY plane, perpendicular to the line: a line
            // along +X gives (0,-1,0), so the edge is moved along -Y by the offset.
            var offsetDirection = direction.Crossed(OCgp.DZ());
            var transForm = new OCgp_Trsf();
            transForm.SetTranslation(offsetDirection.ToVec(offset));
            return lineEge2d.Transformed(transForm).WireFromEdge();
        }
    }
}
