/*
 * Builds the 3D scene for one nest tube: an optional axis, position labels, the raw stock tube
 * with its dimensions, chuck and motor shapes, and each tube placed in the nest with its enabled
 * contours. Placed tubes come from the nest's references, looked up by RefId among the model's
 * tubes; references with no matching tube are skipped. The named child nodes "POS_LABELS",
 * "RAW_TUBE" and "MOTOR_SHAPE" are cleared before they are refilled, so a rebuild replaces their
 * visuals instead of stacking new ones. The constructor subscribes to the nest tube's Changed
 * event and rebuilds the raw-tube group when RawLength changes; Remove unsubscribes again.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.Units;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SOLSAREL.Utils {
    public class NestTubeNode : VisualNode {
        private bool showDims, showRawTube, showStatics;
        public TubeCamModel Model { get; private set; }
        /// <summary>
        /// This is null if the subject is not a TubeCamNestTube; the constructor always passes one.
        /// </summary>
        private TubeCamNestTube NestTube { get => Subject as TubeCamNestTube; }

        /// <summary>
        /// The initializer is overwritten by the constructor argument, which also defaults to true.
        /// </summary>
        private bool showAxis = true;

        public NestTubeNode(VisualNode parent, TubeCamModel model, TubeCamNestTube nestTube, ObjectVisualizer visualizer,
            bool showDims = true, bool showAxis = true, bool showRawTube = true, bool showStatics = true) :
            base (nestTube, "", visualizer, parent) {
            this.showDims = showDims;
            this.showAxis = showAxis;
            this.showRawTube = showRawTube;
            this.showStatics = showStatics;
            this.Model = model;
            // This is paired with the unsubscribe in Remove; without that, the nest tube would
            // keep a handler pointing at a removed node.
            nestTube.Changed += NestTube_Changed;

            // BeginUpdate/EndUpdate bracket the whole build, so the many shape additions reach the
            // view as one batch.
            View.BeginUpdate();
            MakeVisuals();
            View.EndUpdate();
        }

        private void MakeVisuals() {
            var tubeRefs = NestTube.Tubes.ToList();

            if (showAxis)
                AddAxis3(new OCgp_Ax3(), 40, 0);

            if (showStatics) {
                var topVisual = GetOrCreateNodeByName("POS_LABELS");
                topVisual.Clear();
                AddLocations(topVisual, this.NestTube, Model);
            }         
            // This runs even when showRawTube is false, because it is what clears the RAW_TUBE
            // group; in that case its early return also skips the motor shape.
            MakeRawTubeVisuals(showRawTube);

            TubeCamItem tube = null;
            foreach (var tubeRef in tubeRefs) {
                // A reference whose RefId matches no model tube draws nothing, and the loop moves
                // on.
                tube = Model.Tubes.GetFirstById(tubeRef.RefId);
                if (tube != null)
                    AddVisuals(tubeRef, tube);
            }
            Show();
        }

        private void ShowMotorShape() {
            // The node is cleared on every call, because every raw-tube rebuild reaches this
            // method when statics are shown.
            var nestMotorShapeNode = GetOrCreateNodeByName("MOTOR_SHAPE");
            nestMotorShapeNode.Clear();
            ChuckShapeVisualiser.ShowMotorShape(nestMotorShapeNode, NestTube);
            nestMotorShapeNode.Show();
        }

        /// <summary>
        /// Puts one label at local x = 0 of each resolved reference, mapped through its
        /// Transformation, then one more at x = Length of the last reference, so n resolved
        /// references give n + 1 labels that mark every cut.
        /// </summary>
        public static void AddLocations(VisualNode parentVisuals, TubeCamNestTube nestTube, TubeCamModel model) {
            var tubeRefs = nestTube.Tubes.ToList();
            TubeCamItem tube = null;
            foreach (var tubeRef in tubeRefs) {
                tube = model.Tubes.GetFirstById(tubeRef.RefId);
                if (tube != null) {
                    AddLocationLabel(parentVisuals, tubeRef, tube.WindingInfo, 0);
                }
            }
            // On an empty nest LastOrDefault gives null, so no end label is added.
            var lastTubeRef = tubeRefs.LastOrDefault();
            if (lastTubeRef != null) {
                tube = model.Tubes.GetFirstById(lastTubeRef.RefId);
                if (tube!= null)
                    AddLocationLabel(parentVisuals, lastTubeRef, tube.WindingInfo, lastTubeRef.Length);
            }
        }
        private void MakeRawTubeVisuals(bool showRawTube) {
            var rawTubeVisuals = GetOrCreateNodeByName("RAW_TUBE");
            rawTubeVisuals.Clear();
            if (!showRawTube) return;

            //show raw tube
            var shapeTube = Model.Tubes.FirstChild();
            var tube = shapeTube;

            ChuckShapeVisualiser.ShowChuckShape(rawTubeVisuals, NestTube, Color.LightGray);
            var displacement = NestTube.GetDisplacement();
            if (tube != null) {
                var profile = tube.TubeData.Profile;
                if (profile != null) {
                    var start = TubeCamNestTube.TubeOrigin;
                    // The raw prism runs from TubeOrigin along TubeDirection for the nest's
                    // RawLength.
                    var end = start.Translated(TubeCamNestTube.TubeDirection.ToVec(this.NestTube.RawLength));
                    var rawDir = tube.TubeData.UpVector;
                    var rawTube = Profile2D.MakePrismFromProfile(profile, start, end, rawDir);
                    // The prism is displayed only for a uniform profile, but it still gives the
                    // start and end points for the dimensions.
                    if (tube.HasUniformProfile) {
                        rawTubeVisuals.AddShape(rawTube, Color.Gray, 0.9);
                    }

                    var profileSize = profile.MaxProfileSize;
                    if (showDims) {
                        var dim = TubeDimensionHelper.MakeDimension(3.0 * profileSize, start, end, "Raw length");
                        var dimAspect = dim.DimensionAspect();
                        // The raw-length dimension turns red when FitTubes reports that the placed
                        // tubes do not fit.
                        if (NestTube.FitTubes()) {
                            dimAspect.SetCommonColor(Color.Black.ToOCCColor());
                        } else {
                            dimAspect.SetCommonColor(Color.Red.ToOCCColor());
                        }
                        rawTubeVisuals.AddAisShape(dim);
                        
                        if (!NestTube.GetNestLength().IsZero()) {
                            var tube1 = NestTube.Tubes.First();
                            var tube2 = NestTube.Tubes.Last();
                            // Positions are offset by minus the displacement, which the group
                            // transformation later in this method adds back. Example: first
                            // Position 10, last Position 200 with Length 300 and displacement 5
                            // give a dimension from 5 to 495.
                            var invertedDisplacement = -displacement;
                            var dimPos = tube1.Position + invertedDisplacement; 
                            start = new OCgp_Pnt(dimPos, 0, 0);
                            end = new OCgp_Pnt(tube2.Position + tube2.Length + invertedDisplacement, 0, 0);
                            dim = TubeDimensionHelper.MakeDimension(2.0 * profileSize, start, end, "Nest length");
                            rawTubeVisuals.AddAisShape(dim);
                        }
                    }
                }
            }

            // Raw-tube visuals cannot be picked, so clicks reach the placed tubes instead.
            rawTubeVisuals.SetSelectionMode(OCSelectionMode.None, false);
            rawTubeVisuals.Show();

            // The whole RAW_TUBE group is shifted along TubeDirection by the nest's displacement;
            // with zero displacement no transformation is set.
            if (!displacement.IsZero()) {
                var displVec = TubeCamNestTube.TubeDirection.ToVec(displacement);
                var trafo = new OCgp_Trsf();
                trafo.SetTranslation(displVec);
                rawTubeVisuals.SetTransformation(trafo, true, true);
            }
            if (showStatics) {
                ShowMotorShape();
            }
        }

        private void NestTube_Changed(ItemEventArgs obj) {
            // Only RawLength changes trigger a rebuild; the view then zooms to fit the new raw
            // length.
            if (obj.EventType == nameof(TubeCamNestTube.RawLength)) {
                View.BeginUpdate();
                MakeRawTubeVisuals(true);
                View.EndUpdate();
                View.ZoomAll();
            }
        }

        private TubeNodeBase AddVisuals(TubeCamItemNestRef nestTubeRef, TubeCamItem tube) {
            var origin = tube.SurfaceCalculator.GetOrigin3D();
            var dir = tube.TubeData.Dir;

            // The reference's Transformation places the tube's own geometry at its spot in the
            // nest; it is applied to the whole TubeNodeBase once everything is built.
            var trafo = nestTubeRef.Transformation;
            var tubeNode = new TubeNodeBase(this, tube, Model, this.Visualizer, trafo);
            var tubeVisuals = tubeNode.GetOrCreateNodeBySubject(nestTubeRef);
            tubeVisuals.AddShape(tube.Shape, Color.Gray, 0.8);
            //add neutral line
            var start = tube.Axis3.Location();
            var end = start.Translated(tube.Axis3.Direction().ToVec(tube.Length));
            tubeVisuals.AddEdge(start.MakeEdgeTo(end), Color.Black, 1.0, OCAspect_TypeOfLine.Aspect_TOL_DOTDASH);
            // Besides the dot-dash edge along Axis3, a neutral line is added from the surface
            // calculator's origin along TubeData.Dir.
            VisualHelpers.AddNeutralLine(tubeNode, origin, dir, tube.Length);

            tubeNode.SetTransformation(trafo, true, true);
          
            AddContourChildNodes(tubeNode, tube, nestTubeRef);

            if (NestTube.IsSPlitTube()) {
                var splitInfo = NestTube.SplitInfo;

                // In a split nest, only the reference named by SplitInfo.RefTubeId gets the split
                // marker label and the split contours.
                if (nestTubeRef.ID == splitInfo.RefTubeId) {
                    VisualHelpers.AddSplitMarkerLabel2D(this, 0);

                    foreach (var contourItem in splitInfo.Contours.Children) {
                        AddContour(tubeNode, contourItem);
                    }
                }
            }
            return tubeNode;
        }
        public override void Remove() {
            // The handler is removed before base.Remove so no RawLength event reaches a node that
            // is being torn down.
            NestTube.Changed -= NestTube_Changed;
            base.Remove();
        }

        private static void AddLocationLabel(GALRERIO.Cad.View.Visualizers.VisualNode parentVisuals, TubeCamItemNestRef nestTubeRef,
            TubeWindingInfo wi, double xPos) {
            // A local x along the tube is mapped into nest coordinates, and only the resulting X
            // is used for the label.
            var pos = new OCgp_Pnt(xPos, 0, 0);
            pos = pos.Transformed(nestTubeRef.Transformation);
            VisualHelpers.AddXLabel(parentVisuals, pos.X(), wi);
        }

        private void AddContourChildNodes(TubeNodeBase parent, TubeCamItem item, TubeCamItemNestRef nestTubeRef) {
            foreach (var contour in item.Contours.Children) {
                if (NestTube.IsSPlitTube()) {
                    FilterContoursForSplit(parent, nestTubeRef, contour);
                } else {
                    AddContour(parent, contour);
                }
            }
        }

        private void FilterContoursForSplit(TubeNodeBase parent, TubeCamItemNestRef nestTubeRef, ContourItem contour) {
            var bounds = contour.GetPathBounds2D();
            // A contour is kept only if the max corner of its 2D path bounds, mapped into nest
            // coordinates, has X > 0. Example: a max that maps to X = -3 drops the contour, while
            // X = 0.1 keeps it.
            var max = new OCgp_Pnt(bounds.Max()).Transformed(nestTubeRef.Transformation);

            if (max.X() > 0) {
                AddContour(parent, contour);
            }            
        }

        private void AddContour(TubeNodeBase parent, ContourItem contour) {
            var operation = Model.GetOperationForContour(contour);
            // Contours without an operation, or whose operation is disabled, are not drawn.
            if (operation == null || !operation.Enabled) return;

            var contourNode = new ContourNode3D(parent, contour, Visualizer, true);
            parent.AddChild(contourNode);
        }

        /// <summary>
        /// Highlights in green the child whose Subject is the given item and resets the SHAPE node
        /// of every other child to gray.
        /// </summary>
        public void UpdateColor(TubeCamItem item) {
            View.BeginUpdate();
            foreach (var tubeNode in Children) {
                var visuals = tubeNode.GetOrCreateNodeByName("SHAPE");
                if (tubeNode.Subject == item) {
                    visuals.SetColor(Color.Green);
                } else {
                    visuals.SetColor(Color.Gray);
                }
            }
            View.EndUpdate();
        }
    }
}
