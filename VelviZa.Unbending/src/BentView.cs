/*
 * Hosts an editor form that shows a bent-tube model in three ways: a step-by-step unbending
 * animation, a dimensioned 3D view and a bend table. The user can reorder bends, change the die
 * type, reverse the tube and print cutting templates. The constructor builds the controls, ribbon
 * items, info panels, both 3D views and the timer. AttachToModel subscribes to the model and calls
 * UpdateVisualsAndAnimations, which rebuilds the bend list, animation and visuals, and later model
 * Changed and PartChanged events drive further redraws. A shared _update counter suppresses nested
 * UI refreshes and slider feedback while the view writes its own controls.
 */
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.Printing;
using SOLSAREL.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VelviZa.Unbending
{
    public partial class BentView : EditorView
    {
        public BentView() : this(null)
        {
        }

        /// <summary>
        /// Order matters here: InitControls runs first because every later step uses controls
        /// created by InitializeComponent, and InitTimer runs before any model rebuild, since that
        /// path disables _timer.
        /// </summary>
        public BentView(IJD2AppContext appContext) : base(appContext)
        {
            PerformanceLog.Begin();

            InitControls();

            // The designer images are replaced with application images and the +/- text is
            // cleared, so the next and previous buttons show icons only.
            buttonNext.Image = GetAppImage(49);
            buttonPrev.Image = GetAppImage(48);

            buttonNext.Text = "";
            buttonPrev.Text = "";

            CreateRibbonController(null); // no specific imagelist, use the default
            MakeRibbonItems();

            InitInfoText();
            InitBendInfoText();

            InitAnimationView();
            InitDimensionView();
            InitBendTable();
            InitTimer();

            MakePanels();
            SetMainPanel(tabControl1);

            PerformanceLog.End();
        }

        protected override int AddPanels()
        {
            // Registers the bend list, the selected-bend info and the animation info as dockable
            // panels, each with a translated title and a fixed ID string.
            AddDockPanel(panelBendItems, TR.Translate("Bend list"), "BendListID");
            AddDockPanel(panelBendInfoPlaceholder, TR.Translate("Bend Info"), "BendInfoID");
            AddDockPanel(panelAnimationInfo, TR.Translate("Animation info"), "AnimationPanelID");
            return 2;
        }

        private void InitBendTable()
        {
            // The bend table fills the upper part of the animation tab's split container;
            // AddVisuals refills it from the current tube.
            bendTable = new CtrlBendTable();
            bendTable.Dock = DockStyle.Fill;
            panelBendTable.Controls.Add(bendTable);
        }

        private void InitControls()
        {
            PerformanceLog.Begin();
            InitializeComponent();
            PerformanceLog.End();
        }

        private void MakeRibbonItems()
        {
            // Both ribbon buttons share the caption Close: the Apply one calls CloseWithApply and
            // the Cancel one calls CloseNoApply.
            AddRibbonButton(null, "Bending", "Close", Images.Apply, delegate
            {
                CloseWithApply();
            });

            AddRibbonButton(null, "Bending", "Close", Images.Cancel, delegate
            {
                CloseNoApply();
            });

            // panel2 is undocked and given a fixed width before it is hosted in the ribbon, so its
            // designer Top docking no longer stretches it across the form.
            panel2.Dock = DockStyle.None;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Width = 800;
            RibbonController.AddHostControl("Bending", "Bending", panel2);
        }

        private void InitDimensionView()
        {
            PerformanceLog.Begin();
            // The dimension view has its own 3D view and ObjectVisualizer; DimViewManager keeps
            // both, so UpdateVisualsAndAnimations can clear the visualizer and AddVisuals can
            // redraw dimensions.
            View3D view = new JD2View3D(true, true, true, true, true);
            view.Dock = DockStyle.Fill;
            var visualizer = new ObjectVisualizer();
            view.AddVisualizer(visualizer);

            DimViewManager = new()
            {
                View = view,
                DimVisualizer = visualizer
            };

            panelDimensionView.Controls.Add(view);
            PerformanceLog.End();
        }

        private void InitBendInfoText()
        {
            // Fills the Bend Info dock panel; UpdateCurrentBendText feeds it the selected bend
            // list item.
            panelBendItemInfo = new()
            {
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill
            };

            panelBendInfoPlaceholder.Controls.Add(panelBendItemInfo);
        }

        private void InitInfoText()
        {
            // Fills the Animation info dock panel; UpdateTextPanel feeds it the current animation
            // group and the model.
            panelBendInfo = new()
            {
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill
            };

            panelAnimationInfo.Controls.Add(panelBendInfo);
        }

        /// <summary>
        /// Null while the model has no tube, so list items created then get no tool.
        /// </summary>
        BendTool BendTool => BendedTube == null ? null : BendedTube.BendTool;

        private void InitAnimationView()
        {
            PerformanceLog.Begin();
            // UnBendViewManager takes ownership of this view and raises AnimatonCreated whenever
            // it builds an animation.
            View3D view = new JD2View3D(true, true, true, true, true);
            view.TriedronVisible = false;
            view.Dock = DockStyle.Fill;
            panelView.Controls.Add(view);

            UnbendViewMgr = new UnBendViewManager(view);
            UnbendViewMgr.AnimatonCreated += ViewManager_AnimatonCreated;

            view.ZoomAll();
            PerformanceLog.End();
        }

        /// <summary>
        /// Runs once a new animation exists: it hands the animation to the dimension view, moves to
        /// the frame the slider currently shows, then refreshes text, buttons and visuals without
        /// zooming.
        /// </summary>
        private void ViewManager_AnimatonCreated()
        {
            DimViewManager.Animation = Animation;
            SetIndexFromSlider();
            UpdateText();
            UpdateUI();
            AddVisuals(false);
        }

        AnimationData Animation => UnbendViewMgr.Animation;

        public BendedTubeModel BendModel
        {
            get => Model as BendedTubeModel;
            set => Model = value;
        }

        public override void AttachToModel()
        {
            base.AttachToModel();
            // Subscribes only when Model is a BendedTubeModel; DetachFromModel removes the same
            // two handlers.
            if (BendModel != null)
            {
                UpdateDieTypeCombobox();

                BendModel.PartChanged += PartChanged;
                BendModel.Changed += BendModel_Changed;
                UpdateVisualsAndAnimations();
            }
        }

        private void UpdateDieTypeCombobox()
        {
            // Index 1 is the Rotating Die item and 0 the Static Die item in the designer list.
            // When the index changes, SelectedIndexChanged fires and the handler writes the same
            // die type back to BendModel.
            if (BendModel.DiceType == DieType.Rotating)
                comboBoxDieType.SelectedIndex = 1;
            else
                comboBoxDieType.SelectedIndex = 0;
        }

        public override void DetachFromModel()
        {
            base.DetachFromModel();
            // Unsubscribes the handlers AttachToModel added, so a detached model no longer
            // refreshes this view.
            if (Model is BendedTubeModel bendModel)
            {
                bendModel.PartChanged -= PartChanged;
                bendModel.Changed -= BendModel_Changed;
            }
        }

        private void BendModel_Changed(ItemEventArgs obj)
        {
            // Only BendTubeChanged triggers a rebuild; form layout is suspended meanwhile, so the
            // refilled bend list is laid out once.
            if (obj.EventType == "BendTubeChanged")
            {
                SuspendLayout();
                UpdateVisualsAndAnimations();
                ResumeLayout(true);
            }
        }

        private void Reverse()
        {
            BendModel.Reverse();
        }

        private void UpdateVisualsAndAnimations()
        {
               // Both managers get the new model and the old dimension visuals are cleared. The
               // bend list is then refilled, the old animation is removed and a fresh one ensured,
               // and the final tube visuals are drawn. Drawing is batched between View.BeginUpdate
               // and EndUpdate, and both views zoom to fit only afterwards.
               PerformanceLog.Begin();
            UnbendViewMgr.View.BeginUpdate();
            Text = BendModel.Name;
            UnbendViewMgr.Model = BendModel;

            DimViewManager.Model = BendModel;
            DimViewManager.DimVisualizer.RemoveAll();

            FillBendList();

            RemoveAnimation();
            EnsureAnimationExist();

            MakeFinalTubeVisuals();
            UpdateUI();
            UnbendViewMgr.View.EndUpdate();
            UnbendViewMgr.View.ZoomAll();
            DimViewManager.View.ZoomAll();
            PerformanceLog.End();
        }

        private void FillBendList()
        {
            PerformanceLog.Begin();
            ClearBendList();
            // Each new item is inserted at child index 0, so earlier bends move to higher indices;
            // with Dock Top, WinForms docks the highest index first, so the first ordered bend
            // ends up on top.
            foreach (var bend in BendedTube.OrderedBends())
            {
                AddBendItem(bend);
            }

            // Picks the item with the highest child index, which is the first ordered bend; with
            // no bends this is null and clears the selection.
            Selected = BendItems.LastOrDefault();
            PerformanceLog.End();
        }

        // gör så listan är tom igen
        private void ClearBendList()
        {
            PerformanceLog.Begin();
            // Removes the front child repeatedly instead of using foreach, because removing during
            // enumeration would change the collection. Each removed item is disposed, since the
            // panel no longer holds it.
            while (panelBendItems.Controls.Count > 0)
            {
                var ctrl = panelBendItems.Controls[0];
                panelBendItems.Controls.Remove(ctrl);
                ctrl.Dispose();
            }
            PerformanceLog.End();
        }

        private void PartChanged(FETubeBendPart b)
        {
            // A bend's parameters changed: the animation is rebuilt, restarted if it was running,
            // and the selection is re-applied.
            var wasAnimating = UnbendViewMgr.IsAnimating();
            var current = Selected;
            RemoveAnimation();
            EnsureAnimationExist();
            if (wasAnimating)
                StartAnimate();

            // Setting null first forces the Selected setter to run again for the same item, which
            // would otherwise return early on an equal value; this moves the view to that bend's
            // new start index.
            Selected = null;
            Selected = current;

            UpdateCurrentBendText();
        }

        protected override void UnitSystemChanged()
        {
            base.UnitSystemChanged();

            if (BendModel == null)
                return;


            // Redraws the visuals and texts so the shown values follow the new unit system;
            // nothing happens without a bent-tube model.
            AddVisuals(false);
            UpdateUI();
            UpdateTextPanel();
            UpdateCurrentBendText();
        }

        private void UpdateUI()
        {
            // Skips a nested refresh while another update holds the _update counter.
            if (IsInUpdate())
                return;

            PerformanceLog.Begin();
            BeginUpdate();
            UpdateBendItems();
            UpdateButtonState();
            UpdateTextPanel();

            foreach (BendListItem item in BendItems)
                item.UpdateUI();

            EndUpdate();
            PerformanceLog.End();
        }

        private void UpdateBendItems()
        {
            foreach (var bend in BendedTube.OrderedBends())
            {
                var ctrl = LookupItem(bend);
                // Moving down is disabled for the last bend and moving up for the first.
                ctrl.buttonDown.Enabled = !BendModel.IsLast(bend);
                ctrl.buttonUp.Enabled = !BendModel.IsFirst(bend);
                // Turns bend order into a child index for Dock Top layout. With 4 items, order 0
                // gets 4 - 0 - 1 = 3, the highest index, which is docked first and so sits at the
                // top; order 3 gets index 0, at the bottom.
                var index = panelBendItems.Controls.Count - BendModel.GetBendOrder(bend) - 1;
                panelBendItems.Controls.SetChildIndex(ctrl, index);
            }
        }

        IEnumerable<BendListItem> BendItems
        {
            get
            {
                // Casts every child to BendListItem, so panelBendItems may only hold bend list
                // items.
                foreach (BendListItem ctrl in panelBendItems.Controls)
                {
                    yield return ctrl;
                }
            }
        }

        private BendListItem LookupItem(FETubeBendPart bend)
        {
            // Linear search by reference; returns null when no item shows the bend.
            foreach (BendListItem ctrl in BendItems)
            {
                if (ctrl.Bend == bend)
                    return ctrl;
            }

            return null;
        }

        private FEBendedTube BendedTube => BendModel.BendedTube;

        private void AddVisuals(bool zoomAll)
        {
            PerformanceLog.Begin();

            // The same zoomAll flag is passed to both views, and the bend table is refilled on
            // every call.
            UnbendViewMgr.AddFinalTubeVisuals(BendedTube, zoomAll);
            DimViewManager.AddimensionVisuals(zoomAll);
            bendTable.Update(BendedTube);

            PerformanceLog.End();
        }

        private void MakeFinalTubeVisuals()
        {
            UnbendViewMgr.MakeFinalVisuals(BendedTube);
        }

        private void AddBendItem(FETubeBendPart bend)
        {
            panelBendItems.AutoScroll = true;
            BendListItem item = MakeBendListItem(bend);
            panelBendItems.Controls.Add(item);
            panelBendItems.Controls.SetChildIndex(item, 0);
        }

        private BendListItem MakeBendListItem(FETubeBendPart bend)
        {
            BendListItem item = new()
            {
                Bend = bend,
                BendTool = BendTool,
                BackColor = System.Drawing.Color.White
            };

            int order = BendModel.GetBendOrder(bend);
            // The label shows the bend's one-based index (GetBendIndex 0 displays 1), which is
            // separate from its position in the bending order.
            int index = bend.GetBendIndex() + 1;

            item.labelIndex.Text = index.ToString();
            item.Dock = DockStyle.Top;
            item.BendLocation = BendModel.GetBendLocation(bend);
            // These item handlers only call BendModel methods or set Selected; they refresh
            // nothing else themselves.
            item.OnSelected += Item_OnSelected;
            item.OnDown += Item_OnDown;
            item.OnUp += Item_OnUp;
            item.StartChanged += Item_StartChanged;

            return item;
        }

        private void Item_StartChanged(BendListItem item)
        {
            BendModel.SetBendLocation(item.Bend, item.BendLocation);
        }

        private void Item_OnUp(BendListItem item)
        {
            BendModel.MoveUp(item.Bend);
        }

        private void Item_OnDown(BendListItem item)
        {
            BendModel.MoveDown(item.Bend);
        }

        private void Item_OnSelected(BendListItem item)
        {
            Selected = item;
        }

        public BendListItem Selected
        {
            get => selectedBendItem;
            set
            {
                // Equal values are ignored. Otherwise every item is unselected, then a non-null
                // item moves the animation to its bend's start frame and is marked selected before
                // the info texts update.
                if (value != selectedBendItem)
                {
                    selectedBendItem = value;
                    UnselectAll();
                    if (selectedBendItem != null)
                    {
                        int index = UnbendViewMgr.FindStartIndex(selectedBendItem.Bend);
                        UnbendViewMgr.SetCurrent(index);
                        selectedBendItem.Selected = true;
                        UpdateTextPanel();
                        UpdateCurrentBendText();
                    }
                }
            }
        }

        public void UpdateCurrentBendText()
        {
            panelBendItemInfo.UpdateCurrentBendText(Selected);
        }

        private void UnselectAll()
        {
            foreach (BendListItem item in BendItems)
                item.Selected = false;
        }

        private int EndUpdate()
        {
            return _update--;
        }

        private int BeginUpdate()
        {
            return _update++;
        }

        /// <summary>
        /// True while any BeginUpdate call is still waiting for its matching EndUpdate.
        /// </summary>
        private bool IsInUpdate()
        {
            return _update > 0;
        }


        /// <summary>
        /// Nesting depth of BeginUpdate/EndUpdate pairs; above zero means the view is writing its
        /// own controls.
        /// </summary>
        int _update;

        public void UpdateTextPanel()
        {
            PerformanceLog.Begin();
            // Raising the counter makes trackBar1_Scroll, which checks IsInUpdate, ignore the
            // slider change made here.
            BeginUpdate();
            // Maps the current frame onto the 0–100 slider with integer division: frame 3 of 7
            // gives 300 / 7 = 42.
            if (Animation != null)
                trackBar1.Value = (100 * Animation.CurentIndex) / Animation.GetCount();

            var current = UnbendViewMgr.GetCurrentGroup();
            panelBendInfo.UpdateText(current, BendModel);
            EndUpdate();
            PerformanceLog.End();
        }

        private void InitTimer()
        {
            // Created only once. A 1 ms interval makes the WinForms timer tick as fast as it can,
            // and each tick advances one animation step.
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Interval = 1;
                _timer.Tick += TimerTick;
            }
        }

        Timer _timer;
        private PanelBendInfo panelBendInfo;
        private PanelBendItem panelBendItemInfo;

        void TimerTick(object sender, EventArgs e)
        {
            UnbendViewMgr.Next();
            UpdateText();
        }

        private void UpdateText()
        {
            UpdateTextPanel();
        }

        private void buttonAnimate_Click(object sender, EventArgs e)
        {
            ToggleAnimation();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // Does nothing if the close was already cancelled, and refuses to close while
            // waitForThreadFinished is set. Otherwise the timer is stopped before the animation is
            // removed, so no later tick steps through it.
            if (!e.Cancel)
            {
                if (waitForThreadFinished)
                {
                    e.Cancel = true;
                    return;
                }

                _timer.Enabled = false;
                UnbendViewMgr.RemoveAnimation();
            }
        }

        private void RemoveAnimation()
        {
            // The timer is stopped before removal for the same reason as in OnFormClosing, and the
            // text panel is then refreshed.
            _timer.Enabled = false;
            UnbendViewMgr.RemoveAnimation();
            UpdateTextPanel();
        }

        private UnBendViewManager UnbendViewMgr;

        private void UpdateButtonState()
        {
            int playImage = 46;
            int pauseImage = 47;
            // The Start/Stop button mirrors Animation.IsAnimating; with no animation it shows
            // Start.
            if (Animation != null && Animation.IsAnimating)
            {
                buttonAnimate.Image = GetAppImage(pauseImage);
                buttonAnimate.Text = TR.Translate("Stop");
            }
            else
            {
                buttonAnimate.Image = GetAppImage(playImage);
                buttonAnimate.Text = TR.Translate("Start");
            }
        }

        private void StartAnimate()
        {
            // Start, Stop and Toggle each call EnsureAnimationExist before they read or set
            // Animation.IsAnimating.
            EnsureAnimationExist();
            _timer.Start();
            Animation.IsAnimating = true;

            UpdateButtonState();
        }

        private void StopAnimate()
        {
            EnsureAnimationExist();
            _timer.Stop();
            Animation.IsAnimating = false;
            UpdateButtonState();
        }


        private void ToggleAnimation()
        {
            EnsureAnimationExist();
            if (Animation.IsAnimating)
                StopAnimate();
            else
                StartAnimate();
        }

        private void EnsureAnimationExist()
        {
            UnbendViewMgr.EnsureAnimationExist();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Steps one frame forward (buttonPrev_Click steps back), then resyncs the slider and
            // info text.
            EnsureAnimationExist();
            UnbendViewMgr.Next();
            UpdateText();
        }

        private void buttonPrev_Click(object sender, EventArgs e)
        {
            EnsureAnimationExist();
            UnbendViewMgr.Prev();
            UpdateText();
        }

        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            // Ignores scroll events that arrive while the view itself is updating.
            if (IsInUpdate())
                return;

            EnsureAnimationExist();
            SetIndexFromSlider();
            UpdateText();
        }

        private void SetIndexFromSlider()
        {
            // Reverses UpdateTextPanel's mapping, truncated to int: slider 42 with 7 frames gives
            // 0.42 * 7 = 2.94, so frame 2.
            double index = trackBar1.Value / 100.0 * Animation.GetCount();
            UnbendViewMgr.SetCurrent((int)index);
        }

        private void comboBoxDieType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Compares the displayed text, so these strings must match the designer items; any
            // other text selects Static.
            if (comboBoxDieType.Text == "Rotating Die")
                BendModel.DiceType = DieType.Rotating;
            else
                BendModel.DiceType = DieType.Static;
        }

        DimViewManager DimViewManager;
        BendListItem selectedBendItem;
        private CtrlBendTable bendTable;
        private bool waitForThreadFinished;

        private void buttonReverse_Click(object sender, EventArgs e)
        {
            Reverse();
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            Print();
        }

        private void Print()
        {
            // Converts the tube to a CAM item and prints nothing if the conversion yields null;
            // contours are updated before the item is printed.
            var tube = ModelConvert.MakeCamItemFromBentTube(BendedTube);
            if (tube != null)
            {
                tube.UpdateContours();

                TubePrint.DoPrint(tube);
            }
        }
    }


}
