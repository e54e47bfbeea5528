/*
 * Turns sets of 2D edges into a zero-thickness FlatPlate once they pass validation.
 * CreateFlatPlateXY joins each edge set into wires at 0.01 tolerance and splits them into closed
 * and open ones. The closed cutting wires, sorted by WireSorter, go through AnalyzeWireList, and
 * the start-point and grinding-direction edges get their own checks. The analysis methods return
 * lists of exceptions instead of throwing, and any entry makes the creator return null. Otherwise
 * a face is built from all closed wires and oriented to the requested direction, and the plate
 * receives the open wires, edge compounds, start points and grinding direction.
 */
#region Using

using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Analyzers;
using GALRERIO.Cad.CoreLib.Exceptions;
using GALRERIO.Cad.Translator;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Exception = System.Exception;
#endregion

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class PlateCreator
    {
        /// <summary>
        /// cuttingEdges, startPointEdges and grindingDirectionEdges are enumerated without null
        /// checks, so they must be non-null. engravingEdges and ignoredEdges may be null.
        /// </summary>
        public static FlatPlate CreateFlatPlateXY(List<OCTopoDS_Edge> cuttingEdges, List<OCTopoDS_Edge> engravingEdges, List<OCTopoDS_Edge> startPointEdges, List<OCTopoDS_Edge> grindingDirectionEdges, List<OCTopoDS_Edge> ignoredEdges, OCgp_Dir direction)
        {
            // With no cutting geometry there is no plate, so null is returned before any wire
            // work.
            if (cuttingEdges.Count == 0)
            {
                return null;
            }


            Stopwatch sw = new Stopwatch();
            sw.Start();

            List<OCTopoDS_Wire> closedCWs = new List<OCTopoDS_Wire>();
            List<OCTopoDS_Wire> openCWs = new List<OCTopoDS_Wire>();

            List<OCTopoDS_Wire> closedEWs = new List<OCTopoDS_Wire>();
            List<OCTopoDS_Wire> openEWs = new List<OCTopoDS_Wire>();

            List<OCTopoDS_Wire> closedIgnoredWs = new List<OCTopoDS_Wire>();
            List<OCTopoDS_Wire> openIgnoredWs = new List<OCTopoDS_Wire>();

            // Edges are chained into wires with 0.01 tolerance. A wire counts as closed only if
            // OCUtils.WireClosed says so; otherwise it is kept as an open wire for the plate.
            if (engravingEdges != null)
            {
                foreach (var w in engravingEdges.ConnectEdgesToWires(0.01, false))
                {
                    if (OCUtils.WireClosed(w))
                    {
                        closedEWs.Add(w);
                    }
                    else
                    {
                        openEWs.Add(w);
                    }
                }
            }

            if (ignoredEdges != null)
            {
                foreach (var w in ignoredEdges.ConnectEdgesToWires(0.01, false))
                {
                    if (OCUtils.WireClosed(w))
                    {
                        closedIgnoredWs.Add(w);
                    }
                    else
                    {
                        openIgnoredWs.Add(w);
                    }
                }
            }

            foreach (var w in cuttingEdges.ConnectEdgesToWires(0.01, false))
            {
                if (OCUtils.WireClosed(w))
                {
                    closedCWs.Add(w);
                }
                else
                {
                    openCWs.Add(w);
                }
            }

            // The face is built from the closed cutting, ignored and engraving wires together,
            // while only the closed cutting wires are analyzed below.
            List<OCTopoDS_Wire> closedCWsAndClosedIgnoredWs = new List<OCTopoDS_Wire>();
            closedCWsAndClosedIgnoredWs.AddRange(closedCWs);
            closedCWsAndClosedIgnoredWs.AddRange(closedIgnoredWs);
            closedCWsAndClosedIgnoredWs.AddRange(closedEWs);

            List<OCTopoDS_Wire> sortedClosedWires = WireSorter.SortWiresByMass(closedCWsAndClosedIgnoredWs);

            Stopwatch sw2 = new Stopwatch();
            sw2.Start();
            List<OCTopoDS_Wire> sortedClosedCuttingWires = new List<OCTopoDS_Wire>();
            sortedClosedCuttingWires.AddRange(closedCWs);
            // AnalyzeWireList treats the first wire of its list as the outer contour, so the order
            // produced by SortWiresByMass decides which wire that is.
            sortedClosedCuttingWires = WireSorter.SortWiresByMass(sortedClosedCuttingWires);

            // Open cutting wires take no part in this analysis. Start points must lie on the
            // sorted closed cutting wires.
            List<Exception> analyzeExceptions = AnalyzeWireList(sortedClosedCuttingWires);
            analyzeExceptions.AddRange(AnalyzeStartPoints(startPointEdges, sortedClosedCuttingWires));

            string grindingDirection;
            analyzeExceptions.AddRange(AnalyzeGrindingDirection(grindingDirectionEdges, out grindingDirection));

            // The collected exceptions are not passed on; the caller sees only null.
            if (analyzeExceptions.Count > 0)
            {
                return null;
            }



            OCTopoDS_Face planerFace = FaceBuilder.BuildFaceFromWires(sortedClosedWires, true, true);
            // The face normal at the UV midpoint is compared with the requested direction, and the
            // face is reversed when they differ, so the plate normal follows direction.
            if (!planerFace.GetAxisAtUVMid().Direction().EqualDir(direction))
            {
                planerFace = planerFace.Reversed().AsFace();
            }
            new DebugShapes("").AddShape("planerFace", planerFace);


            // Thickness is zero and AllowThicknessChange is set. The same face serves as outer and
            // inner shell and as both planer faces, because there is no second side.
            FlatPlate fp = new FlatPlate(planerFace, 0.0d);
            fp.AllowThicknessChange = true;

            // Dimensions are measured in a frame at the origin whose main axis is direction.
            fp.PlateDimension = Plate.GetPlateDimensionFromInfo(new FaceInfo(planerFace), new OCgp_Ax3(new OCgp_Pnt(0, 0, 0), direction));
            fp.SetOpenWires(0, openCWs, openIgnoredWs, openEWs);
            fp.OuterShell = planerFace;
            fp.InnerShell = planerFace;
            fp.OuterPlanerFace = planerFace;
            fp.InnerPlanerFace = planerFace;
            // The edges of the open cutting wires are stored as a compound only when such wires
            // exist. The engraving and ignored compounds take the raw edges rather than wires.
            var edges = openCWs.GetEdgesOfWires();
            fp.StartPoints = GetStartPoints(startPointEdges);
            fp.GrindingDirection = grindingDirection;
            if (openCWs.Count > 0)
            {
                fp.SetCompound(CompoundType.OpenCuttings, edges.ToCompound());
            }

            if (engravingEdges != null && engravingEdges.Count > 0)
            {
                fp.SetCompound(CompoundType.EngravingLines, engravingEdges.ToCompound());
            }

            if (ignoredEdges != null && ignoredEdges.Count > 0)
            {
                fp.SetCompound(CompoundType.Ignored, ignoredEdges.ToCompound());
            }

            // This is called after every compound has been set.
            fp.SetHolesAttributesFromCompounds();
            return fp;
        }


        /// <summary>
        /// Only circular edges contribute, each through its centre. Other curve types are skipped
        /// here, because AnalyzeStartPoints already rejects them before CreateFlatPlateXY gets this
        /// far.
        /// </summary>
        private static List<OCgp_Pnt> GetStartPoints(List<OCTopoDS_Edge> startPointEdges)
        {
            List<OCgp_Pnt> result = new List<OCgp_Pnt>();

            foreach (OCTopoDS_Edge edge in startPointEdges)
            {
                OCGeom_Curve curve = OCUtils.GetCurveFromEdge(edge);

                if (curve is OCGeom_Circle)
                {
                    OCgp_Pnt point = (curve as OCGeom_Circle).Location();

                    result.Add(point);
                }
            }

            return result;
        }

        #region Analyze Wires

        /// <summary>
        /// Each edge is wrapped alone into a wire at 0.001 tolerance so that the error can point at
        /// a wire. A non-circle is reported as invalid. A circle whose centre lies on no cutting
        /// wire edge is reported as off the contour.
        /// </summary>
        public static List<Exception> AnalyzeStartPoints(List<OCTopoDS_Edge> edgeList, List<OCTopoDS_Wire> cuttingWireList)
        {
            List<Exception> result = new List<Exception>();

            if (edgeList.Count == 0)
            {
                return result;
            }

            foreach (OCTopoDS_Edge edge in edgeList)
            {
                OCGeom_Curve curve = OCUtils.GetCurveFromEdge(edge);

                List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>();
                edges.Add(edge);
                List<OCTopoDS_Wire> wires = new List<OCTopoDS_Wire>();
                OCUtils.ConnectEdgesToWires(edges, wires, 0.001, false);

                if (!(curve is OCGeom_Circle))
                {
                    result.Add(new WireException(wires[0], TR.Translate("Start point invalid"), false));
                }
                else if (!StartPointOnCuttingWire((curve as OCGeom_Circle).Location(), cuttingWireList))
                {
                    result.Add(new WireException(wires[0], TR.Translate("Start point not on cutting contour"), false));
                }
            }

            return result;
        }

        /// <summary>
        /// Only the longest edge counts, and the first one wins on ties. It must be a line parallel
        /// to X or Y within an angular tolerance of 0.01, which gives "X" or "Y". Otherwise an
        /// error is added and grindingDirection stays empty, as it also does for an empty list.
        /// </summary>
        public static List<Exception> AnalyzeGrindingDirection(List<OCTopoDS_Edge> edgeList, out string grindingDirection)
        {
            List<Exception> result = new List<Exception>();
            grindingDirection = string.Empty;

            if (edgeList.Count == 0)
            {
                return result;
            }

            OCTopoDS_Edge edge = null;
            double length = 0.0d;
            foreach (OCTopoDS_Edge e in edgeList)
            {
                double l = OCUtils.GetEdgeLength(e);
                if (l > length)
                {
                    edge = e;
                    length = l;
                }
            }

            OCGeom_Curve curve = OCUtils.GetCurveFromEdge(edge);

            if (curve is OCGeom_Line)
            {
                OCgp_Dir dir = (curve as OCGeom_Line).Lin().Direction();

                if (dir.IsParallel(OCgp.DX(), 0.01))
                {
                    grindingDirection = "X";
                }
                else if (dir.IsParallel(OCgp.DY(), 0.01))
                {
                    grindingDirection = "Y";
                }
                else
                {
                    result.Add(new Exception("Grinding Direction is not in X or Y direction"));
                }
            }
            else
            {
                result.Add(new Exception("Longest edge in Grinding Direction is not a line."));
            }

            return result;
        }

        /// <summary>
        /// Returns true at the first edge of any wire that passes PointOnEdge, and false for an
        /// empty list.
        /// </summary>
        public static bool StartPointOnCuttingWire(OCgp_Pnt point, List<OCTopoDS_Wire> cuttingWireList)
        {
            foreach (OCTopoDS_Wire wire in cuttingWireList)
            {
                foreach (OCTopoDS_Edge edge in wire.Edges())
                {
                    if (PointOnEdge(edge, point))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An empty list yields a single "No wires!" error. Bounding boxes are built once and
        /// reused by the pairwise checks. The first wire is the outer contour: when there is more
        /// than one wire, the rest must lie inside its face and must not lie inside each other.
        /// </summary>
        public static List<Exception> AnalyzeWireList(List<OCTopoDS_Wire> wireList)
        {
            List<Exception> exceptionList = new List<Exception>();

            if (wireList.Count == 0)
            {
                exceptionList.Add(new Exception(TR.Translate("No wires!")));
                return exceptionList;
            }


            Dictionary<OCTopoDS_Wire, double[]> wireBoundingBoxDictionary = GetWireBoundingBoxDictionary(wireList);
            AnalyzeWireListWireIntersection(wireList, wireBoundingBoxDictionary, exceptionList);
            AnalyseOverlapLineEdges(wireList, wireBoundingBoxDictionary, exceptionList);


            if (wireList.Count > 1)
            {
                OCTopoDS_Face outerFace = new OCBRepBuilderAPI_MakeFace(wireList.First(), true).Face();
                AnalyzeWireListOutsideOuterContour(wireList.GetRange(1, wireList.Count - 1), outerFace, exceptionList);

                AnalyzeWireListContourInContour(wireList.GetRange(1, wireList.Count - 1), wireBoundingBoxDictionary, exceptionList);
            }



            // Open wires are reported last, with the boolean flag false only for the first wire.
            foreach (OCTopoDS_Wire wire in wireList)
            {
                if (!OCUtils.WireClosed(wire))
                {
                    bool bMain = wire == wireList.First();
                    OpenWireException we = new OpenWireException(wire, TR.Translate("Wire not closed"), bMain ? false : true);

                    exceptionList.Add(we);
                }
            }


            return exceptionList;
        }


        /// <summary>
        /// Each wire is first checked for duplicate edges within itself, then against every later
        /// wire whose bounding box overlaps. The inner loop stops at the first overlapping partner,
        /// so wire1 gets at most one pairwise overlap error.
        /// </summary>
        private static void AnalyseOverlapLineEdges(List<OCTopoDS_Wire> wireList, Dictionary<OCTopoDS_Wire, double[]> wireBoundingBoxDictionary, List<Exception> exceptionList)
        {
            for (int i = 0; i < wireList.Count; i++)
            {
                OCTopoDS_Wire wire1 = wireList[i];

                if (wire1.WiresHasDuplicateEdges())
                {
                    var we = new WireException(wire1, TR.Translate("Overlapping edges"), false);

                    exceptionList.Add(we);
                }

                for (int j = i + 1; j < wireList.Count; j++)
                {
                    OCTopoDS_Wire wire2 = wireList[j];


                    if (WireAnalyzer.BoundingBoxOverlap(wireBoundingBoxDictionary[wire1], wireBoundingBoxDictionary[wire2]))
                    {
                        if (AreOverlappingWires(wire1, wire2))
                        {
                            var we = new WiresIntersectException(wire1, wire2, null, TR.Translate("Overlapping edges"));

                            exceptionList.Add(we);
                            break;
                        }
                    }
                }
            }
        }

        private static bool AreOverlappingWires(OCTopoDS_Wire w1, OCTopoDS_Wire w2)
        {
            foreach (OCTopoDS_Edge e1 in w1.Edges())
            {
                foreach (OCTopoDS_Edge e2 in w2.Edges())
                {
                    if (AreOverlappingEdges(e1, e2))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Edges that are partners of each other count as no overlap. Only straight lines lying on
        /// a common axis are compared further.
        /// </summary>
        private static bool AreOverlappingEdges(OCTopoDS_Edge e1, OCTopoDS_Edge e2)
        {

            if (e1.IsPartner(e2))
            {
                return false;
            }

            OCGeom_Curve curve1 = OCUtils.GetCurveFromEdge(e1);
            if (!(curve1 is OCGeom_Line))
                return false;

            OCGeom_Curve curve2 = OCUtils.GetCurveFromEdge(e2);
            if (!(curve2 is OCGeom_Line))
                return false;

            OCGeom_Line line1 = curve1 as OCGeom_Line;
            OCGeom_Line line2 = curve2 as OCGeom_Line;

            if (line1.Position().IsCoaxial(line2.Position(), 0.01, 0.001)) // 0.01 = delta Angle; 0.001 = delta Distance
            {
                // An overlap means an endpoint of either edge falls inside the other. The midpoint
                // test covers e2 lying along e1 when none of the end vertices register through
                // PointOnEdge's parameter window, for instance an identical copy whose ends sit on
                // the window bounds.
                if (PointOnEdge(e1, e2.FirstVertex().ToPoint()))
                {
                    return true;
                }
                if (PointOnEdge(e1, e2.LastVertex().ToPoint()))
                {
                    return true;
                }

                if (PointOnEdge(e2, e1.FirstVertex().ToPoint()))
                {
                    return true;
                }
                if (PointOnEdge(e2, e1.LastVertex().ToPoint()))
                {
                    return true;
                }

                OCgp_Pnt p1 = e2.FirstVertex().ToPoint();
                OCgp_Pnt p2 = e2.LastVertex().ToPoint();
                if (PointOnEdge(e1, new OCgp_Pnt((p1.X() + p2.X()) / 2, (p1.Y() + p2.Y()) / 2, (p1.Z() + p2.Z()) / 2)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Projects p onto the edge's curve within its parameter range. p counts as on the edge
        /// when the closest projection is within 0.001 and its parameter passes OCUtils.LessValue
        /// against both range bounds.
        /// </summary>
        private static bool PointOnEdge(OCTopoDS_Edge edge, OCgp_Pnt p)
        {
            double lowerdistanceparameter = 0;
            double upperdistanceparameter = 0;
            OCGeom_Curve curve = OCUtils.GetCurveFromEdge(edge, out lowerdistanceparameter, out upperdistanceparameter);
            OCGeomAPI_ProjectPointOnCurve classifier = new OCGeomAPI_ProjectPointOnCurve(p, curve, lowerdistanceparameter, upperdistanceparameter);
            if (classifier.NbPoints() > 0)
            {
                double parameter = classifier.LowerDistanceParameter();
                if (classifier.LowerDistance() <= 0.001 && OCUtils.LessValue(lowerdistanceparameter, parameter) && OCUtils.LessValue(parameter, upperdistanceparameter))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first point of each edge is classified. Any state but IN, including ON, OUT and
        /// UNKNOWN from a failed classification, marks the wire as outside, with one error per
        /// wire.
        /// </summary>
        private static void AnalyzeWireListOutsideOuterContour(List<OCTopoDS_Wire> wireList, OCTopoDS_Face outerFace, List<Exception> exceptionList)
        {
            foreach (OCTopoDS_Wire wire in wireList)
            {
                foreach (OCTopoDS_Edge edge in wire.EdgesOfWire())
                {
                    OCgp_Pnt firstPnt, secondPnt;
                    OCUtils.GetPointsOfEdge(edge, out firstPnt, out secondPnt);

                    if (GetPointOnFaceState(outerFace, firstPnt) != OCTopAbs_State.TopAbs_IN)
                    {
                        DebugShapes ds = new DebugShapes("GetPointOnFaceState");
                        ds.AddWires("wireList", wireList);
                        ds.AddShape("firstPnt", firstPnt.ToVertex());


                        exceptionList.Add(new WireException(wire, TR.Translate("Point(s) outside outercontour"), false));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For every ordered pair of different wires with overlapping boxes, wire2 is reported when
        /// the first point of any of its edges lies inside the face of wire1. The same wire2 can be
        /// reported once for each wire1 that contains it. An open wire1 ends the whole check, so
        /// later wires are not examined.
        /// </summary>
        private static void AnalyzeWireListContourInContour(List<OCTopoDS_Wire> wireList, Dictionary<OCTopoDS_Wire, double[]> wireBoundingBoxDictionary, List<Exception> exceptionList)
        {
            foreach (OCTopoDS_Wire wire1 in wireList)
            {
                if (!OCUtils.WireClosed(wire1))
                {
                    // keine closed wires kann man nicht auf Innercontour prüfen.
                    return;
                }
                OCTopoDS_Face innerFace = new OCBRepBuilderAPI_MakeFace(wire1, true).Face();

                foreach (OCTopoDS_Wire wire2 in wireList)
                {

                    if (!wire1.Equals(wire2))
                    {
                        if (WireAnalyzer.BoundingBoxOverlap(wireBoundingBoxDictionary[wire1], wireBoundingBoxDictionary[wire2]))
                        {
                            foreach (OCTopoDS_Edge edge in wire2.EdgesOfWire())
                            {
                                OCgp_Pnt firstPnt, secondPnt;
                                OCUtils.GetPointsOfEdge(edge, out firstPnt, out secondPnt);
                                if (GetPointOnFaceState(innerFace, firstPnt) == OCTopAbs_State.TopAbs_IN)
                                {
                                    exceptionList.Add(new WireException(wire2, TR.Translate("Contour in innercontour"), false));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Classifies with a tolerance of 0.001. Any exception becomes TopAbs_UNKNOWN instead of
        /// propagating.
        /// </summary>
        private static OCTopAbs_State GetPointOnFaceState(OCTopoDS_Face face, OCgp_Pnt point)
        {
            try
            {
                OCBRepClass_FaceClassifier fc = new OCBRepClass_FaceClassifier();
                fc.Perform(face, point, 0.001);
                return fc.State();
            }
            catch
            {
                return OCTopAbs_State.TopAbs_UNKNOWN;
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a key that is already present, so each wire must appear only
        /// once in wireList.
        /// </summary>
        private static Dictionary<OCTopoDS_Wire, double[]> GetWireBoundingBoxDictionary(List<OCTopoDS_Wire> wireList)
        {
            Dictionary<OCTopoDS_Wire, double[]> wireBoundingBoxDictionary = new Dictionary<OCTopoDS_Wire, double[]>();

            foreach (OCTopoDS_Wire w1 in wireList)
            {
                wireBoundingBoxDictionary.Add(w1, WireAnalyzer.GetWireBoundingBox(w1));
            }

            return wireBoundingBoxDictionary;

        }

        /// <summary>
        /// Every unordered pair is tested once. After the bounding-box prefilter, intersection and
        /// all-same-points are checked independently, so one pair can add two errors.
        /// </summary>
        private static void AnalyzeWireListWireIntersection(List<OCTopoDS_Wire> wireList, Dictionary<OCTopoDS_Wire, double[]> wireBoundingBoxDictionary, List<Exception> exceptionList)
        {
            for (int i = 0; i < wireList.Count - 1; i++)
            {
                for (int j = i + 1; j < wireList.Count; j++)
                {
                    OCTopoDS_Wire w1 = wireList[i];
                    OCTopoDS_Wire w2 = wireList[j];

                    if (WireAnalyzer.BoundingBoxOverlap(wireBoundingBoxDictionary[w1], wireBoundingBoxDictionary[w2]))
                    {
                        OCgp_Pnt point;
                        if (WireAnalyzer.WiresIntersect(w1, w2, out point))
                        {
                            Exception e = new WiresIntersectException(w1, w2, point, TR.Translate("Wires intersection"));
                            exceptionList.Add(e);
                        }

                        if (WireAnalyzer.WiresAllSamePoints(w1, w2))
                        {
                            Exception e = new WireException(w1, TR.Translate("Wires with same poins"), false);
                            exceptionList.Add(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses a face on the XY plane through the origin as the reference surface for
        /// OCShapeAnalysis_Wire, with a tolerance of 0.001, and adds one error per
        /// self-intersecting wire.
        /// </summary>
        private static void AalyzeWireListSelfIntersection(List<OCTopoDS_Wire> wireList, List<Exception> exceptionList)
        {
            OCBRepBuilderAPI_MakeFace mkFace = new OCBRepBuilderAPI_MakeFace(new OCgp_Pln(OCgp.Origin(), OCgp.DZ()));
            double tolerance = 0.001;

            foreach (OCTopoDS_Wire wire in wireList)
            {
                OCShapeAnalysis_Wire sfw = new OCShapeAnalysis_Wire(wire, mkFace.Face(), tolerance);
                bool intersects = sfw.CheckSelfIntersection();

                if (intersects)
                {
                    Exception e = new WireSelfIntersectionException(wire, TR.Translate("Self intersection"), false);
                    exceptionList.Add(e);

                }
            }
        }
        #endregion
    }
}
