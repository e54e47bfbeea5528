/*
 * Provides the CAM editor window for a CamModelBase: it holds the ribbon buttons, the dock panels
 * and a contour context menu, and it drives post-processing into G-code. AttachToModel hands the
 * model to the four panels and the ContourSourceUpdater, picks a material if none is set, and
 * subscribes to three model events; DetachFromModel undoes this. Model events pass through
 * HandleDeafultEvent, which maps BeginUpdate/EndUpdate to the virtual UI hooks and re-evaluates
 * which buttons are enabled. RunPost checks the license, nestings, operations and plasma data,
 * then hands parameters to a PostStarter whose events stream G-code into the G-code panel and
 * write the file. AddCamPanels and InitTools must run before a model is attached, because
 * attaching and UpdateRibbonButtons dereference the panels and buttons without null checks.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.Post;
using SOLSAREL.UI.Utils;
using Newtonsoft.Json;
using ReactiveUI;
using ScriptIDE;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Text;
using System.Windows.Forms;
using Solsarel.Core;
using Solsarel.Core.Units;
using Solsarel.Tech.Plasma;
using GALRERIO.Cad.Translator;
using SOLSAREL.PlasmaTech;
using System.IO;
using System.Runtime.Remoting;
using GALRERIO.Cad.View;
using SOLSAREL.Model.UI;

namespace SOLSAREL.CamViewBase
{
    /// <summary>
    /// Gui for a Cam
    /// </summary>
    public class CamModelViewBase : EditorView
    {
        /// <summary>
        /// Values passed to ShowView; the base ShowView does nothing, so subclasses decide what
        /// each value displays.
        /// </summary>
        public enum ViewType
        {
            CamItem,
            Nesting,
            Model
        }
        /// <summary>
        /// Cached repository of plasma cutting data. Null means not loaded yet; GetPlasmaTechRepo
        /// fills it and UpdatePlasmaRepo clears it to force a reload.
        /// </summary>
        PlasmaTechRepository plasmaRepo;
        RibbonButton buttonRunPost;
        RibbonButton buttonEditMaterial;
        /// <summary>
        /// Created and connected in the constructor, and released by DetachFromPost once a form
        /// close is not cancelled.
        /// </summary>
        PostStarter postStarter;
        RibbonButton buttonSaveGCode;
        RibbonButton buttonAnimate;
        RibbonButton buttonMeasure;
        RibbonButton buttonStartPoints;
        RibbonButton buttonSplitContours;
        RibbonButton buttonEditContours;
        RibbonButton buttonAddContour;
        RibbonButton buttonResetStartPointAll;
        RibbonButton buttonResetStartPointContours;
        RibbonButton buttonResetStartPointActive;
        RibbonButton buttonAddWiresOnCamItem;
        RibbonButton buttonPartNumbers;
        RibbonButton buttonRefreshNestVisuals;
        /// <summary>
        /// The four panels are assigned only in AddCamPanels and stay null until that call.
        /// </summary>
        LayerPanel layerPanel;
        OperationsPanel operationsPanel;
        GCodePanel gCodePanel;
        PanelInfo infoPanel;
        /// <summary>
        /// Submenu listing the layers. It is filled lazily when the context menu opens and emptied
        /// whenever a layer changes, so the next opening shows the current layers.
        /// </summary>
        ToolStripMenuItem toolStripMenuLayers;

        


        /// <summary>
        /// Created with this view in the constructor; its Model follows attach and detach.
        /// </summary>
        public ContourSourceUpdater ContourSourceUpdater { get; }
        /// <summary>
        /// Null when no model is attached or when the attached model is not a CamModelBase, because
        /// of the "as" cast.
        /// </summary>
        public SOLSAREL.Models.CamModelBase CamModel => this.Model as Models.CamModelBase;

        /// <summary>
        /// The ContextMenu that must be displayed on the main screen
        /// </summary>
        public ContextMenuStrip ViewContextMenu { get; private set; }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="appContext">Application context</param>
        public CamModelViewBase(IJD2AppContext appContext) : base(appContext)
        {
            // The parameterless constructor skips these three steps, so in that case the updater,
            // the post starter and the context menu remain null.
            this.ContourSourceUpdater = new ContourSourceUpdater(this);
            InitPostStarter();
            InitContextMenu();
        }

        /// <summary>
        /// Only the two top-level entries are built here; the layer entries are added in
        /// ViewContextMenu_Opening.
        /// </summary>
        private void InitContextMenu()
        {
            this.ViewContextMenu = new ContextMenuStrip();
            this.ViewContextMenu.Opening += ViewContextMenu_Opening;
            this.toolStripMenuLayers = new ToolStripMenuItem();
            this.toolStripMenuLayers.Text = "Move contours to Layer".Translate();
            this.ViewContextMenu.Items.Add(this.toolStripMenuLayers);
            var invertSelection = new ToolStripMenuItem();
            invertSelection.Text = "Invert contour selection".Translate();
            invertSelection.Click += invertSelectionToolStripMenuItem_Click;
            this.ViewContextMenu.Items.Add(invertSelection);
        }

        /// <summary>
        /// Parameterless Constructor required for FormView ViewManager.
        /// </summary>
        public CamModelViewBase()
        { }

        /// <summary>
        /// Attach a model to the view.
        /// </summary>
        public override void AttachToModel()
        {
            base.AttachToModel();
            // The panels get the model before anything else, and they get null when the model is
            // not a CamModelBase.
            operationsPanel.Model = CamModel;
            layerPanel.Model = CamModel;
            gCodePanel.Model = CamModel;
            infoPanel.Model = CamModel;
            ContourSourceUpdater.Model = CamModel;
            if (CamModel != null)
            {
                // The material is chosen before the handlers are hooked. Any Changed event that
                // the assignment raises is therefore not seen by CamModel_Changed.
                EnsureMaterial();
                CamModel.UpdateContours();
                CamModel.Changed += CamModel_Changed;
                CamModel.ChildChanged += CamModel_ChildChanged;
                CamModel.DescendentChanged += CamModel_DescendentChanged;
                UpdateRibbonButtons();
            }
        }

        /// <summary>
        /// Detach a model to the view.
        /// </summary>
        public override void DetachFromModel()
        {
            // Unsubscribing means a detached model no longer drives this view's buttons or contour
            // updates.
            base.DetachFromModel();
            operationsPanel.Model = null;
            layerPanel.Model = null;
            gCodePanel.Model = null;
            infoPanel.Model = null;
            ContourSourceUpdater.Model = null;
            // The handlers were added only when a CamModelBase was attached, so they are removed
            // only in that case.
            if (CamModel != null)
            {
                CamModel.Changed -= CamModel_Changed;
                CamModel.ChildChanged -= CamModel_ChildChanged;
                CamModel.DescendentChanged -= CamModel_DescendentChanged;
            }
        }

        /// <summary>
        /// Handles changes deeper in the model tree. It refreshes the layer submenu, computes
        /// contours for newly added CAM items, and recomputes all contours when operations or
        /// layers are added or removed.
        /// </summary>
        protected virtual void CamModel_DescendentChanged(ItemEventArgs arg)
        {
            HandleDeafultEvent(arg);
            // Clearing is enough; the submenu is rebuilt the next time the context menu opens.
            if (arg.Subject is Layer || arg.Subject is Layers)
            {
                ClearLayersContextmenu();
            }

            if (arg.EventType == "DescendentAdded")
            {
                // A newly added item gets its contours computed against the model's current layers
                // and operations, so it matches the existing items.
                if (arg.Subject is CamItem camItem)
                {
                    camItem.UpdateContours(CamModel.Layers, CamModel.Operations);
                }
            }

            // G-code is invalidated before the contours are recomputed, so the old output is not
            // kept for a changed set of operations or layers.
            if (NeedUpdateContours(arg))
            {
                CamModel.InvalidateGCode();
                CamModel.UpdateContours();
            }
            UpdateRibbonButtons();
        }

        /// <summary>
        /// True only for an add or remove whose subject is an Operation or a Layer. For example,
        /// DescendentRemoved on a Layer gives true, while DescendentAdded on a CamItem gives false.
        /// </summary>
        private static bool NeedUpdateContours(ItemEventArgs arg)
        {
            return (arg.EventType == "DescendentAdded" || arg.EventType == "DescendentRemoved") && 
                (arg.Subject is Operation 
                || arg.Subject is Layer
                );
        }

        protected virtual void CamModel_ChildChanged(ItemEventArgs arg)
        {
            HandleDeafultEvent(arg);
        }

        /// <summary>
        /// A material change invalidates the plasma data that depends on it. A machine file change
        /// reloads the repository from that file and supplies a default material when none is set.
        /// </summary>
        protected virtual void CamModel_Changed(ItemEventArgs arg)
        {
            if (arg.EventType == CamModelBase.EventTypes.Material)
            {
                CamModel.InvalidatePlasmaData();
            }
            if (arg.EventType == CamModelBase.EventTypes.MachineFilename)
            {
                UpdatePlasmaRepo();
                if (CamModel.Material == null)
                {
                    EnsureMaterial();
                }
            }
            HandleDeafultEvent(arg);
        }

        /// <summary>
        /// Maps the "BeginUpdate" and "EndUpdate" event types to the virtual hooks. Ribbon button
        /// states are re-evaluated for every event, whatever its type.
        /// </summary>
        private void HandleDeafultEvent(ItemEventArgs arg)
        {
            if (arg.EventType == "BeginUpdate")
                BeginUpdate();
            else if (arg.EventType == "EndUpdate")
                EndUpdate();
            UpdateRibbonButtons();
        }

        /// <summary>
        /// Inits all the Cam_Tools.
        /// </summary>
        /// <param name="context">Tools context</param>
        protected void InitTools(CamViewToolContextBase context)
        {
            // The contour selection tool is the default tool that the base view falls back to.
            defaultTool = new ToolSelectContour(context);
            MakeUndoButtons(context.DefaultTabName);
            // The numbers are image indices into the ribbon's image list. This button and the next
            // three run a plain action rather than a tool.
            this.buttonRunPost = AddButtonOnMainTab("Run Post Processor".Translate(), CamBasePanelNames.Post, 0, RunPost);
            this.buttonEditMaterial = AddButtonOnMainTab("Edit Material".Translate(), "Material".Translate(), 26, EditMaterial);
            buttonSaveGCode = AddButtonOnMainTab("Save GCode".Translate(), CamBasePanelNames.Post, ImageIndices.Save, SaveGCode);
            buttonAnimate = AddButtonOnMainTab("Animate".Translate(), CamBasePanelNames.Post, ImageIndices.Post, AnimateActiveTube);
            buttonMeasure = AddTool(new ToolMeasure(context));
            buttonStartPoints = AddTool(new ToolStartPointOnContour(context));
            // Each reset button pairs a tool object with the action that performs the reset on the
            // model.
            buttonResetStartPointAll = AddActionTool(new ToolResetStartPoints(context), ResetStartPoints);
            buttonResetStartPointContours = AddActionTool(new ToolResetStartPointsSelectedContours(context), ResetStartPointsForSelectedContours);
            buttonResetStartPointActive = AddActionTool(new ToolResetStartPointsForActiveTube(context), ResetStartPointForActiveTube);
            buttonSplitContours = AddTool(new ToolSplitContour(context));
            buttonEditContours = AddTool(new ToolEditContour(context));
            buttonAddContour = AddTool(new ToolAddContoursOnCamItem(context));
            // Adds the post processor picker combo and the edit, new and cam-rules buttons to the
            // "Edit Post Processor" tab.
            InitPPTools();
            buttonAddWiresOnCamItem = AddTool(new ToolWiresOnCamItem(context));
            buttonPartNumbers = AddTool(new ToolPartNumbers(context));
            // The caption is not passed through Translate, unlike the other buttons; 3 is the
            // image index.
            buttonRefreshNestVisuals = AddActionTool("Refresh visuals", context.DefaultTabName, CamBasePanelNames.Contours, 3, RefreshNestVisuals);
        }

        /// <summary>
        /// The three reset wrappers give the ribbon parameterless actions that forward to the
        /// model.
        /// </summary>
        private void ResetStartPointForActiveTube()
        {
            CamModel.ResetStartPointForActiveTube();
        }

        private void ResetStartPointsForSelectedContours()
        {
            CamModel.ResetStartPointForSelectedContours();
        }

        private void ResetStartPoints()
        {
            CamModel.ResetStartPoints();
        }



        /// <summary>
        /// The dialog returns null when it is dismissed, and in that case the current material is
        /// kept.
        /// </summary>
        private void EditMaterial()
        {
            var repo = GetPlasmaTechRepo();
            var mat = FormPlasmaMat.ShowDlg(CamModel, repo);
            if (mat != null)
            {
                SetMaterial(mat);
            }

        }

        /// <summary>
        /// The guards run in order: license, nestings, operations, plasma data. The first one that
        /// fails stops the run, so no post starts with missing data.
        /// </summary>
        public void RunPost()
        {
            if (!LicensedFeatures.AllowPostProcess)
            {
                LicenseUpgradeForm.Dialog("Post process is not licensed");
                return;
            }
            // The prompt appears only when HasNestings is false. The base AskToMakeDefaultNesting
            // always returns Cancel, so in this class a run stops whenever some nesting is missing
            // or empty.
            if (!HasNestings() && AskToMakeDefaultNesting() == DialogResult.Cancel)
            {
                return;
            }
            // This check may open the add-operation dialog and return true when an operation was
            // added there.
            if (HasValidOperationsShowMessageBox())
            {
                if (!CamModel.Operations.AllHavePlasmaData())
                {
                    System.Windows.Forms.MessageBox.Show("Some operations dont have plasma data", "Some operations dont have plasma data: Edit the operation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The active tool is closed before the post starts.
                ToolContext.CloseActiveTool();
                RunPostForAll();
            }
        }

        /// <summary>
        /// Returns false both when the user cancels and after it opens the editor. A run therefore
        /// never continues while the post library reports compile errors.
        /// </summary>
        private bool CanRunPost()
        {
            if (!CamModel.HasCamItems())
            {
                return false;
            }
            if (PostLibrary.Instance.HasCompileErrors())
            {
                if (System.Windows.Forms.MessageBox.Show("Edit post processor?", "Error in post processor", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                {
                    return false;
                }
                EditPost();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the post processor editor, with the post info of the active nest when there is one.
        /// </summary>
        protected void EditPost()
        {
             // postInfo stays null when there are no nestings or no active nest, and the IDE is
             // then opened with null.
             PostInfo postInfo = null;
            var nestings = this.CamModel.Nestings();
            var postParameters = MakePostParameters();
            if (nestings.Count > 0)
            {
                var nest = nestings.ActiveNest;
                if (nest != null)
                {
                    postInfo = ModelConvert.MakePostInfo(postParameters, nest, CamModel);
                }
            }
            postStarter.ShowIDE(postInfo);
        }

        /// <summary>
        /// Nest visuals are refreshed before the checks run. A file name is asked for only when
        /// there is exactly one nesting; with several, null is passed to StartPost. A cancelled or
        /// empty file name aborts the run.
        /// </summary>
        protected void RunPostForAll()
        {
            RefreshNestVisuals();
            if (!CanRunPost()) return;

            string fileName = null;
            if (CamModel.Nestings().Count == 1)
            {
                fileName = GCodeSave.GetGCodeFilename(GCodeSave.GetGCodeFilenameHint(CamModel));
                if (string.IsNullOrEmpty(fileName))
                    return;
            }

            PostHelpers.StartPost(MakePostParameters(), CamModel, postStarter, fileName);
        }



        /// <summary>
        /// Base behaviour declines to create a nesting; subclasses can override it to offer one.
        /// </summary>
        protected virtual DialogResult AskToMakeDefaultNesting()
        {
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Places a button on the default tab of the tool context. ToolContext must be a
        /// CamViewToolContextBase, otherwise ctx is null and reading DefaultTabName throws.
        /// </summary>
        protected RibbonButton AddButtonOnMainTab(string buttonName, string panelName, int imageIndex, Action action)
        {
            CamViewToolContextBase ctx = ToolContext as CamViewToolContextBase;
            return base.AddRibbonButton(buttonName, ctx.DefaultTabName, panelName, imageIndex, action, null);
        }

        /// <summary>
        /// Shows a Modal dialog to add an operation <seealso cref="FormOperation"/>
        /// </summary>
        public void ShowAddOperationDlg()
        {
            // The dialog returns null on cancel. Otherwise the new operation is added, activated,
            // and the contours and nest visuals are refreshed.
            var repo = GetPlasmaTechRepo();
            var op = FormOperation.ShowDlg(this, repo, null);
            if (op != null)
            {
                CamModel.Operations.AddChild<Operation>(op);
                CamModel.Activate(op);
                CamModel.UpdateContours();
                RefreshNestVisuals();
            }
        }

        /// <summary>
        /// Empty in the base class; called after contour-changing actions and before a post run, so
        /// subclasses can redraw nestings.
        /// </summary>
        public virtual void RefreshNestVisuals()
        {
        }

        /// <summary>
        /// Builds the repository on first use from the model's machine file. The serializer omits
        /// default values and indents its output. Later calls return the cached instance until
        /// UpdatePlasmaRepo clears it.
        /// </summary>
        public PlasmaTechRepository GetPlasmaTechRepo()
        {
            if (this.plasmaRepo == null)
            {
                string fileName = CamModel.GetMachineFileName();
                var settings = new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    Formatting = Newtonsoft.Json.Formatting.Indented,
                };
                var up = new DefaultUnitDetailProvider();
                var serializer = new JsonObjectSerializer(settings);
                var factory = new PlasmaTechRepositoryFactory(up, serializer);
                this.plasmaRepo = factory.Create(fileName);
            }
            return this.plasmaRepo;
        }

        /// <summary>
        /// Does nothing when a material is already set or no model is attached. Otherwise it takes
        /// the repository's default material and the thickness entry that PCC.FindThickness returns
        /// for the part's geometric thickness.
        /// </summary>
        protected void EnsureMaterial()
        {
            if (CamModel != null && CamModel.Material == null)
            {
                double thickNess = CamModel.GetGeometricThickness();
                var repo = GetPlasmaTechRepo();
                var mat = PCC.GetDefaultMaterial(repo);
                var t = PCC.FindThickness(repo, mat, thickNess);
                SetMaterial(new JD2Material(mat, t));
            }
        }

        /// <summary>
        /// Virtual so subclasses can react when a material is assigned; every material change in
        /// this class goes through here or through the Material property.
        /// </summary>
        protected virtual void SetMaterial(JD2Material material)
        {
            CamModel.Material = material;
        }
        /// <summary>
        /// Re-reads the plasmaRepo from disk.
        /// This is done, since the user or another application can alter the definitions of the plasma cutting data.
        /// </summary>
        public void UpdatePlasmaRepo()
        {
            // Clearing the cache first makes the following GetPlasmaTechRepo call build a new
            // repository from the file.
            plasmaRepo = null; //:Force reload !
            plasmaRepo = GetPlasmaTechRepo();
            // An existing material is looked up again by its abbreviation and thickness in the
            // fresh repository. The thickness is carried over unchanged and the material is
            // replaced with the result.
            if (CamModel.Material != null)
            {
                var m2 = PCC.GetMaterialByAbbreviationOrDefault(plasmaRepo, CamModel.Material.Material.Abbreviation, CamModel.Material.Thickness);
                CamModel.Material = new JD2Material(m2, CamModel.Material.Thickness);
            }
        }

        /// <summary>
        /// Builds one batch command that removes the layer's contours and then the layer itself.
        /// For example, 3 contours give 4 remove commands. A cancel at the prompt returns before
        /// anything executes, and an empty layer is removed without a prompt.
        /// </summary>
        public void DeleteLayer(Layer layer)
        {
            List<ContourItem> contours = CamModel.GetContoursForLayer(layer).ToList();

            var cmd = new BatchCommand("Remove layer");

            if (contours.Count > 0)
            {
                var sb = new StringBuilder();
                sb.AppendLine($"There are {contours.Count} contours in layer '{layer.Name}'");
                sb.AppendLine();
                sb.AppendLine($"Delete contours and remove layer '{layer.Name}' ?");
                string caption = "Contours in Layer";
                if (System.Windows.Forms.MessageBox.Show(sb.ToString(), caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    return;
                }

                foreach (var contourItem in contours)
                {
                    // Each contour is removed from its own parent rather than from the layer.
                    cmd.AddCommand(new RemoveCommand(contourItem.Parent, contourItem));
                }
            }
            cmd.AddCommand(new RemoveCommand(CamModel.Layers, layer));

            ExecuteCommand(cmd);
        }

        /// <summary>
        /// ModelView is set before docking. The "as T" cast yields null if the docked panel is not
        /// a T.
        /// </summary>
        protected T AddPanel<T>(ModelPanel panel, string caption, string persistID) where T : ModelPanel
        {
            panel.ModelView = this;
            return AddDockPanel(panel, caption, persistID, false) as T;
        }

        /// <summary>
        /// With no operations, it offers the add dialog and then reports whether an operation now
        /// exists, so "No" or a cancelled dialog gives false. Operations that exist but are all
        /// disabled also give false after a warning.
        /// </summary>
        public bool HasValidOperationsShowMessageBox()
        {
            if (!CamModel.HasOperations)
            {
                if (System.Windows.Forms.MessageBox.Show("Add an operation?".Translate(), "No operations".Translate(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    ShowAddOperationDlg();
                }
                return CamModel.HasOperations;
            }

            if (!CamModel.HasEnabledOperations())
            {
                System.Windows.Forms.MessageBox.Show("No enabled operation's".Translate(), "No enabled operation's".Translate(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The base version creates nothing and reports false.
        /// </summary>
        protected virtual bool MakeDefaulNestings()
        {
            return false;
        }

        private void InitPPTools()
        {
            // The combo is filled with the available post processors before it is hosted on the
            // ribbon.
            ComboPP comboPP = new ComboPP();
            comboPP.PopulateCombo();
            comboPP.Width = 170;
            this.RibbonController.AddHostControl("Edit Post Processor".Translate(), "Use Post Processor".Translate(), comboPP);
            base.AddRibbonButton("Edit Post Processor".Translate(), "Edit Post Processor".Translate(), CamBasePanelNames.EditPost, 12, EditPost);
            base.AddRibbonButton("New Post Processor".Translate(), "Edit Post Processor".Translate(), CamBasePanelNames.EditPost, 9, NewPost);
            base.AddRibbonButton("Edit cam rules".Translate(), "Edit Post Processor".Translate(), "CamRules", 12, EditCamRules);
        }

        private void EditCamRules()
        {
            FormCamRules.ShowRulesDlg(base.AppContext);
        }

        /// <summary>
        /// Unlike EditPost, nothing opens when there is no nesting or no active nest, because a new
        /// post processor is created only from real post info.
        /// </summary>
        protected void NewPost()
        {
            var nestings = this.CamModel.Nestings();
            if (nestings.Count > 0)
            {
                var nest = nestings.ActiveNest;
                PostInfo postInfo = null;
                if (nest != null)
                {
                    postInfo = ModelConvert.MakePostInfo(MakePostParameters(), nest, CamModel);
                }
                if (postInfo != null)
                {
                    postStarter.NewPP(postInfo);
                }
            }
        }

        /// <summary>
        /// Reads the four machine defaults at call time, so each post run or editor session uses
        /// the current settings.
        /// </summary>
        private static Dictionary<string, object> MakePostParameters()
        {
            return new Dictionary<string, object>
            {
                ["RotateOpposite"] = MachineDefaultParams.Instance.RotateOpposite,
                ["EnableBrake"] = MachineDefaultParams.Instance.EnableBrake,
                ["EnableDrillSafetyCovers"] = MachineDefaultParams.Instance.EnableDrillSafetyCovers,
                ["EnableWAxis"] = MachineDefaultParams.Instance.EnableWAxis,
            };
        }

        /// <summary>
        /// The handlers are attached before Connect, so events raised once connected are not
        /// missed.
        /// </summary>
        private void InitPostStarter()
        {
            this.postStarter = new PostStarter();
            postStarter.OnGCodeChanged += PostStarter_OnGCodeChanged;
            postStarter.WriterFinished += PostStarter_WriterFinished;
            postStarter.ExecuteStarted += PostStarter_ExecuteStarted;
            postStarter.Connect();
        }

        /// <summary>
        /// Events are filtered by nesting, so events for nestings outside this model leave the
        /// G-code panel untouched.
        /// </summary>
        private void PostStarter_ExecuteStarted(PostInfo data)
        {
            if (this.CamModel.Nestings().Contains(data.Nesting))
            {
                ClearGCodePanel();
            }
        }

        private void SetGCodeText(string text)
        {
            gCodePanel.SetText(text);
        }

        private void ClearGCodePanel()
        {
            gCodePanel.ClearText();
        }

        /// <summary>
        /// The result is stored on the nesting even when no file is written. The file is written
        /// only when the G-code is valid and a file name was supplied.
        /// </summary>
        private void PostStarter_WriterFinished(PostInfo postInfo, PostPResult postResult)
        {
            if ((Model as CamModelBase).Nestings().Contains(postInfo.Nesting))
            {
                postInfo.Nesting.PostResult = postResult;
                if (postInfo.Nesting.HasValidGCode() && !string.IsNullOrEmpty(postInfo.FileName))
                {
                    // WriteAllText creates the file or overwrites it if it already exists.
                    File.WriteAllText(postInfo.FileName, postInfo.Nesting.PostResult.GCode);
                }

                UpdateRibbonButtons();
                BringPanelToFront(this.gCodePanel);
            }
        }

        /// <summary>
        /// An empty list changes nothing. Otherwise every operation is added, the last one becomes
        /// active, and contours and visuals are refreshed once.
        /// </summary>
        internal void AddOperations(List<Operation> operations)
        {
            if (operations.Count > 0)
            {
                foreach (var op in operations)
                {
                    CamModel.Operations.AddChild<Operation>(op);
                }
                CamModel.Activate(operations.Last());
                CamModel.UpdateContours();
                RefreshNestVisuals();
            }
        }

        private void PostStarter_OnGCodeChanged(PostInfo data, string text)
        {
            if (this.CamModel.Nestings().Contains(data.Nesting))
            {
                SetGCodeText(text);
            }
        }

        /// <summary>
        /// postStarter is set to null at the end, so a second call does nothing.
        /// </summary>
        private void DetachFromPost()
        {
            if (this.postStarter != null)
            {
                postStarter.OnGCodeChanged -= PostStarter_OnGCodeChanged;
                postStarter.WriterFinished -= PostStarter_WriterFinished;
                postStarter.ExecuteStarted -= PostStarter_ExecuteStarted;
                postStarter.Disconnect();
                postStarter.CloseIDE();
                postStarter = null;
            }
        }

        /// <summary>
        /// The post connection is dropped only when no handler cancelled the close, so a cancelled
        /// close keeps the view working.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel)
            {
                DetachFromPost();
            }
        }


        /// <summary>
        /// A null result means nothing was saved. Each field that comes back null keeps the model's
        /// previous value.
        /// </summary>
        protected void SaveGCode()
        {
            GCodeSaveInfo info = GCodeSave.SaveGCode(CamModel);
            if (info != null)
            {
                if (info.LastSaveBaseName != null)
                {
                    CamModel.LastSaveBaseName = info.LastSaveBaseName;
                }

                if (info.LastSaveFileName != null)
                {
                    CamModel.LastSaveFileName = info.LastSaveFileName;
                }

                if (info.LastSaveFolder != null)
                {
                    CamModel.LastSaveFolder = info.LastSaveFolder;
                }
            }
        }

        /// <summary>
        /// Checks run in order: nestings exist, an active nest, enabled operations, a post result,
        /// generated paths. Only then is an animation model built from the result's nesting, added
        /// to the project, and shown.
        /// </summary>
        internal void AnimateActiveTube()
        {
            if (!HasNestings())
            {
                return;
            }
            var nest = CamModel.Nestings().ActiveNest;

            if (nest == null)
            {
                System.Windows.Forms.MessageBox.Show("Select an nesting".Translate());
                return;
            }

            if (!CamModel.HasEnabledOperations())
            {
                System.Windows.Forms.MessageBox.Show("No operations".Translate());
                return;
            }

            if (nest.PostResult == null)
            {
                System.Windows.Forms.MessageBox.Show("First run PP".Translate());
                return;
            }

            if (!nest.PostResult.HasPaths())
            {
                System.Windows.Forms.MessageBox.Show("No paths generated for this tube".Translate());
                return;
            }

            Cursor = Cursors.WaitCursor;

            var camAnim = ModelConvert.MakeAnimationModel(nest.PostResult.CamTraject.Nesting, CamModel);
            Project.AddChild(camAnim);

            ViewMgr.ActivateView(camAnim);
            Cursor = Cursors.Default;
        }



        /// <summary>
        /// False when there are no nestings or when any nesting has zero items. For example,
        /// nestings with 3 and 0 items give false, and nestings with 3 and 2 items give true.
        /// </summary>
        public bool HasNestings()
        {
            var nestings = CamModel.Nestings();
            if (nestings.Count == 0)
            {
                return false;
            }

            foreach (var nesting in nestings.Children)
            {
                if (nesting.Count == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Run Post needs usable nestings, Save needs G-code on every item, and Animate needs valid
        /// G-code on the active nest. The tools that edit an item need an active item.
        /// </summary>
        protected override void UpdateRibbonButtons()
        {
            base.UpdateRibbonButtons();
            var nest = CamModel.Nestings().ActiveNest;
            bool hasActiveItem = CamModel.ActiveItem != null;

            this.buttonRunPost.Enabled = HasNestings();
            this.buttonSaveGCode.Enabled = CamModel.AllHaveGCode();

            this.buttonAnimate.Enabled = nest != null && nest.HasValidGCode();

            this.buttonRefreshNestVisuals.Enabled = true;
            this.buttonAddWiresOnCamItem.Enabled = hasActiveItem;
            this.buttonPartNumbers.Enabled = hasActiveItem;
            this.buttonEditMaterial.Enabled = hasActiveItem;
            this.buttonMeasure.Enabled = hasActiveItem;
            this.buttonStartPoints.Enabled = hasActiveItem;
            this.buttonSplitContours.Enabled = hasActiveItem;
            this.buttonEditContours.Enabled = hasActiveItem;
            this.buttonAddContour.Enabled = CamModel.ActiveItem != null;
            this.buttonAddWiresOnCamItem.Enabled = hasActiveItem;
            this.buttonPartNumbers.Enabled = hasActiveItem;
            // The part numbers button may sit inside a dropdown, and the dropdown's parent item is
            // enabled in the same way.
            var dropDown = this.buttonPartNumbers.Canvas as RibbonDropDown;
            if (dropDown != null && dropDown.ParentItem != null)
            {
                dropDown.ParentItem.Enabled = hasActiveItem;
            }
        }

        #region CamWF
        /// <summary>
        /// Adds the Views that are used in a Cam-window.application
        /// </summary>
        public void AddCamPanels()
        {
            // The persist IDs identify each dock panel.
            layerPanel = AddPanel<LayerPanel>(new LayerPanel(), "Layers".Translate(), "LayersID");
            operationsPanel = AddPanel<OperationsPanel>(new OperationsPanel(), "Operations".Translate(), "OperationsID");
            gCodePanel = AddPanel<GCodePanel>(new GCodePanel(), "GCode".Translate(), "GCodeID");
            infoPanel = AddPanel<PanelInfo>(new PanelInfo(), "Info".Translate(), "InfoID");
        }
        #endregion

        /// <summary>
        /// End the update on the UI.
        /// This method let the UI refresh ends.
        /// </summary>
        public virtual void EndUpdate()
        {
        }

        /// <summary>
        /// Begin the update on the UI.
        /// This method WILL freeze the UI update.
        /// </summary>
        public virtual void BeginUpdate()
        {
        }

        /// <summary>
        /// Executes the given command.
        /// </summary>
        /// <param name="cmd">Command</param>
        public override void ExecuteCommand(UndoCommand cmd)
        {
            // Bracketing with BeginUpdate and EndUpdate lets subclasses hold UI refreshes while a
            // command runs; Redo and Undo do the same.
            BeginUpdate();
            base.ExecuteCommand(cmd);
            EndUpdate();
        }

        /// <summary>
        /// Redo this operation.
        /// </summary>
        public override void Redo()
        {
            BeginUpdate();
            base.Redo();
            EndUpdate();
        }

        /// <summary>
        /// Undo this operation.
        /// </summary>
        public override void Undo()
        {
            BeginUpdate();
            base.Undo();
            EndUpdate();
        }

        /// <summary>
        /// The submenu is built only when it is empty. After ClearLayersContextmenu, the next
        /// opening rebuilds it with the current layers.
        /// </summary>
        private void ViewContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (this.toolStripMenuLayers.DropDownItems.Count == 0)
            {
                ToolStripMenuItem addNewLayer = new ToolStripMenuItem("New layer".Translate());
                this.toolStripMenuLayers.DropDownItems.Add(addNewLayer);
                addNewLayer.Click += MoveToNewLayer_Click;
                foreach (var layer in CamModel.Layers.Children)
                {
                    var item = new ToolStripMenuItem(layer.Name);
                    // The Tag carries the layer that MoveToLayer_Click reads back.
                    item.Tag = layer;
                    this.toolStripMenuLayers.DropDownItems.Add(item);
                    item.Click += MoveToLayer_Click;
                }

            }
        }

        private void ClearLayersContextmenu()
        {
            this.toolStripMenuLayers.DropDownItems.Clear();
        }

        private void MoveToLayer_Click(object sender, EventArgs e)
        {
            // Moves the current contour selection and then makes the target layer the active item.
            var layer = (sender as ToolStripMenuItem).Tag as Layer;
            MoveContoursToLayer(layer, CamModel.GetSelectedContours());
            Model.Activate(layer);
        }

        /// <summary>
        /// The order matters: contours are moved, the selection is cleared, the old G-code is
        /// invalidated, and the contours are recomputed for their new layer.
        /// </summary>
        private void MoveContoursToLayer(Layer layer, IEnumerable<ContourItem> contours)
        {
            BeginUpdate();
            CamModel.MoveContoursToLayer(contours, layer);
            CamModel.UnselectAllContours();
            CamModel.InvalidateGCode();
            CamModel.UpdateContours();
            EndUpdate();
        }

        private void MoveToNewLayer_Click(object sender, EventArgs e)
        {

            // A null result means cancelled. Any other string, including an empty one, becomes the
            // new layer's name.
            string result = InputBox.GetString("Name of new layer".Translate());
            if (result != null)
            {
                var contours = CamModel.GetSelectedContours();
                var layers = CamModel.Layers;
                var newLayerQ = new Layer()
                {
                    Name = result
                };
                // AddChild returns the layer that was added, and that instance is the one the
                // contours are moved to and that gets activated.
                var newLayer = layers.AddChild(newLayerQ);

                MoveContoursToLayer(newLayer, contours);
                Model.Activate(newLayer);
            }
        }

        private void invertSelectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BeginUpdate();
            CamModel.InvertContourSelection();
            EndUpdate();
        }

        /// <summary>
        /// Empty in the base class; subclasses switch the display for the given ViewType.
        /// </summary>
        public virtual void ShowView(CamModelViewBase.ViewType type)
        {
        }
    }
}
