/*
 * Drives a 3D view for unbending, with one visualizer holding the finished tube and another the
 * animation built from the model. MakeAnimation turns the model into AnimationData and adds a node
 * for each step and part, plus a static shape. Next, Prev and SetCurrent move the current index,
 * hide the old step node and show the new one, and show the finished tube only while the current
 * group is Final. Setting Model discards any animation, and both visual trees get the same
 * rotation into the YOZ orientation.
 */
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace VelviZa.Unbending
{
    /// <summary>
    /// Signature of the AnimatonCreated event, raised when MakeAnimation finishes.
    /// </summary>
    public delegate void AnimationHandler();

    /// <summary>
    /// Final is the only value tested here, and it decides whether the finished tube is shown.
    /// </summary>
    public enum GroupType
    {
        Start = 0,
        Translation = 1,
        Rotation = 2,
        Bending = 3,
        Tilting = 4,
        Final = 5,
    }

    public class UnBendViewManager
    {
        public event AnimationHandler AnimatonCreated;
        public View3D View { get; }
        public ObjectVisualizer FinalTubeVisualizer { get; }
        // Animation stuff
        public ObjectVisualizer AnimatorVisualizer { get; }
        public AnimationData Animation { get; private set; }

        private VisualNode FinalTubeVisuals
            => FinalTubeVisualizer.RootNode;

        /// <summary>
        /// Both visualizers are registered with the view once, here; later work only clears and
        /// refills them.
        /// </summary>
        public UnBendViewManager(View3D view)
        {
            View = view;
            FinalTubeVisualizer = new ObjectVisualizer();
            View.AddVisualizer(FinalTubeVisualizer);
            AnimatorVisualizer = new ObjectVisualizer();
            View.AddVisualizer(AnimatorVisualizer);
        }

        private BendedTubeModel model;

        public BendedTubeModel Model
        {
            get => model;
            // Any assignment, even of the same model, drops the current animation and its visuals.
            set
            {
                model = value;
                RemoveAnimation();
            }
        }

        /// <summary>
        /// Part visuals are added only when an animation exists, because MakeFinalVisualsForPart
        /// returns early without one. The neutral line is always added, so Model must be set.
        /// </summary>
        public void AddFinalTubeVisuals(
            FEBendedTube bendedTube, bool zoomAll)
        {
            PerformanceLog.Begin();
            View.BeginUpdate();
            FinalTubeVisualizer.RemoveAll();
            MakeFinalVisuals(bendedTube);
            if (zoomAll)
            {
                View.ZoomAll();
            }
            View.EndUpdate();
            PerformanceLog.End();
        }

        /// <summary>
        /// Builds the animation only on first need; RemoveAnimation or setting Model forces a
        /// rebuild.
        /// </summary>
        public void EnsureAnimationExist()
        {
            if (Animation == null)
            {
                MakeAnimation();
            }
        }

        /// <summary>
        /// Clears the final-tube visualizer as well as the animation one, so both must be rebuilt
        /// afterwards. With no animation, nothing is touched.
        /// </summary>
        public void RemoveAnimation()
        {
            if (Animation is null)
                return;

            View.BeginUpdate();
            Animation.Clear();
            FinalTubeVisualizer.RemoveAll();
            // Animation Stuff
            AnimatorVisualizer.RemoveAll();
            View.EndUpdate();
            Animation = null;
        }

        public void MakeAnimation()
        {
            PerformanceLog.Begin();
            var m = new AnimationMaker();
            // MakeVisuals clears the animation root node before adding the new steps.
            Animation = new AnimationData(m.Make(Model));
            MakeVisuals();
            PerformanceLog.End();
            // Subscribers are notified only after the visuals exist.
            AnimatonCreated?.Invoke();
        }

        /// <summary>
        /// Returns -1 when no animation has been made.
        /// </summary>
        public int FindStartIndex(FETubeBendPart bend)
        {
            if (Animation == null)
            {
                return -1;
            }
            return Animation.Result.FindStartIndex(bend);
        }

        private void MakeVisuals()
        {
            var anims = Animation.Result;
            View.BeginUpdate();

            var animNode = AnimatorVisualizer.RootNode;
            animNode.Clear();
            // Each step gets its own child node keyed by the step object, and that node is
            // recorded in Animation.Visuals.
            foreach (SingleAnimationStep step in anims.AllSteps)
            {
                var node = animNode.GetOrCreateNodeBySubject(step);
                Animation.Visuals.Add(node);
                AddStepParts(step, node);
            }
            // Fixed Shapes
            var node2 = animNode.GetOrCreateNodeByName("STATICS");
            node2.Clear();
            if (anims.StaticShape != null)
            {
                node2.AddShape(anims.StaticShape, Color.Gray, 0.9);
            }
            TransformToYOZ(animNode);
            node2.Show();
            View.EndUpdate();
        }

        /// <summary>
        /// Each part gets a child node coloured by kind, with bends darker. It also gets a
        /// "fixed_color" child holding its neutral line in yellow, the step's die shape when
        /// present, and its marker edges in black.
        /// </summary>
        private void AddStepParts(SingleAnimationStep step, VisualNode node)
        {
            foreach (AnimationPart part in step.Parts)
            {
                VisualNode partNode = node.GetOrCreateNodeBySubject(part);
                Color clr = Color.LightGray;
                if (part.IsBend())
                {
                    clr = Color.Gray;
                }
                partNode.AddShape(part.PartShape, clr);

                var fixeds = partNode.GetOrCreateNodeBySubject("fixed_color");
                fixeds.AddEdges(
                    part.NeutralLine.Edges(),
                    Color.Yellow, 5);

                Color clrdice = Color.Gray;
                if (step.DiceShape is { } ds)
                {
                    fixeds.AddShape(ds, clrdice, 0.5);
                }

                if (part.MarkerEdges is { } markers)
                {
                    fixeds.AddEdgesAsCompound(part.MarkerEdges.Edges(),
                        Color.Black, 4, OCAspect_TypeOfLine.Aspect_TOL_SOLID);
                }
            }
        }

        #region Final tube shapes

        public void MakeFinalVisuals(FEBendedTube bendedTube)
        {
            PerformanceLog.Begin();
            View.BeginUpdate();
            FinalTubeVisuals.Remove();
            foreach (FETubePart part in bendedTube.Parts)
            {
                MakeFinalVisualsForPart(part);
            }
            // Neutral line
            OCTopoDS_Wire neutral = Model.BendedTube.MakeNeutralWire();
            var nt = FinalTubeVisuals.GetOrCreateNodeByName("Neutral");
            nt.Subject = null;
            nt.Clear();
            nt.AddWire(neutral, Color.Magenta, 5);

            TransformToYOZ(FinalTubeVisuals);
            // The tree ends hidden even if an earlier per-part call showed it; only the next
            // UpdateCurrentVisuals shows it again.
            FinalTubeVisuals.Hide();
            View.EndUpdate();
            PerformanceLog.End();
        }
        #endregion

        internal bool IsAnimating()
        {
            if (Animation == null)
            {
                return false;
            }
            return Animation.IsAnimating;
        }

        public BendGroup GetCurrentGroup()
        {
            if (Animation is null)
                return null;
            return Animation.GetCurrentGroup();
        }

        /// <summary>
        /// The old Current is hidden before SetCurrent replaces it; hiding it afterwards would
        /// leave the previous step on screen.
        /// </summary>
        public void UpdateCurrentVisuals()
        {
            if (Animation is null)
                return;

            PerformanceLog.Begin();
            View.BeginUpdate();

            // Hide Current
            if (Animation.Current != null)
            {
                Animation.Current.Hide(true);
            }

            Animation.SetCurrent();

            // Show Current
            if (Animation.Current != null)
            {
                Animation.Current.Show(true);
            }

            UpdateVisualFinalTube();
            View.EndUpdate();
            PerformanceLog.End();
        }

        /// <summary>
        /// Both callers reach this only with an animation set, so GetCurrentGroup goes on to
        /// Animation.
        /// </summary>
        private void UpdateVisualFinalTube()
        {
            if (GetCurrentGroup().GroupType != GroupType.Final)
            {
                FinalTubeVisuals.Hide();
                return;
            }
            FinalTubeVisuals.Show();
        }

        /// <summary>
        /// Each part is added hidden, bends in dark gray and straights in gray, and then the Final
        /// group check decides visibility. The animation's first step and that step's first part
        /// must exist, since First() throws on an empty sequence.
        /// </summary>
        private void MakeFinalVisualsForPart(FETubePart part)
        {
            if (Animation is null)
                return;

            VisualNode node =
                FinalTubeVisualizer.RootNode.GetOrCreateNodeBySubject(part);

            var step = Animation.Result.AllSteps.First();
            var p1 = step.Parts.First();
            var p2 = step.Parts.Last();

            Color clr = Color.Gray;
            double alpha = 0.9;
            if (part is FETubeBendPart)
            {
                clr = Color.DarkGray;
                var bend = part as FETubeBendPart;
                var bl = Model.GetBendLocation(bend);

                MakeBendProps(
                  bend,
                  Model);

                OCgp_Pnt pl;
                if (bl == BendLocation.Start)
                {
                    pl = bend.P1;
                }
                else if (bl == BendLocation.Center)
                {
                    pl = bend.P1;
                }
                else
                {
                    pl = bend.P2;
                }
                OCgp_Ax2 axis = new OCgp_Ax2(
                    pl,
                    bend.AxisOnCenter.YDirection(),
                    bend.AxisOnCenter.XDirection());

            }
            node.AddShape(part.Shape, clr, alpha);
            node.Hide();
            UpdateVisualFinalTube();
        }

        /// <summary>
        /// Applies two rotations through SetTransformationDeep: -90° about the global X axis, then
        /// +90° about the global Z axis.
        /// </summary>
        private static void TransformToYOZ(VisualNode node)
        {
            var tr = new OCgp_Trsf();
            var ax = OCgp.OX();
            tr.SetRotation(ax, -System.Math.PI / 2);
            node.SetTransformationDeep(tr, true);

            tr = new OCgp_Trsf();
            ax = OCgp.OZ();
            tr.SetRotation(ax, System.Math.PI / 2);
            node.SetTransformationDeep(tr, true);
        }

        /// <summary>
        /// Builds display strings for one bend: a 1-based number from the bend index, the end it is
        /// bent from, and angles rounded to whole degrees. The model's SpringbackAngle is added
        /// after the conversion, so it counts in degrees; a 90° bend with springback 2.4 shows
        /// "92". Math.Round rounds halves to even, so 92.5 also shows "92".
        /// </summary>
        public static Dictionary<string, string> MakeBendProps(FETubeBendPart bend, BendedTubeModel model)
        {
            var bendLocation = model.GetBendLocation(bend);
            var dict = new Dictionary<string, string>();
            int order = model.GetBendIndex(bend) + 1;
            int order2 = model.GetBendOrder(bend);
            dict = new Dictionary<string, string>();
            dict.Add("Bend nr", $"{order}");
            if (bendLocation == BendLocation.Start)
            {
                dict.Add("Bend from", "start");
            }
            else if (bendLocation == BendLocation.Center)
            {
                dict.Add("Bend from", "center");
            }
            else
            {
                // Any location other than Start or Center reads "end".
                dict.Add("Bend from", "end");
            }
            double bendAngle =
               GALRERIO.Cad.Utils.UnitConversion.ToDeg(
                    bend.GetAngle()) + model.SpringbackAngle;

            dict.Add("Bend angle", System.Math.Round(bendAngle, 0).ToString());
            double tilt = model.GetTiltAngle(bend);
            dict.Add("Tilt angle", System.Math.Round(
                    GALRERIO.Cad.Utils.UnitConversion.ToDeg(tilt), 0).ToString());
            return dict;
        }

        /// <summary>
        /// Bends use their center axis. Straights get an axis at P1 with the up direction as the
        /// main direction and the run direction as X, and these two must not be parallel.
        /// </summary>
        private OCgp_Ax2 GetLabelAxis(FETubePart part)
        {
            if (part.IsBend)
            {
                return part.AsBend.AxisOnCenter;
            }
            else
            {
                var s = part.AsStraight;
                return new OCgp_Ax2(
                    s.P1, s.UpDir, s.GetDir());
            }
        }

        /// <summary>
        /// Next, Prev and SetCurrent do nothing without an animation; each one changes the current
        /// index and then refreshes the shown step.
        /// </summary>
        public void Next()
        {
            if (Animation == null)
                return;
            Animation.Next();
            UpdateCurrentVisuals();
        }

        public void Prev()
        {
            if (Animation == null)
                return;
            Animation.Prev();
            UpdateCurrentVisuals();
        }

        public void SetCurrent(int index)
        {
            if (Animation == null)
                return;
            Animation.CurentIndex = index;
            UpdateCurrentVisuals();
        }
    }
}
