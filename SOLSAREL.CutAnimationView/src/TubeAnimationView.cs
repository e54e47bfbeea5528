/*
 * Replays a cutting path in a 3D view for either a tube or a plate job. The tube or plate rotates
 * about the X axis and the laser nozzle moves along with it. AttachToModel builds the scene, fills
 * the G-code list and shows the first pose. From then on the play timer, the position slider, the
 * step buttons, the contour buttons and the G-code list all change AnimationState.CurrentIndex and
 * call Animate. Animate turns the point at that index into incremental view transformations, then
 * calls UpdateUI to sync the slider, the info panel and the selected G-code row. A small update
 * counter stops the UI refresh from re-entering the event handlers it triggers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Model.UI;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.Utils;

namespace SOLSAREL.CutAnimationView
{
    public partial class TubeAnimationView : EditorView
    {
        /// <summary>
        /// Colour used for the nozzle shape in MakeNozzle.
        /// </summary>
        private static readonly Color Color1 = Color.FromArgb(163, 127, 112);
        private static readonly Color Color2 = Color.FromArgb(224, 152, 120);
        private static readonly Color Color3 = Color.FromArgb(175, 209, 213);

        private static readonly Color Color4 = Color.FromArgb(50, 70, 111);
        private static readonly Color Color5 = Color.FromArgb(118, 133, 171);

        #region Node Names

        /// <summary>
        /// Names of child nodes in the visual tree; Animate looks these up to rotate or move them,
        /// so they must match the names used when the visuals are built.
        /// </summary>
        private static string SN_ROTATOR = "rotator";
        private static string SN_NESTING = "Nesting";
        private static string SN_NOZZLE = "nozzle";
        private static string SN_NOZZLE_SLIDER = "nozzle_slider";
        private static string SN_NOZZLE_CYLINDER = "nozzle_cilinder";
        /// <summary>
        /// Node for fixed geometry (bin face, chucks, tube locations); Animate never transforms it
        /// by name.
        /// </summary>
        private static string SN_STATIC = "STATIC";

        #endregion Node Names

        /// <summary>
        /// Two separate visualizers, so the workpiece side can be rotated and the laser side
        /// translated on their own.
        /// </summary>
        private ObjectVisualizer NestVisualizer;
        private ObjectVisualizer LaserVisualizer;
        private VisualNode NestVisuals
        {
            get => NestVisualizer.RootNode;
        } 
        private VisualNode LaserVisuals { get => LaserVisualizer.RootNode; }
        private View3D View;
        private AnimationState AnimationState;
        private Timer Timer;
        /// <summary>
        /// Nesting counter for BeginUpdate/EndUpdate; any value above zero makes IsInUpdate true
        /// and mutes the reacting handlers.
        /// </summary>
        private int _update;


        /// <summary>
        /// Flattened point list of the whole path; CurrentIndex is an index into it, and the slider
        /// and timer scale against its Count.
        /// </summary>
        private List<PathPoint> AllPoints { get => CamTraject.AllPoints; }

        private CamTraject CamTraject { get => AnimationModel.PostResult.CamTraject; }
        /// <summary>
        /// Null when the path is not a tube path; IsTubeTraject relies on that.
        /// </summary>
        private TubeCamTraject TubeCamTraject { get => CamTraject as TubeCamTraject; }

        public TubeAnimationView() : this(null)
        {
        }

        /// <summary>
        /// Builds the form, moves the tool strip into the ribbon, creates the 3D view and dock
        /// panels, and sets up the timer; no model data is touched until AttachToModel.
        /// </summary>
        public TubeAnimationView(IJD2AppContext context) :
            base(context)
        {
            SuspendLayout();
            InitializeComponent();
            CreateRibbonController(null);
            // The tool strip is undocked and given a fixed size before it is hosted in the ribbon,
            // so its designer docking does not apply there.
            ToolsPanel.Dock = DockStyle.None;
            ToolsPanel.Location = new Point(0,0);
            ToolsPanel.Width = 900;
            ToolsPanel.Height = 70;
            RibbonController.AddHostControl("Cut Animation", "Animation", ToolsPanel);
            InitView();
            MakePanels();
            SetMainPanel(tabControl1);
            
            // The timer has to exist before trackBarSpeed.Value is set, because the ValueChanged
            // handler returns early while Timer is null.
            InitTimer();
            // Setting 50 fires trackBarSpeed_ValueChanged, giving a start interval of 600 -
            // 50*599/100 = 600 - 299 = 301 ms (integer division).
            trackBarSpeed.Value = 50;
            ResumeLayout();
        }

        /// <summary>
        /// Adds the G-code list and the info text as dock panels with translated titles.
        /// </summary>
        protected override int AddPanels()
        {
            AddDockPanel(listViewGCode, TR.Translate("GCode"), "GCodeID", false);
            AddDockPanel(infoText, TR.Translate("Info"), "InfoID", false);
            return 1; //1 dockpanel is default visible alle others lower ID's
        }

        private void InitTimer()
        {
            Timer = new Timer();
            // A placeholder interval; the speed slider sets the real value right after
            // construction.
            Timer.Interval = 1;
            Timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Each tick shows the current point and then moves one step forward. Once the index passes
        /// the end, it is pulled back to the last point, shown once more, and playback stops. Ticks
        /// that arrive during a UI refresh are skipped, so no step is taken then.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (IsInUpdate())
                return;
            Animate();
            AnimationState.CurrentIndex = AnimationState.CurrentIndex + 1;
            if (IsAtEnd())
            {
                AnimationState.CurrentIndex = AllPoints.Count - 1;
                Animate();
                StopAnimation();
            }
        }

        /// <summary>
        /// Stops the timer only when the close goes ahead, so a cancelled close keeps the playback
        /// running.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel)
                StopAnimation();
        }

        /// <summary>
        /// Moves the scene to the point at CurrentIndex. It works from the difference between the
        /// new pose and the last pose stored in AnimationState, so each call applies only the
        /// change since the previous call. It then stores the new pose and refreshes the UI.
        /// </summary>
        private void Animate()
        {
            // Clamps the index first, so callers may step past either end (plus/minus buttons,
            // slider at 100).
            BoundIndex();
            double rotation;
            OCgp_Pnt p3rot;
            GetRotated(AllPoints[AnimationState.CurrentIndex], out rotation, out p3rot);
            var dx = p3rot.X() - AnimationState.X;
            var dy = p3rot.Y() - AnimationState.Y;
            var dz = p3rot.Z() - AnimationState.Z;
            // Change in the A rotation, in the same angle unit that GetRotated returns.
            var dra = rotation - AnimationState.RotationA;

            View.BeginUpdate();
            const bool doUpdate = true;
            VisualNode nest = NestVisuals;
            VisualNode laser = LaserVisuals;
            var rotaterTrsf = new OCgp_Trsf(); 
            // The workpiece side turns about the global X axis by the change in rotation.
            rotaterTrsf.SetRotation(new OCgp_Ax1(OCgp.Origin(), OCgp.DX()), dra);
            nest.SetTransformation(rotaterTrsf, true);
            nest.GetOrCreateNodeByName(SN_ROTATOR).SetTransformation(rotaterTrsf, true);
            nest.GetOrCreateNodeByName(SN_NESTING).SetTransformation(rotaterTrsf, true, doUpdate);

            // The nozzle gets the full X/Y/Z move. The slider only follows X, and the cylinder
            // follows X and Y, so each part keeps its own axes of travel.
            OCgp_Trsf trsf = MakeTranslation(dx, dy, dz);
            laser.SetTransformation(MakeTranslation(dx, dy, dz), true);
            laser.GetOrCreateNodeByName(SN_NOZZLE).SetTransformation(trsf, true);

            trsf = MakeTranslation(dx, 0, 0);
            laser.SetTransformation(trsf, true);
            laser.GetOrCreateNodeByName(SN_NOZZLE_SLIDER).SetTransformation(trsf, true);
            trsf = MakeTranslation(dx, dy, 0);
            laser.GetOrCreateNodeByName(SN_NOZZLE_CYLINDER).SetTransformation(trsf, true);

            View.EndUpdate();

            // The pose is stored only after the view has changed; the next call computes its
            // deltas from these values, so updating them earlier or skipping them would shift
            // every later frame.
            AnimationState.X = p3rot.X();
            AnimationState.Y = p3rot.Y();
            AnimationState.Z = p3rot.Z();
            AnimationState.RotationA = rotation;

            UpdateUI();
        }

        private static OCgp_Trsf MakeTranslation(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            var trsf = new OCgp_Trsf();
            trsf.SetTranslation(p1, p2);
            return trsf;
        }

        private static OCgp_Trsf MakeTranslation(double dx, double dy, double dz)
        {
            var trsf = new OCgp_Trsf();
            trsf.SetTranslation(new OCgp_Vec(dx, dy, dz));
            return trsf;
        }

        /// <summary>
        /// Turns a path point into machine coordinates. The rotation is the angle from +Z to the
        /// point's normal, measured with X as the reference direction, and the point is rotated by
        /// that same angle about the X axis through the origin.
        /// </summary>
        private static void GetRotated(PathPoint pathPoint, out double rotation, out OCgp_Pnt rotatedPoint)
        {
            OCgp_Dir dir = OCgp.DZ();
            OCgp_Dir dirX = OCgp.DX();
            OCgp_Ax1 axis = new OCgp_Ax1(OCgp.Origin(), dirX);
            rotation = pathPoint.Normal.AngleWithRef(dir, dirX);
            rotatedPoint = pathPoint.Point.Rotated(axis, rotation);
        }

        /// <summary>
        /// Keeps CurrentIndex within 0..Count-1. An empty list first sets it to -1 and then to 0.
        /// </summary>
        private void BoundIndex()
        {
            if (AnimationState.CurrentIndex >= AllPoints.Count)
                AnimationState.CurrentIndex = AllPoints.Count - 1;
            if (AnimationState.CurrentIndex < 0)
                AnimationState.CurrentIndex = 0;
        }

        /// <summary>
        /// True once the index is at or beyond Count, which happens only after the timer's
        /// increment.
        /// </summary>
        private bool IsAtEnd()
        {
            return AnimationState.CurrentIndex >= AllPoints.Count;
        }

        /// <summary>
        /// Creates the 3D view, registers both visualizers with it and places it in the tab page.
        /// </summary>
        private void InitView()
        {
            SuspendLayout();
            View = new JD2View3D(false, false, true, true, true) {
                TriedronVisible = true,
                Dock = DockStyle.Fill
            };
            
            NestVisualizer = new ObjectVisualizer();
            LaserVisualizer = new ObjectVisualizer();
            View.AddVisualizer(NestVisualizer);
            View.AddVisualizer(LaserVisualizer);
            panelView3D.Controls.Add(View);
            ResumeLayout();
        }

        /// <summary>
        /// Looks up the operation for the contour under the current index; null when no path result
        /// covers that index.
        /// </summary>
        private Operation GetCurrentOperation()
        {
            var pResult = GetCurrentPathResult();
            if (pResult == null)
                return null;
            return CamTraject.Model.GetOperationForContour(pResult.Contour);
        }

        /// <summary>
        /// Returns the first path result whose half-open range [StartPointIndex, EndPointIndex)
        /// holds the current index, or null when none does.
        /// </summary>
        private PathResult GetCurrentPathResult()
        {
            foreach (var pResult in CamTraject.PathResults)
                if (pResult.StartPointIndex <= AnimationState.CurrentIndex && pResult.EndPointIndex > AnimationState.CurrentIndex)
                    return pResult;
            return null;
        }

        private CamPath GetCurrentPath()
        {
            var pResult = GetCurrentPathResult();
            return pResult?.Path;
        }

        private TubeCamNestTube NestTube { get => AnimationModel.Nesting as TubeCamNestTube; }

        /// <summary>
        /// Rebuilds the whole scene: it clears both visualizers, adds the laser, then adds tube or
        /// plate geometry. All of this sits in one view update bracket.
        /// </summary>
        private void AddVisuals()
        {
            View.BeginUpdate();
            NestVisualizer.RemoveAll();
            LaserVisualizer.RemoveAll();

            MakeLaserVisuals();

            if (IsTubeTraject())
                AddTubeVisuals();
            else
                AddPlateVisuals();
            View.EndUpdate();
        }

        /// <summary>
        /// Plate scene: the bin face as a grey, semi-transparent shape, plus one child node per
        /// nested item placed with that item's own transformation.
        /// </summary>
        private void AddPlateVisuals()
        {
            VisualNode nest = NestVisuals.GetOrCreateNodeByName(SN_NESTING);
            VisualNode visualNode = NestVisuals.GetOrCreateNodeByName(SN_STATIC);
            PlateCamTraject pct = CamTraject as PlateCamTraject;
            _ = pct.PlateCamModel;
            PlateCamNesting pNesting = pct.NestPlate;
            visualNode.AddShape(pNesting.BinFace, Color.Gray, 0.6);
            foreach (var itemRef in pNesting.Children)
            {
                var nodeChild = visualNode.GetOrCreateNodeBySubject(itemRef);
                VisualHelpers.AddNestRefItems(nodeChild, itemRef);
                nodeChild.SetTransformation(itemRef.Transformation);
            }
            nest.Show();
            visualNode.Show();
        }

        /// <summary>
        /// Tube scene: the path itself goes under the Nesting node, so it rotates with the tube.
        /// Tube locations and the chuck motor shape go under the static node.
        /// </summary>
        private void AddTubeVisuals()
        {
            VisualNode nestNode = NestVisuals;

            VisualNode nest = nestNode.GetOrCreateNodeByName(SN_NESTING);
            VisualNode visualNode = nestNode.GetOrCreateNodeByName(SN_STATIC);

            TrajectNode3D trajectNode = new TrajectNode3D(nest, TubeCamTraject, NestVisualizer);
            nest.AddChild(trajectNode);
            NestTubeNode.AddLocations(visualNode, TubeCamTraject.NestTube, TubeCamTraject.TubeCamModel);
            ChuckShapeVisualiser.ShowMotorShape(visualNode, TubeCamTraject.NestTube);
            nest.Show();
            visualNode.Show();
            
        }

        public override void DetachFromModel()
        {
            base.DetachFromModel();
        }

        /// <summary>
        /// Skips all setup when the model is not an animation model. AnimationState is created
        /// before AddVisuals, because MakeNozzle reads CurrentIndex to pick the current tool.
        /// </summary>
        public override void AttachToModel()
        {
            base.AttachToModel();
            if(AnimationModel == null) 
                return;
            View.BeginUpdate();
            Text = AnimationModel.Name + " " + TR.Translate("Animate");
            AnimationState = new AnimationState();

            AddVisuals();
            // The zoom runs after the visuals are added, so it fits the full scene.
            View.ZoomAll();

            FillGCodeListView();
            // Shows the first pose and syncs the slider, the info text and the G-code selection.
            Animate();
            View.EndUpdate();
        }

        private CamAnimationModel AnimationModel { get => Model as CamAnimationModel; }
        private PostPResult PostResult { get => AnimationModel.PostResult; }
        
        /// <summary>
        /// Adds one list row per code line. Row numbers therefore match code line numbers, which
        /// RowIndices and PointsIndices use to map between rows and points.
        /// </summary>
        private void FillGCodeListView()
        {
            listViewGCode.Items.Clear();
            listViewGCode.View = System.Windows.Forms.View.Details;
            if (PostResult == null)
                return;
            foreach (var codeLine in PostResult.CodeLines)
            {
                ListViewItem lvi = new ListViewItem(codeLine);
                listViewGCode.Items.Add(lvi);
            }
        }

        /// <summary>
        /// Loads a named shape and adds it with the given colour and transparency to a child node
        /// of the same name.
        /// </summary>
        private static VisualNode LoadAndAddChildShape(VisualNode parentNode, string name, Color c, double transperancy = 0)
        {
            var inputShape = LoadShape(name);
            var node = parentNode.GetOrCreateNodeByName(name);
            node.AddShape(inputShape, c, transperancy);
            return node;
        }

        private static OCTopoDS_Shape LoadShape(string name)
        {
            return ShapeFromResource.LoadShape(name);
        }

        /// <summary>
        /// Adds an axis marker sized to the workpiece, falling back to 20 when that size is zero,
        /// and then the nozzle.
        /// </summary>
        private void MakeLaserVisuals()
        {
            var laserNode = LaserVisuals;
            double axisSize = GetAxisSize();

            if (axisSize == 0)
                axisSize = 20;
            laserNode.GetOrCreateNodeByName("Axis").AddAxis3(new OCgp_Ax3(), axisSize, 0);
            MakeNozzle();
            laserNode.Show();
        }

        /// <summary>
        /// For a tube: half the largest of diameter, SizeX and SizeY, e.g. Diameter 0, SizeX 60,
        /// SizeY 40 gives 30. Otherwise the path is treated as a plate path: 0.3 times the smaller
        /// sheet side, e.g. 3000 x 1500 gives 450.
        /// </summary>
        private double GetAxisSize()
        {
            if(IsTubeTraject())
            {
                var prof = TubeCamTraject.TubeCamModel.Profile;
                var diam = Math.Max(prof.Diameter, Math.Max(prof.SizeX, prof.SizeY));
                return 0.5 * diam;
            }
            PlateCamTraject pMModelElement = CamTraject as PlateCamTraject;
            PlateCamNesting nesting = pMModelElement.NestPlate;
            return Math.Min(nesting.DimX, nesting.DimY) * 0.3;
        }

        /// <summary>
        /// Adds the torch shape to the nozzle node, then the beam. The beam radius is half the tool
        /// diameter of the current operation, or 0.01 when there is none.
        /// </summary>
        private void MakeNozzle()
        {
            VisualNode laserNode = LaserVisuals;
            var inputShape = LoadShape("tourch");
            VisualNode nozzle = laserNode.GetOrCreateNodeByName(SN_NOZZLE);
            nozzle.AddShape(inputShape, Color1, 0.4);

            double axisRadius = 0.01;
            var currentOperation = GetCurrentOperation();
            if (currentOperation != null)
                axisRadius = 0.5 * currentOperation.Tool.Diameter;

            SetLaserBeamShape(laserNode, axisRadius);
        }

        /// <summary>
        /// Adds the beam to the nozzle node: a red outline from the first wire of the cylinder, and
        /// a grey solid. The solid is 10 + material height tall and shifted down by the material
        /// height. With a tube wall of 3 it is 13 tall and spans z = -3 to z = 10; with no profile
        /// it uses 5.
        /// </summary>
        public void SetLaserBeamShape(VisualNode visualNode, double radius)
        {
            // A radius of zero or less is replaced by 1.
            if (radius <= 0)
                radius = 1.0;

            var nozzle = visualNode.GetOrCreateNodeByName(SN_NOZZLE);
            double cylHeight = 0.0;
            double cylMaterialHeight = 5.0;
            var cylInputShape = new OCBRepPrimAPI_MakeCylinder(radius, cylHeight).Shape();
            OCTopoDS_Wire wire = cylInputShape.Wires().First();

            nozzle.AddWire(wire, Color.Red, 4);
            var profileInfo = GetProfileInfo();
            if (profileInfo != null)
                cylMaterialHeight = profileInfo.Thickness;

            if (cylHeight.IsZero())
                cylHeight = 10;

            cylInputShape = new OCBRepPrimAPI_MakeCylinder(radius, cylHeight + cylMaterialHeight).Shape() ;
            var trsf = new OCgp_Vec(0,0,-cylMaterialHeight);
            var tt = new OCgp_Trsf();
            tt.SetTranslation(trsf);
            cylInputShape = cylInputShape.Transformed(tt);
            nozzle.AddShape(cylInputShape, Color.Gray ,0.4);
            nozzle.Show();
        }

        /// <summary>
        /// Wall and profile data exist only for tube paths; plate paths get null.
        /// </summary>
        private GALRERIO.Cad.CoreLib.ProfileInfo GetProfileInfo()
        {
            if (IsTubeTraject())
                return TubeCamTraject.ProfileInfo;
            return null;
        }

        protected override void UnitSystemChanged()
        {
            base.UnitSystemChanged();
            UpdateUI();
        }

        /// <summary>
        /// Syncs the slider, the info panel and the G-code row to CurrentIndex. BeginUpdate stops
        /// the row selection from running the list handler, which would otherwise move the
        /// animation again.
        /// </summary>
        public void UpdateUI()
        {
            if (AnimationModel == null)
            {
                infoText.Text = string.Empty;
                return;
            }

            if (IsInUpdate())
                return;
            BeginUpdate();
            // Index as a percentage of the point count, e.g. 250 of 1000 points gives 25.
            trackBar1.Value = 100 * AnimationState.CurrentIndex / AllPoints.Count;


            UpdateInfoText();

            // Only points that map to a G-code row move the selection; other points leave the
            // previous row selected.
            if(PostResult!= null && PostResult.RowIndices.ContainsKey(AnimationState.CurrentIndex))
            {
                int row = PostResult.RowIndices[AnimationState.CurrentIndex];
                listViewGCode.Items[row].Selected = true;
                listViewGCode.Items[row].EnsureVisible();
            }

            EndUpdate();
        }

        /// <summary>
        /// Rewrites the info panel for the current point. It shows tube data (tube paths only),
        /// contour order, the machine pose, the operation, the material, the tool with plasma
        /// details when present, and the current path's ends. It is cleared when no path or
        /// operation covers the index.
        /// </summary>
        private void UpdateInfoText()
        {
            var path = GetCurrentPath();
            var operation = GetCurrentOperation();
            if (path == null || operation == null)
            {
                infoText.Text = String.Empty;
                return;
            }
            var tool = operation.Tool;

            var pp = AllPoints[AnimationState.CurrentIndex];
            double rotation;
            OCgp_Pnt rotatedPoint;
            GetRotated(pp, out rotation, out rotatedPoint);

            infoText.BeginUpdate();
            infoText.Text = String.Empty;
            infoText.NameLength = 23; //"Extra heigth at piercing" lengte 

            if (IsTubeTraject())
            {

                Spacer();
                Head("Tube information");

                
                PropLength("Nest Length", NestTube.GetNestLength());
                PropLength("Raw Length", NestTube.RawLength);
                PropLength("X Origin offset", NestTube.Offset);

                var profile = GetProfileInfo();
                PropLength("Wall thickness", profile.Thickness);
                Spacer();
                Head(TR.Translate("Profile"));
                Prop(TR.Translate("Profile type"), profile.ProfileType.ToString());
                Spacer();
                
            }
            Head("Contour order");
            Prop("Contour order type", CamTraject.Model.ContourOrder.ToString());
            Spacer();

            Head("Animation");
            Prop("MotionType", pp.MotionType.ToString());
            Prop("Rotation", rotation.ToDeg());
            PropLength("X", rotatedPoint.X());
            PropLength("Y", rotatedPoint.Y());
            PropLength("Z", rotatedPoint.Z());
            Spacer();

            Head("Operation");
            Prop("Name", operation.Name);
            Spacer();

            var material = AnimationModel.Material;
            if (material != null)
            {
                Head("Material");
                if (material.Material != null)
                    Prop("Name", material.Material.Name);

                if (material.Thickness != null)
                    Prop("Thickness", material.Thickness.FriendlyName);
                Spacer();
            }
            Head("Tool");
            Prop("Tool type", tool.ToolType.ToString());
            Prop("Name", tool.Name);
            if (tool.ToolType == MachineToolType.Plasma)
            {
                if (tool.PlasmaData != null)
                {
                    var pd = tool.PlasmaData;
                    if (pd.PlasmaGas != null)
                        Prop("Plasma Gas", pd.PlasmaGas.Abbreviation);
                    if (pd.ShieldGas != null)
                        Prop("Shield Gas", pd.ShieldGas.Abbreviation);
                    Prop("Quality", pd.Quality.DisplayValue);
                    if (pd.ConsumableGroup != null)
                    {
                        Prop("Consumable Group", pd.ConsumableGroup.Name);
                        var cg = pd.ConsumableGroup.AliasedGroup;
                        if (cg != null)
                        {
                            Spacer();
                            Head("Consumables");
                            foreach (var c in cg.GroupMembers.Entities.Items)
                            {
                                Prop("name", c.Name);
                                Prop("PartNumber", c.PartNumber);
                                Prop("Manufacturer", c.Manufacturer);
                                Spacer();
                            }
                        }
                    }

                }
            }

            Spacer();
            Head("Path");
            Prop("nr points", path.Points.Count);
            Spacer();
            PropLengthXY("Start point 2d", path.Points.First().Point2D);
            PropLengthXY("End point 2d", path.Points.Last().Point2D);
            Spacer();
            PropLengthXYZ("Start point 3d", path.Points.First().Point);
            PropLengthXYZ("End point 3d", path.Points.Last().Point);

            infoText.EndUpdate();
        }

        private bool IsTubeTraject()
        {
            return CamTraject as TubeCamTraject != null;
        }

        /// <summary>
        /// Coordinates are rounded to one decimal here, unlike PropLengthXYZ.
        /// </summary>
        private void PropLengthXY(string v, OCgp_Pnt2d point2D)
        {
            infoText.PropLengthXY(v, Math.Round(point2D.X(), 1), Math.Round(point2D.Y(), 1)); 
        }

        private void PropLengthXYZ(string v, OCgp_Pnt point3D)
        {
            infoText.PropLengthXYZ(v, point3D.X(), point3D.Y(), point3D.Z());
        }

        private void PropLength(string name, double val)
        {
            infoText.PropLenght(name, val);
        }

        /// <summary>
        /// Lowers the nesting counter and returns its value from before the change; it must pair
        /// with BeginUpdate.
        /// </summary>
        private int EndUpdate()
        {
            return _update--;
        }

        private int BeginUpdate()
        {
            return _update++;
        }

        private void Spacer()
        {
            infoText.Spacer();
        }

        private void Head(String txt)
        {
            infoText.Head(txt);
        }

        private void AddSub(String txt)
        {
            infoText.AddSub(txt);
        }

        private void Prop(String name, String value)
        {
            infoText.Prop(name, value);
        }

        /// <summary>
        /// Formats as "x ; y" with one decimal each, e.g. (12.345, 6.78) gives "12.3 ; 6.8".
        /// </summary>
        private void Prop(string name, OCgp_Pnt2d point2D)
        {
            Prop(name, $"{Math.Round(point2D.X(),1)} ; {Math.Round(point2D.Y(),1)}");
        }

        private void Prop(string name, OCgp_Pnt pnt)
        {
            Prop(name, $"{Math.Round(pnt.X(), 1)} ; {Math.Round(pnt.Y(), 1)} ; {Math.Round(pnt.Z(), 1)}");
        }
        
        private void Prop(String name, double value)
        {
            infoText.Prop(name, value, 3);
        }

        private void Prop(String name, double value, String unit)
        {
            infoText.Prop(name, Math.Round(value, 1), unit);
        }

        private void AddO(String name, object value)
        {
            infoText.AddO(name, value);
        }

        /// <summary>
        /// Toggles playback; the button text shows which action a click will take next.
        /// </summary>
        private void buttonAnimate_Click(object sender, EventArgs e)
        {
            if (IsAnimating())
            {
                StopAnimation();
                return;
            }

            StartAnimation();
        }

        /// <summary>
        /// Starting at or past the last point restarts from the first point, so a finished run can
        /// be replayed with one click.
        /// </summary>
        private void StartAnimation()
        {
            buttonAnimate.Text = "Stop Animate";
            if (AnimationState.CurrentIndex >= AllPoints.Count - 1)
                AnimationState.CurrentIndex = 0;
            Timer.Enabled = true;
        }

        private void StopAnimation()
        {
            buttonAnimate.Text = "Animate";
            Timer.Enabled = false;
        }

        /// <summary>
        /// The timer's Enabled flag is the only record of whether playback is on.
        /// </summary>
        private bool IsAnimating()
        {
            return Timer.Enabled;
        }

        /// <summary>
        /// Maps the slider percentage back to an index, e.g. 25 with 1000 points gives 250. At 100
        /// it gives 1000, which Animate then clamps to 999.
        /// </summary>
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            if (IsInUpdate())
                return;

            double val = (trackBar1.Value / 100.0) * AllPoints.Count;
            AnimationState.CurrentIndex = (int)val;
            Animate();
        }

        private bool IsInUpdate()
        {
            return _update > 0;
        }

        /// <summary>
        /// Steps one point; Animate clamps the index at either end.
        /// </summary>
        private void buttonPlus_Click(object sender, EventArgs e)
        {
            AnimationState.CurrentIndex++;
            Animate();
        }

        private void buttonMin_Click(object sender, EventArgs e)
        {
            AnimationState.CurrentIndex--;
            Animate();
        }

        private void trackBarSpeed_Scroll(object sender, EventArgs e)
        {
        }

        private void buttonGCode_Click(object sender, EventArgs e)
        {
            ShowGCodeDlg();
        }

        /// <summary>
        /// Shows the full G-code text in a modal dialog.
        /// </summary>
        private void ShowGCodeDlg()
        {
            var dlg = new FormGCode();
            dlg.GCode = PostResult.GCode;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Moves the animation to the point linked to the selected row. It runs only for user
        /// selections (UpdateUI mutes it), only for rows in PointsIndices, and only when the index
        /// would actually change.
        /// </summary>
        private void listViewGCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsInUpdate())
                return;
            if(PostResult !=null && listViewGCode.SelectedIndices.Count>0)
            {
                int sliPos = listViewGCode.SelectedIndices[0];
                if(PostResult.PointsIndices.ContainsKey(sliPos))
                {
                    int animationIndex = PostResult.PointsIndices[sliPos];
                    if(animationIndex != AnimationState.CurrentIndex)
                    {
                        AnimationState.CurrentIndex = animationIndex;
                        Animate();
                    }
                }
            }
        }

        /// <summary>
        /// Owner-draws each row: the normal background and focus rectangle, a blue gradient over
        /// selected rows, and then the text.
        /// </summary>
        private void listViewGCode_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();
            if (e.Item.Selected)
            {
                // Create the gradient.
                using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(
                    e.Bounds, Color.LightBlue, Color.Blue,
                    System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
                {
                    // Draw the background.
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }

            // Draw the text.
            e.DrawDefault = false;
            e.DrawText();
        }

        private void listViewGCode_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Jumps to the start of the previous contour, wrapping to the last one. With no current
        /// contour, IndexOf gives -1, so the index becomes -2 and wraps to the last.
        /// </summary>
        private void buttonPrevContour_Click(object sender, EventArgs e)
        {
            PathResult cpThis = GetCurrentPathResult();
            int index = CamTraject.PathResults.IndexOf(cpThis) - 1;
            if (index < 0)
                index = CamTraject.PathResults.Count - 1;
            PathResult cpPrev = CamTraject.PathResults[index];
            AnimationState.CurrentIndex = cpPrev.StartPointIndex;
            Animate();
        }

        /// <summary>
        /// Jumps to the start of the next contour, wrapping to the first. With no current contour,
        /// IndexOf gives -1, so the index becomes 0.
        /// </summary>
        private void buttonNextContour_Click(object sender, EventArgs e)
        {
            PathResult cpThis = GetCurrentPathResult();
            int index = CamTraject.PathResults.IndexOf(cpThis) + 1;
            if (index >= CamTraject.PathResults.Count)
                index = 0;
            PathResult cpPrev = CamTraject.PathResults[index];
            AnimationState.CurrentIndex = cpPrev.StartPointIndex;
            Animate();
        }

        private void trackBarSpeed_Scroll_1(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Maps slider position 0..100 linearly onto a 600..1 ms tick interval, e.g. 0 gives 600,
        /// 100 gives 1 and 50 gives 301.
        /// </summary>
        private void trackBarSpeed_ValueChanged(object sender, EventArgs e)
        {
            if (Timer == null || IsInUpdate())
                return;
            var minInterval = 1;
            var maxInterval = 600;

            var pos = trackBarSpeed.Value;
            var interval = maxInterval - pos * (maxInterval - minInterval) / 100;
            Timer.Interval = interval;
        }
    }
}
