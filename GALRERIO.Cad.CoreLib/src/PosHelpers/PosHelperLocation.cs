/*
 * Places a positioning helper on a tube and builds its solid. GetLocation turns a view line into a
 * point on the tube's outer shell. CalcIntersectionPoint then derives the shell normal, the nearer
 * tube end (0 or 1), the direction toward that end, and where a line from the point meets that
 * end's contour. GetShape takes a cached helper shape and moves it into a frame built from that
 * location. CreateBaseShape clips the result to the tube's infinite shape. FusePosHelpersToTube
 * cuts and fuses each base shape into the tube in turn, repairing and rebuilding the solid after
 * each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib.PosHelpers
{
    public class PosHelperLocation
    {
        public PosHelperLocation()
        {

        }

        /// <summary>
        /// True when exactly one of Fliped and End == 1 holds. For example, Fliped with End 1 gives
        /// false, and Fliped with End 0 gives true.
        /// </summary>
        public bool IsReversed
        {
            get
            {
                bool reversed = false;
                if(this.Fliped)
                {
                    reversed = !reversed;
                }

                if(this.End == 1)
                {
                    reversed = !reversed;
                }


                return reversed;
            }
        }
        public bool Fliped { get; set; }
        public OCgp_Pnt PointOnShell { get; set; }
        public OCgp_Dir Normal { get; set; }
        public OCgp_Dir Dir { get; set; }

        public Tube Tube { get; set; }

        public OCgp_Pnt InterSectionPoint { get; set; }

        public int End { get; set; }

        /// <summary>
        /// Reads End and InterSectionPoint through GetNearSnapPoint, so CalcIntersectionPoint must
        /// have run first. After snapping, End may change because it is recomputed from the new
        /// point.
        /// </summary>
        public void  SnapToMidPoint()
        {
            var snapPoint = this.GetNearSnapPoint();
            if(snapPoint != null)
            {
                this.PointOnShell = snapPoint;
                this.CalcIntersectionPoint();
            }
        }

        /// <summary>
        /// Does nothing when PointOnShell is null, so Normal, End, Dir and InterSectionPoint keep
        /// their previous values. Tube must be set, since its shell and direction are read. Dir
        /// points along the tube for end 1 and against it for end 0.
        /// </summary>
        public void CalcIntersectionPoint()
        {
            var tube = Tube;
            if (this.PointOnShell != null)
            {
                
                var normal = OCUtils.GetNormalOnShell(tube.TubeShapeSorter.GetInfiniteShell(true), this.PointOnShell, out var u, out var v);
                this.Normal = normal;
                var end = GetTubeEnd(tube, this.PointOnShell);
                this.End = end;
                var dir = end == 0 ? tube.Dir.Reversed() : tube.Dir;
                this.Dir = dir;

                this.InterSectionPoint = GetIntersectioPointWithEndWire(this.Tube, this.PointOnShell);
            }
        }

        /// <summary>
        /// Returns the cached snap point for this End with the smallest squared distance to
        /// InterSectionPoint. Null entries are skipped, and null is returned when there are none.
        /// On a tie, the first point found is kept.
        /// </summary>
        public OCgp_Pnt GetNearSnapPoint()
        {
            double minDis = 0;
            OCgp_Pnt nearSnapPoint = null;
            
            foreach (var snapPoint in  PosHelperShapeCache.GetSnapPoints(this.Tube, this.End))
            {
                if(snapPoint != null)
                {
                    var dis = snapPoint.SquareDistance(this.InterSectionPoint);
                    if (nearSnapPoint == null || dis < minDis)
                    {
                        nearSnapPoint = snapPoint;
                        minDis = dis;
                    }
                }
            }

            
            return nearSnapPoint;
        }
        


        public PosHelperLocation Clone()
        {
            return new PosHelperLocation()
            {
                PointOnShell = this.PointOnShell,
                InterSectionPoint = this.InterSectionPoint,
                Dir = this.Dir,
                Normal = this.Normal,
                Tube = this.Tube,
                End = this.End,
                Fliped = this.Fliped
            };
        }

        /// <summary>
        /// Measures distance to the line's location point, not to the line itself. Returns null for
        /// an empty array.
        /// </summary>
        public static OCgp_Pnt GetClosesPoint(OCgp_Pnt[] points, OCGeom_Line line)
        {
            OCgp_Pnt linePnt = line.Position().Location();
            OCgp_Pnt nearestPnt = null;
            double minDis = double.MaxValue;
            foreach(OCgp_Pnt pnt in points)
            {
                double dis = linePnt.SquareDistance(pnt);
                if(nearestPnt == null || dis < minDis)
                {
                    nearestPnt = pnt;
                    minDis = dis;
                }
            }

            return nearestPnt;
        }
      
       


        /// <summary>
        /// Intersects the view line with the tube's infinite shell. Of the hits, it keeps the one
        /// nearest the view line's location point. Returns null without a tube or its TubeHoles.
        /// </summary>
        public static OCgp_Pnt GetPointOnTubeOuterShell(Tube tube, OCGeom_Line viewLine)
        {
            if (tube == null || tube.TubeHoles==null)
            {
                return null;
            }

            var tubeShapeSorter = tube.TubeShapeSorter;
            return GetClosesPoint(OCUtils.IntersectionPointsCurveShell(
                    viewLine, tubeShapeSorter.GetInfiniteShell(true)), viewLine);
        }

        static OCGeom_Line GetLineOnTubeDir(Tube tube, OCgp_Pnt pointOnShell, int end)
        {
            var dir = end == 0 ? tube.Dir.Reversed() : tube.Dir;
            return new OCGeom_Line(new OCgp_Lin(pointOnShell, dir));
        }

        /// <summary>
        /// Splits the tube at parameter 0.5. For example, 0.3 gives end 0 and 0.5 gives end 1.
        /// </summary>
        static int GetTubeEnd(Tube tube, OCgp_Pnt pointOnShell)
        {
            double tubeParam = tube.GetParam(pointOnShell);
            return tubeParam < 0.5 ? 0 : 1; 
        }

        /// <summary>
        /// Casts a line from the shell point toward the chosen end and intersects it with the outer
        /// wire of that end's contour. End 1 uses StartContour and end 0 uses EndContour. Returns
        /// null when that contour is missing.
        /// </summary>
        public static OCgp_Pnt GetIntersectioPointWithEndWire(Tube tube, OCgp_Pnt pointOnShell)
        {
            var end = GetTubeEnd(tube, pointOnShell);
            var dir = end == 1 ? tube.Dir : tube.Dir.Reversed();
            var line = GetLineOnTubeDir(tube, pointOnShell, end);
            var contour = end == 1 ? tube.TubeHoles.StartContour : tube.TubeHoles.EndContour;

            if(contour == null)
            {
                return null;
            }

            return OCUtils.IntersectionPointsWireLine(contour.OuterWire, line, -100000, 100000, 0.1);
            
        }


        /// <summary>
        /// Always returns a location. When the view line misses the shell, PointOnShell and
        /// InterSectionPoint stay null, which makes GetShape and CreateBaseShape return null.
        /// </summary>
        public static PosHelperLocation GetLocation(Tube tube, OCGeom_Line viewLine)
        {
            PosHelperLocation posHelperLocation = new PosHelperLocation();
            posHelperLocation.Tube = tube;
            posHelperLocation.PointOnShell = PosHelperLocation.GetPointOnTubeOuterShell(tube, viewLine);
            if(posHelperLocation.PointOnShell != null)
            {
                posHelperLocation.CalcIntersectionPoint();
            }
            return posHelperLocation;
        }


        /// <summary>
        /// The wire is always closed here. The true flag asks the face builder for a planar face
        /// only.
        /// </summary>
        public static MakeFaceResult MakeFaceFromPoints(IEnumerable<OCgp_Pnt> points)
        {
            MakeFaceResult makeFaceResult = new MakeFaceResult();
            makeFaceResult.MakeWireResult = MakeWireFromPoints(points, true);
            OCBRepBuilderAPI_MakeFace makeFace = new OCBRepBuilderAPI_MakeFace(makeFaceResult.MakeWireResult.Wire, true);
            makeFaceResult.Face = makeFace.Face();
            return makeFaceResult;
        }
        /// <summary>
        /// The first point only creates a vertex. Each later point adds a vertex plus an edge from
        /// the previous vertex. Closing adds one more edge from the last vertex back to the first,
        /// so 4 points closed give 4 vertices and 4 edges. Closing with no points indexes Vertices
        /// at -1 and throws.
        /// </summary>
        public static MakeWireResult MakeWireFromPoints(IEnumerable<OCgp_Pnt> points , bool closed)
        {
            MakeWireResult makeWireResult =new MakeWireResult();
            OCBRepBuilderAPI_MakeWire makeWire = new OCBRepBuilderAPI_MakeWire();
            OCTopoDS_Vertex lastVertex = null;
            foreach(OCgp_Pnt point in points)
            {
                if(lastVertex == null)
                {
                    lastVertex = OCUtils.MakeVertex(point);
                    makeWireResult.Vertices.Add(lastVertex);
                }
                else
                {
                    var lvertex = lastVertex;
                    var vertex = OCUtils.MakeVertex(point);
                    makeWireResult.Vertices.Add(vertex);
                    var makeEdge = new OCBRepBuilderAPI_MakeEdge(lvertex, vertex);
                    var edge = makeEdge.Edge();
                    makeWireResult.Edges.Add(edge);
                    makeWire.Add(edge);
                    lastVertex = vertex;
                }
            }

            if(closed)
            {
                var makeEdge = new OCBRepBuilderAPI_MakeEdge(makeWireResult.Vertices[makeWireResult.Vertices.Count-1], makeWireResult.Vertices[0]);
                var edge = makeEdge.Edge();
                makeWireResult.Edges.Add(edge);
                makeWire.Add(edge);
            }

            makeWireResult.Wire = makeWire.Wire();
 
            return makeWireResult;
        }

        /// <summary>
        /// Keeps the intermediate wire, vertices and edges alongside the face, so callers can reach
        /// the topology used to build it.
        /// </summary>
        public class MakeFaceResult
        {
            public MakeWireResult  MakeWireResult;  
            public OCTopoDS_Face Face;
        }
        public  class MakeWireResult
        {
            public OCTopoDS_Wire Wire;
            public List<OCTopoDS_Vertex> Vertices = new List<OCTopoDS_Vertex>();
            public List<OCTopoDS_Edge> Edges = new List<OCTopoDS_Edge>();
        }




        /// <summary>
        /// Returns null until CalcIntersectionPoint has produced an intersection point. An overlap
        /// length of exactly 0 becomes 0.5, so the helper always reaches back into the tube.
        /// </summary>
        public static OCTopoDS_Shape GetShape(PosHelperDirectionType direction, PosHelperShapeType type, PosHelperLocation location, PosHelperSize size, double angle, double overlapLength, double height)
        {
            if(location.InterSectionPoint == null)
            {
                return null;
            }
            if(overlapLength == 0)
            {
                overlapLength = 0.5;
            }
            OCTopoDS_Shape shape = GetOrCreatePoshelperShape(type, size, overlapLength, height);
            shape = TransformShape(direction, location, overlapLength, angle, shape);


            return shape;
        }

       

        /// <summary>
        /// Order matters. Each rotation is applied to the already placed shape, about axes in world
        /// coordinates.
        /// </summary>
        private static OCTopoDS_Shape TransformShape(PosHelperDirectionType direction, PosHelperLocation location, double overlapLength, double angle, OCTopoDS_Shape shape)
        {
            Tube tube = location.Tube;
            var normal = location.Normal;
            var dir = location.Dir;
            // Moves the anchor half the material thickness against the normal, onto the wall's
            // mid-surface. The local frame then uses the normal as Z and the end direction as X.
            var intersectionPoint = OCUtils.MovePoint(location.InterSectionPoint, normal.Reversed(), tube.MaterialDescription.Thickness * 0.5);
            var ax2 = new OCgp_Ax2(intersectionPoint, normal, dir);
            var trsf = OCUtils.GetTransformation(OCgp.ZOX(), ax2);
            shape = OCUtils.TransformShape(shape, trsf);
            // Shifts the shape back along the end direction by overlapLength, so it overlaps the
            // tube.
            shape = OCUtils.TranslateShape(shape, dir, -overlapLength);

            var reversed = location.IsReversed;
            // The DownWards choice inverts IsReversed. A reversed result turns the shape 180
            // degrees about an axis through the anchor along the end direction.
            if(direction == PosHelperDirectionType.DownWards)
            {
                reversed = !reversed;
            }

            if(reversed)
            {
                trsf = new OCgp_Trsf();
                trsf.SetRotation(new OCgp_Ax1(intersectionPoint, dir), Math.PI);
                shape = OCUtils.TransformShape(shape, trsf);
            }

            // The angle is in degrees. It rotates about the tube axis through tube.Point(0); for
            // example, 90 becomes π/2 radians.
            if(!OCUtils.IsZero(angle))
            {
                trsf = new OCgp_Trsf();
                trsf.SetRotation(new OCgp_Ax1(tube.Point(0), tube.Dir), angle * Math.PI/180.0);
                shape = OCUtils.TransformShape(shape, trsf);
            }
            return shape;
        }


        /// <summary>
        /// Fraction of the helper width by which a hook's cutting shape is shifted in
        /// CreateOffsetCuttingShape. For example, width 10 gives a shift of 4.
        /// </summary>
        public static double HOOK_SHAPE_SLOT_RATIO = 0.4;

        /// <summary>
        /// Box shapes get length Length + overlapLength. Both straight types build the same box,
        /// and only ChampferType passes true. The hook shape receives the overlap and slot width
        /// separately. Every other type, MitterType included, gets the round shape.
        /// </summary>
        private static OCTopoDS_Shape GetOrCreatePoshelperShape(PosHelperShapeType type, PosHelperSize size, double overlapLength, double height)
        {
            OCTopoDS_Shape shape = null;
            if(type == PosHelperShapeType.HookShape)
            {
                shape  = HookShapeCache.GetHookShape(size.Width, height, size.Length, overlapLength,size.SlotWidth);
            }
            else if(type == PosHelperShapeType.StraightShape)
            {
                shape = PosHelperShapeCache.GetBoxShape(size.Width, height, size.Length + overlapLength, false);
            }
            else if(type == PosHelperShapeType.StraightShapeCutToInner)
            {
                shape = PosHelperShapeCache.GetBoxShape(size.Width, height, size.Length + overlapLength, false);
            }
            else if(type == PosHelperShapeType.ChampferType)
            {
                shape = PosHelperShapeCache.GetBoxShape(size.Width, height, size.Length + overlapLength, true);
            }

            else
            {
                shape = CircleShapeCache.GetRoundShape(size.Width, height, overlapLength);
            }
            
            
            return shape;

        }


        /// <summary>
        /// The preview is one material thickness high and uses the size's own overlap, so an
        /// overlap of 0 becomes 0.5 in GetShape.
        /// </summary>
        public static OCTopoDS_Shape CreatePreviewShape(PosHelperDirectionType config, PosHelperShapeType type, PosHelperLocation location, PosHelperSize size, double angle)
        {
            var thickness = location.Tube.MaterialDescription.Thickness;
            return GetShape(config, type, location, size, angle, size.OverlapLength, thickness);
        }

        /// <summary>
        /// Returns null without an intersection point or a tube.
        /// </summary>
        public static OCTopoDS_Shape CreateBaseShape(PosHelperDirectionType config, PosHelperShapeType type, PosHelperLocation location, PosHelperSize s, double offset, double angle)
        {
            if(location.InterSectionPoint==null || location.Tube == null)
            {
                return null;
            }

            Tube tube = location.Tube;
            // For example, thickness 2 with OverlapLength 3 gives an overlap of 7 and a height of
            // 8. A MitterType on circular material instead uses 0.8 times the diameter as height.
            double overlapLength = s.OverlapLength + tube.MaterialDescription.Thickness*2;
            double height = tube.MaterialDescription.Thickness* 4;


            if(type == PosHelperShapeType.MitterType && tube.MaterialDescription.IsCicular)
            {
                height = tube.MaterialDescription.Diameter * 0.8;
            }
            
            var s2 = s.Clone();
            OCTopoDS_Shape testShape = null;
            // A positive offset widens width and length by twice the offset on the clone s2; for
            // example, width 10 with offset 0.5 becomes 11. In that case the clipping shape is
            // built with the same offset.
            if(offset > 0)
            {
                s2.Width += (offset*2);
                s2.Length += (offset * 2);
                testShape = PosHelperShapeCache.GetInfiniteShape(tube, offset);
            }
            else
            {
                testShape = PosHelperShapeCache.GetInfiniteShape(tube);
            }

            var shape = PosHelperLocation.GetShape(config, type, location, s2, angle, overlapLength, height);


            // The common with the tube's infinite shape trims the helper to the region that shape
            // covers.
            return OCUtils.CommonShape(shape, testShape);
        }

        /// <summary>
        /// Returns null for null input. Each distinct face is added once to a fresh shell, using
        /// the indexed map to drop repeats. The shell is sewn with tolerance 0. If sewing yields a
        /// shell, it is turned into a solid; any other result is returned as sewn.
        /// </summary>
        public static OCTopoDS_Shape ReBuildShapeFromFaces(OCTopoDS_Shape shape)
        {
            if(shape == null)
            {
                return null;
            }
            var makeShell = new OCBRepBuilderAPI_MakeShell();
            var sewing = new OCShapeUpgrade_ShellSewing();
            var shell = OCCBuilder.MakeShell();
            OCTopTools_IndexedMapOfShape facesMap = new OCTopTools_IndexedMapOfShape();
            foreach(var face in OCIt.Faces(shape))
            {
                if(!facesMap.Contains(face))
                {
                    facesMap.Add(face);
                    OCCBuilder.Add(shell, face);
                }
                
            }
            shape = sewing.ApplySewing(shell, 0);
            if(shape.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_SHELL)
            {
                var solidMkr = new OCBRepBuilderAPI_MakeSolid(OCTopoDS.Shell(shape));
                shape = solidMkr.Shape();
            }

           
            return shape;

        }
        /// <summary>
        /// Returns null when there is no base shape, or when the cut fails. The tube is first cut
        /// away from the helper, so only the part outside the tube is fused. If fusing fails, it is
        /// retried with the argument order swapped.
        /// </summary>
        public static OCTopoDS_Shape FusePosHelperToTubeShape(PosHelperInfo info, OCTopoDS_Shape tubeShape)
        {

            var posShape = info.PosHelperBaseShape;
            if(posShape == null)
            {
                return null;
            }

            var debugShapes = DebugShapes.New("fuse");
            debugShapes.AddShape("tubeShape", tubeShape);
            debugShapes.AddShape("baseShape", posShape);
            OCTopoDS_Shape newShape = null;
            posShape = TryCut(posShape, tubeShape);
            if (posShape != null)
            {
                newShape = TryFuse(posShape, tubeShape);
                if(newShape == null)
                {
                    newShape = TryFuse(tubeShape, posShape);
                }
            }
            

            
            return newShape;


        }

        /// <summary>
        /// Tries the BRepAlgoAPI fuse first, then the older BRepAlgo fuse. Exceptions are
        /// swallowed. Returns null when neither finishes.
        /// </summary>
        public static OCTopoDS_Shape TryFuse(OCTopoDS_Shape shape1, OCTopoDS_Shape tool)
        {
            try
            {
                OCBRepAlgoAPI_Fuse fuse = new OCBRepAlgoAPI_Fuse(shape1, tool);
                if (fuse.IsDone())
                {
                    return fuse.Shape();
                }
            }
            catch { }

            try
            {
                OCBRepAlgo_Fuse fuseShape = new OCBRepAlgo_Fuse(shape1, tool);

                if (fuseShape.IsDone())
                {
                    return fuseShape.Shape();
                }
            }
            catch { }
            return null;
        }





        /// <summary>
        /// Same two-stage fallback as TryFuse, but for a cut of tool from shape.
        /// </summary>
        public static OCTopoDS_Shape TryCut(OCTopoDS_Shape shape, OCTopoDS_Shape tool)
        {
            try
            {
                OCBRepAlgoAPI_Cut cutter = new OCBRepAlgoAPI_Cut(shape, tool);
                if (cutter.IsDone())
                {
                    return cutter.Shape();
                }
            }
            catch { }

            try
            {
                OCBRepAlgo_Cut cut = new OCBRepAlgo_Cut(shape, tool);

                if (cut.IsDone())
                {
                    return cut.Shape();
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Starts from the first info's Tube.MostCompleteShape, and each helper is fused into the
        /// running result. A failed step keeps the previous shape and the loop continues, but the
        /// method then returns null. An empty sequence also returns null.
        /// </summary>
        public static OCTopoDS_Shape FusePosHelpersToTube(IEnumerable<PosHelperInfo> infos)
        {
            var allValidShapes = true;

            OCTopoDS_Shape baseShape = null;
            foreach (var info in infos)
            {
                if(baseShape == null)
                {
                    baseShape = info.Tube.MostCompleteShape;
                    var shapeType = info.Tube.MostCompleteShape.ShapeType();
                }
                var fusedShape = FusePosHelperToTubeShape(info, baseShape);
                fusedShape = EnsureGoodShape(fusedShape);
                fusedShape = ReBuildShapeFromFaces(fusedShape);

                if(fusedShape != null)
                {
                    baseShape = fusedShape;
                }
                else
                {
                    allValidShapes = false;
                }
               
            }

            if(allValidShapes)
            {
                baseShape = EnsureGoodShape(baseShape);
                return baseShape;
            }

            return null;
        }


        /// <summary>
        /// Returns the shape unchanged if it already checks valid. Otherwise it runs ShapeFix and
        /// checks again. Returns null if the shape is still invalid or an exception is thrown.
        /// </summary>
        public static OCTopoDS_Shape EnsureGoodShape(OCTopoDS_Shape shape)
        {
            if (shape == null)
            {
                return null;
            }
            try
            {
                OCBRepCheck_Analyzer analyser = new OCBRepCheck_Analyzer(shape, true);
                if (analyser.IsValid())
                { 
                    return shape;
                }
                var fix = new OCShapeFix_Shape(shape);
                fix.Perform();
                shape = fix.Shape();
                analyser = new OCBRepCheck_Analyzer(shape, true);
                if (analyser.IsValid())
                {
                    return shape;
                }
                
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Mirrors the shell point across the plane through tube.Point(0) whose normal is this
        /// location's normal. CalcIntersectionPoint then recomputes Normal, Dir and End from the
        /// mirrored point, replacing the preset values. Only Fliped keeps the given flag.
        /// </summary>
        public static PosHelperLocation CreateMirrorLocation(PosHelperLocation location, bool flip)
        {
            var planeAx2 = new OCgp_Ax2(location.Tube.Point(0), location.Normal, location.Dir);
            PosHelperLocation mirrorLocation = new PosHelperLocation()
            {
                Dir = location.Dir,
                Normal = location.Normal.Reversed(),
                Fliped = flip,
                Tube = location.Tube,
                PointOnShell = location.PointOnShell.Mirrored(planeAx2)
            };

            mirrorLocation.CalcIntersectionPoint();
            return mirrorLocation;
        }



        /// <summary>
        /// The offset shape is built in one of three ways, depending on the helper type.
        /// </summary>
        internal static OCTopoDS_Shape CreateOffsetCuttingShape(PosHelperInfo info, double offset, double angle)
        {
            // Hooks use a straight box six thicknesses high, clipped to the infinite shape. On
            // non-circular material it is shifted sideways by the slot ratio times the width. On
            // circular material it is turned about the tube axis by the bayonet angle. It is then
            // offset with arc joins.
            if (info.PosHelperType == PosHelperShapeType.HookShape)
            {
                var tube = info.LocationInfo.Tube;
                var overlapLenght = info.PosHelperSize.OverlapLength;
                var height = tube.MaterialDescription.Thickness * 6;
                var shape = PosHelperLocation.GetShape(info.DirectionType, PosHelperShapeType.StraightShape, info.LocationInfo, info.PosHelperSize, angle, overlapLenght, height);
                shape = OCUtils.CommonShape(shape, PosHelperShapeCache.GetInfiniteShape(tube));
                shape = OCUtils.CopyShape(shape);
                if (!info.Tube.MaterialDescription.IsCicular)
                {
                    var slot = HOOK_SHAPE_SLOT_RATIO * info.PosHelperSize.Width;
                    var dir = info.GetShiftDirection();
                    shape = OCUtils.TranslateShape(shape, dir, slot);
                    
                }
                else
                {
                    var angle2 = info.GetBajonetShiftAngle();
                    var trsf = new OCgp_Trsf();
                    trsf.SetRotation(new OCgp_Ax1(tube.Point(0), info.LocationInfo.Dir), angle2);
                    shape = OCUtils.TransformShape(shape, trsf);
                }

                return OCUtils.CreateOffsetShape(shape, offset, OCGeomAbs_JoinType.GeomAbs_Arc);
            }
            else if(info.PosHelperType == PosHelperShapeType.MitterType && info.Tube.MaterialDescription.IsCicular)
            {
                var height = info.Tube.MaterialDescription.Diameter * 0.3;
                var s2 = info.PosHelperSize.Clone();
                s2.Width += offset;
                s2.Length += offset;
                var shape = GetOrCreatePoshelperShape(info.PosHelperType, s2, 0, height);
                shape = TransformShape(info.DirectionType, info.LocationInfo, 0, angle, shape);

                return shape;
            }
            else
            {
               // Falls back to the stored base shape when offsetting yields null.
               var shape = OCUtils.CreateOffsetShape(info.PosHelperBaseShape, offset, OCGeomAbs_JoinType.GeomAbs_Arc);
                if(shape == null)
                {
                    shape = info.PosHelperBaseShape;
                }
                return OCUtils.CopyShape(shape);
                
            }
        }
    }



}
