/*
 * Lets the user turn an imported shape into a straight tube frame. The user picks the shape, then
 * picks one cylindrical face or two planar faces. The prism axis comes from that cylinder or from
 * the line where the two planes meet. The shape's cross-section is detected at a track bar
 * position along the axis and checked as solid (one wire) or hollow (two wires). Clicks and
 * control callbacks feed UpdateFaceIntersection, which rebuilds prismInfo and crossSection and
 * then calls UpdateResult to refresh visuals and panel. The update counter makes control callbacks
 * return early while code itself is setting control values.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static SOLSAREL.AppFrameWork.CategoryNames;

namespace SOLSAREL.ImportView
{
    internal class ToolUniformProfileDetection : ImportToolBase
    {
        /// <summary>
        /// Prism found from the active shape and the face axis; null while no axis exists.
        /// GetXValue and the track bar enabling depend on it.
        /// </summary>
        PrismInfo prismInfo;
        /// <summary>
        /// Cross-section at the current X; set and cleared together with prismInfo. Check,
        /// PlaceCenterAtGeometry and Apply read its own PrismInfo.
        /// </summary>
        CrossSectionInfo crossSection;
        Button buttonSelectShape;
        UiVBuilder groupFace;
        private Button buttonFace1;
        private Button buttonFace2;
        private UnitTextBox unitTextBoxface2;
        private Button buttonPlaceAtCenter;
        private UiVBuilder groupBoxProfileType;
        private RadioButton radioButtonHollow;
        private RadioButton radioButtonSolid;
        private RichTextInfoControl infoCtrl;
        private ProfileView profileView;
        private Button buttonApply;
        private TrackBar trackBarXPos;
        /// <summary>
        /// Face 1 (blue) and face 2 (green). Their Offset values shift the faces before the axis is
        /// computed.
        /// </summary>
        private FaceVisuals faceVisuals1;
        private FaceVisuals faceVisuals2;
        private ShapeVisuals hoverFace;
        ImportItem activeItem;
        /// <summary>
        /// Decides what a click in the view does: pick a shape, pick face 1, pick face 2, or
        /// nothing.
        /// </summary>
        SelectionType selectionType = SelectionType.None;
        CrossSectionPlane crossSectionVisuals;
        /// <summary>
        /// While this counter is in an update, the text box, radio button and track bar handlers
        /// return at once. Values set by code therefore do not start another recomputation.
        /// </summary>
        UpdateCounter update = new UpdateCounter();
        private UnitTextBox unitTextBoxface1;
        /// <summary>
        /// Each entry gets UpdateVisuals(crossSection) in UpdateResult. The plane is also kept in
        /// crossSectionVisuals so scrolling can move it without a full recompute.
        /// </summary>
        List<ProfileVisuals> profileVisuals = new List<ProfileVisuals>();
        public ToolUniformProfileDetection(IViewToolContext context)
            : base(context)
        {
            Name = "Cut steel beams with rotary machine";
            Id = "ToolUniformProfileDetection";
            
            //Category 
            ToolCategory.TabName = CategoryNames.Frame;
            ToolCategory.PanelName = CategoryNames.SpecialTubes;
            ToolCategory.ImageIndex = ImageIndices.ProfileDetect;
            ImageIndex = ImageIndices.ProfileDetect;

            crossSectionVisuals = new CrossSectionPlane(RootVisuals);
            profileVisuals.Add(new CrossSection(RootVisuals));
            profileVisuals.Add(new CenterLine(RootVisuals));
            profileVisuals.Add(crossSectionVisuals);

            faceVisuals1 = new FaceVisuals(RootVisuals, Color.Blue);
            faceVisuals2 = new FaceVisuals(RootVisuals, Color.Green);
            hoverFace = new ShapeVisuals(RootVisuals, Color.Aqua, 0.3);
            MakePanel();
        }

        /// <summary>
        /// Dropping the active item restores its transparency and clears the tool's gray face
        /// visuals before the listener is released.
        /// </summary>
        public override void OnMouseListenerDeactivate()
        {
            SetActiveItem(null);
            SetSelectionMode(SelectionType.None);
            base.OnMouseListenerDeactivate();
        }

        /// <summary>
        /// Each activation starts from a clean state: no selection, no active item and zero
        /// offsets.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();
            SelectionMgr.UnSelectAll();
            SetActiveItem(null);
            SetSelectionMode(SelectionType.Shape);
            unitTextBoxface1.Value = 0;
            unitTextBoxface2.Value = 0;
            // With exactly one item in the model, that item is taken at once and face 1 picking
            // starts. SetActiveItem resets the mode to None, so the mode is set after it.
            if (Model.Count == 1)
            {
                buttonSelectShape.Visible = false;
                SetActiveItem(ImportModel.FirstChild());
                SetSelectionMode(SelectionType.Face1);
            }
            else
            {
                buttonSelectShape.Visible = false;
                SetSelectionMode(SelectionType.Shape);       
            }
        }
        void MakePanel()
        {
            // Building the panel runs inside an update, so any callbacks fired while initial
            // values are set are ignored.
            update.BeginUpdate();
            MakeToolPanel(ImportToolContext.AppContext.Images);

            buttonSelectShape = uiBuilder.AddButton("Select a shape", SelectShape, 35, 26);
            groupFace = uiBuilder.AddGroupBox("Select offset faces", 170);
            buttonFace1 = groupFace.AddButton("Select Face 1", SelectFace1, 23, 25);
            buttonFace2 = groupFace.AddButton("Select Face 2", SelectFace2, 23, 26);
            uiBuilder.SetToolTip(buttonFace1, "Select a planer face1");
            uiBuilder.SetToolTip(buttonFace2, "Select a planer face2 that is normal to face1");
            unitTextBoxface1 = groupFace.AddUnitLengthBox("Offset Of Face1", OffsetFace1Changed, 0);
            unitTextBoxface1.Value = 0;
            unitTextBoxface2 = groupFace.AddUnitLengthBox("Offset Of Face2", OffsetFace2Changed, 0);
            unitTextBoxface2.Value = 0;

            buttonPlaceAtCenter = groupFace.AddButton("Place center at middle of geometry", PlaceCenterAtGeometry, ImageIndices.BlueRound, 26);


            groupBoxProfileType = uiBuilder.AddGroupBox("Profile Type", 60);
            radioButtonHollow = groupBoxProfileType.AddRadioButton("Hollow Profile", OnProfileTypeChanged, false);
            radioButtonSolid = groupBoxProfileType.AddRadioButton("Solid Profile", OnProfileTypeChanged, true);

            infoCtrl = uiBuilder.AddInfoControl(100);
            infoCtrl.NameLength = 20;
            // The track bar spans 0..100 and starts at 50, the middle of the prism length. Scroll
            // only moves the preview plane; MouseUp recomputes the section.
            UiVBuilder g = uiBuilder.AddGroupBox("Detection location X", 50);
            trackBarXPos = new TrackBar();
            trackBarXPos.Maximum = 100;
            trackBarXPos.Minimum = 0;
            trackBarXPos.Value = 50;
            trackBarXPos.TickStyle = TickStyle.None;
            trackBarXPos.MouseDown += TrackBarXPos_MouseDown;
            trackBarXPos.MouseUp += TrackBarXPos_MouseUp;
            trackBarXPos.Scroll += TrackBarXPos_Scroll;
            g.AddControl(trackBarXPos, 40);

            profileView = new ProfileView();
            uiBuilder.AddControl(profileView, 60);
            profileView.GridVisible = false;

            buttonApply = uiBuilder.AddButton("Make Job", Apply, ImageIndices.Apply, 26);

            update.EndUpdate();
        }

        /// <summary>
        /// Works out offsets that move the face axis onto the mid axis of the detected prism. The
        /// axis is taken without offsets so the results are absolute distances from the picked
        /// faces. Both locations are mapped into the local frame of that axis, and their X and Y
        /// differences become the face 1 and face 2 offsets. Example: a mid axis at local (5, 3)
        /// gives offsets 5 and 3.
        /// </summary>
        private void PlaceCenterAtGeometry()
        {
            if (Check().IsValid)
            {
                var face1 = GetIntersectionAxis(false);
                if (face1 == null)
                {
                    return;
                }

                // The mid axis comes from the cross-section's prism, so the method needs a valid
                // Check result.
                var axis = crossSection.PrismInfo.AxisAtMid;
                var trsf = new OCgp_Trsf();
                trsf.SetDisplacement(face1.To3D(), new OCgp_Ax3());
                var loc1 = face1.Location().Transformed(trsf);
                var loc2 = axis.Location().Transformed(trsf);
                var ddx = loc2.X() - loc1.X();
                var ddy = loc2.Y() - loc1.Y();
                unitTextBoxface1.Value = ddx;
                unitTextBoxface2.Value = ddy;
            }
        }

        /// <summary>
        /// Shifts face 2 by the typed offset and recomputes the axis, prism and section.
        /// </summary>
        private void OffsetFace2Changed()
        {
            if (update.IsInUpdate)
            {
                return;
            }

            faceVisuals2.Offset = unitTextBoxface2.Value;
            UpdateFaceIntersection();
        }

        /// <summary>
        /// An axis yields a new prism from the active shape, with the section taken at the current
        /// track bar position. No axis clears both. Faces are cleared whenever the active item
        /// changes, so an axis implies an active item.
        /// </summary>
        private void UpdateFaceIntersection()
        {
            var axis = GetIntersectionAxis();
            if (axis != null)
            {
                prismInfo = ProfileDetection.GetPrismInfo(activeItem.GetShape(), axis);
                crossSection = ProfileDetection.CrossSection(prismInfo, GetXValue());
            }
            else
            {
                prismInfo = null;
                crossSection = null;
            }
            UpdateResult();
        }

        /// <summary>
        /// Returns the cylinder under a face's surface, looking through a rectangular trimmed
        /// surface to its basis. Null input or any other surface type gives null.
        /// </summary>
        OCGeom_CylindricalSurface GetCylindricalSurface(OCGeom_Surface surface)
        {
            if (surface == null)
            {
                return null;
            }

            if (surface is OCGeom_CylindricalSurface cylinder)
            {
                return cylinder;
            }

            if (surface is OCGeom_RectangularTrimmedSurface rect)
            {
                return rect.BasisSurface() as OCGeom_CylindricalSurface;
            }

            return null;
        }

        /// <summary>
        /// A cylindrical face 1 takes precedence: its own axis is returned and face 2 is ignored.
        /// Otherwise both planes are needed and must meet in exactly one line at tolerance 0.001.
        /// Parallel planes give no line and so null. The axis takes its location and direction from
        /// that line and its X direction from face 1's normal. Passing false uses the faces without
        /// their offsets.
        /// </summary>
        OCgp_Ax2 GetIntersectionAxis(bool offset = true)
        {
            var cyl1 = GetCylindricalSurface(faceVisuals1.GetSurface(offset));
            if (cyl1 != null)
            {
                return cyl1.Position().Ax2();
            }

            var plane1 = faceVisuals1.GetPlane(offset);
            var plane2 = faceVisuals2.GetPlane(offset);
            if (plane1 == null || plane2 == null)
            {
                return null;
            }
            var inter = new OCGeomAPI_IntSS(plane1, plane2, 0.001);
            
            if (inter.IsDone() && inter.NbLines() == 1)
            {
                if (inter.Line(1) is OCGeom_Line line)
                {
                    var linePos = line.Position();
                    var normal1 = faceVisuals1.Normal;

                    return new OCgp_Ax2(linePos.Location(), linePos.Direction(), normal1);
                }
            }
            return null;
        }

        /// <summary>
        /// Shifts face 1 by the typed offset and recomputes everything that depends on it.
        /// </summary>
        private void OffsetFace1Changed()
        {
            if (update.IsInUpdate)
            {
                return;
            }

            faceVisuals1.Offset = unitTextBoxface1.Value;
            UpdateFaceIntersection();
        }

        private void SelectFace2()
        {
            SetSelectionMode(SelectionType.Face2);
        }

        private void SelectFace1()
        {
            SetSelectionMode(SelectionType.Face1);
        }

        /// <summary>
        /// Button images depend on the mode, so they are refreshed at once.
        /// </summary>
        void SetSelectionMode(SelectionType selection)
        {
            selectionType = selection;
            UpdateButtonState();
        }
        /// <summary>
        /// Only the Check outcome changes here, since wire count rules differ per profile type. The
        /// geometry is not recomputed.
        /// </summary>
        void OnProfileTypeChanged()
        {
            if (update.IsInUpdate)
            {
                return;
            }
            UpdateResult();
        }

        /// <summary>
        /// Once a drag ends, the section is fully recomputed at the new X. With no prism, GetXValue
        /// would have no length to scale, so nothing happens.
        /// </summary>
        private void TrackBarXPos_MouseUp(object sender, MouseEventArgs e)
        {
            if (update.IsInUpdate)
            {
                return;
            }
            if (prismInfo == null)
            {
                return;
            }
            UpdateFaceIntersection();
        }

        private void TrackBarXPos_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Live preview while dragging: only the plane visual moves, and crossSection keeps its old
        /// X until mouse up.
        /// </summary>
        private void TrackBarXPos_Scroll(object sender, System.EventArgs e)
        {
            if (update.IsInUpdate)
            {
                return;
            }
            if (crossSection == null)
            {
                return;
            }

            View.BeginUpdate();
            var xValue = GetXValue();
            crossSectionVisuals.UpdateX(xValue);
            View.EndUpdate();
        }

        /// <summary>
        /// Maps the track bar value linearly onto the prism length. Example: length 600 and value
        /// 25 on 0..100 gives 600 * 25 / 100 = 150. Needs prismInfo to be non-null.
        /// </summary>
        double GetXValue()
        {
            double max = trackBarXPos.Maximum;
            double min = trackBarXPos.Minimum;
            var xPosRange = max - min;
            double xPosRel = trackBarXPos.Value;

            var xValue = prismInfo.Length * (xPosRel - min) / xPosRange;
            return xValue;
        }

        /// <summary>
        /// Inverse of GetXValue, truncated to an int. Example: XValue 151 of length 600 gives
        /// 25.17, stored as 25. It relies on crossSection being non-null whenever prismInfo is.
        /// </summary>
        void UpdateTrackbarValue()
        {
            if (prismInfo != null)
            {
                double max = trackBarXPos.Maximum;
                double min = trackBarXPos.Minimum;
                var xPosRange = max - min;
                var value = min + xPosRange * crossSection.XValue / prismInfo.Length;
                trackBarXPos.Value = (int)value;
            }
            else
            {
                trackBarXPos.Value = 0;
            }
        }
        /// <summary>
        /// In a face mode, the face under the cursor is highlighted in translucent aqua as a pick
        /// preview.
        /// </summary>
        public override void OnViewMouseMove(MouseListenerParams param)
        {
            base.OnViewMouseMove(param);
            if (IsFaceSelecting())
            {
                hoverFace.Shape = GetSelectedFace();
            }
            else
            {
                hoverFace.Shape = null;
            }
        }

        bool IsFaceSelecting()
        {
            return selectionType == SelectionType.Face1 ||
                    selectionType == SelectionType.Face2;
        }
        /// <summary>
        /// Shape mode takes the object under the click, which may be null and so clears the active
        /// item. In a face mode, a hit stores the face, ends face picking and recomputes. A miss
        /// keeps the mode so the user can click again.
        /// </summary>
        public override void OnViewMouseClick(MouseListenerParams param)
        {
            if (selectionType == SelectionType.Shape)
            {
                var item = View.LookupSelectedObject<ImportItem>();
                SetActiveItem(item);
            }
            else
            {
                if (selectionType == SelectionType.Face1)
                {
                    if (SetFace(faceVisuals1, GetSelectedFace()))
                    {
                        SetSelectionMode(SelectionType.None);
                        UpdateFaceIntersection();
                    }
                }
                else if (selectionType == SelectionType.Face2)
                {
                    if (SetFace(faceVisuals2, GetSelectedFace()))
                    {
                        SetSelectionMode(SelectionType.None);
                        UpdateFaceIntersection();
                    }
                    base.OnViewMouseClick(param);
                }
            }
            hoverFace.Shape = null;
            UpdateButtonState();
        }

        /// <summary>
        /// Stores the face even when it is null, which clears an earlier pick. The return value
        /// tells whether the click hit a face.
        /// </summary>
        bool SetFace(FaceVisuals faceVisuals, OCTopoDS_Face face)
        {
            faceVisuals.Face = face;
            return face != null;
        }

        OCTopoDS_Face GetSelectedFace()
        {
            return View.GetSelectedFace();
        }

        /// <summary>
        /// Acts only when the item really changes. It clears the tool's visuals, results and both
        /// faces, and returns the old item to transparency 0. The new item gets transparency 1, and
        /// its faces are drawn gray in the tool's own visuals. The closing UpdateFaceIntersection
        /// sees no faces, so it clears the results and refreshes the panel.
        /// </summary>
        void SetActiveItem(ImportItem item)
        {
            if (activeItem != item)
            {
                var visuals = GetOrCreateVisuals(this);
                visuals.Clear();
                prismInfo = null;
                crossSection = null;
                faceVisuals1.Face = null;
                faceVisuals2.Face = null;
                hoverFace.Shape = null;
                
                                
                if (activeItem != null)
                {
                    activeItem.Transparency = 0;
                    activeItem = null;
                }
                activeItem = item;
                if (activeItem != null)
                {
                    activeItem.Transparency = 1;
                    var shape = activeItem.GetShape();
                    selectionType = SelectionType.None;

                    visuals.AddShapes(shape.Faces(), Color.Gray, 0.9);
                    visuals.Show();
                }
                UpdateFaceIntersection();
            }
            UpdateButtonState();
        }

        /// <summary>
        /// Refreshes visuals, profile view, info panel, track bar and buttons in one batch. The
        /// counter keeps the track bar update from being handled as a user change, and the view
        /// redraw waits until the end.
        /// </summary>
        void UpdateResult()
        {
            update.BeginUpdate();
            View.BeginUpdate();
            foreach (var visuals in profileVisuals)
            {
                visuals.UpdateVisuals(crossSection);
            }

            UpdateProfileView();
            UpdateInfoPanel();
            UpdateTrackbarValue();
            UpdateButtonState();
            View.EndUpdate();
            update.EndUpdate();
        }

        void UpdateProfileView()
        {
            if (profileView != null)
            {
                if (crossSection != null)
                {
                    profileView.ShowProfile(ProfileDetection.MakeProfile(crossSection), true);
                }
                else
                {
                    profileView.ShowProfile(null, false);
                }
            }
        }
        /// <summary>
        /// A section is valid only if it exists, has a face, and has one wire for a solid profile
        /// or two for a hollow one. Switching the profile type can therefore flip validity on the
        /// same geometry.
        /// </summary>
        CheckResult Check()
        {
            if (crossSection == null)
            {
                return new CheckResult("No crosssection found");
            }
            if (crossSection.Face == null)
            {
                return new CheckResult("No valid cross section found");
            }
            if (IsSolidProfileType())
            {
                if (crossSection.Wires.Count != 1)
                {
                    return new CheckResult("Expect a single wire for a solid profile");
                }
            }
            else
            {
                if (crossSection.Wires.Count != 2)
                {
                    return new CheckResult("Expect 2 wire's for a hollow profile");
                }
            }

            return new CheckResult();
        }

        /// <summary>
        /// An invalid section shows only its warning. Otherwise prism width and height, section X
        /// and wire count are listed.
        /// </summary>
        private void UpdateInfoPanel()
        {
            infoCtrl.Clear();
            var check = Check();
            if (!check.IsValid)
            {
                infoCtrl.PropWarning(check.ErrDescription, "");
                return;
            }
            infoCtrl.Head("Profile information");
            infoCtrl.PropLenght("Width", prismInfo.Width);
            infoCtrl.PropLenght("Height", prismInfo.Height);
            infoCtrl.PropLenght("X", crossSection.XValue);
            infoCtrl.Prop("Number of wires", (double)crossSection.Wires.Count, 3);
            infoCtrl.PropOk("Profile detection", "Correct");
        }

        bool IsSolidProfileType()
        {
            return radioButtonSolid.Checked;
        }
        private void SelectShape()
        {
            SetSelectionMode(SelectionType.Shape);
        }

        /// <summary>
        /// Place at center and Make Job need a valid section. The track bar and profile type need a
        /// prism, and the face group needs an active item. Each button shows the select image while
        /// its mode is active, the apply image once its step is done, and no image otherwise.
        /// </summary>
        void UpdateButtonState()
        {
            var check = Check();
            buttonPlaceAtCenter.Enabled = check.IsValid;
            buttonApply.Enabled = check.IsValid;
            trackBarXPos.Enabled = prismInfo != null;
            groupBoxProfileType.ParentControl.Enabled = prismInfo != null;
            groupFace.ParentControl.Enabled = activeItem != null;

            var select = GetAppImage(1);
            var apply = GetAppImage(ImageIndices.Apply);
            if (selectionType == SelectionType.Shape)
            {
                buttonSelectShape.Image = select;
            }
            else
            {
                buttonSelectShape.Image = activeItem == null ? null : apply;
            }
            if (selectionType == SelectionType.Face2)
            {
                buttonFace2.Image = select;
            }
            else
            {
                buttonFace2.Image = faceVisuals2.Face == null ? null : apply;
            }
            if (selectionType == SelectionType.Face1)
            {
                buttonFace1.Image = select;
            }
            else
            {
                buttonFace1.Image = faceVisuals1.Face == null ? null : apply;
            }
        }
        /// <summary>
        /// Undo or redo can change the model, so the active item and its faces are dropped.
        /// </summary>
        protected override void OnCommandManagerUndoRedo()
        {
            base.OnCommandManagerUndoRedo();

            SetActiveItem(null);
            SetSelectionMode(SelectionType.None);
        }
        /// <summary>
        /// Runs only from Make Job, which is enabled only for a valid section. The tube runs from
        /// the axis origin for the prism length along the axis direction, oriented by the axis Y
        /// direction. The new frame item replaces the active item, or its nearest FrameItem
        /// ancestor, and keeps that item's name and file name. The tool then releases the item,
        /// creates CAM jobs for the new frame and closes.
        /// </summary>
        void Apply()
        {
            var pi = crossSection.PrismInfo;
            var profile = ProfileDetection.MakeProfile(crossSection);

            var shape = pi.Shape;
            var axis = pi.Axis;

            var pnt = axis.Location();
            var pnt2 = pnt.Translated(axis.Direction().ToVec(pi.Length));
            var dir = axis.YDirection();
            
            //Straight
            var part = new FETubeStraightPart(pnt, pnt2, dir, shape, profile);
            part.Name = activeItem.Name;

            //FeatureBased
            var frame = FEFrameMaker.MakeFrameFromPart(part);
            frame.Name = activeItem.Name;
            var new4 = new FrameItem(frame);
            ImportItem toReplace = activeItem;
            var parent = toReplace.AncestorOfType<FrameItem>();
            if (parent != null)
            {
                toReplace = parent;
            }
            new4.Name = toReplace.Name;
            new4.FileName = toReplace.FileName;

            var repl = new ReplaceCommand(toReplace, new4, "Make beam");
            Execute(repl);
            SetActiveItem(null);
            ImportView.MakeCamJobs(new ImportItem[] { new4 });
            CloseThis();
        }
        /// <summary>
        /// Result of Check: the parameterless constructor means valid, and the string constructor
        /// carries the reason for invalid.
        /// </summary>
        class CheckResult
        {
            public CheckResult(string errDescription)
            {
                ErrDescription = errDescription;
                IsValid = false;
            }

            public CheckResult()
            {
                IsValid = true;
            }

            public string ErrDescription { get; }
            public bool IsValid { get; }
        }
        /// <summary>
        /// None means a click in the view picks nothing.
        /// </summary>
        enum SelectionType
        {
            Shape,
            Face1,
            Face2,
            None
        }
    }
}
