/*
 * Hosts a tube CAM job in a form whose centre is a three-page tab control (tube contours, nest
 * layout, 3D part) with side panels and ribbon tools around it. The constructor builds everything
 * in a fixed order: tabs and views first, then the ribbon, tool context, panels and tools.
 * AttachToModel and DetachFromModel hand one model to every subview or take it away again. Ribbon
 * actions wrap their edits in commands, and command execution brackets the nest and contour views
 * with BeginUpdate/EndUpdate. Model change events and a machine-parameter event refresh the ribbon
 * buttons and the status strip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SOLSAREL.AppFrameWork;
using SOLSAREL.CamViewBase;
using SOLSAREL.Dxf;
using SOLSAREL.Models;
using SOLSAREL.ModelView;
using SOLSAREL.Printing;
using SOLSAREL.PlasmaTech;
using SOLSAREL.Config;
using SOLSAREL.Units;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.CamView
{
  /// <summary>
  /// Binds a tube CAM model to its contour, nest and part views, its panels and its ribbon tools,
  /// and turns ribbon actions into commands run through the command manager.
  /// </summary>
  public class TubeCamModelView : CamModelViewBase
  {
    #region Fields

    /// <summary>
    /// Created in MakeContourView before the tool context exists, because InitToolContext takes its
    /// View.
    /// </summary>
    ContourView     contourView;
    TubesPanel      tubesPanel;
    /// <summary>
    /// Nest panel created in AddPanels; it gets the model in AttachToModel and loses it in
    /// DetachFromModel.
    /// </summary>
    NestTubesUI nestPanel;
    PartView3D      partView3D;
    /// <summary>
    /// Built lazily and cached by GetFileFilter.
    /// </summary>
    FileDlgFilter   filter;
    TabControl      tabViews;

    /// <summary>
    /// The ribbon button fields are assigned in InitTools and read in UpdateRibbonButtons, so that
    /// method must not run before InitTools.
    /// </summary>
    System.Windows.Forms.RibbonButton buttonUnSplitTube;
    System.Windows.Forms.RibbonButton buttonSplitTubeTool;
    System.Windows.Forms.RibbonButton buttonChangeSpacing;
    System.Windows.Forms.RibbonButton buttonChangeXOrigin;
    System.Windows.Forms.RibbonButton buttonReverseTubes;
    System.Windows.Forms.RibbonButton buttonExportDxf;
    System.Windows.Forms.RibbonButton buttonNestTubes;
    System.Windows.Forms.RibbonButton buttonRemoveAllNesting;
    System.Windows.Forms.RibbonButton buttonClearAllNesting;
    System.Windows.Forms.RibbonButton buttonPrint;
    #endregion

    #region Properties

    /// <summary>
    /// Reads the nesting collection from the current model, so it needs an attached TubeCamModel.
    /// </summary>
    NestingCollection Nestings { get { return TubeCamModel.Nestings(); } }


    /// <summary>
    /// Null when no model is set or when the model is not a TubeCamModel.
    /// </summary>
    SOLSAREL.Models.TubeCamModel TubeCamModel { get { return Model as SOLSAREL.Models.TubeCamModel; } }

    /// <summary>
    /// Set once in MakeNestView during construction.
    /// </summary>
    internal NestView NestView { get; private set; }

    public ContourView ContourView { get { return contourView; } }
    #endregion
    //--------------------
    #region ctor
    public TubeCamModelView() : this(null)
    {
    }
    //----------------------------
    //standard viewe with all
    //important tools
    public TubeCamModelView(SOLSAREL.AppFrameWork.IJD2AppContext appContext)
    : base(appContext)
    {
      // Designer setup comes first so that the status labels exist before UpdateStatusStrip can
      // write to them.
      InitializeComponent();

      // Views must exist before InitToolContext reads contourView.View and before the ribbon
      // combobox is hosted.
      MakeTabViews();
      CreateRibbonController(null);
      InitToolContext();
      UpdateLanguage();
      MakePanels();
      SetMainPanel(tabViews);
      InitTools();
      SetDefaultSelector();

      #region event handling
      // The machine-parameter singleton keeps a reference to this view until OnFormClosing
      // unsubscribes it.
      MachineDefaultParams.Instance.Changed += MachineParamChaged;
      #endregion
      // The designer status strip is taken off the form, but its labels stay alive and
      // UpdateStatusStrip still writes to them.
      Controls.Remove(this.statusStrip1);
    
    }
 
    #endregion
    /// <summary>
    /// Created in MakeContoursCombobox; UpdateRibbonButtons sets its index from the model's contour
    /// order.
    /// </summary>
    private System.Windows.Forms.ComboBox contourOrderCombobox;

    /// <summary>
    /// Runs after every command (see CommandMgr_AfterExecute) and pairs with BeginUpdate on the
    /// same two views.
    /// </summary>
    public override void EndUpdate()
    {
      NestView.EndUpdate();
      ContourView.EndUpdate();
    }

    /// <summary>
    /// Runs before every command, so both views must already exist before any command is executed.
    /// </summary>
    public override void BeginUpdate()
    {
      NestView.BeginUpdate();
      ContourView.BeginUpdate();
    }


    /// <summary>
    /// setting the active tab page to one of the availabel tubecamviews
    /// </summary>
    /// <param name="type"></param>
    public override void ShowView(ViewType type)
    {
      // The enum value is used directly as a tab index, so its values must follow the order of the
      // pages in MakeTabViews: 0 Tube View, 1 Nest View, 2 Part View. A type whose value is 1
      // selects Nest View; a value outside 0..2 makes the TabPages indexer throw.
      int index = (int)type;
      this.tabViews.SelectedTab = this.tabViews.TabPages[index];
    }

    //=================================
    void MakeTabViews()
    {
      // tab control
      this.tabViews = new System.Windows.Forms.TabControl();
      // The three views are added in the order that ShowView relies on.
      this.tabViews.Dock = System.Windows.Forms.DockStyle.Fill;

      MakeContourView();

      //tab tube view
      System.Windows.Forms.TabPage tabPage1 = new System.Windows.Forms.TabPage("Tube View");
      tabViews.TabPages.Add(tabPage1);

      tabPage1.Controls.Add(this.contourView);

      //tab nest view      
      MakeNestView();
      tabPage1 = new System.Windows.Forms.TabPage("Nest View");
      tabViews.TabPages.Add(tabPage1);
      tabPage1.Controls.Add(this.NestView);

      // tab part view
      MakePartView();      
      tabPage1 = new System.Windows.Forms.TabPage("Part View");
      tabViews.TabPages.Add(tabPage1);
      tabPage1.Controls.Add(this.partView3D);
    }

    void MakePartView()
    {
      // The part view keeps a back reference to this view and receives its model in AttachToModel.
      partView3D = new PartView3D();
      partView3D.TubeCamView = this;
      partView3D.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// File Filter
    /// </summary>
    /// <returns></returns>
    public override FileDlgFilter GetFileFilter()
    {
      // Only the first call builds the filter; later calls return the same instance.
      if (filter == null)
      {
        filter = new FileDlgFilter();
        filter.Category = "Job";
        filter.Extension = FileExtensions.Extensions[1];
      }
      return filter;
    }

    /// <summary>
    /// The nest view needs this back reference to reach the view's commands.
    /// </summary>
    void MakeNestView()
    {
      NestView = new NestView();
      NestView.TubeCamView = this;
      NestView.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// Uses the tool context created in InitToolContext and the ribbon created by
    /// CreateRibbonController, both earlier in the constructor.
    /// </summary>
    void InitTools()
    {
      CamViewToolContextBase camToolContext = ToolContext as CamViewToolContextBase;
      base.InitTools(camToolContext);

      //--------------
      //ribbon controls 
      //default tab page
      MakeContoursCombobox();
      // AddButtonOnMainTab takes a click handler directly, while AddTool takes a tool object that
      // runs through the tool context.
      buttonPrint = AddButtonOnMainTab(TR.Translate("Print Cuts"), TR.Translate("Tube"), 38, PrintActiveItem);
      //filebased
      buttonOrderContours = AddTool(new CVOrderContours(ToolContext));
      buttonNestTubes = AddTool(new CVNestTool(ToolContext));
      AddTool(new CVAdjustNestingTool(ToolContext));
      buttonRemoveAllNesting = AddRibbonButton(TR.Translate("Remove all nestings"), TR.Translate(camToolContext.DefaultTabName), TR.Translate("Nesting"), 18, RemoveAllNesting, null);
      buttonClearAllNesting = AddRibbonButton(TR.Translate("Clear all nestings"), TR.Translate(camToolContext.DefaultTabName), TR.Translate("Nesting"), 22, ClearAllNesting, null);
      // Unlike Remove all nestings, this keeps each nesting object and only empties it; see
      // ClearAllNesting.
      buttonClearAllNesting.ToolTip = "Clear nesting but keep raw length's";

      //operationbased
      buttonUnSplitTube = AddButtonOnMainTab(TR.Translate("Unsplit Tube"), CamBasePanelNames.Tube, 33, UnSplitActiveNestTube);
      buttonSplitTubeTool = AddTool(new CVSplitTubeTool(ToolContext));
      buttonChangeSpacing = AddTool(new CVToolChangeSpacing(ToolContext));
      buttonChangeXOrigin = AddTool(new CVToolChangeXOrigin(ToolContext));
      buttonReverseTubes = AddTool(new ToolReverseStartEnd(ToolContext));
      //---------------
      // export
      buttonExportDxf = AddTool(new CVToolExportDxf(ToolContext));
    }

    /// <summary>
    /// wird nur gerufen wenn sich aus dem Nesting Tubeview heraus etwas ändert
    /// </summary>
    public override void RefreshNestVisuals()
    {
      // Forwards straight to the nest view with no checks of its own.
      this.NestView.RefreshNestVisuals();
    }

    private void MakeContoursCombobox()
    {
      // Only the default tab name is read from this context.
      CamViewToolContextBase camToolContext = ToolContext as CamViewToolContextBase;

      contourOrderCombobox = new ComboBox();
      contourOrderCombobox.Width = 150;
      contourOrderCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
      // The order of these two items is the order that the index mapping in the handler below and
      // in UpdateRibbonButtons depends on.
      contourOrderCombobox.Items.Add("From Chuck to Tube End");
      contourOrderCombobox.Items.Add("From Tube End To Chuck");
      contourOrderCombobox.SelectedIndex = 0;
      contourOrderCombobox.SelectedIndexChanged += ContourOrderCombobox_SelectedIndexChanged;
      // The combobox is hosted on the Tube panel of the default tab, next to the tube buttons.
      RibbonController.AddHostControl(camToolContext.DefaultTabName, CamBasePanelNames.Tube, contourOrderCombobox);
    }

    private void ContourOrderCombobox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Index 0 is the first item, "From Chuck to Tube End", and maps to FromLowToHigh. Any other
      // index maps to FromHighToLow. Keep this in step with the item order and with the reverse
      // mapping in UpdateRibbonButtons.
      ContourOrderMethod contourOrderMethod = contourOrderCombobox.SelectedIndex == 0 ? ContourOrderMethod.FromLowToHigh : ContourOrderMethod.FromHighToLow;
      // Changing the order makes the existing G-code stale, so it is invalidated right away.
      TubeCamModel.ContourOrder = contourOrderMethod;
      TubeCamModel.InvalidateGCode();
    }
     
    #region capture or initiate action
    void RemoveAllNesting()
    {
      // One batch removes every child of the nesting collection in a single command; with no
      // nestings the batch is empty and is still executed.
      BatchCommand cmd = new BatchCommand(TR.Translate("Remove nesting"));
      var nestings = CamModel.Nestings();
      cmd.AddCommand(RemoveCommand.Batch(nestings, nestings.Children));

      ExecuteCommand(cmd);
    }


    void ClearAllNesting()
    {
      BatchCommand cmd = new BatchCommand(TR.Translate("Clear nesting"));
      // Each nesting is replaced by an emptied deep clone, so the original object stays intact for
      // the replace command to hold.
      foreach (var nesting in CamModel.Nestings().Children)
      {
        var camNestingClone = nesting.DeepClone();
        camNestingClone.Clear();

        cmd.AddCommand(new ReplaceCommand(nesting, camNestingClone, ""));

      }

      ExecuteCommand(cmd);
    }

    /// <summary>
    /// A null command from the helper means there is nothing to change; only when a change runs is
    /// the selection cleared.
    /// </summary>
    internal void ChangeSpacingsAll(double frontSpacing, double midSpacing)
    {
      SOLSAREL.AppFrameWork.UndoCommand changeAll = CmdHelpers.ChangeSpacingsAll(TubeCamModel, frontSpacing, midSpacing);
      if (changeAll != null)
      {
        ExecuteCommand(changeAll);
        base.SelectionMgr.UnSelectAll();
      }
    }

    internal void ChangeSpacingsTube(TubeCamNestTube nestTube, double frontSpacing, double midSpacing)
    {
      SOLSAREL.AppFrameWork.UndoCommand change = CmdHelpers.ChangeSpacingsTube(TubeCamModel, nestTube, frontSpacing, midSpacing);
      if (change != null)
      {
        ExecuteCommand(change);
        base.SelectionMgr.UnSelectAll();
      }
    }

    /// <summary>
    /// Nothing runs when the helper returns null.
    /// </summary>
    internal void RemoveFromNesting(IEnumerable<TubeCamItem> tubes)
    {
      SOLSAREL.AppFrameWork.UndoCommand removeAll = CmdHelpers.RemoveTubesFromNesting(TubeCamModel, tubes);

      if (removeAll != null)
      {
        ExecuteCommand(removeAll);
      }
    }

    internal void RemoveFromNesting(TubeCamItem tube)
    {
      SOLSAREL.AppFrameWork.UndoCommand removeTube = CmdHelpers.RemoveTubeFromNesting(TubeCamModel, tube);

      if (removeTube != null)
      {
        ExecuteCommand(removeTube);
      }
    }

    internal void DeleteTubes(IEnumerable<TubeCamItem> tubes)
    {
      // Tubes that appear in a nesting need the user's consent first; Cancel leaves the model
      // untouched, OK goes on to delete.
      if (CamModel.IsUsedInNesting(tubes) == true)
      {
        if (MessageBox.Show(TR.Translate("Remove tube's from nestings ?"),
        TR.Translate("Tube's occurs in nesting"),
        MessageBoxButtons.OKCancel,
        MessageBoxIcon.Warning) == DialogResult.Cancel)
        {
          return;
        }
      }
      SOLSAREL.AppFrameWork.UndoCommand removeAll = CmdHelpers.DeleteTubes(TubeCamModel, tubes);

      if (removeAll != null)
      {
        ExecuteCommand(removeAll);
      }
    }

    internal void DeleteTube(TubeCamItem tube)
    {
      // Wraps the single tube in an array so that the nesting check and deletion run through the
      // same path.
      DeleteTubes(new TubeCamItem[] { tube });
    }

    internal void DeleteActiveTube()
    {
      DeleteTube(TubeCamModel.ActiveTube);
    }
    #endregion

    //--------------------
    void UpdateLanguage()
    {
      this.Text = TR.Translate("CamModelView");
    }

    void InitToolContext()
    {
      // The tool context is built around the contour view's View, so tools act on the Tube View
      // page.
      TubeViewToolContext toolContext = new TubeViewToolContext(AppContext, this, contourView.View, CommandMgr, SelectionMgr, ToolsManager);
      SetToolContext(toolContext);
    }

    void SetDefaultSelector()
    {
      // Activates the default tool right after the tools are set up.
      ToolContext.SetActiveTool(defaultTool);
    }

    /// <summary>
    /// called when machine params are changed
    /// </summary>
    /// 
    void MachineParamChaged()
    {
      // New machine parameters change how contours are drawn and what G-code comes out, so visuals
      // are rebuilt, the G-code is invalidated and the buttons are re-evaluated.
      contourView.ReCreateVisuals();

      CamModel.InvalidateGCode();
      UpdateRibbonButtons();
    }

    //-------------------

    internal void PrintActiveItem()
    {
      //printing
      if (TubeCamModel.ActiveTube == null)
      {
        return;
      }

      // A tube without contours gets a message instead of an empty printout; a missing active tube
      // returns with no message.
      if (TubeCamModel.ActiveTube.Contours.Children.ToList().Count == 0)
      {
        MessageBox.Show(TR.Translate("No contours for this tube"));
        return;
      }
      TubePrint.DoPrint(TubeCamModel.ActiveTube);

    }
    //---------------------------

    #region overrides

    protected override void OnToolDeactivate(ToolBase tool)
    {
      base.OnToolDeactivate(tool);
      UpdateStatusStrip();
    }

    protected override void OnToolActivate(ToolBase tool)
    {
      base.OnToolActivate(tool);
      UpdateStatusStrip();
    }

    protected override int AddPanels()
    {
      MakeToolPanelHolder();
      // Each panel is added with a translated caption and a string id.
      nestPanel = AddPanel<NestTubesUI>(new NestTubesUI(), TR.Translate("Tube Nestings"), "NestID");
      tubesPanel = AddPanel<TubesPanel>(new TubesPanel(), TR.Translate("Tube Parts"), "TubesID");
      AddCamPanels();
      return 9;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      //again some free up else memory will leak
      if (e.Cancel == false)
      {
        // Unsubscribes only when the close was not cancelled, so a form that stays open keeps
        // receiving machine-parameter changes.
        MachineDefaultParams.Instance.Changed -= MachineParamChaged;
      }
    }
    #endregion

    #region re init

    void MakeContourView()
    {
      contourView = new ContourView(this);
      contourView.Dock = DockStyle.Fill;
      // The contour view's tool strip uses the application image list instead of this form's
      // imageListButtons.
      contourView.toolStrip1.ImageList = AppContext.Images;
    }
    #endregion
    #region Com Binder
    public override void DetachFromModel()
    {
      // Mirrors AttachToModel: every subview that gets the model there is cleared here, so a new
      // subview must be added to both methods.
      base.DetachFromModel();
      NestView.TubeCamModel = null;
      nestPanel.TubeCamModel = null;
      tubesPanel.TubeCamModel = null;

      contourView.Model = null;

      partView3D.TubeCamModel = null;
    }

    public override void AttachToModel()
    {
      base.AttachToModel();
      // The same model instance goes to the nest view, both panels, the contour view and the part
      // view.
      NestView.TubeCamModel = TubeCamModel;
      nestPanel.TubeCamModel = TubeCamModel;
      tubesPanel.TubeCamModel = TubeCamModel;

      contourView.Model = TubeCamModel;

      partView3D.TubeCamModel = TubeCamModel;      
    }

    //----------------------------
    //define when and what should be redrawn
    protected override void CamModel_DescendentChanged(ItemEventArgs obj)
    {
      // Any change below the model may change which buttons apply and what the status counts show.
      base.CamModel_DescendentChanged(obj);

      this.UpdateRibbonButtons();
      this.UpdateStatusStrip();
    }

    protected override void CamModel_ChildChanged(ItemEventArgs obj)
    {
      base.CamModel_ChildChanged(obj);
 
      
      this.UpdateRibbonButtons();
      this.UpdateStatusStrip();
    }

    protected override void CamModel_Changed(ItemEventArgs e)
    {
      base.CamModel_Changed(e);

      this.UpdateRibbonButtons();
      this.UpdateStatusStrip();
    }
    #endregion

    #region unsplit and split of tube nestings

    public void SplitActiveNestTube(double xposition, double crossSize)
    {
      // Splitting only happens when the active nest is a TubeCamNestTube; otherwise the call does
      // nothing.
      var activeItem = TubeCamModel.NestTubes.ActiveNest as SOLSAREL.Models.TubeCamNestTube;

      if (activeItem != null)
      {
        SplitNestTube(activeItem, xposition, crossSize);
      }
    }

    public void UnSplitActiveNestTube()
    {
      // The helper looks up the active nest tube itself; a null command means nothing was
      // executed.
      SOLSAREL.AppFrameWork.UndoCommand unsplitTube = CmdHelpers.UnSplitActiveNestTube(TubeCamModel);

      if (unsplitTube != null)
      {
        ExecuteCommand(unsplitTube);
      }
    }

    private void SplitNestTube(TubeCamNestTube activeItem, double xposition, double crossSize)
    {
      SOLSAREL.AppFrameWork.UndoCommand splittube = CmdHelpers.SplitNestTube(TubeCamModel, activeItem, xposition, crossSize);
      if (splittube != null)
      {
        ExecuteCommand(splittube);
      }
    }
    #endregion

    #region BottomPanel
    void UpdateStatusStrip()
    {
      // Both labels are cleared first so that stale text does not remain when no model is
      // attached.
      this.toolStripStatusLabel2.Text = "";
      this.toolStripStatusLabel1.Text = "";

      if (this.TubeCamModel == null)
      {
        return;
      }

      int contourCount = this.TubeCamModel.GetContoursCount();
      int selectedCount = this.TubeCamModel.GetSelectedContoursCount();
      int tubeCount = TubeCamModel.Tubes.Count;
      // The Machine field shows the description name of the plasma tech repository.
      string machineFilename = this.GetPlasmaTechRepo().Description.Name;
      string device = TubeCamModel.GetMachineFileName();
      string matName = "";
      string thiknessName = "";

      // Without a material, the material and thickness fields stay empty.
      JD2Material mat = TubeCamModel.Material;
      if (mat != null)
      {
        thiknessName = mat.Thickness.FriendlyName;
        matName = mat.Material.Name.Trim();
      }

      this.toolStripStatusLabel2.Text = "";
      // The right-hand label shows the active tool, for example "Tool: Select", or stays empty
      // when no tool is active.
      if (this.ToolContext.ActiveTool != null)
      {
        this.toolStripStatusLabel2.Text = string.Format("Tool: {0}", this.ToolContext.ActiveTool.Name);
      }

      // With 2 of 10 contours selected, 3 tubes, material Steel at 2 mm and machine M1, this gives
      // "Selected contours: 2 / 10 | Nr of tubes: 3 | Material: Steel / 2 mm | Machine: M1 ".
      string status = string.Format("Selected contours: {0} / {1} | Nr of tubes: {2} | Material: {3} / {4} | Machine: {5} "
      ,selectedCount     //0
      ,contourCount      //1
      ,tubeCount         //2
      ,matName           //3
      ,thiknessName      //4          
      ,machineFilename   //5
      );

      this.toolStripStatusLabel1.Text = status;

    }
    #endregion

    //------------------
    private void newPostProcessorToolStripMenuItem_Click(object sender, EventArgs e)
    {
      NewPost();
    }


    #region auto Nesting
    public DialogResult AskToMakeDefaultNesting()
    {

      // An empty nesting collection shows a message and returns Cancel without asking the user
      // anything.
      if (Nestings.Count == 0)
      {
        MessageBox.Show(TR.Translate("No nestings in job"), TR.Translate("No nestings in job"));
        return DialogResult.Cancel;
      }

      // No returns Cancel; Yes builds default nestings and returns OK only when MakeDefaulNestings
      // succeeds.
      if (MessageBox.Show(TR.Translate("Make Nestings?"), TR.Translate("No Nestings in this job"), MessageBoxButtons.YesNo) == DialogResult.No)
      {
        return DialogResult.Cancel;
      }
      else if (MakeDefaulNestings() == false)
      {
        return DialogResult.Cancel;
      }
      return DialogResult.OK;
    }

    
    
    public bool HasValidContours()
    {

      // Returns false whether or not the user agrees to add contours; Yes only switches to the
      // add-contours tool.
      if (TubeCamModel.AllItemsHaveContours() == false)
      {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Some tubes dont have cutting contours");
        sb.AppendLine("Please add some contours");
        sb.AppendLine();
        sb.AppendLine("Do you want to add contours?");

        if (MessageBox.Show(sb.ToString(), "Some tubes dont have cutting contours", MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
          SetActiveToolByType<ToolAddContoursOnCamItem>();
        }
        return false;
      }

      return true;
    }

    //add default nesting by length
    //used when moving nest tubes to the nesting table
    //we do init a nest tube with the max length
    /*
     * Items werden auf die Raw Length geordnet
     * so entstehen verschiedestets große Nestings
     * dann kommen noch die Spacings ins Spiel 
     * Somit wird der Markt nicht wirklich ausgenutzt
     */
    protected override bool MakeDefaulNestings()
    {
      //check that all items have at least on contour
      if (HasValidContours() == false)
      {
        return false;
      }

      // Nests all tubes of the model up to the machine's maximum tube length, with two spacing
      // values given in inches and converted by InchToMM.
      TubeNestOptimized tubeNestOpt = new TubeNestOptimized(new List<double>(),
                                                      TubeCamModel.Tubes.Children,                                                      
                                                      MachineDefaultParams.Instance.MaxTubeLength,
                                                      ConvertExtensions.InchToMM(2.0), ConvertExtensions.InchToMM(1.0),
                                                      null, 50);

      IReadOnlyList<TubeCamNestTube> nestings = tubeNestOpt.NestTubes;

      // A null result leaves the existing nest tubes untouched.
      if (nestings == null)
      {
        return false; ;
      }

      BatchCommand cmd = new BatchCommand(TR.Translate("Nest tubes"));

      // Removing every existing nest tube and adding the new ones in one batch replaces the whole
      // nest list in a single step.
      cmd.AddCommand(RemoveCommand.Batch(TubeCamModel.NestTubes, TubeCamModel.NestTubes.Children));
      cmd.AddCommand(AddCommand.Batch(TubeCamModel.NestTubes, nestings, "Add items"));

      //this command wont undone
      CommandMgr.ExecuteCommand(cmd, false);

      // Makes the first new nesting active, or null when the optimiser returned none.
      TubeCamModel.NestTubes.ActiveNest = TubeCamModel.NestTubes.Nestings.FirstOrDefault();
      return true;
    }

    #endregion

    private void editPostProcessorToolStripMenuItem_Click(object sender, EventArgs e)
    {
      EditPost();
    }


    internal void ShowBendViewForActiveItem()
    {
      TubeCamItem item = TubeCamModel.ActiveTube;
      // Returns silently when there is no active tube or the tube has no bent-tube data.
      if (item == null || item.BendedTube == null)
      {
        return;
      }
      FEBendedTube btadt = item.BendedTube;
      ViewHelpers.ShowBendView(ViewMgr, Project, btadt);
    }

    public void EditAllTubes()
    {
      // With no tubes, no document is created.
      if (TubeCamModel.Tubes.Count == 0)
      {
        return;
      }
      // The whole model is converted into one editor document and added to the project.
      FEDocument fedoc = FEConvert.CamModelToDocument(TubeCamModel);
      Project.AddChild(fedoc);
    }
    //---------------------
    protected override void UpdateRibbonButtons()
    {
      base.UpdateRibbonButtons();

      // A null nestTube disables split, unsplit and spacing; unsplit also needs a tube that
      // IsSPlitTube reports as split.
      TubeCamNestTube nestTube = TubeCamModel.NestTubes.ActiveNest as TubeCamNestTube;

      buttonUnSplitTube.Enabled = nestTube != null && nestTube.IsSPlitTube();
      buttonSplitTubeTool.Enabled = nestTube != null;
      buttonChangeSpacing.Enabled = nestTube != null;
      buttonExportDxf.Enabled = TubeCamModel.ActiveTube != null;
      buttonChangeXOrigin.Enabled = TubeCamModel.ActiveTube != null;
      buttonReverseTubes.Enabled = TubeCamModel.Tubes.Count > 0;
      buttonNestTubes.Enabled = TubeCamModel.Tubes.Count > 0;
      buttonPrint.Enabled = TubeCamModel.ActiveTube != null;
      buttonRemoveAllNesting.Enabled = TubeCamModel.NestTubes.Count > 0;
      buttonClearAllNesting.Enabled = TubeCamModel.NestTubes.Count > 0;
      buttonOrderContours.Enabled = TubeCamModel.ActiveTube != null;
      // Reverse of the mapping in ContourOrderCombobox_SelectedIndexChanged; when this changes the
      // index, that handler runs and writes the same order back to the model and invalidates the
      // G-code.
      contourOrderCombobox.SelectedIndex = (TubeCamModel.ContourOrder == ContourOrderMethod.FromHighToLow) ? 1 : 0;
    }
    internal void EditActiveTube()
    {
      //editor für Einzelteil
      if (TubeCamModel.ActiveTube != null)
      {
        // Converts only the active tube; with no active tube, nothing happens.
        FEDocument fedoc = FEConvert.CamItemToDocument(TubeCamModel.ActiveTube);
        Project.AddChild(fedoc);
      }
    }

    #region command binding methods
 
     protected override void CommandMgr_AfterExecute()
    {
      // Views resume updating before the base handler runs its after-command work.
      EndUpdate();
      base.CommandMgr_AfterExecute();
    }

    protected override void CommandMgr_BeforeExecute()
    {
      // Views are suspended before the base handler starts the command.
      BeginUpdate();
      base.CommandMgr_BeforeExecute();
    }
    #endregion

    //--------------------
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // The base result is ignored and false is always returned, so the key is still passed on for
      // normal processing.
      base.ProcessCmdKey(ref msg, keyData);

      if (keyData == Keys.Escape)
      {
        //leaves active tool and checks contours
        //and unseclets all
        this.ToolContext.SetActiveTool(null);
        // The null-conditional guards the case where no model is attached.
        this.TubeCamModel?.UnselectAllContours();
      }
      return false;
    }
    //--------------------
    #region Windows Forms Designer Code


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container, which owns imageListButtons.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the status strip with its two labels, the button image list and the form settings;
    /// the strip is taken off the form again in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TubeCamModelView));
      this.statusStrip1 = new System.Windows.Forms.StatusStrip();
      this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
      this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
      this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
      this.statusStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // statusStrip1
      // 
      this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
      this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripStatusLabel1,
        this.toolStripStatusLabel2});
      this.statusStrip1.Location = new System.Drawing.Point(0, 450);
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.Size = new System.Drawing.Size(1019, 25);
      this.statusStrip1.TabIndex = 2;
      this.statusStrip1.Text = "statusStrip1";
      // 
      // toolStripStatusLabel1
      // 
      this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
      this.toolStripStatusLabel1.Size = new System.Drawing.Size(84, 20);
      this.toolStripStatusLabel1.Text = "status label";
      // 
      // toolStripStatusLabel2
      // 
      this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
      this.toolStripStatusLabel2.Size = new System.Drawing.Size(881, 20);
      this.toolStripStatusLabel2.Spring = true;
      this.toolStripStatusLabel2.Text = "toolStripStatusLabel2";
      this.toolStripStatusLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // imageListButtons
      // 
      this.imageListButtons.Images.AddRange(Enumerable.Range(0, 40).Select(i => (System.Drawing.Image)new System.Drawing.Bitmap(16, 16)).ToArray()); // the image stream was not shipped: blank placeholders
      this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
      this.imageListButtons.Images.SetKeyName(0, "center-alignment.png");
      this.imageListButtons.Images.SetKeyName(1, "circle.png");
      this.imageListButtons.Images.SetKeyName(2, "circle-1.png");
      this.imageListButtons.Images.SetKeyName(3, "circle-2.png");
      this.imageListButtons.Images.SetKeyName(4, "cone.png");
      this.imageListButtons.Images.SetKeyName(5, "corner.png");
      this.imageListButtons.Images.SetKeyName(6, "cube.png");
      this.imageListButtons.Images.SetKeyName(7, "cube-1.png");
      this.imageListButtons.Images.SetKeyName(8, "cube-2.png");
      this.imageListButtons.Images.SetKeyName(9, "cube-3.png");
      this.imageListButtons.Images.SetKeyName(10, "cylinder.png");
      this.imageListButtons.Images.SetKeyName(11, "dimensions.png");
      this.imageListButtons.Images.SetKeyName(12, "exclude.png");
      this.imageListButtons.Images.SetKeyName(13, "fit.png");
      this.imageListButtons.Images.SetKeyName(14, "fullscreen.png");
      this.imageListButtons.Images.SetKeyName(15, "hexagon.png");
      this.imageListButtons.Images.SetKeyName(16, "interface.png");
      this.imageListButtons.Images.SetKeyName(17, "intersection.png");
      this.imageListButtons.Images.SetKeyName(18, "layer.png");
      this.imageListButtons.Images.SetKeyName(19, "layer-1.png");
      this.imageListButtons.Images.SetKeyName(20, "left-alignment.png");
      this.imageListButtons.Images.SetKeyName(21, "move.png");
      this.imageListButtons.Images.SetKeyName(22, "move-1.png");
      this.imageListButtons.Images.SetKeyName(23, "reflection.png");
      this.imageListButtons.Images.SetKeyName(24, "resize.png");
      this.imageListButtons.Images.SetKeyName(25, "right-alignment.png");
      this.imageListButtons.Images.SetKeyName(26, "ring.png");
      this.imageListButtons.Images.SetKeyName(27, "rotate.png");
      this.imageListButtons.Images.SetKeyName(28, "rotate-1.png");
      this.imageListButtons.Images.SetKeyName(29, "scale.png");
      this.imageListButtons.Images.SetKeyName(30, "square.png");
      this.imageListButtons.Images.SetKeyName(31, "square-1.png");
      this.imageListButtons.Images.SetKeyName(32, "squares.png");
      this.imageListButtons.Images.SetKeyName(33, "star.png");
      this.imageListButtons.Images.SetKeyName(34, "surface.png");
      this.imageListButtons.Images.SetKeyName(35, "transform.png");
      this.imageListButtons.Images.SetKeyName(36, "trim.png");
      this.imageListButtons.Images.SetKeyName(37, "unite.png");
      this.imageListButtons.Images.SetKeyName(38, "vertical-alignment.png");
      this.imageListButtons.Images.SetKeyName(39, "vertical-alignment-1.png");
      // 
      // TubeCamModelView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1019, 475);
      this.Controls.Add(this.statusStrip1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "CamModelView";
      this.Text = "CamModelView";
      this.statusStrip1.ResumeLayout(false);
      this.statusStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    /// <summary>
    /// Designer-owned container for components such as imageListButtons.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.StatusStrip statusStrip1;
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
    /// <summary>
    /// Declared among the designer fields but assigned in InitTools from the contour order tool.
    /// </summary>
    private System.Windows.Forms.RibbonButton buttonOrderContours;
    private System.Windows.Forms.ImageList imageListButtons;
    /// <summary>
    /// The right-aligned, spring-sized label that UpdateStatusStrip uses for the active tool name.
    /// </summary>
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;

  }
}
