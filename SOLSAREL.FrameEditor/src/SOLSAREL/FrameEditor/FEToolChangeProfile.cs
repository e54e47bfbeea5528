/*
 * Provides an editor tool that changes the profile of whole tubes or the bend radius of chosen
 * bends to match the tool selected in the bend tool library. Clicks are routed by the current
 * selection mode into either the selected frames list or the selected bends list. Each entry in
 * those lists carries a red ghost preview of its result, which is rebuilt whenever the library
 * selection changes. Panel buttons switch modes and carry the selection across, widen the
 * selection to items with the same profile, open the profile picker and apply. Applying sends
 * frames to FrameUpdater.ChangeProfile, or rebuilds each affected bent tube and replaces its frame
 * through a single batch command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;

using SOLSAREL.AppFrameWork;
using SOLSAREL.Dxf;
using SOLSAREL.Model.UI;
using SOLSAREL.ModelUI;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using SOLSAREL.Units;

using WindMill.StructStorage;

namespace SOLSAREL.FrameEditor
{
    class FEToolChangeProfile : VelviZa.FrameEditor.Tools.FETool
    {
        /// <summary>
        /// Created once in the constructor and returned by GetPanel; UpdateUI rewrites its list
        /// view and button states.
        /// </summary>
        private FEToolChangeProfileUI panel;
        /// <summary>
        /// Decides which list clicks, previews, the list view and Apply work on; SelectBends
        /// converts the selection and empties the list it leaves.
        /// </summary>
        enum SelectionMode
        {
            Frames,
            Bends
        }

        /// <summary>
        /// Reset to Frames on every activation, so the tool always starts in tube mode.
        /// </summary>
        SelectionMode selectionMode = SelectionMode.Frames;

        private ListView ListViewProfile
        {
            get
            {
                return panel.ListViewProfile;
            }
        }

        /// <summary>
        /// Kept in selection order; the first entry is the reference for profile comparison and for
        /// the details shown in the list view.
        /// </summary>
        List<FEFrame> selectedFrames = new List<FEFrame>();
        List<FETubeBendPart> selectedBends = new List<FETubeBendPart>();

        public FEToolChangeProfile(IViewToolContext context)
            : base(context)
        {
            this.Name = TR.Translate("Modify Profile");
            this.Id = "modprof";

            this.ToolCategory.TabName = CategoryNames.Tube;
            this.ToolCategory.PanelName = CategoryNames.ModifyTube;
            this.ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;

            this.ImageIndex = ImageIndices.CutTubeTool;

            this.panel = new FEToolChangeProfileUI();

            // Each button is wired to one action; the Apply action picks its work by mode.
            AddClickAction(panel.ButtonSelectProfile, this.SelectProfile);
            AddClickAction(panel.ButtonSelectBends, this.SelectBends);
            AddClickAction(panel.ButtonSelectAllSameProfile, this.SelectAllSameProfile);
            AddClickAction(panel.ButtonApply, this.Apply);
        }

        /// <summary>
        /// The shared selection is emptied on every change because the tool keeps its own lists;
        /// UseSelectedFrames reads the manager's frames only once, at activation.
        /// </summary>
        protected override void OnSelectionManagerChanged()
        {
            base.OnSelectionManagerChanged();

            SelectionMgr.UnSelectAll();
        }

        private void Apply()
        {
            if (selectionMode == SelectionMode.Bends)
            {
                this.ApplySelectedBends();
                return;
            }

            this.ApplyActiveProfile();
        }

        /// <summary>
        /// Both handlers run inside one view update, and UpdateUI follows so the list view and the
        /// Apply button reflect the new counts.
        /// </summary>
        public override void OnViewMouseClick(MouseListenerParams param)
        {
            View.BeginUpdate();

            if (selectionMode == SelectionMode.Frames)
            {
                HandleFrameSelection(param);
            }
            else
            {
                HandleBendSelection(param);
            }

            View.EndUpdate();

            UpdateUI();

            base.OnViewMouseClick(param);
        }

        /// <summary>
        /// A plain click replaces the bend selection, while Ctrl or Shift adds to it. Clicking a
        /// straight segment toggles every bend of that tube. For example, with bend 1 of three
        /// selected, a Ctrl-click on a straight part deselects 1 and selects 2 and 3.
        /// </summary>
        private void HandleBendSelection(MouseListenerParams param)
        {
            base.OnViewMouseClick(param);

            // Null unless the frame under the mouse is a single bent tube, and a plain click still
            // clears the selection in that case.
            var bentTube = FindBendedTube(param);

            View.BeginUpdate();

            if (!param.Ctrl && !param.Shift)
            {
                this.UnselectAllBends();
            }

            if (bentTube != null)
            {
                var part = GetNearPart(bentTube, param);

                if (part is FETubeStraightPart)
                {
                    foreach (var item in bentTube.BendParts)
                    {
                        ToggleBendSelection(item);
                    }
                }
                else
                {
                    var bendPart = part as FETubeBendPart;
                    ToggleBendSelection(bendPart);
                }
            }

            View.EndUpdate();
        }

        /// <summary>
        /// Toggling the first entry removes it, so each pass shrinks the list by one until it is
        /// empty. The ghosts are removed along the way, and a foreach over the list would fail as
        /// it changes.
        /// </summary>
        private void UnselectAllBends()
        {
            while (selectedBends.Count > 0)
            {
                this.ToggleBendSelection(selectedBends.First());
            }
        }

        /// <summary>
        /// The Contains check keeps each bend in the list only once; a second click on the same
        /// bend drops the bend and its ghost.
        /// </summary>
        private void ToggleBendSelection(FETubeBendPart bendPart)
        {
            if (selectedBends.Contains(bendPart))
            {
                selectedBends.Remove(bendPart);
                RemoveBendVisuals(bendPart);
            }
            else
            {
                selectedBends.Add(bendPart);
                AddBendVisuals(bendPart);
            }
        }

        private void AddBendVisuals(FETubeBendPart bendPart)
        {
            var visuals = GetOrCreateVisuals(bendPart);

            UpdateBentPreviewShapes(bendPart);
            visuals.Show();
        }

        /// <summary>
        /// The GHOST node is cleared and refilled using the selected library tool's CLR. This must
        /// run again whenever that selection changes, which the parameterless overload does for all
        /// selected bends.
        /// </summary>
        private void UpdateBentPreviewShapes(FETubeBendPart bendPart)
        {
            double radius = this.GetRadius();

            var visuals = GetOrCreateVisuals(bendPart);

            var vn = visuals.GetOrCreateNodeByName("GHOST");
            vn.Clear();

            var ghostShape = BendedTubePartMaker.MakeNewbendShape(bendPart, radius);

            vn.AddShape(ghostShape, Color.Red, 0d);

            vn.Show();
        }

        /// <summary>
        /// The library's selected CLR is the radius used both for the preview and for the applied
        /// change.
        /// </summary>
        private double GetRadius()
        {
            double radius = BendToolsLibrary.Instance.Selected.CLR;
            return radius;
        }

        private void RemoveBendVisuals(FETubeBendPart bendPart)
        {
            var visuals = GetOrCreateVisuals(bendPart);
            visuals.Remove();
        }

        /// <summary>
        /// The frame is looked up through the tool's visualizer first, then through the view. A
        /// plain click on empty space clears the selection, and Ctrl or Shift keep it.
        /// </summary>
        private void HandleFrameSelection(MouseListenerParams param)
        {
            var frameUnderMouse = Visualizer.LookupSelectedObject<FEFrame>();
            if (frameUnderMouse == null)
            {
                frameUnderMouse = View.LookupSelectedObject<FEFrame>();
            }

            bool shift = param.Ctrl || param.Shift;

            if (frameUnderMouse != null)
            {
                if (!shift)
                {
                    this.UnselectAllFrames();
                }

                this.ToggleFrameSelection(frameUnderMouse);
            }
            else
            {
                if (!shift)
                {
                    this.UnselectAllFrames();
                }
            }
        }

        private void ToggleFrameSelection(FEFrame frame)
        {
            // A null frame is ignored. UpdateUI runs after every real toggle.
            if (frame == null) return;

            if (!selectedFrames.Contains(frame))
            {
                this.AddSelectedFrame(frame);
            }
            else
            {
                this.RemoveSelectedFrame(frame);
            }

            UpdateUI();
        }

        /// <summary>
        /// Apply is enabled when the active list is non-empty. In bends mode the bends button is
        /// drawn pressed with an image, and frames mode restores it.
        /// </summary>
        private void UpdateButtonState()
        {
            if (selectionMode == SelectionMode.Bends)
            {
                bool check = AllDiesAvaialableForSelectedBends();

                panel.ButtonApply.Text = "Apply to selected Bends";
                panel.ButtonApply.Enabled = selectedBends.Count > 0;

                (panel.ButtonSelectBends as Button).Image = GetAppImage(40);
                (panel.ButtonSelectBends as Button).FlatStyle = FlatStyle.Popup;
                (panel.ButtonSelectBends as Button).ImageAlign = ContentAlignment.MiddleLeft;
            }
            else 
            {
                (panel.ButtonSelectBends as Button).FlatStyle = FlatStyle.Standard;
                panel.ButtonApply.Text = "Apply to selected Tubes";
                panel.ButtonApply.Enabled = selectedFrames.Count > 0;

                (panel.ButtonSelectBends as Button).Image = null;
            }
        }

        private void RemoveSelectedFrame(FEFrame frame)
        {
            selectedFrames.Remove(frame);
            RemoveFrameVisuals(frame);
        }

        private void AddSelectedFrame(FEFrame frame)
        {
            selectedFrames.Add(frame);

            AddFrameVisuals(frame);
        }

        private void AddFrameVisuals(FEFrame frame)
        {
            UpdateFramePreviewShapes(frame);
        }

        /// <summary>
        /// Builds the ghost with FEFrameMaker.MakeFrame from a clone of the frame's points and the
        /// selected library tool. If the maker returns null, the node stays empty but is shown, so
        /// the previous preview disappears.
        /// </summary>
        private void UpdateFramePreviewShapes(FEFrame frame)
        {
            View.BeginUpdate();

            var visuals = GetOrCreateVisuals(frame);

            var vn = visuals.GetOrCreateNodeByName("PREVIEW");
            vn.Clear();

            BendTool bendTool = BendToolsLibrary.Instance.Selected;

            FEFrame ghostFrame = FEFrameMaker.MakeFrame(frame.XyzPoints.Clone(), null, bendTool, false, frame, null);

            if (ghostFrame != null)
            {
                vn.AddShape(ghostFrame.Shape, Color.Red, 0.9);
            }

            vn.Show();

            View.EndUpdate();
        }

        private void RemoveFrameVisuals(FEFrame frame)
        {
            var visuals = GetOrCreateVisuals(frame);
            visuals.Remove();
        }

        /// <summary>
        /// Emptying both lists removes every ghost; unsubscribing stops library changes from
        /// reaching an inactive tool.
        /// </summary>
        public override void OnMouseListenerDeactivate()
        {
            this.UnselectAllFrames();
            this.UnselectAllBends();

            BendToolsLibrary.Instance.SelectedChanged -= this.Lib_SelectedChanged;

            base.OnMouseListenerDeactivate();
        }

        /// <summary>
        /// Left empty so that base selection handling does nothing; selection is done only by the
        /// click handlers.
        /// </summary>
        protected override void HandleSelection(MouseListenerParams param)
        {
        }

        /// <summary>
        /// Subscribes first, then seeds the frame list from the shared selection and refreshes the
        /// panel.
        /// </summary>
        public override void OnMouseListenerActivate()
        {
            base.OnMouseListenerActivate();

            BendToolsLibrary.Instance.SelectedChanged += this.Lib_SelectedChanged;

            selectionMode = SelectionMode.Frames;

            this.UseSelectedFrames();
            this.UpdateUI();

        }

        /// <summary>
        /// Both refresh methods check the mode themselves, so only the previews of the active list
        /// are rebuilt.
        /// </summary>
        private void Lib_SelectedChanged()
        {
            this.UpdateFramePreviewShapes();
            this.UpdateBentPreviewShapes();
        }

        /// <summary>
        /// Frames already selected in the manager are taken over and the manager is cleared. If
        /// none were selected and the document holds exactly one frame, that frame is used. With
        /// two or more frames, nothing is selected.
        /// </summary>
        private void UseSelectedFrames()
        {
            var frames = SelectionMgr.ItemsOfType<FEFrame>().ToList();

            SelectionMgr.UnSelectAll();

            if (frames.Count > 0)
            {
                foreach (var item in frames)
                {
                    AddSelectedFrame(item);
                }
            }
            else
            {
                var frame = (Document as JD2Node).ItemsOfType<FEFrame>().ToList();

                if (frame.Count == 1)
                {
                    AddSelectedFrame(frame.First());
                }
            }
        }

        /// <summary>
        /// Uses the same shrinking loop as UnselectAllBends, but batches the view update and calls
        /// UpdateUI afterwards.
        /// </summary>
        private void UnselectAllFrames()
        {
            View.BeginUpdate();

            while (selectedFrames.Count > 0)
            {
                this.RemoveSelectedFrame(selectedFrames.First());
            }

            View.EndUpdate();

            UpdateUI();
        }

        /// <summary>
        /// False for an empty list; otherwise each bend is compared with the first, so a single
        /// mismatch makes the result false.
        /// </summary>
        private bool AllSelectedBendsSameProfile()
        {
            if (selectedBends.Count == 0) return false;

            var firstProfile = selectedBends.First().Profile;

            foreach (var item in selectedBends)
            {
                if (!this.SameProfile(firstProfile, item.Profile))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True only in bends mode with at least one bend, and only if the library finds a tool for
        /// every bend's profile at the current radius.
        /// </summary>
        private bool  AllDiesAvaialableForSelectedBends()
        {
            double radius = this.GetRadius();

            if (selectionMode != SelectionMode.Bends) return false;

            if (selectedBends.Count == 0) return false;

            foreach (var item in selectedBends)
            {
                var bendtool = BendToolsLibrary.Instance.FindToolByProfileHash(item.Profile, radius);

                if (bendtool == null) return false;
            }

            return true;
        }

        /// <summary>
        /// Same rule as for bends, applied to frame profiles: an empty list gives false and any
        /// mismatch with the first frame gives false.
        /// </summary>
        private bool AllSelectedFramesSameProfile()
        {
            if (selectedFrames.Count == 0) return false;

            var firstProfile = selectedFrames.First().GetProfile();

            foreach (var item in selectedFrames)
            {
                if (!this.SameProfile(firstProfile, item))
                {
                    return false;
                }
            }

            return true;
        }

        private bool SameProfile(Profile2D profile, FEFrame frame)
        {
            var profile2 = frame.GetProfile();
            return SameProfile(profile, profile2);
        }

        /// <summary>
        /// The comparison is delegated to ProfileInfo.SameProfile on both profiles' info.
        /// </summary>
        private bool SameProfile(Profile2D p1, Profile2D p2)
        {
            if (ProfileInfo.SameProfile(p1.ProfileInfo, p2.ProfileInfo))
            {
                return true;
            }

            return false;
        }

        private void UpdateUI()
        {
            this.UpdateListView();
            this.UpdateButtonState();
        }

        /// <summary>
        /// The list is cleared and refilled on every call, then columns are sized to their headers.
        /// </summary>
        private void UpdateListView()
        {
            this.ListViewProfile.Items.Clear();

            if (selectionMode == SelectionMode.Frames)
            {
                UpdateListViewFrame();
            }
            else
            {
                UpdateListViewBends();
            }

            ListViewProfile.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        /// <summary>
        /// Details are shown only when all selected bends share a profile; otherwise a single
        /// placeholder row is shown.
        /// </summary>
        private void UpdateListViewBends()
        {
            if (selectedBends.Count == 0)
            {
                this.AddListItem("No Bends Selected");
                return;
            }

            if (this.AllSelectedBendsSameProfile())
            {
                this.AddListItems(selectedBends.First());
            }
            else
            {
                this.AddListItem("Different profile's selected");
            }
        }

        private void UpdateListViewFrame()
        {
            if (selectedFrames.Count == 0)
            {
                this.AddListItem("No Tubes Selected");
                return;
            }

            if (this.AllSelectedFramesSameProfile())
            {
                this.AddListItems(selectedFrames.First());
            }
            else
            {
                this.AddListItem("Different profile's selected");
            }
        }

        /// <summary>
        /// Rows show the bend's current tool and profile, while the red ghost shows the proposed
        /// result.
        /// </summary>
        private void AddListItems(FETubeBendPart bend)
        {
            BendTool bendTool = bend.BendTool;
            Profile2D profile = bend.GetProfile();

            AddBendListItems(bendTool);
            AddProfileListItems(profile);
        }

        private void AddListItems(FEFrame frame)
        {
            BendTool bendTool = frame.GetBendTool();
            Profile2D profile = frame.GetProfile();

            AddBendListItems(bendTool);
            AddProfileListItems(profile);
        }

        /// <summary>
        /// A null tool adds no rows, so only the profile rows appear.
        /// </summary>
        private void AddBendListItems(BendTool bendTool)
        {
            if (bendTool != null)
            {
                this.AddListItem("Die Name", bendTool.Name);
                this.AddListItem("Material Name", bendTool.MaterialName);
                this.AddListItem("Achieved CLR", bendTool.CLR);
            }
        }

        /// <summary>
        /// Round profiles get one diameter row and other types get height and width; wall thickness
        /// is always listed.
        /// </summary>
        private void AddProfileListItems(Profile2D profile)
        {
            if (profile != null)
            {
                var profInfo = profile.ProfileInfo;

                this.AddListItem("Profile Type", profInfo.ProfileType.ToString());

                if (profInfo.ProfileType == ProfileType.Round)
                {
                    this.AddListItem("OD", profInfo.Diameter);
                }
                else
                {
                    this.AddListItem("Height", profInfo.SizeY);
                    this.AddListItem("Width",  profInfo.SizeX);
                }

                this.AddListItem("Wall", profInfo.Thickness);
            }
        }

        private void AddListItem(string name, string value = "")
        {
            ListViewItem item = new ListViewItem(name);
            item.SubItems.Add(value);
            this.ListViewProfile.Items.Add(item);
        }

        /// <summary>
        /// Formats lengths through the global unit system with two decimals and units.
        /// </summary>
        private void AddListItem(string name, double lengthValue)
        {
            this.AddListItem(name, GlobalUnitSystem.ToDisplayLengthStringWithUnits(lengthValue, 2));
        }

        /// <summary>
        /// Rebuilds the bend previews and recomputes the button state.
        /// </summary>
        private void TextBoxRadius_ValueChanged()
        {
            UpdateBentPreviewShapes();
            this.UpdateButtonState();
        }

        /// <summary>
        /// Groups the selected bends by tube and asks ChangeRadiusOfBendTube for a tube rebuilt at
        /// the library radius. Every bend in the new tube then gets a tool from its own profile and
        /// radius. A new frame replaces the old one, and all replacements run as one batch. Tubes
        /// that yield null are skipped.
        /// </summary>
        private void ApplySelectedBends()
        {
            if (selectedBends.Count == 0)
            {
                MessageBox.Show("No Bends selected");
                return;
            }

            var tubes = this.CollectSelectedTubes();

            if (tubes.Count == 0) return;

            BatchCommand cmd = new BatchCommand(TR.Translate("Change radius"));

            var radius = this.GetRadius();

            foreach (var item in tubes)
            {
                FEBendedTube tube = item.Key;
                List<FETubeBendPart> partsToChange = item.Value;

                var newtube = ChangeRadiusOfBendTube.Change(tube, partsToChange, radius);

                if (newtube != null)
                {
                    newtube.SetModified();

                    // Ends up holding the tool of the last bend visited, which then becomes the
                    // library selection.
                    BendTool bendTool = null;

                    foreach (var newpart in newtube.ItemsOfTypeDeep<FETubeBendPart>())
                    {
                        var newBendtool = BendTool.GetOrCreateTool(newpart.Profile, newpart.Radius);
                        newpart.BendTool = newBendtool;

                        bendTool = newBendtool;
                    }

                    // The replace command needs the frame that owns the original tube, since
                    // frames are what the document swaps.
                    var frame = tube.AncestorOfType<FEFrame>();
                    var newframe = FEFrameMaker.MakeFrameFromBendTube(newtube, false);

                    VelviZa.FrameEditor.ReplaceItemCommand replace = new VelviZa.FrameEditor.ReplaceItemCommand(this.Document, frame, newframe);

                    cmd.AddCommand(replace);

                    if (bendTool != null)
                    {
                        BendToolsLibrary.Instance.Selected = bendTool;
                    }
                }
            }

            // Runs only if at least one tube was rebuilt. The selections are cleared afterwards
            // because the selected parts belong to the frames just replaced.
            if (cmd.Count > 0)
            {
                View.BeginUpdate();

                CommandManager.ExecuteCommand(cmd, false);

                this.UnselectAllBends();
                this.UnselectAllFrames();

                View.EndUpdate();
            }
        }

        /// <summary>
        /// Maps each bent tube to its selected bends, keeping selection order. For example, bends a
        /// and b on T1 and c on T2 give {T1:[a,b], T2:[c]}.
        /// </summary>
        internal Dictionary<FEBendedTube, List<FETubeBendPart>> CollectSelectedTubes()
        {
            var tubes = new Dictionary<FEBendedTube, List<FETubeBendPart>>();

            foreach (var item in selectedBends)
            {
                var tube = item.AncestorOfType<FEBendedTube>();

                if (!tubes.ContainsKey(tube))
                {
                    tubes.Add(tube, new List<FETubeBendPart>());
                }

                tubes[tube].Add(item);
            }

            return tubes;
        }

        private void ApplyActiveProfile()
        {
            if (selectedFrames.Count == 0)
            {
                MessageBox.Show("No Tubes selected");
                return;
            }

            // A copy is taken because UnselectAllFrames empties selectedFrames; the copy goes to
            // FrameUpdater with the library's selected tool.
            List<FEFrame> tubes = selectedFrames.ToList();

            this.UnselectAllFrames();
            this.UnselectAllBends();

            FrameUpdater.ChangeProfile(this.Document, tubes, BendToolsLibrary.Instance.Selected, null, null);
        }

        /// <summary>
        /// With frames selected, every document frame whose profile matches the first selected
        /// frame is added. With only bends selected, all bends of the matching frames are added.
        /// With both lists empty, nothing happens.
        /// </summary>
        private void SelectAllSameProfile()
        {
            View.BeginUpdate();

            if (selectedFrames.Count > 0)
            {
                var profile = selectedFrames.First().GetProfile();

                var frames = (Document as JD2Node).ItemsOfType<FEFrame>().ToList();

                foreach (var item in frames)
                {
                    if (SameProfile(profile, item) && !selectedFrames.Contains(item))
                    {
                        this.AddSelectedFrame(item);
                    }
                }
            }
            else if (selectedBends.Count > 0)
            {
                var profile = selectedBends.First().GetProfile();

                var frames = (Document as JD2Node).ItemsOfType<FEFrame>().ToList();

                foreach (var item in frames)
                {
                    if (SameProfile(profile, item))
                    {
                        AddBendsOfFrame(item);
                    }
                }
            }

            View.EndUpdate();
        }

        /// <summary>
        /// Skips bends that are already selected, so existing picks are not toggled off.
        /// </summary>
        private void AddBendsOfFrame(FEFrame frame)
        {
            foreach (var item in frame.ItemsOfTypeDeep<FETubeBendPart>())
            {
                if (!selectedBends.Contains(item))
                {
                    this.ToggleBendSelection(item);
                }
            }
        }

        /// <summary>
        /// The selection is converted before the old list is cleared, because the conversion reads
        /// that list; frames become their bends and bends become their frames.
        /// </summary>
        private void SelectBends()
        {
            View.BeginUpdate();

            if (selectionMode == SelectionMode.Frames)
            {
                this.FramesToBends();
                this.UnselectAllFrames();
                selectionMode = SelectionMode.Bends;
            }
            else
            {
                this.BendsToFrames();
                this.UnselectAllBends();
                selectionMode = SelectionMode.Frames;
            }

            View.EndUpdate();

            UpdateUI();
        }

        private void BendsToFrames()
        {
            var frames = CollectSelectedTubes();

            foreach (var item in frames.Keys)
            {
                var frame = item.AncestorOfType<FEFrame>();

                if (frame != null)
                {
                    AddSelectedFrame(frame);
                }
            }
        }

        /// <summary>
        /// Only frames made of a single bent tube contribute bends; other frames are dropped when
        /// switching modes.
        /// </summary>
        private void FramesToBends()
        {
            
            foreach (var item in selectedFrames)
            {
                if (item.IsSingleBentTube())
                {
                    AddBendsOfFrame(item);
                }
            }
        }

        /// <summary>
        /// After the profile dialog closes, only the previews of the active mode are rebuilt.
        /// </summary>
        private void SelectProfile()
        {
            CtrlTubeGrid.ShowDlg();

            UpdateFramePreviewShapes();
            UpdateBentPreviewShapes();
        }

        private void UpdateFramePreviewShapes()
        {
            View.BeginUpdate();

            if (selectionMode == SelectionMode.Frames)
            {
                foreach (var item in selectedFrames)
                {
                    this.UpdateFramePreviewShapes(item);
                }
            }

            View.EndUpdate();
        }

        private void UpdateBentPreviewShapes()
        {
            View.BeginUpdate();

            if (selectionMode == SelectionMode.Bends)
            {
                foreach (var item in selectedBends)
                {
                    this.UpdateBentPreviewShapes(item);
                }
            }

            View.EndUpdate();
        }

        public override Control GetPanel()
        {
            return panel;
        }

        /// <summary>
        /// Looks only in the view and returns a tube only for frames made of a single bent tube.
        /// </summary>
        private FEBendedTube FindBendedTube(MouseListenerParams param)
        {
            var frameUnderMouse = View.LookupSelectedObject<FEFrame>();

            if (frameUnderMouse != null && frameUnderMouse.IsSingleBentTube())
            {
                return frameUnderMouse.SingleBentTube;
            }

            return null;
        }
    }
}
