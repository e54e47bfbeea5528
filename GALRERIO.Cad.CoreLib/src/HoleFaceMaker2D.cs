/*
 * Builds flat 2D faces and boundary wires for the openings a wire makes on a tube. A WindingMaker
 * segments each 3D wire into points and maps them into 2D. Hole wires become faces bounded
 * directly by their segmented outline. End wires are closed by extending the outline sideways into
 * a strip. When an inner wire exists, its face is fused with the outer one. MakeCombinedWire2D is
 * the main path: it builds the combined face, reduces it to one boundary wire, and falls back to
 * the outer face alone when that reduction fails.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.WindingMaking;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib

{
    public class HoleFaceMaker2D
    {
        #region Properties & Variables

        private SegmentationParameters segmentationParameters;
        private ISurfaceCoordCalculator calculator;
        /// <summary>
        /// Shared segmenter and 2D mapper for both outer and inner wires, built once in the
        /// constructor from the same calculator and segmentation parameters.
        /// </summary>
        private WindingMaker maker;
        private OCTopoDS_Shape outerShell;
        private OCTopoDS_Shape innerShell;
        /// <summary>
        /// Minimum total length a wire must reach in GetSingleWire; shorter wires are discarded and
        /// reported as null.
        /// </summary>
        double wireLengthCriteria = 1;
        private const bool DebugLogMiterWireSummaries = false;
        #endregion

        #region Creation
        public HoleFaceMaker2D(OCTopoDS_Shape outerShell, OCTopoDS_Shape innerShell, ISurfaceCoordCalculator calculator, SegmentationParameters segmentationParameters)
        {
            this.outerShell = outerShell;
            this.innerShell = innerShell;
            this.calculator = calculator;
            this.segmentationParameters = segmentationParameters;

            maker = new WindingMaker(calculator, this.segmentationParameters);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when isHole is false or when the segmented outline cannot be built;
        /// otherwise the face is bounded by the segmented 2D outline.
        /// </summary>
        public OCTopoDS_Face MakeOuterFaceForHole2D(OCTopoDS_Wire outerWire, bool isHole)
        {
            if (!isHole)
                return null;

            OCTopoDS_Wire segementedWire = GetSegementedOuterWire2D(outerWire);
            if (segementedWire == null)
                return null;

            OCTopoDS_Face face = new OCBRepBuilderAPI_MakeFace(segementedWire).Face();
            return face;
        }

        /// <summary>
        /// The inner wire is projected, segmented and rebuilt in 2D before a face is made; any step
        /// that yields null makes the whole result null.
        /// </summary>
        public OCTopoDS_Face MakeInnerFaceForHole2D(OCTopoDS_Wire innerWire)
        {
            if (innerWire == null)
                return null;

            OCTopoDS_Wire segementedWire = GetSegementedInnerWire2D(innerWire);
            if (segementedWire == null)
                return null;

            OCTopoDS_Face face = new OCBRepBuilderAPI_MakeFace(segementedWire).Face();
            return face;
        }

        /// <summary>
        /// IsHole picks the builder: hole wires get faces bounded by their outline, and all other
        /// wires are treated as end windings and closed into strips.
        /// </summary>
        public OCTopoDS_Shape MakeCombinedFace2D(WireOnTube info)
        {
            OCTopoDS_Shape combinedFace = null;
            if (info.IsHole)
            {
                combinedFace = MakeCombinedFaceForHole2D(info);
            }
            else
            {
                combinedFace = MakeCombinedFaceForEndWire(info);
            }
            return combinedFace;
        }
        /// <summary>
        /// Uses only OuterWire and ignores InnerWire; MakeCombinedWire2D calls this as its fallback
        /// when the combined face does not reduce to one wire.
        /// </summary>
        public OCTopoDS_Shape MakeOuterHoleFace2D(WireOnTube info)
        {
            OCTopoDS_Wire wire = info.OuterWire;
            var isHole = info.IsHole;
            var reversed = info.Reversed;

            OCTopoDS_Shape face = null;
            if (isHole)
            {
                face = MakeOuterFaceForHole2D(wire, isHole);
            }
            else
            {
                face = MakeOuterFace2DForEnd(wire, reversed);
            }
            return face;
        }

        private OCTopoDS_Shape MakeOuterFace2DForEnd(OCTopoDS_Wire outerWire, bool reversed)
        {
            List<OCgp_Pnt2d> windings = GetOuterWindingPoints2D(outerWire);
            return MakeOuterFaceForEnd2D(windings, reversed);
        }

        public OCTopoDS_Wire MakeCombinedWire2D(WireOnTube info)
        {
            // A null shape skips the single-wire search and the fallback entirely, so the wire
            // stays null.
            OCTopoDS_Shape shape = MakeCombinedFace2D(info);
            OCTopoDS_Wire wire = null;
            if(shape != null)
            {
                wire = GetSingleWire(shape);
                if(wire == null)
                {
                    // Fallback: the face is rebuilt from the outer wire alone and reduced again;
                    // the result can still be null.
                    shape = MakeOuterHoleFace2D(info);
                    wire = GetSingleWire(shape);
                }
            }
            
            // Only hole wires are snapped shut; end-winding wires are returned as built.
            if (info.IsHole)
            {
                wire = NormalizeNearClosedHoleWire(wire);
            }

            if (info.IsStart || info.IsEnd)
            {
                LogWireSummary("HoleFaceMaker2D.MakeCombinedWire2D", info, wire);
            }

            return wire;
        }

        /// <summary>
        /// Closes an open wire whose ends nearly meet. If the first point is (0,0) and the last is
        /// (0.0005,0), the distance 0.0005 is within 1e-3, so the last point becomes (0,0) and the
        /// wire is rebuilt. Closed, null, too-short or clearly open wires are returned unchanged. A
        /// rebuild that still fails to close also leaves the original wire.
        /// </summary>
        private static OCTopoDS_Wire NormalizeNearClosedHoleWire(OCTopoDS_Wire wire)
        {
            if (wire == null || wire.Closed())
                return wire;

            var points = TopoCast.To2D(TopoCast.PointsOfWire(wire)).ToList();
            if (points.Count < 2)
                return wire;

            if (points[0].Distance(points[points.Count - 1]) > 1e-3)
                return wire;

            // Overwriting the last point instead of appending one keeps the point count unchanged
            // and makes the endpoints coincide exactly.
            points[points.Count - 1] = points[0];
            OCTopoDS_Wire normalized = TopoCast.WireFromPoints(points);
            return normalized != null && normalized.Closed() ? normalized : wire;
        }

        /// <summary>
        /// Reduces a face, fused shape or compound to one boundary wire by trying three sources in
        /// order. First comes the face's own wire. Next come closed free boundary wires. Last come
        /// all wires of the shape. Several wires from a source are merged, and the first source
        /// that gives a wire wins.
        /// </summary>
        private OCTopoDS_Wire GetSingleWire(OCTopoDS_Shape combinedFace)
        {
            OCTopoDS_Wire wire = null;

            // When the shape is a single face, its first wire is taken without further checks.
            if (wire == null && TopoCast.IsFace(combinedFace))
            {
                wire = OCIt.Wires(combinedFace).First();
            }
            
            if(wire == null)
            {
                // Gaps of up to 1e-3 between free edges are bridged when collecting closed
                // boundary wires.
                double gapCriteria = 1e-3;
                List<OCTopoDS_Wire> closedWires = OCUtils.GetClosedFreeBoudedWires(combinedFace, gapCriteria);
                if (closedWires.Count == 1)
                    wire = closedWires[0];
                else if (closedWires.Count > 1)
                    wire = MakeSingleWire(closedWires);
            }

            if (wire == null)
            {
                // Last resort: every wire of the shape, merged when there is more than one.
                List<OCTopoDS_Wire> wires = new List<OCTopoDS_Wire>(OCIt.Wires(combinedFace));
                if (wires.Count == 1)
                    wire = wires[0];
                else if (wires.Count > 1)
                    wire = MakeSingleWire(wires);
            }

            // With wireLengthCriteria at 1, a wire of total length 0.8 is dropped here even though
            // one was found.
            if (wire != null && WindingCoordinates.LengthOfWire(wire) < wireLengthCriteria)
                wire = null;

            return wire;
        }

        /// <summary>
        /// Pools the edges of all given wires and reconnects them with a 1e-3 tolerance. A result
        /// counts only if exactly one wire comes out; zero or several wires, or an exception, give
        /// null.
        /// </summary>
        private OCTopoDS_Wire MakeSingleWire(List<OCTopoDS_Wire> wires)
        {
            try
            {
                var edges = new List<OCTopoDS_Edge>();
                wires.ForEach(w => edges.AddRange(OCIt.Edges(w)));
                List<OCTopoDS_Wire> closedWire = OCUtils.GetConnectEdgesToWires(edges, 1e-3, false);
                if (closedWire.Count == 1)
                    return closedWire[0];
                else
                    return null;
            }
            catch(Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Make a combined face for wire with very close to the end (acting as end winding)
        /// such we can make optimized wire 
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private OCTopoDS_Shape MakeCombinedFaceForEndWire(WireOnTube info)
        {
            OCTopoDS_Wire outerWire = info.OuterWire;
            OCTopoDS_Wire innerWire = info.InnerWire;
            var isHole = info.IsHole;
            var reversed = info.Reversed;

            // MakeOuterFaceForEnd2D adds points to this list in place, so the outerPoints2D debug
            // compound below includes the three added closing points.
            List<OCgp_Pnt2d> windingPoints2D = GetOuterWindingPoints2D(outerWire);
            OCTopoDS_Face outerFace = MakeOuterFaceForEnd2D(windingPoints2D, reversed);
            if (innerWire != null)
            {
                List<OCgp_Pnt2d> innerWindingPoints2D = GetInnerWindingPoints2D(innerWire);
                if (innerWindingPoints2D != null)
                {
                    // The inner outline is closed the same way as the outer one, with the same
                    // reversed flag, so both strips extend to the same side before they are fused.
                    OCTopoDS_Face innerFace = MakeOuterFaceForEnd2D(innerWindingPoints2D, reversed);

                    var combinedFace = FuseFaces(outerFace, innerFace);
                    // Gathers the two strips, their fusion and both point sets under one named
                    // group; the returned shape is combinedFace either way.
                    DebugShapes shapes = new DebugShapes("Test combined face");
                    shapes.AddShape("outerFace2D", outerFace);
                    shapes.AddShape("innerFace2D", innerFace);
                    shapes.AddShape("combinedFace", combinedFace);
                    
                    var innerPointsCompound = innerWindingPoints2D.To3D().ToVertices().ToCompound();
                    shapes.AddShape("innerPoints2D", innerPointsCompound);
                    var outerPointsCompound = windingPoints2D.To3D().ToVertices().ToCompound();
                    shapes.AddShape("outerPoints2D", outerPointsCompound);
                    return combinedFace;
                }
            }
            // Without an inner wire, or when its points cannot be produced, the end face is the
            // outer strip alone.
            return outerFace;
        }


        /// <summary>
        /// Uses the outer face when it exists and fuses the inner face into it when one can be
        /// built. A failed inner face leaves the outer face unchanged.
        /// </summary>
        private OCTopoDS_Shape MakeCombinedFaceForHole2D(WireOnTube info)
        {
            OCTopoDS_Wire outerWire = info.OuterWire;
            OCTopoDS_Wire innerWire = info.InnerWire;
            var isHole = info.IsHole;

            OCTopoDS_Shape combinedFace = null;
            OCTopoDS_Face outerFace = MakeOuterFaceForHole2D(outerWire, isHole);
            if (outerFace != null)
            {
                if (innerWire != null)
                {
                    OCTopoDS_Face innerFace = MakeInnerFaceForHole2D(innerWire);
                    if (innerFace != null)
                        combinedFace = FuseFaces(outerFace, innerFace);
                    else
                        combinedFace = outerFace;
                }
                else
                    combinedFace = outerFace;

            }
            else
            {
                // When the outer face fails, the inner face alone is used; the result is null if
                // there is no inner wire either.
                if (innerWire != null)
                    combinedFace = MakeInnerFaceForHole2D(innerWire);
            }
            return combinedFace;
        }

        /// <summary>
        /// Closes an open end outline into a strip that extends sideways along X. Example: with X
        /// bounds 10 to 30, fix = 20 + 50 = 70, or -70 when reversed. A first point of (10,5) and a
        /// last point of (12,40) then gain (80,5) in front and (80,40),(80,5) at the end. points2D
        /// must not be empty, because First() throws on an empty list, and the caller's list grows
        /// by three points.
        /// </summary>
        private static OCTopoDS_Face MakeOuterFaceForEnd2D(List<OCgp_Pnt2d> points2D, bool reversed)
        {
            var bounds = points2D.Bounds();
            double fix = (bounds.X.Max - bounds.X.Min) + 50;
            if (reversed)
                fix = -fix;
            OCgp_Pnt2d first = points2D.First();
            OCgp_Pnt2d last = points2D.Last();
            
            double x1 = first.X() + fix;

            OCgp_Pnt2d fixedTo = new OCgp_Pnt2d(x1, first.Y());
            points2D.Insert(0, fixedTo);
            OCgp_Pnt2d fixedLast = new OCgp_Pnt2d(x1, last.Y());
            points2D.Add(fixedLast) ;
            // Appending fixedTo again repeats the first point, so the point list closes on itself.
            points2D.Add(fixedTo);
            

            OCTopoDS_Face outerFace = new OCBRepBuilderAPI_MakeFace(points2D.WireFromPoints()).Face();

            return outerFace;
        }

        public OCTopoDS_Wire GetSegementedInnerWire2D(OCTopoDS_Wire innerWire)
        {
            if (innerWire == null)
                return null;

            // Null when the inner wire cannot be projected or segments to no points; otherwise the
            // points are joined into a wire.
            List<OCgp_Pnt2d> windingPoints = GetInnerWindingPoints2D(innerWire);
            if (windingPoints == null)
                return null;
            return TopoCast.WireFromPoints(windingPoints);
        }

        public OCTopoDS_Wire GetSegementedInnerWire2D(OCTopoDS_Wire innerWire, int contourType)
        {
            return GetSegementedInnerWire2D(innerWire);
        }

        /// <summary>
        /// Unlike the outer path, the inner wire is first projected by the maker. A null projection
        /// or an empty segmentation returns null rather than an empty list.
        /// </summary>
        public List<OCgp_Pnt2d> GetInnerWindingPoints2D(OCTopoDS_Wire innerWire)
        {
            OCTopoDS_Wire projected = GetProjectedInnerWire(innerWire);
            if (projected == null)
                return null;

            List<OCgp_Pnt> pnts = maker.SegmentateWire(projected);
            if (pnts.Count == 0)
                return null;

            return maker.To2D(pnts);
        }
        public List<OCgp_Pnt2d> GetInnerWindingPoints2D(OCTopoDS_Wire innerWire, int contourType)
        {
            return GetInnerWindingPoints2D(innerWire);
        }

        public OCTopoDS_Wire GetSegementedOuterWire2D(OCTopoDS_Wire outerWire)
        {
            OCTopoDS_Wire segemented = GetOuterWindingPoints2D(outerWire).WireFromPoints();
            LogWireSummary("HoleFaceMaker2D.GetSegementedOuterWire2D", segemented);
            return segemented;
        }

        public OCTopoDS_Wire GetSegementedOuterWire2D(OCTopoDS_Wire outerWire, int contourType)
        {
            return GetSegementedOuterWire2D(outerWire);
        }

        /// <summary>
        /// The outer wire is segmented directly, with no projection step, and the result is never
        /// checked for null or emptiness here.
        /// </summary>
        public List<OCgp_Pnt2d> GetOuterWindingPoints2D(OCTopoDS_Wire outerWire)
        {
            LogWireSummary("HoleFaceMaker2D.GetOuterWindingPoints2D.input3D", outerWire);
            var pnts = maker.SegmentateWire(outerWire);
            List<OCgp_Pnt2d> points2D = maker.To2D(pnts);
            LogPointSummary2D("HoleFaceMaker2D.GetOuterWindingPoints2D.output2D", points2D);
            return points2D;
        }

        public List<OCgp_Pnt2d> GetOuterWindingPoints2D(OCTopoDS_Wire outerWire, int contourType)
        {
            return GetOuterWindingPoints2D(outerWire);
        }




        /// <summary>
        /// A null input returns null without calling the maker.
        /// </summary>
        public OCTopoDS_Wire GetProjectedInnerWire(OCTopoDS_Wire innerWire)
        {
            if (innerWire == null)
                return null;

            return maker.GetProjectedInnerWire(innerWire);
        }

        /// <summary>
        /// Identical faces skip the boolean step and return f1 directly; otherwise the fusion with
        /// its fallbacks decides the shape.
        /// </summary>
        private OCTopoDS_Shape FuseFaces(OCTopoDS_Face f1, OCTopoDS_Face f2)
        {
            if (SameFace(f1, f2))
                return f1;
            return TryFuseShapes(f1, f2);
        }

        /// <summary>
        /// Area, centre of mass and first-wire length must all agree. The first mismatch returns
        /// false, and the 5 and 2 are passed to EqualValue as they stand.
        /// </summary>
        private bool SameFace(OCTopoDS_Face f1, OCTopoDS_Face f2)
        {
            FaceInfo info1 = new FaceInfo(f1);
            FaceInfo info2 = new FaceInfo(f2);
            if (!info1.Area.EqualValue(info2.Area, 5))
                return false;
            if (!info1.FaceProps.CentreOfMass().EqualPoint(info2.FaceProps.CentreOfMass()))
                return false;
            OCTopoDS_Wire w1 = info1.Wires.First();
            OCTopoDS_Wire w2 = info2.Wires.First();
            var len1 = w1.LengthOfWire();
            var len2 = w2.LengthOfWire();
            if(!len1.EqualValue(len2,2))
                return false;
            return true;
        }
        
        /// <summary>
        /// Returns null only when either input is null. Otherwise three attempts run in order: a
        /// direct fuse, then a fuse of shape1 with shape2 minus shape1, and finally a compound of
        /// the faces of both shapes. The compound means a result is always produced.
        /// </summary>
        private static OCTopoDS_Shape TryFuseShapes(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            OCTopoDS_Shape shape = null;
            if (shape1 == null || shape2 == null)
                return null;

            if (shape == null)
            {
                shape = TryFuseAlgoAPI(shape1, shape2);
            }
            if (shape == null)
            {
                // The cut may return null, in which case the second fuse attempt fails as well and
                // the compound is used.
                OCTopoDS_Shape cutShape = TryCut(shape1, shape2);
                shape = TryFuseAlgoAPI(shape1, cutShape);
            }
            if(shape == null)
            {
                shape = OCCBuilder.MakeCompound();
                OCCBuilder.Add(shape, shape1.Faces());
                OCCBuilder.Add(shape, shape2.Faces());
            }
                
            return shape;
        }

        /// <summary>
        /// Passing shape2 first to Cut computes shape2 minus shape1; an exception leaves the result
        /// null.
        /// </summary>
        private static OCTopoDS_Shape TryCut(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            OCTopoDS_Shape shape = null;
            try
            {
                OCBRepAlgoAPI_Cut fuseAlgoAPI = new OCBRepAlgoAPI_Cut(shape2, shape1);
                shape = fuseAlgoAPI.Shape();
            }
            catch (Exception ex)
            {
            }
            return shape;

        }

        private static OCTopoDS_Shape TryFuseAlgo(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            OCTopoDS_Shape shape = null;
            try
            {
                OCBRepAlgo_Fuse fuseAlgo = new OCBRepAlgo_Fuse(shape2, shape1);
                if (fuseAlgo.IsDone())
                {
                    shape = fuseAlgo.Shape();
                }
            }
            catch (Exception ex)
            {
            }
            return shape;
        }
        /// <summary>
        /// Returns the fused shape only when the algorithm reports IsDone. A not-done fuse or an
        /// exception gives null, which TryFuseShapes reads as failure.
        /// </summary>
        private static OCTopoDS_Shape TryFuseAlgoAPI(OCTopoDS_Shape shape1, OCTopoDS_Shape shape2)
        {
            OCTopoDS_Shape shape = null;
            try
            {
                OCBRepAlgoAPI_Fuse fuseAlgoAPI = new OCBRepAlgoAPI_Fuse(shape2, shape1);
                if (fuseAlgoAPI.IsDone())
                {
                    shape = fuseAlgoAPI.Shape();
                }
            }
            catch (Exception ex)
            {
            }
            return shape;
        }

        #endregion

        private static void LogWireSummary(string stage, WireOnTube info, OCTopoDS_Wire wire)
        {
        }

        private static void LogWireSummary(string stage, OCTopoDS_Wire wire, string suffix = null)
        {
        }

        private static void LogPointSummary2D(string stage, List<OCgp_Pnt2d> points, string suffix = null)
        {
        }

    }
}
