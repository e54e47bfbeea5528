/*
 * Hosts a 3D tube-frame editor: a form that owns the 3D view, a selection manager, a single-thread
 * task, a tree view and a ribbon of tools, and shows one FEDocument at a time. The constructor
 * builds these in a fixed order, because the tool context needs the view and the selection
 * manager, and the tree view and grid ribbon need the tool context and the ribbon controller. Each
 * edit is built as a BatchCommand and run through CommandMgr, so one user action is one undo step,
 * and each run is bracketed by View and Document update calls. Selection changes and document
 * clears recompute which ribbon buttons are enabled, and attaching a model hands the document to
 * the visuals controller, the tree view and the grid list panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;
using SOLSAREL.FrameEditor;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;

namespace VelviZa.FrameEditor
{
	/// <summary>
	/// Editor view for frame documents; the base Model is reached through the Document property,
	/// which casts it to FEDocument.
	/// </summary>
	public class FormFrameEditor : EditorView
	{
		/// <summary>
		/// Created once in InitView and read through the View property; OnGotFocus checks it for
		/// null before redrawing.
		/// </summary>
		private GALRERIO.Cad.View.View3D view;
		private GALRERIO.Cad.View.ObjectVisualizer visualizer;

		/// <summary>
		/// Shared with frameUpdater and with the tool context; its OnStart and OnStop events drive
		/// the status strip's busy display, and OnClosed aborts whatever it is running.
		/// </summary>
		private SingleThreadTask singleTask;
		/// <summary>
		/// Nesting depth of this form's BeginUpdate/EndUpdate pairs; UpdateUiForActiveTool returns
		/// at once while it is above zero.
		/// </summary>
		private int update = 0;

		/// <summary>
		/// Created on the first grid origin or offset request and reused after that; only its
		/// SelectionMethod changes between requests.
		/// </summary>
		private global::FrameEditor.MouseListenerGridOrigin gridSelector;
		/// <summary>
		/// Path of the last file saved or loaded; while it is null or empty, Save falls back to
		/// SaveAs.
		/// </summary>
		private string fileName;
		private SelectionMgr selectionMgr;
		private FEVisualsControllerEx visualsController;
		private FETreeview treeview;
		/// <summary>
		/// Shortcut to the tree view's controller, which the miter and cut-with-others actions
		/// call.
		/// </summary>
		private FETreeViewController Controller => treeview.Controller;
		private FEFrameUpdater frameUpdater;

		private GridViewRibbonController gridController;
		private SOLSAREL.ModelUI.GridListPanel ribbonGridPanel;
		/// <summary>
		/// Ribbon buttons kept as fields only so that UpdateRibbonButtons can switch their Enabled
		/// state.
		/// </summary>
		private RibbonButton buttonEditFrame;
		private RibbonButton buttonMiter;
		private RibbonButton buttonChangeProfile;
		private RibbonButton buttonCutTubes;
		private RibbonButton buttonRemoveCuts;
		private RibbonButton buttonRotateProfile;
		private RibbonButton buttonMarkAsHelpers;
		private RibbonButton buttonUnmarAsHelpers;
		private RibbonButton buttonSplitTubes;
		private RibbonButton buttonMoveTubes;
		private RibbonButton buttonMirrorTubes;
		private RibbonButton buttonRotateTubes;
		private RibbonButton buttonMovePoints;
		private RibbonButton buttonJoinTubes;
		private RibbonButton buttonUnJoinTubes;
		private RibbonButton buttonMiterTubes;
		private RibbonButton buttonMakeAllbends;
		private RibbonButton buttonSetActiveProfile;
		private RibbonButton buttonSetWorkplaneToTube;
		private RibbonButton buttonSetWorkplaneToTubeNormal;
		/// <summary>
		/// The GridDescription whose GridChanged event this form is subscribed to; SetGrid moves
		/// the subscription when the view gets a different grid.
		/// </summary>
		private GridDescription grid;
		/// <summary>
		/// The two snap check boxes are built in InitializeStatusStrip, not by the designer, and
		/// are read by SnapToVertex and SnapToGrid.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxSnapToVertex;
		private System.Windows.Forms.CheckBox checkBoxSnapToGrid;
		private System.Windows.Forms.ToolStripLabel toolStripLabelPoint;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelHint;
		private System.Windows.Forms.Label labelToolname;
		private System.Windows.Forms.Panel panelView;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ImageList imageListButtons;
		private System.Windows.Forms.PictureBox pictureBoxHint;
		private System.Windows.Forms.Panel panelToolInfo;
		private System.Windows.Forms.ContextMenuStrip popupMenu;
		private System.Windows.Forms.ToolStripMenuItem menuItemMakeJob;
		private System.Windows.Forms.ToolStripMenuItem hideSelectionToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAllToolStripMenuItem;
		private System.Windows.Forms.Panel panelDieLibHolder;
		private System.Windows.Forms.ImageList imageListMain;
		private System.Windows.Forms.Panel panelTreeViewHolder;
		private System.Windows.Forms.ToolStripMenuItem deleteSelectedToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem setWorkplaneToTubeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editTubeToolStripMenuItem;
		private ToolStripMenuItem hideOthersToolStripMenuItem;
		private ToolStripMenuItem joinTubesToolStripMenuItem;
		private ToolStripMenuItem addRefPointsToolStripMenuItem;
		private ToolStripMenuItem selectAllToolStripMenuItem;
		private ToolStripMenuItem unJointTubesToolStripMenuItem;
		private Panel panelMain;
		private StatusStrip statusStrip;
		private ToolStripProgressBar toolStripProgressBar1;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private ToolStripMenuItem miterSelectedTubesToolStripMenuItem;
		private ToolStripMenuItem makeBendsSelectedTubesToolStripMenuItem;
		private ToolStripMenuItem cutWithOthersSelcetdTubesToolStripMenuItem;
		private ToolStripStatusLabel toolStripStatusLabel2;
		private ToolStripMenuItem makeTubeActiveProfileToolStripMenuItem;

		/// <summary>
		/// Chains to the context constructor with null; the cast picks the IJD2AppContext overload.
		/// </summary>
		public FormFrameEditor()
			:this((IJD2AppContext)null)
		{
		}

		/// <summary>
		/// Construction order matters: the selection manager must exist before the tool context,
		/// the tool context before the tree view and the grid selector, and RegisterTools must run
		/// before UpdateUiForActiveTool so that defaultTool is set.
		/// </summary>
		public FormFrameEditor(IJD2AppContext context)
			: base(context)
		{
			InitializeComponent();
			// Adds the snap check boxes and the point label after the items the designer placed in
			// the status strip.
			InitializeStatusStrip();
			singleTask = new SingleThreadTask();
			singleTask.OnStart += SingleTask_OnStart;
			singleTask.OnStop += SingleTask_OnStop;
			// The frame updater gets the same single-thread task, so its work shows the same
			// progress display.
			frameUpdater = new FEFrameUpdater(singleTask, CommandMgr);

			// Lets the hint text wrap at 180 pixels wide and grow up to 300 pixels high.
			labelHint.MaximumSize = new System.Drawing.Size(180, 300);
			labelHint.AutoSize = true;

			treeview = new FETreeview();
			panelTreeViewHolder.Controls.Add(treeview);

			InitView();

			SOLSAREL.FrameEditor.CtrlDieLibInfo controlBendToolInfo = new SOLSAREL.FrameEditor.CtrlDieLibInfo();
			controlBendToolInfo.Dock = DockStyle.Fill;
			panelDieLibHolder.Controls.Add(controlBendToolInfo);

			// The tool info panel is taken off its parent, but its labels are still written by
			// UpdateUiForActiveTool.
			panelToolInfo.Parent.Controls.Remove(panelToolInfo);

			MakePanels();
			this.SetMainPanel(this.panelMain);

			InitSelectionMgr();
			// The tool context bundles this form, the task, the view, the command and selection
			// managers and the tools manager; every tool created in RegisterTools receives it.
			SetToolContext(new FEToolContext(this, singleTask, this.AppContext, View, CommandMgr, selectionMgr, ToolsManager));

			// Must follow SetToolContext, because it reads ToolContext.
			treeview.Init(frameUpdater, this.ToolContext, this.SelectionMgr, CommandMgr, ToolsManager);

			// The ribbon controller has to exist before any AddRibbonButton or AddTool call below.
			CreateRibbonController((ImageList)null);

			AddRibbonButton(TR.Translate("Apply and close"), TR.Translate("Tube"), TR.Translate("Apply"), 40, new Action(CloseWithApply));
			AddRibbonButton(TR.Translate("Close without apply"), TR.Translate("Tube"), TR.Translate("Apply"), 41, new Action(CloseNoApply));
			MakeGridRibbonPanel();

			// Needs RibbonController and View, so it comes after both exist; its origin and offset
			// events push the grid selector.
			gridController = new GridViewRibbonController(View, RibbonController, AppContext.Images);
			gridController.OnSelectOrigin += OnSelectGridOrigin;
			gridController.OnSelectGridOffset += OnSelectGridOffset;

			RegisterTools();

			UpdateUiForActiveTool();

			// Created after InitView, so the UpdateWorkPlane calls made while the grid was first
			// set skipped it through their null check.
			this.visualsController = new FEVisualsControllerEx(View, visualizer, selectionMgr);
			this.Document = new FEDocument();

			// Now that the visuals controller exists, this pushes the current grid to it once.
			UpdateWorkPlane();
			// Reads Document, so it must follow the assignment above.
			UpdateRibbonButtons();
			this.toolStripProgressBar1.Visible = false;
			this.toolStripStatusLabel1.Visible = false;
			UpdateLanguage();
		}

		/// <summary>
		/// Both snap options start checked, so snapping to vertex and grid is on until the user
		/// clears them.
		/// </summary>
		private void InitializeStatusStrip()
		{
			statusStrip.Items.Add(new ToolStripSeparator());
			this.checkBoxSnapToVertex = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapToVertex.Text = TR.Translate("Snap to vertex");
			this.checkBoxSnapToVertex.Checked = true;
			var host1 = new ToolStripControlHost(checkBoxSnapToVertex);
			statusStrip.Items.Add(host1);
			this.checkBoxSnapToGrid = new System.Windows.Forms.CheckBox();
			this.checkBoxSnapToGrid.Text = TR.Translate("Snap to grid");
			this.checkBoxSnapToGrid.Checked = true;
			var host2 = new ToolStripControlHost(checkBoxSnapToGrid);
			statusStrip.Items.Add(host2);
			statusStrip.Items.Add(new ToolStripSeparator());
			this.toolStripLabelPoint = new ToolStripLabel();
			statusStrip.Items.Add(toolStripLabelPoint);
		}

		/// <summary>
		/// The saved-grids list is hosted as a fixed 150 by 76 control in the Grid ribbon tab;
		/// AttachToModel later gives it the document's grid list.
		/// </summary>
		private void MakeGridRibbonPanel()
		{
			ribbonGridPanel = new SOLSAREL.ModelUI.GridListPanel(this.AppContext.Images, this.View);
			ribbonGridPanel.Top = 2;
			ribbonGridPanel.Left = 0;
			ribbonGridPanel.Width = 150;
			ribbonGridPanel.Height = 76;

			RibbonController.AddHostControl(TR.Translate("Grid"), "Saved Grids", ribbonGridPanel);
		}

		private void OnSelectGridOffset()
		{
			PushGridSelector(global::FrameEditor.MouseListenerGridOrigin.SelectionType.Offset);
		}

		private void OnSelectGridOrigin()
		{
			PushGridSelector(global::FrameEditor.MouseListenerGridOrigin.SelectionType.Origin);
		}

		/// <summary>
		/// Sets the mode first, then pushes the listener only when the top listener is not already
		/// a grid-origin one. For example, clicking Origin and then Offset leaves one listener on
		/// the stack, now in Offset mode.
		/// </summary>
		private void PushGridSelector(global::FrameEditor.MouseListenerGridOrigin.SelectionType selectionType)
		{
			EnsureGridSelector(selectionType);
			if (!(View.CurrentMouseListener() is global::FrameEditor.MouseListenerGridOrigin))
			{
				View.PushMouseListener(gridSelector);
			}
		}

		private void EnsureGridSelector(global::FrameEditor.MouseListenerGridOrigin.SelectionType selectionType)
		{
			if (gridSelector == null)
			{
				gridSelector = new global::FrameEditor.MouseListenerGridOrigin(ToolContext);
			}
			gridSelector.SelectionMethod = selectionType;
		}

		/// <summary>
		/// Hides the busy label and bar and sets the bar back to block style when the task ends.
		/// </summary>
		private void SingleTask_OnStop()
		{
			this.toolStripStatusLabel1.Visible = false;
			this.toolStripProgressBar1.Visible = false;
			this.toolStripProgressBar1.Style = ProgressBarStyle.Blocks;
		}

		/// <summary>
		/// Shows the label and a marquee bar while the single-thread task runs.
		/// </summary>
		private void SingleTask_OnStart()
		{
			this.toolStripStatusLabel1.Visible = true;
			this.toolStripProgressBar1.Style = ProgressBarStyle.Marquee;
			this.toolStripProgressBar1.Visible = true;
		}

		/// <summary>
		/// Sets the designer-made texts again through TR.Translate so the menus and labels follow
		/// the current language.
		/// </summary>
		private void UpdateLanguage()
		{
			this.toolStripStatusLabel1.Text = TR.Translate("Calculating:");
			this.labelToolname.Text = TR.Translate("Tool name");
			this.menuItemMakeJob.Text = TR.Translate("Make job");
			this.hideSelectionToolStripMenuItem.Text = TR.Translate("Hide selection");
			this.showAllToolStripMenuItem.Text = TR.Translate("ShowAll");
			this.deleteSelectedToolStripMenuItem.Text = TR.Translate("Delete selected");
			this.setWorkplaneToTubeToolStripMenuItem.Text = TR.Translate("Set workplane to tube");
			this.editTubeToolStripMenuItem.Text = TR.Translate("Edit Tube");
			this.Text = TR.Translate("Frame Editor");
		}

		private void InitSelectionMgr()
		{
			selectionMgr = new SelectionMgr();
			selectionMgr.SelectionChanged += SelectionMgr_SelectionChanged;
		}

		/// <summary>
		/// Each selection change recomputes the ribbon buttons, since several depend on what is
		/// selected.
		/// </summary>
		private void SelectionMgr_SelectionChanged()
		{
			UpdateRibbonButtons();
		}

		/// <summary>
		/// Adds the active-profile and items-info panels as dock panels after the tool panel
		/// holder.
		/// </summary>
		protected override int AddPanels()
		{
			MakeToolPanelHolder();
			AddDockPanel(panelDieLibHolder, TR.Translate("Active Profile"), "panelDieLibHolder");
			AddDockPanel(panelTreeViewHolder, TR.Translate("Items info"), "panelTreeViewHolder");
			return 7;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (view != null)
			{
				view.UpdateView(true);
			}
		}

		/// <summary>
		/// Closes the View and Document updates opened in CommandMgr_BeforeExecute, so a command's
		/// changes are redrawn once, after it runs.
		/// </summary>
		protected override void CommandMgr_AfterExecute()
		{
			base.CommandMgr_AfterExecute();
			View.EndUpdate();
			Document.EndUpdate();
		}

		/// <summary>
		/// Opened before each command runs; each call must be matched by CommandMgr_AfterExecute.
		/// </summary>
		protected override void CommandMgr_BeforeExecute()
		{
			base.CommandMgr_BeforeExecute();
			View.BeginUpdate();
			Document.BeginUpdate();
		}

		internal bool SnapToVertex()
		{
			return checkBoxSnapToVertex.Checked;
		}

		internal bool SnapToGrid()
		{
			return checkBoxSnapToGrid.Checked;
		}

		/// <summary>
		/// Shows the cursor point in the status strip. It is blanked when the default tool is
		/// active or the point is null; otherwise each coordinate goes through the global unit
		/// system's display formatter, called with 2.
		/// </summary>
		internal void EchoPoint(BELTETRA.OCDotNet.OCgp_Pnt point)
		{
			if (ToolContext.ActiveTool == defaultTool)
			{
				this.toolStripLabelPoint.Text = "";
				return;
			}
			if (point == null)
			{
				this.toolStripLabelPoint.Text = "";
			}
			else
			{
				this.toolStripLabelPoint.Text = string.Format("X={0} Y={1} Z={2}", SOLSAREL.Units.GlobalUnitSystem.ToDisplayLengthString(point.X(), 2),
					SOLSAREL.Units.GlobalUnitSystem.ToDisplayLengthString(point.Y(), 2),
					SOLSAREL.Units.GlobalUnitSystem.ToDisplayLengthString(point.Z(), 2));
			}
		}

		/// <summary>
		/// Clears the document, which also empties the undo history, and adds the new items inside
		/// one view update.
		/// </summary>
		private void SetDocumentItems(IEnumerable<FEItem> items)
		{
			View.BeginUpdate();
			ClearDocument();
			Document.AddChilds(items);
			View.EndUpdate();
		}

		/// <summary>
		/// Saves the view settings and grid for the next session, unsubscribes from the task and
		/// aborts any running work before the base class closes the form.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			ViewSettingsStorage.StroreViewSettings(View.GetViewSettings());
			GridStorage.StoreGridDescription(View.GridDescription);
			singleTask.OnStart -= SingleTask_OnStart;
			singleTask.OnStop -= SingleTask_OnStop;
			singleTask.AbortCurrentTask();
			base.OnClosed(e);
		}

		/// <summary>
		/// AddTool returns the tool's ribbon button, which is kept when it must be enabled or
		/// disabled later. FEToolFrameAddEx and FEToolSelectXYZPoint go straight to the tools
		/// manager without a button; the Add New Tube button calls AddNewFrame, so the tube-count
		/// check runs before that tool starts.
		/// </summary>
		private void RegisterTools()
		{
			var context = ToolContext;
			MakeUndoButtons(CategoryNames.Tube);

			SOLSAREL.FrameEditor.FEToolFrameAddEx buttonNewFrame = new SOLSAREL.FrameEditor.FEToolFrameAddEx(context);
			context.ToolsManager.AddTool(buttonNewFrame);
			AddRibbonButton(TR.Translate("Add New Tube"), CategoryNames.Tube, CategoryNames.ModifyTube, ImageIndices.TubeWitGridTool, AddNewFrame);
			buttonEditFrame = AddTool(new SOLSAREL.FrameEditor.FEToolFrameEditEx(context));
			buttonMiter = AddTool(new SOLSAREL.FrameEditor.FEToolMiter(context));
			buttonChangeProfile = AddTool(new SOLSAREL.FrameEditor.FEToolChangeProfile(context));
			AddTool(new SOLSAREL.FrameEditor.FEToolMeasure(context));
			buttonCutTubes = AddTool(new SOLSAREL.FrameEditor.FECutTool(context));
			AddTool(new SOLSAREL.FrameEditor.FECutToolFaces(context));
			buttonRemoveCuts = AddTool(new SOLSAREL.FrameEditor.FECutRemoveTool(context));
			buttonRotateProfile = AddTool(new SOLSAREL.FrameEditor.FEToolRotateProfile(context));
			buttonMarkAsHelpers = AddRibbonButton(TR.Translate("Mark or unmark selected items as helper geometry (toggle)"), CategoryNames.Tube, CategoryNames.ModifyTube, ImageIndices.TubeWitGridTool, MarkAsHelperGeometry, "Helper Geometry");
			buttonUnmarAsHelpers = AddRibbonButton(TR.Translate("Unmark all helper geometry"), CategoryNames.Tube, CategoryNames.ModifyTube, ImageIndices.TubeWitGridTool, UnmarkAllsHelperGeometry, "Helper Geometry");
			AddTool(new SOLSAREL.FrameEditor.FEWireMarkersTool(context));
			buttonSplitTubes = AddTool(new SOLSAREL.FrameEditor.FEToolSplitTubes(context));

			context.ToolsManager.AddTool(new SOLSAREL.FrameEditor.FEToolSelectXYZPoint(context));
			buttonMoveTubes = AddTool(new SOLSAREL.FrameEditor.FEToolMove(context));
			buttonMirrorTubes = AddTool(new SOLSAREL.FrameEditor.FEToolMirror(context));
			buttonRotateTubes = AddTool(new SOLSAREL.FrameEditor.FEToolRotate(context));
			buttonMovePoints = AddTool(new SOLSAREL.FrameEditor.FETransformPoints(context));

			AddActionTool(TR.Translate("Hide selected"), CategoryNames.Selection, CategoryNames.Selection, ImageIndices.HideSelected, HideSelected);
			AddActionTool(TR.Translate("Hide others"), CategoryNames.Selection, CategoryNames.Selection, ImageIndices.HideOthers, HideOthers);
			AddActionTool(TR.Translate("Show all"), CategoryNames.Selection, CategoryNames.Selection, ImageIndices.ShowAll, ShowAll);
			AddActionTool(TR.Translate("Delete selected"), CategoryNames.Selection, CategoryNames.Selection, ImageIndices.DeleteSelected, DeleteSelected);
			AddActionTool(TR.Translate("Select All"), CategoryNames.Selection, CategoryNames.Selection, ImageIndices.SelectAll, SelectAll);
			AddActionTool(TR.Translate("Un-select All"), CategoryNames.Selection, CategoryNames.Selection, ImageIndices.SelectAll, UnSelectAll);
			buttonJoinTubes = AddActionTool(TR.Translate("Join selected tubes"), CategoryNames.Tube, CategoryNames.ModifyTube, ImageIndices.JoinTubes, JoinTubes);
			buttonUnJoinTubes = AddActionTool(TR.Translate("UnJoin selected tubes"), CategoryNames.Tube, CategoryNames.ModifyTube, ImageIndices.UnJoinTubes, UnJoinTubes);
			buttonMakeAllbends = AddActionTool(TR.Translate("Make All Corners Bends"), CategoryNames.Tube, CategoryNames.ModifyTube, ImageIndices.DoBendSelected, DoBendSelected);
			buttonSetActiveProfile = AddActionTool(TR.Translate("Set selected tube as active profile"), CategoryNames.Tube, CategoryNames.ModifyTube, ImageIndices.DoBendSelected, MakeActiveProfile);
			buttonSetWorkplaneToTube = AddActionTool(TR.Translate("Set workplane to selected tube"), CategoryNames.Grid, CategoryNames.WorkPlane, ImageIndices.WorkPlaneToTube, SetWorkPlaneToTube);
			buttonSetWorkplaneToTubeNormal = AddActionTool(TR.Translate("Set workplane to selected tube normal"), CategoryNames.Grid, CategoryNames.WorkPlane, ImageIndices.WorkPlaneToTube, SetWorkPlaneToTubeNormal);

			var tl = new TransparencyToolOn(context);
			AddActionTool(tl, tl.Apply);

			var tu = new TransparencyToolOff(context);
			AddActionTool(tu, tu.Apply);

			// SelectTool is kept as defaultTool and is not added through AddTool; AttachToModel
			// activates it, and EchoPoint and UpdateUiForActiveTool compare against it.
			defaultTool = new SelectTool(context);

			AddTool(new SOLSAREL.FrameEditor.ToolRectanglePlane(context));
			AddTool(new SOLSAREL.FrameEditor.ToolCirclePlane(context));
			AddTool(new SOLSAREL.FrameEditor.ToolInsertDXF(context));
			AddTool(new SOLSAREL.FrameEditor.FEToolPolygon(context));
			AddTool(new SOLSAREL.FrameEditor.AddTopoGeometry(context));
			AddTool(new SOLSAREL.FrameEditor.ToolAddLine(context));
			AddTool(new SOLSAREL.FrameEditor.ToolDivideLine(context));
			AddTool(new SOLSAREL.FrameEditor.FEToolAddPoint(context));
			AddTool(new SOLSAREL.FrameEditor.ToolIntersect(context));
		}

		/// <summary>
		/// Toggles each selected item on its own: if A is a helper and B is not, A is cleared and B
		/// is marked. The selection is cleared first, and all changes go in one batch, so one undo
		/// reverts them.
		/// </summary>
		private void MarkAsHelperGeometry()
		{
			var list = this.SelectionMgr.ItemsOfType<FEItem>().ToList();
			if (list.Count == 0)
			{
				return;
			}
			this.SelectionMgr.UnSelectAll();
			var cmd = new BatchCommand("Mark Helper geometry");

			foreach (var item in list)
			{
				cmd.AddCommand(
						new ChangePropertyCommand(item, "IsHelperItem", !item.IsHelperItem)
					);
			}
			this.ExecuteCommand(cmd);
		}

		/// <summary>
		/// Works on every helper item in the document, not the selection, and sets each to false in
		/// one undoable batch; with no helpers it does nothing.
		/// </summary>
		private void UnmarkAllsHelperGeometry()
		{
			var list = this.Document.ItemsOfType<FEItem>().Where(f => f.IsHelperItem).ToList();
			if (list.Count == 0)
			{
				return;
			}

			var cmd = new BatchCommand("Unmark Helper geometry");

			foreach (var item in list)
			{	
					cmd.AddCommand(
						new ChangePropertyCommand(item, "IsHelperItem", false)
					);
			}
			this.ExecuteCommand(cmd);
		}

		/// <summary>
		/// Uses only the first selected frame. Its bend tool is added to the shared library if it
		/// is not there yet, then made the library's selected tool; a frame with no bend tool
		/// changes nothing.
		/// </summary>
		private void MakeActiveProfile()
		{
			var tube = SelectionMgr.ItemsOfType<FEFrame>().FirstOrDefault();
			if (tube != null)
			{
				var bendTool = tube.GetBendTool();
				if (bendTool != null)
				{
					if (!BendToolsLibrary.Instance.Contains(bendTool))
					{
						BendToolsLibrary.Instance.Add(bendTool);
					}
					BendToolsLibrary.Instance.Selected = bendTool;
				}
			}
		}

		/// <summary>
		/// If the add tool is already active, it is deactivated first, so activating it again
		/// starts it fresh rather than leaving it as it was.
		/// </summary>
		private void AddNewFrame()
		{
			if (!ShowNumberOfTubesRestriction())
			{
				return;
			}
			if (ToolContext.ActiveTool is FEToolFrameAddEx)
			{
				ToolContext.SetActiveTool(null);
			}
			ToolContext.SetActiveTool(ToolsManager.GetToolByType<FEToolFrameAddEx>());
		}

		/// <summary>
		/// Returns false and shows the upgrade dialog when multiple tubes are not licensed and the
		/// document already holds at least one FEFrame; only FEFrame items are counted.
		/// </summary>
		private bool ShowNumberOfTubesRestriction()
		{
			if (!LicensedFeatures.AllowMutiTube)
			{
				if (Document.ItemsOfType<FEFrame>().Count() >= 1)
				{
					LicenseUpgradeForm.Dialog("More than 1 tubes is not licensed");
					return false;
				}
			}
			return true;
		}

		private void MakeImportTabPage()
		{
			string tabName = "Import";
			AddActionToolMain(TR.Translate("Import stepfile"), TR.Translate(tabName), TR.Translate("Import Export"), 26, ImportFromStepFile);
			AddActionToolMain(TR.Translate("Export stepfile"), TR.Translate(tabName), TR.Translate("Import Export"), 27, ExportToStepFile);
			AddActionToolMain(TR.Translate("Save"), TR.Translate(tabName), TR.Translate("File"), 32, Save);
			AddActionToolMain(TR.Translate("Save as"), TR.Translate(tabName), TR.Translate("File"), 32, SaveAs);
			AddActionToolMain(TR.Translate("Load"), TR.Translate(tabName), TR.Translate("File"), 20, LoadFile);
		}

		private void ShowAll()
		{
			visualsController.ShowAll();
		}

		private void HideSelected()
		{
			visualsController.HideSelected();
		}

		private void HideOthers()
		{
			visualsController.HideOthers();
		}

		/// <summary>
		/// Uses imageListMain, so imageId indexes that list rather than the ribbon's default
		/// images.
		/// </summary>
		public RibbonButton AddActionToolMain(string name, string category, string subCategory, int imageId, Action action)
		{
			return AddActionTool(name, category, subCategory, imageId, action, imageListMain);
		}

		public void ZoomAll()
		{
			this.View.ZoomAll();
		}

		/// <summary>
		/// Layout is suspended while the view is built. The grid comes from MakeGrid and is passed
		/// through SetGrid so its change event is hooked. Saved view settings are applied first,
		/// then the isometric view and ZoomAll set the camera.
		/// </summary>
		private void InitView()
		{
			this.SuspendLayout();
			view = new SOLSAREL.Utils.JD2View3D(true, true);

			(view as SOLSAREL.Utils.JD2View3D).ShowViewToGridButton = true;
			view.GradientBackTopColor = Color.LightGray;
			view.GradientBackBottomColor = Color.White;
			view.TriedronVisible = true;
			View.GridVisible = true;
			View.HasGradientBackGround = true;
			View.Dock = DockStyle.Fill;
			View.Context.SetAutoActivateSelection(true);
			View.MouseClick += View_MouseClick;
			View.GridDescription = MakeGrid();
			SetGrid(View.GridDescription);
			View.GridChanged += View_GridChanged;
			panelView.Controls.Add(View);

			visualizer = new GALRERIO.Cad.View.ObjectVisualizer();
			View.AddVisualizer(visualizer);

			var viewSettings = ViewSettingsStorage.LoadViewSettings();
			if (viewSettings != null)
			{
				View.SetViewSettings(viewSettings);
			}
			View.SetIsometricView();
			View.ZoomAll();
			this.ResumeLayout();
		}

		/// <summary>
		/// A right click that is not part of a pan refreshes which menu items are visible, then
		/// opens the context menu at the click point.
		/// </summary>
		private void View_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && !View.IsPanning)
			{
				UpdateMenuItemsVisisble();
				popupMenu.Show(View, e.Location);
			}
		}

		/// <summary>
		/// Tube actions appear only when a bent tube, a straight tube part or a frame is selected;
		/// Delete appears whenever anything is selected.
		/// </summary>
		private void UpdateMenuItemsVisisble()
		{
			var tubeSelected = TubesSelected();
			menuItemMakeJob.Visible = tubeSelected;
			deleteSelectedToolStripMenuItem.Visible = SelectionMgr.HasSelected;
			setWorkplaneToTubeToolStripMenuItem.Visible = tubeSelected;
			editTubeToolStripMenuItem.Visible = tubeSelected;
			setWorkplaneToTubeToolStripMenuItem.Visible = tubeSelected;
			joinTubesToolStripMenuItem.Visible = tubeSelected;
			unJointTubesToolStripMenuItem.Visible = tubeSelected;
			miterSelectedTubesToolStripMenuItem.Visible = tubeSelected;
			addRefPointsToolStripMenuItem.Visible = tubeSelected;
			makeBendsSelectedTubesToolStripMenuItem.Visible = tubeSelected;
			cutWithOthersSelcetdTubesToolStripMenuItem.Visible = tubeSelected;
		}

		private bool TubesSelected()
		{
			return SelectionMgr.HasItemsOfType<FEBendedTube>()
				|| SelectionMgr.HasItemsOfType<FETubeStraightPart>()
				|| SelectionMgr.HasItemsOfType<FEFrame>();
		}

		/// <summary>
		/// Uses the stored grid when there is one; otherwise it builds a 24 by 24 inch grid with 2
		/// inch steps, stored in millimetres (609.6 and 50.8). In both cases the grid is set to the
		/// XY plane.
		/// </summary>
		private static GridDescription MakeGrid()
		{
			var g = GridStorage.LoadGridDescription();
			if (g == null)
			{
				g = new GridDescription();
				g.XSize = ToMM(24); //inch
				g.YSize = ToMM(24);
				g.XStep = ToMM(2);
				g.YStep = ToMM(2);
			}
			g.SetPlaneXY();
			return g;
		}

		private static double ToMM(double inch)
		{
			return SOLSAREL.Units.Converter.ConvertLength(inch, SOLSAREL.Units.LengthUnit.Inch, SOLSAREL.Units.LengthUnit.Milimeter);
		}

		private void View_GridChanged()
		{
			SetGrid(View.GridDescription);
		}

		/// <summary>
		/// Compares references, so passing the current grid does nothing; otherwise the handler
		/// moves from the old grid to the new one and the grid is refreshed once.
		/// </summary>
		private void SetGrid(GridDescription gridDescription)
		{
			if (gridDescription != grid)
			{
				if (grid != null)
					grid.GridChanged -= Grid_GridChanged;
				grid = gridDescription;
				if (grid != null)
					grid.GridChanged += Grid_GridChanged;
				UpdateGrid();
			}
		}

		private void Grid_GridChanged(object sender, EventArgs e)
		{
			UpdateGrid();
		}

		/// <summary>
		/// The active tool hears about the grid change before the workplane display is updated.
		/// </summary>
		private void UpdateGrid()
		{
			if (ActiveTool != null)
			{
				ActiveTool.OnGridChanged(View.GridDescription);
			}
			UpdateWorkPlane();
		}

		private void UpdateWorkPlane()
		{
			if (visualsController != null)
			{
				visualsController.UpdateWorkPlane(View.GridDescription);
			}
		}

		/// <summary>
		/// Returns at once if a refresh is already running. The coordinate echo is cleared, then
		/// the tool name and hint are shown; a non-default tool gets the escape note, giving, for
		/// example, "Tool : Move (ESC to exit tool)", which is copied to the status strip with the
		/// hint as its tooltip.
		/// </summary>
		private void UpdateUiForActiveTool()
		{
			if (IsInUpdate())
			{
				return;
			}
			BeginUpdate();
			EchoPoint(null);
			if (ActiveTool != null)
			{
				string hintStr = ActiveTool.GetHint();
				pictureBoxHint.Visible = true;
				labelToolname.Text = string.Format("Tool : {0}", ActiveTool.Name);
				if (ActiveTool != defaultTool)
				{
					labelToolname.Text += TR.Translate(" (ESC to exit tool)");
				}
				toolStripStatusLabel2.Text = labelToolname.Text;
				toolStripStatusLabel2.ToolTipText = hintStr;
				labelHint.Text = hintStr;
			}
			else
			{
				this.labelToolname.Text = TR.Translate("No tool selected"); ;
				this.labelHint.Text = "";
				toolStripStatusLabel2.Text = TR.Translate("No tool selected"); ;
				pictureBoxHint.Visible = false;
			}
			EndUpdate();
		}

		/// <summary>
		/// False when no document is attached; otherwise true if it holds bent tubes, tube parts or
		/// frames.
		/// </summary>
		private bool ContainsTubes()
		{
			if (this.Document == null)
			{
				return false;
			}
			return Document.ContainsBendedTubes() || Document.ContainsTubeParts() || Document.ContainsType<FEFrame>();
		}

		/// <summary>
		/// Closes a view update and lowers the nesting counter; calls must pair with BeginUpdate.
		/// </summary>
		private void EndUpdate()
		{
			View.EndUpdate();
			update--;
		}

		/// <summary>
		/// Opens a view update and raises the counter that IsInUpdate reads.
		/// </summary>
		private void BeginUpdate()
		{
			View.BeginUpdate();
			update++;
		}

		private bool IsInUpdate()
		{
			return update > 0;
		}

		/// <summary>
		/// Moves focus to the view so keys reach it, then refreshes the tool name and hint.
		/// </summary>
		protected override void OnToolActivate(SOLSAREL.ModelView.ToolBase t)
		{
			base.OnToolActivate(t);
			View.Focus();
			UpdateUiForActiveTool();
		}

		protected override void OnToolDeactivate(SOLSAREL.ModelView.ToolBase tool)
		{
			base.OnToolDeactivate(tool);
			UpdateUiForActiveTool();
		}

		private SelectionMgr SelectionMgr => this.selectionMgr;
		private GALRERIO.Cad.View.View3D View => this.view;

		/// <summary>
		/// Only acts when the model is an FEDocument: the title becomes its name, the visuals
		/// controller and tree view get it, and the selection is cleared. Tubes in a non-empty
		/// document are turned into frames, then the default tool is activated and the grid list,
		/// workplane and camera are reset.
		/// </summary>
		public override void AttachToModel()
		{
			base.AttachToModel();
			FEDocument doc = this.Model as FEDocument;
			if (doc != null)
			{
				Text = doc.Name;
				this.visualsController.Document = doc;
				this.treeview.Document = doc;
				this.SelectionMgr.UnSelectAll();
				if (doc.Count > 0)
				{
					ConvertTubesToFrames();
					this.View.ZoomAll();
				}

				this.SetActiveTool(defaultTool);
				this.ribbonGridPanel.GridDataList = doc.GridDataList;
				UpdateWorkPlane();
				View.SetIsometricView();
				View.ZoomAll();
			}
		}

		/// <summary>
		/// Undoes AttachToModel: deactivates any tool and takes the document away from the visuals
		/// controller, grid list and tree view.
		/// </summary>
		public override void DetachFromModel()
		{
			base.DetachFromModel();
			this.SetActiveTool(null);
			this.visualsController.Document = null;
			this.ribbonGridPanel.GridDataList = null;
			this.treeview.Document = null;
		}

		/// <summary>
		/// Replaces each tube that is not already an FEFrame with a frame built from it; tubes the
		/// maker returns null for stay as they are. The batch runs directly, not through
		/// CommandMgr, inside one document update.
		/// </summary>
		private void ConvertTubesToFrames()
		{
			var tubes = this.Document.ItemsOfType<FETubeBase>().ToList();
			BatchCommand batch = new BatchCommand();
			foreach (var tube in tubes)
			{
				if (tube is FEFrame)
				{
					continue;
				}
				var frame = FEFrameMaker.MakeFrameBaseTube(tube);
				if (frame != null)
				{
					batch.AddCommand(new ReplaceItemCommand(Document, tube, frame));
				}
			}
			if (batch.Count > 0)
			{
				Document.BeginUpdate();
				batch.Execute();
				Document.EndUpdate();
			}
		}

		/// <summary>
		/// Returns null when the model is not an FEDocument; the setter stores the value as the
		/// base Model.
		/// </summary>
		public SOLSAREL.Models.FEDocument Document
		{
			get
			{
				return this.Model as SOLSAREL.Models.FEDocument;
			}
			set
			{
				this.Model = value as SOLSAREL.AppFrameWork.JD2Model;
			}
		}

		private void textBoxToolInput_KeyDown(object sender, KeyEventArgs e)
		{
			HandleKeyDown(e);
		}

		/// <summary>
		/// The active tool gets the key first and can consume it. After that, Delete goes to a
		/// DeleteTool, Ctrl+Z and Ctrl+Y undo and redo, and Escape deactivates the tool.
		/// ModifierKeys must equal Control exactly, so Ctrl+Shift+Z does not undo.
		/// </summary>
		private void HandleKeyDown(KeyEventArgs e)
		{
			if ((ActiveTool != null) && ActiveTool.HandleKeyDown(e))
			{
				return;
			}
			if ((e.KeyCode == Keys.Delete) && (ActiveTool is DeleteTool))
			{
				(ActiveTool as DeleteTool).DeleteSelected();
				return;
			}
			if (ModifierKeys == Keys.Control && e.KeyCode == Keys.Z)
				Undo();
			if (ModifierKeys == Keys.Control && e.KeyCode == Keys.Y)
				Redo();
			if (e.KeyCode == Keys.Escape)
			{
				SetActiveTool(null);
			}
		}

		private void FormFrameEditor_KeyDown(object sender, KeyEventArgs e)
		{
			HandleKeyDown(e);
		}

		/// <summary>
		/// A cancelled or empty dialog result stops the import; otherwise all imported items are
		/// added as one batch and the view is zoomed to fit.
		/// </summary>
		private void ImportFromStepFile()
		{
			var fileName = StepFileOpenFileDlg.OpenStepFileDlg();
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}
			var cmd = AddItemCommand.Batch(Document, FEImportStepFile.ImportFromStep(fileName));
			CommandMgr.ExecuteCommand(cmd, false);
			View.ZoomAll();
		}

		/// <summary>
		/// A null dialog result means cancel and leaves fileName as it was; otherwise the path is
		/// stored before saving, so later Save calls reuse it.
		/// </summary>
		private void SaveAs()
		{
			var fileName = FileDlg.SaveFileDlg(TR.Translate("Frame files"), FrameSerialize.FILE_EXTENSION);
			if (fileName == null)
			{
				return;
			}
			this.fileName = fileName;
			FrameSerialize.Save(Document, this.fileName);
		}

		private void LoadFile()
		{
			var fileName = FileDlg.OpenFileDlg(TR.Translate("Frame files"), FrameSerialize.FILE_EXTENSION);
			if (fileName == null)
			{
				return;
			}
			LoadDocument(fileName);
		}

		/// <summary>
		/// If the file does not load, the current document is kept. Otherwise the path is stored,
		/// any tools in the file are added to the library, and the document's items replace the
		/// current ones, which also clears the undo history.
		/// </summary>
		private void LoadDocument(string filename)
		{
			var result = FrameSerialize.Load(filename);
			if (result != null)
			{
				this.fileName = filename;
				if (result.Context.HasTools())
				{

					ProjectSerialize.AddToolsToLibrary(result.Context.GetTools());
				}
				SetDocumentItems(result.Document.Children.ToList());
				View.ZoomAll();
			}
		}

		/// <summary>
		/// Clears the command history and deactivates the tool before emptying the document, so no
		/// undo step or tool still points at removed items; the ribbon is then refreshed.
		/// </summary>
		private void ClearDocument()
		{
			View.BeginUpdate();
			CommandMgr.Clear();
			this.SetActiveTool(null);
			if (Document != null)
			{
				Document.Clear();
			}
			View.EndUpdate();
			UpdateRibbonButtons();
		}

		/// <summary>
		/// Saves to the remembered path, or asks for one through SaveAs when none is set.
		/// </summary>
		private void Save()
		{
			if (HasFilename())
			{
				FrameSerialize.Save(Document, this.fileName);
			}
			else
			{
				SaveAs();
			}
		}

		private bool HasFilename()
		{
			return !String.IsNullOrEmpty(fileName);
		}

		/// <summary>
		/// Builds one compound from the shape of each top-level document child and writes it as a
		/// STEP file; nested items are only included through their parents' shapes.
		/// </summary>
		private void ExportToStepFile()
		{
			var fileName = FileDlg.SaveFileDlg(TR.Translate("Step files"), "step");
			if (fileName == null)
			{
				return;
			}
			var occ = OCCBuilder.MakeCompound();
			foreach (var item in Document.Children)
			{
				occ.Add(item.Shape);
			}
			OCSerialize.ShapeToStepFile(occ, fileName);
		}

		private void menuItemMakeJob_Click(object sender, EventArgs e)
		{
			MakeJob();
		}

		private static List<TubeCamItem> MakeTubecamItems(IEnumerable<SOLSAREL.AppFrameWork.JD2Node> jd2Items, string baseName)
		{
			return ModelConvert.ConvertToTubecamItems(jd2Items, baseName);
		}

		/// <summary>
		/// The selection is copied before the work starts. The conversion runs in the work item
		/// passed to FormWait.RunAsync and stores its result in models, which the completion action
		/// reads through the same captured variable.
		/// </summary>
		private void MakeJob()
		{
			string text = string.Format("{0} {1}", TR.Translate("Making job..."), Model.Name);
			List<TubeCamItem> models = new List<TubeCamItem>();
			var items = selectionMgr.SelectedItems.ToList();
			Action workItem = () =>
			{
				models = MakeTubecamItems(items, Document.Name);
			};
			Action runWhenWorkCompletedItem = () => AddAllToToPostModel(models);
			FormWait.RunAsync(text, workItem, runWhenWorkCompletedItem);
		}

		/// <summary>
		/// Groups the items by profile. Each group goes into the project model for that profile,
		/// which is found or created, added to the project if it is not already a child, and shown;
		/// the last group's view ends up active.
		/// </summary>
		private void AddAllToToPostModel(List<TubeCamItem> models)
		{
			foreach (var kv in ModelConvert.SortByProfile(models))
			{
				var camModel = Project.FindOrCreateModelByProfile(kv.Key);
				camModel.AddUniqueCamItems(kv.Value);

				if (!Project.IsChild(camModel))
				{
					Project.AddChild(camModel);
				}
				ViewMgr.ActivateView(camModel);
			}
		}

		private void hideOthersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			visualsController.HideOthers();
		}

		private void hideSelectionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			visualsController.HideSelected();
		}

		private void showAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			visualsController.ShowAll();
		}

		private void deleteSelectedToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DeleteSelected();
		}

		/// <summary>
		/// Top-level children are removed from the document; nested items are removed from their
		/// parent only when CanDeleteByUser is set. All removals form one batch, and nothing runs
		/// when none qualify.
		/// </summary>
		private void DeleteSelected()
		{
			if (this.SelectionMgr.HasSelected == false)
			{
				return;
			}
			this.View.BeginUpdate();
			var cmd = new SOLSAREL.AppFrameWork.BatchCommand(TR.Translate("Delete selected items"));
			foreach (var item in SelectionMgr.SelectedItems.OfType<FEItem>())
			{
				if (Document.IsChild(item))
				{
					cmd.AddCommand(new SOLSAREL.AppFrameWork.RemoveCommand(Document, item));
				}
				else if (item.CanDeleteByUser && item.Parent != null)
				{
					cmd.AddCommand(new SOLSAREL.AppFrameWork.RemoveCommand(item.Parent, item));
				}
			}
			if (cmd.Count > 0)
			{
				this.CommandMgr.ExecuteCommand(cmd, false);
			}
			this.View.EndUpdate();
		}

		private void setWorkplaneToTubeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SetWorkPlaneToTube();
		}

		private void SetWorkPlaneToTubeNormal()
		{
			WorkPlaneHelpers.SetWorkPlaneNormal(SelectionMgr.SingleSelected as FEItem, View);
		}

		private void SetWorkPlaneToTube()
		{
			WorkPlaneHelpers.SetWorkPlane(SelectionMgr.SingleSelected as FEItem, View);
		}

		private void editTubeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			treeview.EditSelected();
		}

		/// <summary>
		/// Delete removes the selection here, and the key is still passed on to the base handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Delete)
			{
				DeleteSelected();
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void joinTubesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			JoinTubes();
		}

		/// <summary>
		/// Needs at least two selected tubes. The active tool is closed, then the joined result is
		/// added and the originals removed in one batch, so one undo restores them.
		/// </summary>
		private void JoinTubes()
		{
			FETubeBase[] frames = SelectionMgr.ItemsOfType<FETubeBase>().ToArray();
			if (frames.Length > 1)
			{
				CloseActiveTool();
				var batchCmd = new BatchCommand(TR.Translate("Join Tubes"));
				batchCmd.AddCommand(AddItemCommand.Batch(Document, FEXYZJoin.Join(frames)));
				batchCmd.AddCommand(RemoveCommand.Batch(Document, frames));
				CommandMgr.ExecuteCommand(batchCmd, false);
			}
		}

		private void CloseActiveTool()
		{
			this.SetActiveTool(null);
		}

		private void addRefPointsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddIntersectionPoints();
		}

		/// <summary>
		/// Runs only when the connector reports IsDone; the frames it builds replace the old ones
		/// in one undoable batch.
		/// </summary>
		private void AddIntersectionPoints()
		{
			FEFrame[] frames = SelectionMgr.ItemsOfType<FEFrame>().ToArray();
			if (frames.Length > 0)
			{
				var joinPoint = new FEXYZRefpointConnect(frames);
				if (joinPoint.IsDone)
				{
					var batchCmd = new SOLSAREL.AppFrameWork.BatchCommand(TR.Translate("Add intersections"));
					batchCmd.AddCommand(AddItemCommand.Batch(Document, joinPoint.NewFrames));
					batchCmd.AddCommand(RemoveCommand.Batch(Document, joinPoint.OldFrames));
					CommandMgr.ExecuteCommand(batchCmd, false);
				}
			}
		}

		private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SelectAll();
		}

		/// <summary>
		/// Wrapped in this form's update pair, so the view redraws once and tool UI refreshes
		/// during the change are skipped.
		/// </summary>
		private void UnSelectAll()
		{
			this.BeginUpdate();
			this.selectionMgr.UnSelectAll();
			this.EndUpdate();
		}

		/// <summary>
		/// Selects only the document's top-level children.
		/// </summary>
		private void SelectAll()
		{
			this.BeginUpdate();
			this.selectionMgr.SetSelected(Document.Children);
			this.EndUpdate();
		}

		private void unJointTubesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			UnJoinTubes();
		}

		/// <summary>
		/// The new frames from the unjoin replace the selected ones in one undoable batch.
		/// </summary>
		private void UnJoinTubes()
		{
			if (!ShowNumberOfTubesRestriction())
			{
				return;
			}
			FEFrame[] frames = SelectionMgr.ItemsOfType<FEFrame>().ToArray();
			if (frames.Length > 0)
			{
				var unjoin = new FEXYZUnJoin(frames);
				var batchCmd = new SOLSAREL.AppFrameWork.BatchCommand(TR.Translate("Unjoin Tubes"));
				batchCmd.AddCommand(AddItemCommand.Batch(Document, unjoin.NewFrames));
				batchCmd.AddCommand(RemoveCommand.Batch(Document, unjoin.OldFrames));
				CommandMgr.ExecuteCommand(batchCmd, false);
			}
		}

		/// <summary>
		/// Tries to join the selected frames first. When the join gives any frames, those are bent;
		/// otherwise each selected frame is bent on its own. Either way the originals are replaced.
		/// </summary>
		private void DoBendSelected()
		{
			var frames = SelectionMgr.ItemsOfType<FEFrame>().ToList();
			if (frames.Count > 0)
			{
				var joined = FEXYZJoin.Join(frames);
				if (joined.Count > 0)
				{
					ReplaceFrames(frames, MakeBends(joined));
				}
				else
				{
					ReplaceFrames(frames, MakeBends(frames));
				}
			}
		}

		/// <summary>
		/// When this is the top dock view, the document is converted into an import model, added to
		/// the project and the form is closed; otherwise the base handling runs.
		/// </summary>
		protected override void OnCloseEditor(EditorViewCloseEventArgs e)
		{
			if (IsTopDockView())
			{
				var model = SOLSAREL.Models.ImportModelFromFEDocument.ToImportModel(this.Document);
				this.Project.AddChild<ImportModel>(model);
				Close();
			}
			else
			{
				base.OnCloseEditor(e);
			}
		}

		/// <summary>
		/// Adds the new frames, then removes the old ones, in one batch inside a document update,
		/// so one undo brings back the originals.
		/// </summary>
		private void ReplaceFrames(List<FEFrame> oldFrames, List<FEFrame> newFrames)
		{
			BatchCommand batchCmd = new BatchCommand(TR.Translate("bend tubes"));
			batchCmd.AddCommand(AddItemCommand.Batch(Document, newFrames));
			batchCmd.AddCommand(RemoveCommand.Batch(Document, oldFrames));
			Document.BeginUpdate();
			CommandMgr.ExecuteCommand(batchCmd, false);
			Document.EndUpdate();
		}

		/// <summary>
		/// Works on a clone of each frame's points, so the source frame is unchanged. When a frame
		/// has no bend tool, one is fetched or created for its profile with twice MaxProfileSize as
		/// the second argument; for a MaxProfileSize of 30 that is 60.
		/// </summary>
		private static List<FEFrame> MakeBends(IEnumerable<FEFrame> frames)
		{
			List<FEFrame> newFrames = new List<FEFrame>();
			foreach (var frame in frames)
			{
				var p = frame.XyzPoints.Clone();
				p.MakeBendAll();
				BendTool tool = frame.GetBendTool();
				Profile2D profile = frame.GetProfile();

				if (tool == null)
				{
					tool = BendTool.GetOrCreateTool(profile, 2 * profile.MaxProfileSize);
				}
				var newFrame = FEFrameMaker.MakeFrame(p, profile, tool, false, frame);
				newFrames.Add(newFrame);
			}
			return newFrames;
		}

		private void miterSelectedTubesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MiterTubes();
		}

		/// <summary>
		/// Deactivates any tool before the tree view controller miters the selected frames.
		/// </summary>
		private void MiterTubes()
		{
			SetActiveTool(null);
			Controller.MitterFramesAll(SelectionMgr.ItemsOfType<FEFrame>());
		}

		private void makeBendsSelectedTubesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DoBendSelected();
		}

		private void cutWithOthersSelcetdTubesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			CutSelectedWithOthers();
		}

		private void CutSelectedWithOthers()
		{
			Controller.CutWithOthers(SelectionMgr.ItemsOfType<FEFrame>());
		}

		private void makeTubeActiveProfileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MakeActiveProfile();
		}

		/// <summary>
		/// Ribbon updating is suspended while the states change. Editing and transform tools depend
		/// on what the document holds; join, unjoin, bends, helper marking, active profile and
		/// workplane depend on the current selection.
		/// </summary>
		protected override void UpdateRibbonButtons()
		{
			this.AppContext.Ribbon.SuspendUpdating();
			base.UpdateRibbonButtons();
			this.buttonEditFrame.Enabled = Document.ContainsType<FEFrame>();
			this.buttonChangeProfile.Enabled = Document.ContainsType<FEFrame>();
			this.buttonRemoveCuts.Enabled = Document.ContainsType<FEItem>();
			this.buttonCutTubes.Enabled = Document.ContainsType<FEItem>();
			this.buttonRotateProfile.Enabled = Document.ContainsType<FEFrame>();
			this.buttonMoveTubes.Enabled = Document.ContainsType<FEItem>();
			this.buttonMirrorTubes.Enabled = Document.ContainsType<FEItem>();
			this.buttonRotateTubes.Enabled = Document.ContainsType<FEItem>();
			this.buttonMovePoints.Enabled = Document.ContainsType<FEFrame>();
			this.buttonJoinTubes.Enabled = selectionMgr.HasItemsOfType<FEFrame>();
			this.buttonUnJoinTubes.Enabled = selectionMgr.HasItemsOfType<FEFrame>();
			this.buttonMiter.Enabled = Document.ContainsType<FEFrame>();
			this.buttonMakeAllbends.Enabled = selectionMgr.HasItemsOfType<FEFrame>();
			this.buttonMarkAsHelpers.Enabled = selectionMgr.HasItemsOfType<SOLSAREL.Models.FEItem>();
			this.buttonUnmarAsHelpers.Enabled = Document.ContainsType<SOLSAREL.Models.FEItem>();
			this.buttonSetActiveProfile.Enabled = selectionMgr.HasItemsOfType<FEFrame>();
			this.buttonSetWorkplaneToTube.Enabled = selectionMgr.HasItemsOfType<FEFrame>();
			this.buttonSetWorkplaneToTubeNormal.Enabled = SelectionMgr.HasSelected;
			this.buttonSplitTubes.Enabled = Document.ItemsOfType<FEFrame>().Count() > 0;
			this.AppContext.Ribbon.ResumeUpdating();
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFrameEditor));
			this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.panelView = new System.Windows.Forms.Panel();
			this.panelToolInfo = new System.Windows.Forms.Panel();
			this.labelHint = new System.Windows.Forms.Label();
			this.labelToolname = new System.Windows.Forms.Label();
			this.pictureBoxHint = new System.Windows.Forms.PictureBox();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.popupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItemMakeJob = new System.Windows.Forms.ToolStripMenuItem();
			this.editTubeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.hideSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.hideOthersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.makeTubeActiveProfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.setWorkplaneToTubeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.joinTubesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.unJointTubesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.miterSelectedTubesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addRefPointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.makeBendsSelectedTubesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cutWithOthersSelcetdTubesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelDieLibHolder = new System.Windows.Forms.Panel();
			this.imageListMain = new System.Windows.Forms.ImageList(this.components);
			this.panelTreeViewHolder = new System.Windows.Forms.Panel();
			this.panelMain = new System.Windows.Forms.Panel();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.panelToolInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHint)).BeginInit();
			this.popupMenu.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageListButtons
			// 
			for (int i = 0; i < 40; i++) this.imageListButtons.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the missing imageListButtons.ImageStream resource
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
			// panelView
			// 
			this.panelView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelView.Location = new System.Drawing.Point(0, 0);
			this.panelView.Margin = new System.Windows.Forms.Padding(4);
			this.panelView.Name = "panelView";
			this.panelView.Size = new System.Drawing.Size(589, 240);
			this.panelView.TabIndex = 1;
			// 
			// panelToolInfo
			// 
			this.panelToolInfo.Controls.Add(this.labelHint);
			this.panelToolInfo.Controls.Add(this.labelToolname);
			this.panelToolInfo.Controls.Add(this.pictureBoxHint);
			this.panelToolInfo.Location = new System.Drawing.Point(593, 164);
			this.panelToolInfo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panelToolInfo.Name = "panelToolInfo";
			this.panelToolInfo.Size = new System.Drawing.Size(279, 102);
			this.panelToolInfo.TabIndex = 4;
			// 
			// labelHint
			// 
			this.labelHint.AutoSize = true;
			this.labelHint.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelHint.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelHint.Location = new System.Drawing.Point(67, 39);
			this.labelHint.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelHint.Name = "labelHint";
			this.labelHint.Size = new System.Drawing.Size(94, 18);
			this.labelHint.TabIndex = 2;
			this.labelHint.Text = "labelToolHint";
			// 
			// labelToolname
			// 
			this.labelToolname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelToolname.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelToolname.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelToolname.Location = new System.Drawing.Point(13, 14);
			this.labelToolname.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelToolname.Name = "labelToolname";
			this.labelToolname.Size = new System.Drawing.Size(148, 18);
			this.labelToolname.TabIndex = 0;
			this.labelToolname.Text = "Tool name";
			// 
			// pictureBoxHint
			// 
			this.pictureBoxHint.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing pictureBoxHint.Image resource
			this.pictureBoxHint.Location = new System.Drawing.Point(16, 39);
			this.pictureBoxHint.Margin = new System.Windows.Forms.Padding(4);
			this.pictureBoxHint.Name = "pictureBoxHint";
			this.pictureBoxHint.Size = new System.Drawing.Size(33, 30);
			this.pictureBoxHint.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxHint.TabIndex = 4;
			this.pictureBoxHint.TabStop = false;
			// 
			// listView1
			// 
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(302, 182);
			this.listView1.Margin = new System.Windows.Forms.Padding(4);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(241, 94);
			this.listView1.SmallImageList = this.imageListButtons;
			this.listView1.TabIndex = 3;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Used tools";
			this.columnHeader1.Width = 400;
			// 
			// popupMenu
			// 
			this.popupMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.popupMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemMakeJob,
            this.editTubeToolStripMenuItem,
            this.hideSelectionToolStripMenuItem,
            this.hideOthersToolStripMenuItem,
            this.showAllToolStripMenuItem,
            this.makeTubeActiveProfileToolStripMenuItem,
            this.deleteSelectedToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.setWorkplaneToTubeToolStripMenuItem,
            this.joinTubesToolStripMenuItem,
            this.unJointTubesToolStripMenuItem,
            this.miterSelectedTubesToolStripMenuItem,
            this.addRefPointsToolStripMenuItem,
            this.makeBendsSelectedTubesToolStripMenuItem,
            this.cutWithOthersSelcetdTubesToolStripMenuItem});
			this.popupMenu.Name = "popupMenu";
			this.popupMenu.Size = new System.Drawing.Size(273, 394);
			// 
			// menuItemMakeJob
			// 
			this.menuItemMakeJob.Image = new System.Drawing.Bitmap(16, 16); // blank placeholder for the missing menuItemMakeJob.Image resource
			this.menuItemMakeJob.Name = "menuItemMakeJob";
			this.menuItemMakeJob.Size = new System.Drawing.Size(272, 26);
			this.menuItemMakeJob.Text = "Make job";
			this.menuItemMakeJob.Click += new System.EventHandler(this.menuItemMakeJob_Click);
			// 
			// editTubeToolStripMenuItem
			// 
			this.editTubeToolStripMenuItem.Name = "editTubeToolStripMenuItem";
			this.editTubeToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.editTubeToolStripMenuItem.Text = "Edit Tube";
			this.editTubeToolStripMenuItem.Click += new System.EventHandler(this.editTubeToolStripMenuItem_Click);
			// 
			// hideSelectionToolStripMenuItem
			// 
			this.hideSelectionToolStripMenuItem.Name = "hideSelectionToolStripMenuItem";
			this.hideSelectionToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.hideSelectionToolStripMenuItem.Text = "Hide selection";
			this.hideSelectionToolStripMenuItem.Click += new System.EventHandler(this.hideSelectionToolStripMenuItem_Click);
			// 
			// hideOthersToolStripMenuItem
			// 
			this.hideOthersToolStripMenuItem.Name = "hideOthersToolStripMenuItem";
			this.hideOthersToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.hideOthersToolStripMenuItem.Text = "Hide others";
			this.hideOthersToolStripMenuItem.Click += new System.EventHandler(this.hideOthersToolStripMenuItem_Click);
			// 
			// showAllToolStripMenuItem
			// 
			this.showAllToolStripMenuItem.Name = "showAllToolStripMenuItem";
			this.showAllToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.showAllToolStripMenuItem.Text = "ShowAll";
			this.showAllToolStripMenuItem.Click += new System.EventHandler(this.showAllToolStripMenuItem_Click);
			// 
			// makeTubeActiveProfileToolStripMenuItem
			// 
			this.makeTubeActiveProfileToolStripMenuItem.Name = "makeTubeActiveProfileToolStripMenuItem";
			this.makeTubeActiveProfileToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.makeTubeActiveProfileToolStripMenuItem.Text = "Make tube active profile";
			this.makeTubeActiveProfileToolStripMenuItem.Click += new System.EventHandler(this.makeTubeActiveProfileToolStripMenuItem_Click);
			// 
			// deleteSelectedToolStripMenuItem
			// 
			this.deleteSelectedToolStripMenuItem.Name = "deleteSelectedToolStripMenuItem";
			this.deleteSelectedToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.deleteSelectedToolStripMenuItem.Text = "Delete selected";
			this.deleteSelectedToolStripMenuItem.Click += new System.EventHandler(this.deleteSelectedToolStripMenuItem_Click);
			// 
			// selectAllToolStripMenuItem
			// 
			this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
			this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.selectAllToolStripMenuItem.Text = "Select All";
			this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
			// 
			// setWorkplaneToTubeToolStripMenuItem
			// 
			this.setWorkplaneToTubeToolStripMenuItem.Name = "setWorkplaneToTubeToolStripMenuItem";
			this.setWorkplaneToTubeToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.setWorkplaneToTubeToolStripMenuItem.Text = "Set workplane to tube";
			this.setWorkplaneToTubeToolStripMenuItem.Click += new System.EventHandler(this.setWorkplaneToTubeToolStripMenuItem_Click);
			// 
			// joinTubesToolStripMenuItem
			// 
			this.joinTubesToolStripMenuItem.Name = "joinTubesToolStripMenuItem";
			this.joinTubesToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.joinTubesToolStripMenuItem.Text = "Join tubes";
			this.joinTubesToolStripMenuItem.Click += new System.EventHandler(this.joinTubesToolStripMenuItem_Click);
			// 
			// unJointTubesToolStripMenuItem
			// 
			this.unJointTubesToolStripMenuItem.Name = "unJointTubesToolStripMenuItem";
			this.unJointTubesToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.unJointTubesToolStripMenuItem.Text = "Unjoin tubes";
			this.unJointTubesToolStripMenuItem.Click += new System.EventHandler(this.unJointTubesToolStripMenuItem_Click);
			// 
			// miterSelectedTubesToolStripMenuItem
			// 
			this.miterSelectedTubesToolStripMenuItem.Name = "miterSelectedTubesToolStripMenuItem";
			this.miterSelectedTubesToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.miterSelectedTubesToolStripMenuItem.Text = "Miter selected tubes";
			this.miterSelectedTubesToolStripMenuItem.Click += new System.EventHandler(this.miterSelectedTubesToolStripMenuItem_Click);
			// 
			// addRefPointsToolStripMenuItem
			// 
			this.addRefPointsToolStripMenuItem.Name = "addRefPointsToolStripMenuItem";
			this.addRefPointsToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.addRefPointsToolStripMenuItem.Text = "Add refPoints";
			this.addRefPointsToolStripMenuItem.Click += new System.EventHandler(this.addRefPointsToolStripMenuItem_Click);
			// 
			// makeBendsSelectedTubesToolStripMenuItem
			// 
			this.makeBendsSelectedTubesToolStripMenuItem.Name = "makeBendsSelectedTubesToolStripMenuItem";
			this.makeBendsSelectedTubesToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.makeBendsSelectedTubesToolStripMenuItem.Text = "Make bends selected tubes";
			this.makeBendsSelectedTubesToolStripMenuItem.Click += new System.EventHandler(this.makeBendsSelectedTubesToolStripMenuItem_Click);
			// 
			// cutWithOthersSelcetdTubesToolStripMenuItem
			// 
			this.cutWithOthersSelcetdTubesToolStripMenuItem.Name = "cutWithOthersSelcetdTubesToolStripMenuItem";
			this.cutWithOthersSelcetdTubesToolStripMenuItem.Size = new System.Drawing.Size(272, 26);
			this.cutWithOthersSelcetdTubesToolStripMenuItem.Text = "Cut with selceted with others";
			this.cutWithOthersSelcetdTubesToolStripMenuItem.Click += new System.EventHandler(this.cutWithOthersSelcetdTubesToolStripMenuItem_Click);
			// 
			// panelDieLibHolder
			// 
			this.panelDieLibHolder.Location = new System.Drawing.Point(778, 347);
			this.panelDieLibHolder.Name = "panelDieLibHolder";
			this.panelDieLibHolder.Size = new System.Drawing.Size(127, 83);
			this.panelDieLibHolder.TabIndex = 5;
			// 
			// imageListMain
			// 
			for (int i = 0; i < 51; i++) this.imageListMain.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the missing imageListMain.ImageStream resource
			this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListMain.Images.SetKeyName(0, "bold16.png");
			this.imageListMain.Images.SetKeyName(1, "borderbottom16.png");
			this.imageListMain.Images.SetKeyName(2, "casing16.png");
			this.imageListMain.Images.SetKeyName(3, "copy16.png");
			this.imageListMain.Images.SetKeyName(4, "copyformat16.png");
			this.imageListMain.Images.SetKeyName(5, "cut16.png");
			this.imageListMain.Images.SetKeyName(6, "eraseformat16.png");
			this.imageListMain.Images.SetKeyName(7, "exit16.png");
			this.imageListMain.Images.SetKeyName(8, "fill16.png");
			this.imageListMain.Images.SetKeyName(9, "fontcolor16.png");
			this.imageListMain.Images.SetKeyName(10, "fontsizedecrease16.png");
			this.imageListMain.Images.SetKeyName(11, "fontsizeincrease16.png");
			this.imageListMain.Images.SetKeyName(12, "goto16.png");
			this.imageListMain.Images.SetKeyName(13, "hilight16.png");
			this.imageListMain.Images.SetKeyName(14, "indentdecrease16.png");
			this.imageListMain.Images.SetKeyName(15, "indentdecrease161.png");
			this.imageListMain.Images.SetKeyName(16, "indentincrease16.png");
			this.imageListMain.Images.SetKeyName(17, "invisiblechars16.png");
			this.imageListMain.Images.SetKeyName(18, "italic16.png");
			this.imageListMain.Images.SetKeyName(19, "multilevellist16.png");
			this.imageListMain.Images.SetKeyName(20, "open16.png");
			this.imageListMain.Images.SetKeyName(21, "options16.png");
			this.imageListMain.Images.SetKeyName(22, "orderedlist16.png");
			this.imageListMain.Images.SetKeyName(23, "pageblank16.png");
			this.imageListMain.Images.SetKeyName(24, "palette.png");
			this.imageListMain.Images.SetKeyName(25, "paragraphspacing16.png");
			this.imageListMain.Images.SetKeyName(26, "paste16.png");
			this.imageListMain.Images.SetKeyName(27, "pastelink16.png");
			this.imageListMain.Images.SetKeyName(28, "pastespecial16.png");
			this.imageListMain.Images.SetKeyName(29, "printquick16.png");
			this.imageListMain.Images.SetKeyName(30, "Project1.ico");
			this.imageListMain.Images.SetKeyName(31, "replace16.png");
			this.imageListMain.Images.SetKeyName(32, "save16.png");
			this.imageListMain.Images.SetKeyName(33, "select16.png");
			this.imageListMain.Images.SetKeyName(34, "sort16.png");
			this.imageListMain.Images.SetKeyName(35, "strikethru16.png");
			this.imageListMain.Images.SetKeyName(36, "style16.png");
			this.imageListMain.Images.SetKeyName(37, "styleset16.png");
			this.imageListMain.Images.SetKeyName(38, "subindex16.png");
			this.imageListMain.Images.SetKeyName(39, "superindex16.png");
			this.imageListMain.Images.SetKeyName(40, "textaligncenter16.png");
			this.imageListMain.Images.SetKeyName(41, "textalignjustify16.png");
			this.imageListMain.Images.SetKeyName(42, "textalignleft16.png");
			this.imageListMain.Images.SetKeyName(43, "textalignright16.png");
			this.imageListMain.Images.SetKeyName(44, "themefont.png");
			this.imageListMain.Images.SetKeyName(45, "unchecked16.png");
			this.imageListMain.Images.SetKeyName(46, "underline16.png");
			this.imageListMain.Images.SetKeyName(47, "undo16.png");
			this.imageListMain.Images.SetKeyName(48, "unorderedlist16.png");
			this.imageListMain.Images.SetKeyName(49, "redo.jpg");
			this.imageListMain.Images.SetKeyName(50, "undo.jpg");
			// 
			// panelTreeViewHolder
			// 
			this.panelTreeViewHolder.Location = new System.Drawing.Point(117, 455);
			this.panelTreeViewHolder.Name = "panelTreeViewHolder";
			this.panelTreeViewHolder.Size = new System.Drawing.Size(200, 100);
			this.panelTreeViewHolder.TabIndex = 7;
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.panelView);
			this.panelMain.Controls.Add(this.statusStrip);
			this.panelMain.Location = new System.Drawing.Point(316, 304);
			this.panelMain.Margin = new System.Windows.Forms.Padding(0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(589, 265);
			this.panelMain.TabIndex = 8;
			// 
			// statusStrip
			// 
			this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1,
            this.toolStripStatusLabel2});
			this.statusStrip.Location = new System.Drawing.Point(0, 240);
			this.statusStrip.Name = "statusStrip1";
			this.statusStrip.Size = new System.Drawing.Size(589, 25);
			this.statusStrip.TabIndex = 2;
			this.statusStrip.Text = "statusStrip1";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(151, 20);
			this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
			// 
			// toolStripProgressBar1
			// 
			this.toolStripProgressBar1.MarqueeAnimationSpeed = 10;
			this.toolStripProgressBar1.Name = "toolStripProgressBar1";
			this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 19);
			this.toolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Size = new System.Drawing.Size(151, 20);
			this.toolStripStatusLabel2.Text = "toolStripStatusLabel2";
			// 
			// FormFrameEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(917, 704);
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panelTreeViewHolder);
			this.Controls.Add(this.panelDieLibHolder);
			this.Controls.Add(this.panelToolInfo);
			this.Controls.Add(this.listView1);
			// The $this.Icon resource is missing: the form keeps the default icon.
			this.KeyPreview = true;
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "FormFrameEditor";
			this.Text = "Frame Editor";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormFrameEditor_KeyDown);
			this.panelToolInfo.ResumeLayout(false);
			this.panelToolInfo.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHint)).EndInit();
			this.popupMenu.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.panelMain.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
