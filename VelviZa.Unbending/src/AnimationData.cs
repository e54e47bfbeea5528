/*
 * Turns a bent-tube model into a frame-by-frame animation of the bending process and keeps
 * playback state for it. AnimationMaker.Make first lays every tube part out straight. Then, for
 * each ordered bend, it appends groups of frames: an optional flip, a move to the bend, a tilt and
 * the bend itself. It ends with a move to the final position, and each group is built from the
 * step result.Last() yields at that point. Each frame is a SingleAnimationStep whose
 * AnimationParts carry shape, axis and neutral line, and BendGroup records an inclusive range of
 * frame indices plus display properties. AnimationData wraps a finished result with a clamped
 * cursor over its visual nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;

namespace VelviZa.Unbending
{
    /// <summary>
    /// animierjung der unbending
    /// </summary>
    public class AnimationData
    {

        private int _curentIndex;
        public bool IsAnimating = false;

        /// <summary>
        /// Set only by SetCurrent and cleared by Clear.
        /// </summary>
        public VisualNode Current { get; private set; }
        public AnimationResult Result { get; }
        public List<VisualNode> Visuals { get; private set; } = new List<VisualNode>();

        public AnimationData(AnimationResult result)
        {
            Result = result;
        }

        public int CurentIndex
        {
            get => _curentIndex;
            // Clamps the index to 0..Visuals.Count-1, with the lower check first, so with an empty
            // Visuals list any value ends as -1. Example: with 5 visuals, setting 7 gives 4 and
            // setting -2 gives 0.
            set
            {
                _curentIndex = value;
                if (_curentIndex < 0)
                {
                    _curentIndex = 0;
                }

                if (_curentIndex >= Visuals.Count)
                {
                    _curentIndex = Visuals.Count - 1;
                }
            }
        }

        /// <summary>
        /// Must be called after the index changes, because Next and Prev only move the index and
        /// leave Current as it was.
        /// </summary>
        public void SetCurrent()
        {
            Current = Visuals[CurentIndex];
        }

        public void Next()
        {
            // Goes through the clamping setter, so Next on the last visual stays there.
            CurentIndex++;
        }

        public void Prev()
        {
            CurentIndex--;
        }

        public BendGroup GetCurrentGroup()
        {
            // Passes the frame index to the result's group lookup, so the group follows the index
            // rather than Current.
            return Result.FindGroup(CurentIndex);
        }

        public int GetCount()
        {
            return Visuals.Count;
        }

        internal void Clear()
        {
            // Hides the shown node before dropping it; the index is not reset here.
            if (Current != null)
            {
                Current.Hide(true);
                Current = null;
            }

            Visuals.Clear();
        }
    }


    public class AnimationMaker
    {        AnimationResult result;
        private BendedTubeModel model;
        private TubeData tubeData;
        private TubeSurfaceCoordCalculator surfaceCalc;

        /// <summary>
        ///  Erstelle ein Animationsresultat aus dem Model
        /// </summary>
        public AnimationResult Make(BendedTubeModel model)
        {
            PerformanceLog.Begin();
            result = new AnimationResult();
            this.model = model;
            // Clears the lazy caches of GetTubeData and GetSurfaceCalc, which would otherwise keep
            // the data of a previously used model.
            tubeData = null;
            surfaceCalc = null;
            // Holds the previous bend's location; starting at Start means the first bend gets a
            // flip group only when it is not a Start bend.
            BendLocation currentBendLocation = BendLocation.Start;

            var firstBend = model.BendedTube.OrderedBends().FirstOrDefault();
            var group = MakeInitial(firstBend);
            result.AnimationGroups.Add(group);

            foreach (var bend in model.BendedTube.OrderedBends())
            {
                // The die shape is set on the frame the bend's groups start from. Transformed
                // carries it forward unmoved, while RotateStep turns it with the tube.
                result.Last().DiceShape = MakeDiceShape(bend);

                // A flip is inserted only when the location changes, e.g. locations Start, Start,
                // End, Start flip before the third and fourth bends.
                if (currentBendLocation != bend.BendParameters.BendLocation)
                {
                    currentBendLocation = bend.BendParameters.BendLocation;
                    group = MakeFlipGroup(result.Last(), bend);
                    result.AnimationGroups.Add(group);
                }

                // Order matters: translation, tilt and bending each start from the frame the
                // previous group left as last.
                group = MakeTranslationGroup(result.Last(), bend);
                result.AnimationGroups.Add(group);

                group = MaketTiltGroup(result.Last(), bend);
                result.AnimationGroups.Add(group);

                group = MakeBendingGroup(result.Last(), bend);
                result.AnimationGroups.Add(group);
            }

            group = MakeFinalStep();
            result.AnimationGroups.Add(group);

            PerformanceLog.End();
            return result;
        }

        /// <summary>
        /// Turns the frame about a vertical line through the bend part's axis origin. Every frame
        /// transforms the same input step by an absolute angle. With anz 10 the increment is pi/9,
        /// giving 0, 20, ..., 180 degrees, so the first frame equals the input and the last is
        /// turned half around.
        /// </summary>
        private BendGroup MakeFlipGroup(SingleAnimationStep step, FETubeBendPart bend)
        {
            var part = step.LookupPart(bend);
            var group = BeginGroup(GroupType.Rotation, bend);
            group.SetProp("Step type", "Flip");
            group.SetProp("Operation", "Rotate 180 grad");
            var axis = new OCgp_Ax2(OCgp.Origin(), OCgp.DX(), OCgp.DZ());

            var tr = new OCgp_Trsf();

            OCgp_Ax1 rotateAxis = new OCgp_Ax1(part.Axis.Location(), OCgp.DZ());

            int anz = 10;
            double ang = Math.PI / (anz - 1);
            for (int i = 0; i < anz; i++)
            {
                double angle = ang * i;
                tr = new OCgp_Trsf();
                tr.SetRotation(rotateAxis, angle);
                var trStep = step.Transformed(tr);

                result.Add(trStep, bend);
            }

            group.EndIndex = EndGroup();
            return group;
        }

        /// <summary>
        /// Builds the start group, which holds exactly one frame: the straight layout from
        /// MakeInitialStep.
        /// </summary>
        private BendGroup MakeInitial(FETubeBendPart firstBend)
        {
            PerformanceLog.Begin();

            var group = BeginGroup(GroupType.Start, null);
            group.SetProp("Step type", "Start");

            var step = MakeInitialStep(model);
            result.Add(step, null);

            group.EndIndex = EndGroup();
            PerformanceLog.End();
            return group;
        }

        /// <summary>
        /// Moves the whole tube from where the first part's axis ended up back onto that part's own
        /// axis 0 over 30 frames. Each transform from TransformHelpers.Transformations is applied
        /// to the same last step, not chained.
        /// </summary>
        private BendGroup MakeFinalStep()
        {
            PerformanceLog.Begin();
            var step = result.Last();
            var part = step.Parts.First();
            OCgp_Ax2 axis = part.Axis;
            OCgp_Ax2 axis1 = part.TubePart.GetAxis(0);

            var angle = 0.0;

            axis = axis.Rotated(new OCgp_Ax1(axis.Location(), axis.Direction()), angle);

            var group = BeginGroup(GroupType.Final, null);
            group.SetProp("Step type", "Move to final position");

            int anz = 30;
            foreach (var tr in TransformHelpers.Transformations(axis, axis1, anz))
            {
                var trStep = step.Transformed(tr);

                result.Add(trStep, null);
            }

            group.EndIndex = EndGroup();
            PerformanceLog.End();
            return group;
        }

        /// <summary>
        /// Builds the two moving dies for one bend from tube diameter, bend radius and lead-in
        /// length. The first die is turned 180 degrees about Z through the origin, and the second
        /// is shifted along -X by lead-in plus 50.
        /// </summary>
        private OCTopoDS_Shape MakeDiceShape(FETubeBendPart bend)
        {

            var dieMaker = new DieShapeMaker();

            double innerDia = model.GetTubeDiameter();
            double radius = bend.Radius;
            double leadInLength = bend.GetLeadIn();

            var dieShapes = dieMaker.MakeShapes(innerDia, radius, leadInLength);
            var die1 = dieShapes[0];
            var die2 = dieShapes[1];
            var dieStatic = dieShapes[2];
            var bendParams = bend.BendParameters;

            var tr1 = new OCgp_Trsf();
            tr1.SetRotation(new OCgp_Ax1(OCgp.Origin(), OCgp.DZ()), Math.PI);
            die1 = AnimationPart.ShapeTransform(die1, tr1);

            tr1 = new OCgp_Trsf();
            double dist = leadInLength + 50;
            tr1.SetTranslation(OCgp.DX().ToVec(-dist));
            die2 = AnimationPart.ShapeTransform(die2, tr1);

            // The third shape becomes the static shape only on the first bend; later bends keep
            // that one.
            if (result.StaticShape == null)
            {
                result.StaticShape = dieStatic;
            }
            
            return OCCBuilder.CreateCompoundShape(new OCTopoDS_Shape[] { die1, die2 });
        }

        /// <summary>
        /// Rotates about the X axis through the origin in ten equal increments, each applied to the
        /// previous frame, so frame i is turned by (i+1)/10 of the tilt. Example: a 30 degree tilt
        /// gives 3 degrees per frame and 30 degrees on the last.
        /// </summary>
        private BendGroup MaketTiltGroup(SingleAnimationStep step, FETubeBendPart bend)
        {
            PerformanceLog.Begin();

            var group = BeginGroup(GroupType.Tilting, bend);


            double angle = bend.BendParameters.TiltAngle;
            group.SetProp("Step type", $" Tilt");
            group.SetProp("Bend index", model.GetBendIndex(bend) + 1);
            group.SetProp("Tilt angle", Math.Round(angle.ToDeg(), 1));

            // A zero tilt still adds one cloned frame, so the group keeps a valid range with
            // StartIndex equal to EndIndex.
            if (OCUtils.IsZero(angle))
            {
                result.Add(step.Clone(), bend);
                group.EndIndex = EndGroup();
                PerformanceLog.End();
                return group;
            }


            // End bends tilt the other way; the bending group mirrors this sign when it turns its
            // profile face.
            if (bend.BendParameters.BendLocation == BendLocation.End)
            {
                angle = -angle;
            }

            var rotateAxis = new OCgp_Ax1(OCgp.Origin(), OCgp.DX());


            int anz = 10;
            var ang = angle / anz;
            for (int i = 0; i < anz; i++)
            {
                var tr = new OCgp_Trsf();
                tr.SetRotation(rotateAxis, ang);
                step = step.Transformed(tr);

                result.Add(step, bend);
            }

            group.EndIndex = EndGroup();
            PerformanceLog.End();

            return group;
        }


        /// <summary>
        /// Called after a group's frames are added; together with BeginGroup it brackets them as an
        /// inclusive index range. E.g. 11 existing frames plus 10 new ones give 11 to 20.
        /// </summary>
        private int EndGroup()
        {
            return result.AllSteps.Count - 1;
        }

        /// <summary>
        /// StartIndex must be taken before any frame of the group is added.
        /// </summary>
        private BendGroup BeginGroup(GroupType t, FETubeBendPart part)
        {
            return new BendGroup(part) { GroupType = t, StartIndex = result.AllSteps.Count };
        }

        /// <summary>
        /// Bends the part in ten frames. Each frame revolves the profile face and the start of the
        /// neutral line about a Y-parallel axis at height bend radius, appends the still straight
        /// remainder and moves the neighbouring parts to its end. Each frame clones the previous
        /// one.
        /// </summary>
        private BendGroup MakeBendingGroup(SingleAnimationStep step, FETubeBendPart bend)
        {
            PerformanceLog.Begin();

            BendGroup group = BeginGroup(GroupType.Bending, bend);
            var bendParameters = bend.BendParameters;

            var bendLocation = bendParameters.BendLocation;
            var part = step.LookupPart(bend);

            var axis = new OCgp_Ax2(part.Axis);

            var leadIn = bend.GetUnbentLength();
            var angle = bend.GetAngle();

            var tiltAngle = bendParameters.TiltAngle;

            // The face is taken at the origin; with a tilt it is turned about X by the opposite of
            // the rotation the tilt group applied, and End bends flip the sign in both places.
            var orgFace = bend.Profile.GetFaceAt(OCgp.Origin(), OCgp.DX(), OCgp.DZ());

            if (!tiltAngle.IsZero())
            {
                var rotTilt = -tiltAngle;
                if (bendLocation == BendLocation.End)
                {
                    rotTilt = -rotTilt;
                }
                orgFace = orgFace.Rotated(OCgp.Origin(), OCgp.DX(), rotTilt).AsFace();
            }

            group.SetProp("Step type", "Bending");
            group.SetProp("Bend index", model.GetBendIndex(bend) + 1);
            // The shown angle is the bend angle in degrees plus the model's springback angle.
            group.SetProp("Bend angle", Math.Round(angle.ToDeg() + model.SpringbackAngle, 1));
            group.SetProp("Bend radius", Math.Round(bend.Radius, 1));
            string location = "from Start";
            if (bendLocation == BendLocation.End)
            {
                location = "from End";
            }
            else if (bendLocation == BendLocation.Center)
            {
                location = "from Center";
            }
            group.SetProp("Bend location", location);
            group.SetProp("Tilt angle", Math.Round(tiltAngle.ToDeg(), 1));

            // End bends work from the far end, so the working axis starts at the end of the unbent
            // length.
            if (bendLocation == BendLocation.End)
            {
                axis = axis.Translated(axis.Direction().ToVec(leadIn));
            }

            int anz = 10;
            // Per-frame increment: the negated bend angle divided by the frame count.
            var angSgn = -angle / anz;
            var length = bend.GetLength();

            // Bend centre line: parallel to Y through the point one bend radius up the Z axis.
            var rotAxis = new OCgp_Ax1(new OCgp_Pnt(0, 0, bend.Radius), OCgp.DY());

            var startPoint = OCIt.Edges(part.NeutralLine).First().FirstVertex().ToPoint();
            if (bendLocation == BendLocation.End)
            {
                // For End bends the arc starts lead-in length further back along -X.
                startPoint = startPoint.Translated(OCgp.DX().ToVec(-leadIn));
            }

            for (int i = 0; i < anz; i++)
            {
                // Cloning keeps the previous frame intact in the result; the part must be looked
                // up again because Clone creates new AnimationPart objects.
                step = step.Clone();
                part = step.LookupPart(bend);

                // GetNext yields the parts after the bend and GetPrev those before it. Start and
                // Center bends move the following parts, and End bends move the preceding ones.
                var prevs = step.GetNext(part);
                var nexts = step.GetPrev(part);

                var others = prevs;
                // ang is the total angle so far; frame 3 of a 90 degree bend gives -27 degrees.
                // The working axis below advances by only one increment per frame.
                var ang = angSgn * (i + 1);
                var revol = new OCBRepPrimAPI_MakeRevol(startPoint.ToVertex(), rotAxis, ang);

                // The neutral line is replaced by the arc alone; the straight remainder is
                // appended below.
                part.NeutralLine = OCCBuilder.WireFromEdge(revol.Shape().AsEdge());

                var shapeRevol = new OCBRepPrimAPI_MakeRevol(orgFace, rotAxis, ang);

                part.PartShape = OCCBuilder.MakeCompound();
                OCCBuilder.Add(part.PartShape, shapeRevol.Shape());

                var tr = new OCgp_Trsf();
                tr.SetRotation(rotAxis, angSgn);
                axis = axis.Transformed(tr);
                // Straight remainder of the bend part once the arc has used radius times angle.
                // Example: length 200, radius 50 and a full 90 degree bend leave 200 - 50*1.571,
                // about 121.5.
                double restLength = length - bend.Radius * Math.Abs(ang);


                if (bendLocation == BendLocation.End)
                {
                    others = nexts;
                }

                // The remainder is a prism of the profile at the rotated axis, pointing along the
                // axis (reversed for End). The neutral line gets a matching straight edge from the
                // arc's last vertex.
                if (Math.Abs(restLength) > 0)
                {
                    var lastFace = bend.Profile.GetFaceAt(axis.Location(), axis.Direction(), axis.XDirection());

                    OCTopoDS_Shape tube1 = OCUtils.MakePrism(lastFace, axis.Direction(), 0, restLength);
                    var dir = axis.Direction();
                    if (bendLocation == BendLocation.End)
                    {
                        dir.Reverse();
                    }

                    tube1 = OCUtils.MakePrism(lastFace, dir, 0, restLength);

                    OCCBuilder.Add(part.PartShape, tube1);

                    var line = OCUtils.MakePrism(OCIt.Edges(part.NeutralLine).First().LastVertex().ToPoint().ToVertex(), dir, 0, restLength);

                    OCCBuilder.Add(part.NeutralLine, line.AsEdge());
                }

                // Neighbours are attached after the remainder so they begin where it ends.
                TransformOthers(others, axis, bendLocation, restLength);

                // With a static die, a copy of the whole frame, die included, is turned back by
                // the total angle about the bend axis. The unrotated step stays the base for the
                // next frame.
                if (model.DiceType == DieType.Static)
                {
                    var rotStep = RotateStep(step, rotAxis, -ang);

                    result.Add(rotStep, bend);
                }
                else
                {
                    // Clone shares the previous frame's compound, so it is rebuilt from the
                    // updated part shapes before the frame is added.
                    step.Compound = OCCBuilder.MakeCompound();
                    foreach (var p in step.Parts)
                    {
                        OCCBuilder.Add(step.Compound, p.PartShape);
                    }
                    result.Add(step, bend);
                }
            }

            group.EndIndex = EndGroup();
            PerformanceLog.End();
            return group;
        }

        /// <summary>
        /// Turns the bend's marker wires into a compound of edges by sketching them on the tube
        /// surface through the surface calculator; both helpers use the per-Make caches.
        /// </summary>
        private OCTopoDS_Compound GetMarkerEdges(FETubeBendPart bend)
        {
            var tubeData = GetTubeData();
            var par = new SegmentationParameters(0.1, true, 0, 1);

            var mmaker = new BendMarkerMaker();
            var markers = mmaker.MakeTubeMarkers(tubeData, bend);
            var markerWires = markers.Wires;

            var calc = GetSurfaceCalc();

            var sketch = SketchMaker.MakeSketchesFromWires(markerWires, calc, par);
            var edges = OCCBuilder.CreateCompoundFromShapes(sketch.AllEdges());
            return edges;
        }

        /// <summary>
        /// Built once per Make call from the cached tube data.
        /// </summary>
        private TubeSurfaceCoordCalculator GetSurfaceCalc()
        {
            if (surfaceCalc == null)
            {
                surfaceCalc = TubeSurfaceCoordCalculator.Make(GetTubeData());
            }

            return surfaceCalc;
        }

        private TubeData GetTubeData()
        {
            if (tubeData == null)
            {
                
                FEBendedTube bendedTube = model.BendedTube;
                var includeSpringback = true;
                // Tube data is built with springback included and reused until Make resets it.
                tubeData = ModelConvert.MakeTubeDataFromBendedTube(bendedTube, includeSpringback);
            }

            return tubeData;
        }


        /// <summary>
        /// Works on a clone, so the input frame is unchanged. TransformCompound rebuilds the
        /// compound, and the die shape gets the same rotation.
        /// </summary>
        private SingleAnimationStep RotateStep(SingleAnimationStep step, OCgp_Ax1 rotAxis, double rotateAngle)
        {
            var newStep = step.Clone();
            var tr = new OCgp_Trsf();
            tr.SetRotation(rotAxis, rotateAngle);
            newStep.TransformCompound(tr);
            newStep.DiceShape = AnimationPart.ShapeTransform(newStep.DiceShape, tr);
            return newStep;
        }

        /// <summary>
        /// Moves the parts beyond the bend rigidly so their nearest part attaches to the end of the
        /// straight remainder. For Start and Center bends the nearest is the next part, whose axis
        /// origin maps to the axis advanced by restLength. For End bends it is the previous part,
        /// whose far end maps to the axis moved back by restLength. An empty list changes nothing.
        /// </summary>
        private static void TransformOthers(List<AnimationPart> others, OCgp_Ax2 axis, BendLocation bendLocation,
            double restLength)
        {
            if (others.Count > 0)
            {
                var bendedTubePart = others.First();

                var startAxis = axis.Translated(axis.Direction().ToVec(restLength));

                var endAxis = bendedTubePart.Axis;
                if (bendLocation == BendLocation.End)
                {
                    startAxis = axis.Translated(axis.Direction().ToVec(-restLength));
                    endAxis = endAxis.Translated(endAxis.Direction().ToVec(bendedTubePart.TubePart.GetLength()));
                }


                var tr2 = new OCgp_Trsf();
                // The displacement maps the endAxis frame onto startAxis, rotation included. The
                // same transform is applied to every other part, so they keep their relative
                // layout.
                tr2.SetDisplacement(OCGP.To3D(endAxis), OCGP.To3D(startAxis));

                foreach (var item in others)
                {
                    item.Transform(tr2);
                }
            }
        }

        /// <summary>
        /// Moves the whole frame so the bend part's working axis lands on a fixed frame at the
        /// origin with X along DX and Z up. End bends use the axis at the end of the unbent length
        /// and a reversed X target. Each of the ten transforms is applied to the same input step.
        /// </summary>
        private BendGroup MakeTranslationGroup(SingleAnimationStep step, FETubeBendPart bend)
        {
            PerformanceLog.Begin();

            var part = step.LookupPart(bend);

            var req = new OCgp_Ax2(OCgp.Origin(), OCgp.DX(), OCgp.DZ());
            OCgp_Ax2 axis = part.Axis;
            if (bend.BendParameters.BendLocation == BendLocation.End)
            {
                var r = new OCgp_Ax2(OCgp.Origin(), OCgp.DX().Reversed(), OCgp.DZ());
                req = r;

                double restLength = bend.GetUnbentLength();
                axis = axis.Translated(axis.Direction(), restLength);
            }

            var index = model.GetBendIndex(bend);

            int anz = 10;

            var group = BeginGroup(GroupType.Translation, bend);


            foreach (var tr in TransformHelpers.Transformations(axis, req, anz))
            {
                var trStep = step.Transformed(tr);

                result.Add(trStep, bend);
            }

            group.SetProp("Step type", "Move to bend");
            // Bend numbers are shown one-based.
            group.SetProp("Move to bend", index + 1);

            group.EndIndex = EndGroup();
            PerformanceLog.End();
            return group;
        }

        /// <summary>
        /// Lays all parts end to end along +X from the origin. Bends and wedges become straight
        /// prisms of their unbent length, and other parts keep their own shape moved from their
        /// axis 0 onto the running axis. Index is the list position that GetPrev and GetNext rely
        /// on.
        /// </summary>
        private SingleAnimationStep MakeInitialStep(BendedTubeModel model)
        {
            SingleAnimationStep step = new SingleAnimationStep();
            step.Compound = OCCBuilder.MakeCompound();
            int index = 0;

            var dir = OCgp.DZ();

            var axis = new OCgp_Ax2(new OCgp_Ax2(OCgp.Origin(), OCgp.DX(), dir));

            // Neutral lines run parallel to the tube, lifted along Z by the larger of the first
            // profile's X and Y maxima plus 2.
            double x = model.BendedTube.Parts.First().Profile.Max.X();
            double y = model.BendedTube.Parts.First().Profile.Max.Y();
            var maxSize = Math.Max(x, y);
            var p0 = OCgp.Origin().Translated(dir.ToVec(maxSize + 2));
            foreach (var part in model.BendedTube.Parts)
            {
                double length = part.GetLength();

                AnimationPart ap = new AnimationPart();
                // Each part gets its own axis copy, because the running axis is moved in place
                // after every part.
                ap.Axis = new OCgp_Ax2(axis);

                if (part.IsBend)
                {
                    var bend = part.AsBend;
                    var bendParams = bend.BendParameters;

                    ap.MarkerEdges = GetMarkerEdges(bend);
                    length = bend.GetUnbentLength();

                    var face = part.Profile.GetFaceAt(axis.Location(), OCgp.DX(), dir);

                    ap.PartShape = OCUtils.MakePrism(face, OCgp.DX(), 0, length);

                    OCgp_Ax2 sideAxis = new OCgp_Ax2(OCgp.Origin(), OCgp.DX(), OCgp.DY());

                    ap.LeadInShape = BendSectioMaker.MakeLeadInShape(sideAxis, part.AsBend);
                }
                else if (part.IsWedge)
                {
                    var wedge = part.AsWedge;

                    length = wedge.GetUnbentLength();
                    var face = part.Profile.GetFaceAt(axis.Location(), OCgp.DX(), dir);

                    ap.PartShape = OCUtils.MakePrism(face, OCgp.DX(), 0, length);
                }
                else
                {
                    var tr1 = new OCgp_Trsf();

                    tr1.SetDisplacement(OCGP.To3D(part.GetAxis(0)), OCGP.To3D(axis));

                    ap.PartShape = part.Shape.Located(new OCTopLoc_Location(tr1));
                }

                var p1 = p0;
                var p2 = p1.Translated(OCgp.DX().ToVec(length));

                ap.NeutralLine = OCCBuilder.WireFromEdge(p1.MakeEdgeTo(p2));
                ap.TubePart = part;
                ap.Index = index;
                // The next part's neutral line starts where this one ends.
                p0 = p2;
                OCCBuilder.Add(step.Compound, ap.PartShape);
                step.Parts.Add(ap);
                index++;
                axis.Translate(OCgp.DX().ToVec(length));
            }

            return step;
        }
    }


    public class AnimationPart
    {
        public OCTopoDS_Shape PartShape;
        public OCgp_Ax2 Axis;
        public FETubePart TubePart;
        public int Index;
        public OCTopoDS_Wire NeutralLine;
        public OCTopoDS_Shape LeadInShape;
        public OCTopoDS_Shape MarkerEdges;

        /// <summary>
        /// Returns a transformed copy and leaves this part as it was.
        /// </summary>
        public AnimationPart Transformed(OCgp_Trsf tr)
        {
            AnimationPart ap = Clone();
            ap.Transform(tr);
            return ap;
        }

        /// <summary>
        /// Applies the transform to every geometry the part holds. Shapes are replaced by relocated
        /// shapes, but Axis is changed in place.
        /// </summary>
        public void Transform(OCgp_Trsf tr)
        {
            PartShape = ShapeTransform(PartShape, tr);
            if (LeadInShape != null)
            {
                LeadInShape = ShapeTransform(LeadInShape, tr);
            }

            if (NeutralLine != null)
            {
                NeutralLine = ShapeTransform(NeutralLine, tr).AsWire();
            }

            if (Axis != null)
            {
                Axis.Transform(tr);
            }

            if (MarkerEdges != null)
            {
                MarkerEdges = ShapeTransform(MarkerEdges, tr);
            }
        }

        /// <summary>
        /// Composes tr on top of the shape's existing location, so tr acts after any earlier
        /// placement; the geometry itself is not rebuilt.
        /// </summary>
        public static OCTopoDS_Shape ShapeTransform(OCTopoDS_Shape s, OCgp_Trsf tr)
        {
            var l0 = s.Location();
            var l1 = new OCTopLoc_Location(tr);
            var l = new OCTopLoc_Location(l1.Transformation().Multiplied(l0.Transformation()));
            return s.Located(l);
        }

        /// <summary>
        /// Shapes are shared by reference, because Transform replaces rather than modifies them;
        /// only Axis is copied, since Transform mutates it.
        /// </summary>
        public AnimationPart Clone()
        {
            return new AnimationPart()
            {

                PartShape = PartShape,
                Axis = new OCgp_Ax2(this.Axis),
                TubePart = TubePart,
                NeutralLine = NeutralLine,
                Index = Index,
                LeadInShape = LeadInShape,
                MarkerEdges = MarkerEdges


            };
        }

        public bool IsBend()
        {
            return TubePart is FETubeBendPart;
        }
    }

    /// <summary>
    /// ein schritet
    /// also ein biegung
    /// oder translation
    /// oder neige
    /// </summary>
    public class SingleAnimationStep
    {
        public OCTopoDS_Shape Compound;
        public OCTopoDS_Shape DiceShape;
        public List<AnimationPart> Parts = new List<AnimationPart>();

        public SingleAnimationStep()
        {

        }

        /// <summary>
        /// Parts are cloned, but Compound and DiceShape are shared, so a caller that changes parts
        /// must rebuild Compound, as the bending group does.
        /// </summary>
        public SingleAnimationStep Clone()
        {
            SingleAnimationStep step = new SingleAnimationStep();
            foreach (var part in Parts)
            {
                step.Parts.Add(part.Clone());
            }

            step.DiceShape = DiceShape;
            step.Compound = Compound;



            return step;
        }

        /// <summary>
        /// Returns the parts before p in descending order, nearest first, treating p.Index as its
        /// list position.
        /// </summary>
        public List<AnimationPart> GetPrev(AnimationPart p)
        {
            List<AnimationPart> prevs = new List<AnimationPart>();

            for (int i = p.Index - 1; i >= 0; i--)
            {
                prevs.Add(Parts[i]);
            }

            return prevs;
        }

        /// <summary>
        /// Returns the parts after p in ascending order, nearest first.
        /// </summary>
        public List<AnimationPart> GetNext(AnimationPart p)
        {
            List<AnimationPart> nexts = new List<AnimationPart>();

            for (int i = p.Index + 1; i < Parts.Count; i++)
            {
                nexts.Add(Parts[i]);
            }

            return nexts;
        }

        /// <summary>
        /// Changes this step's parts in place and rebuilds Compound from them; DiceShape is left
        /// unchanged.
        /// </summary>
        public void TransformCompound(OCgp_Trsf tr)
        {
            Compound = OCCBuilder.MakeCompound();
            foreach (var item in Parts)
            {
                item.Transform(tr);
                OCCBuilder.Add(Compound, item.PartShape);
            }
        }

        /// <summary>
        /// Builds a new step from transformed part copies; the die shape is carried over unmoved.
        /// </summary>
        internal SingleAnimationStep Transformed(OCgp_Trsf tr)
        {
            SingleAnimationStep step = new SingleAnimationStep();
            step.Compound = OCCBuilder.MakeCompound();
            step.DiceShape = DiceShape;
            foreach (var item in Parts)
            {
                var part = item.Transformed(tr);

                step.Parts.Add(part);
                OCCBuilder.Add(step.Compound, part.PartShape);
            }

            return step;
        }

        /// <summary>
        /// Matches by reference and returns null when the part is not in this step.
        /// </summary>
        public AnimationPart LookupPart(FETubePart part)
        {
            foreach (var item in Parts)
            {
                if (item.TubePart == part)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Part is null for the start and final groups.
    /// </summary>
    public class BendGroup
    {
        public GroupType GroupType;
        public int StartIndex;
        public int EndIndex;
        public FETubeBendPart Part;

        /// <summary>
        /// Adds or overwrites, so a repeated name keeps the last value.
        /// </summary>
        public void SetProp(string name, string value)
        {
            if (!Properties.ContainsKey(name))
            {
                Properties.Add(name, value);
            }
            Properties[name] = value;
        }

        public BendGroup(FETubeBendPart part)
        {
            Part = part;
        }

        public void SetProp(string name, int value)
        {
            SetProp(name, value.ToString());
        }

        /// <summary>
        /// double.ToString uses the current culture, so the decimal separator follows it.
        /// </summary>
        public void SetProp(string name, double value)
        {
            SetProp(name, value.ToString());
        }

        public Dictionary<string, string> Properties = new Dictionary<string, string>();
    }
}
