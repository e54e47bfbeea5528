/*
 * Shows an imported CAD model in a 3D view, keeps the view, a selection manager and an info text
 * panel in step with it, and turns its items into cutting jobs. Model events (child added,
 * removed, descendant changed) and selection changes flow into AddVisuals, RemoveVisuals and
 * UpdateView, which colour one visual node per item, and into UpdateButtonState for the ribbon.
 * Feature detection, STEP import and job creation each run their heavy work in a background or
 * progress action, then apply results in a completion action. Edits to the model go through batch
 * commands on CommandMgr, whose before/after hooks and the model's BeginUpdate/EndUpdate events
 * bracket view redraws. Ribbon buttons exist only after OnParentViewSet, so button updates before
 * that are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.ModelUI;
using SOLSAREL.ModelView;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.UI.Utils;
using SOLSAREL.Utils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.ImportView
{
	public partial class ImportView : EditorView
	{
		/// <summary>
		/// Owns the current selection; the tool context, the view highlighting and the job commands
		/// all read from this same instance.
		/// </summary>
		private SOLSAREL.AppFrameWork.SelectionMgr selectionMgr;
		private GALRERIO.Cad.View.View3D View;
		private GALRERIO.Cad.View.ObjectVisualizer Visualizer;
		private RichTextInfoControl textPanel;

		private RibbonButton buttonAddToPost;
		private RibbonButton buttonAddSelectedToPost;
		private RibbonButton toolDetectFeatures;
		private RibbonButton buttonDetectBeamTubes;
		private RibbonButton buttonDetectFunnelTubes;
		private RibbonButton buttonExportToStepfile;
		private RibbonButton buttonAddContours;
		private RibbonButton buttonPlateFromFaces;


		/// <summary>
		/// Re-entrancy guard for Selection_SelectionChanged, which redraws and may itself cause
		/// selection events.
		/// </summary>
		UpdateCounter update = new UpdateCounter();
		string DefaultTabName = TR.Translate("Frame");

		public ImportView()
			: this(null)
		{
		}

		/// <summary>
		/// Order matters: InitializeComponent creates the panels that InitView and InitInfoControl
		/// fill, and the tool context needs View and selectionMgr to exist first. UpdateButtonState
		/// here returns early because the ribbon buttons are only made in AddRibbonTools.
		/// </summary>
		public ImportView(IJD2AppContext context) : base(context)
		{
			InitializeComponent();
			CreateRibbonController();
			InitView();
			InitInfoControl();

			this.MakePanels();

			this.SetMainPanel(panelMainView);

			this.selectionMgr = new SOLSAREL.AppFrameWork.SelectionMgr();
			this.selectionMgr.SelectionChanged += Selection_SelectionChanged;
			this.SetToolContext(new ImportToolContext(this, AppContext,View,this.CommandMgr, this.selectionMgr, this.ToolsManager));

			CreateRibbonController();

			UpdateButtonState();
		}

		/// <summary>
		/// ParentView is needed to create ribbon buttons, so they are added here rather than in the
		/// constructor.
		/// </summary>
		protected override void OnParentViewSet()
		{
			AddRibbonTools();
		}
		
		private void AddRibbonTools()
		{
			// Both job buttons and the detect button call methods of this view directly; the tool
			// buttons below get the ToolContext built in the constructor.
			this.buttonAddToPost = ParentView.AddRibbonButton(TR.Translate("Make Job For All Items"), DefaultTabName, TR.Translate("Frame"), 12, MakeJobs);
			this.buttonAddSelectedToPost = ParentView.AddRibbonButton(TR.Translate("Make Job For Selected Items"), DefaultTabName, TR.Translate("Frame"), 12, MakeJobsForSelectedItems);
			this.toolDetectFeatures = ParentView.AddRibbonButton(TR.Translate("Detect Features"), DefaultTabName, TR.Translate("Frame"), 16, DoDetectAllFeatures);
            
            this.buttonDetectBeamTubes = ParentView.AddTool(new ToolUniformProfileDetection(ToolContext), ToolContext);
            buttonDetectBeamTubes.ToolTip = "Detect steel beams like U,L,T structured steel profiles";


            this.buttonDetectFunnelTubes = ParentView.AddTool(new ToolNonUniformProfileDetection(ToolContext), ToolContext);
			buttonDetectFunnelTubes.ToolTip = "Detect funnel tubes like conical or other non uniform-profile tubes";
			
			buttonPlateFromFaces =ParentView.AddTool(new ToolPlateJobFromFaces(ToolContext), ToolContext);
			buttonExportToStepfile = ParentView.AddTool(new ToolExportToStepFile(ToolContext), ToolContext);

            // Leaves no tool active after the tools are registered, so clicks in the view go to
            // plain selection handling.
            SetActiveTool(null);

			UpdateButtonState();

		}
		
		/// <summary>
		/// Unsubscribes from the selection manager so it no longer calls into a closed view.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			this.selectionMgr.SelectionChanged -= Selection_SelectionChanged;
			base.OnClosed(e);
		}

		protected override int AddPanels()
		{
			MakeToolPanelHolder();
			AddDockPanel(this.panelTextInfoPlaceholder, TR.Translate("Info"), "InfoID");
			return 5;
		}

		/// <summary>
		/// Does nothing without a model, and skips nested calls while the counter reports an update
		/// in progress, so a selection change raised from inside UpdateView or UpdateButtonState is
		/// not handled twice.
		/// </summary>
		void Selection_SelectionChanged()
		{
			if (this.Model == null)
			{
				return;
			}
			if (this.update.IsInUpdate) return;
			this.update.BeginUpdate();
			UpdateButtonState();
			UpdateView(false);
			this.update.EndUpdate();
		}

		internal void CopyFrame()
		{
			var clone = ImportModel.DeepCloneNewIds();
			Project.AddChild(clone);
		}



		/// <summary>
		/// Builds ActiveDocument from the model on first use and EditorDocument as a deep clone of
		/// it; later calls return the same EditorDocument until SetDocument clears it.
		/// </summary>
		internal FEDocument GetEditDocClone()
		{
			if (ImportModel.ActiveDocument == null) ImportModel.ActiveDocument = FEConvert.ToDocument(ImportModel);
			if (ImportModel.EditorDocument == null) ImportModel.EditorDocument = ImportModel.ActiveDocument.DeepClone();
			return ImportModel.EditorDocument;
		}

		/// <summary>
		/// Replaces every current child with items converted from editorDoc in one undoable batch
		/// (remove all, add new, set ActiveDocument), then selects the first item and zooms to fit.
		/// </summary>
		internal void SetDocument(FEDocument editorDoc)
		{
			var newItems = ImportModelFromFEDocument.ToImportModel(editorDoc).Children.ToList();

            View.BeginUpdate();

			var batchCommand = new BatchCommand(TR.Translate("Edit frame"));
			batchCommand.AddCommand(RemoveCommand.Batch(this.ImportModel, this.Model.Children.ToList()));
			batchCommand.AddCommand(AddCommand.Batch(this.ImportModel, newItems, "Add items"));
			batchCommand.AddCommand(new ChangePropertyCommand(this.ImportModel, "ActiveDocument", editorDoc));

			// Cleared before the batch runs so the next GetEditDocClone rebuilds the editor copy
			// from the newly set ActiveDocument.
			ImportModel.EditorDocument = null; // editor document must be recreated, as a document has been set.
			this.CommandMgr.ExecuteCommand(batchCommand,false);

			SelectFirstItem();
            View.ZoomAll();
            View.EndUpdate();
		}

		public ImportModel ImportModel
		{
			get
			{
				return this.Model as ImportModel;
			}
		}


		/// <summary>
		/// Clears visuals while the handlers are still known, then removes exactly the four
		/// handlers AttachToModel adds; adding a handler there needs a matching removal here.
		/// </summary>
		public override void DetachFromModel()
		{
			var importModel = this.Model as ImportModel;
			if (importModel != null)
			{
				ClearVisuals();
				importModel.ChildAdded -= AddVisuals_;
				importModel.ChildRemoved -= RemoveVisuals;
				importModel.ChildChanged -= ImportModel_ItemChanged;
				importModel.DescendentChanged -= ImportModel_DescendentChanged;
			}
			SetActiveTool(null);
			base.DetachFromModel();
		}

		/// <summary>
		/// Subscribes first so items added later get visuals, then draws everything already in the
		/// model, zooms to fit and selects the first child.
		/// </summary>
		public override void AttachToModel()
		{
			base.AttachToModel();
			var importModel = this.Model as ImportModel;
			if (importModel != null)
			{
				importModel.ChildAdded += AddVisuals_;
				importModel.ChildRemoved += RemoveVisuals;
				importModel.ChildChanged += ImportModel_ItemChanged;
				importModel.DescendentChanged += ImportModel_DescendentChanged;

				this.Text = importModel.Name;
				PopulateView(importModel);
				SetActiveTool(null);
				UpdateView(true);
				UpdateButtonState();
				SelectFirstItem();
			}
		}





		/// <summary>
		/// Any change below a child only re-colours and refreshes text; no zoom.
		/// </summary>
		void ImportModel_DescendentChanged(ItemEventArgs obj)
		{
			UpdateView(false);
		}


		/// <summary>
		/// Selects nothing when the model is missing or empty.
		/// </summary>
		public void SelectFirstItem()
		{
			if (this.ImportModel != null && this.ImportModel.Count > 0)
			{
				var firstItem = this.ImportModel.Children.FirstOrDefault();
				if (firstItem != null)
				{
					this.selectionMgr.SingleSelected = firstItem;
				}
			}
		}

		/// <summary>
		/// Finds the original bend by the clone's ID, then swaps the whole owning item in one
		/// undoable batch. For a FrameItem the frame is deep cloned, the bend with the same ID
		/// inside it is replaced by the edited clone and a new FrameItem is built; for a TubeItem a
		/// new TubeItem is made from the clone. When the bend is not in the model or has neither
		/// ancestor type, the batch stays empty and nothing runs.
		/// </summary>
		internal void SetBendModel(BendedTubeModel bendModel)
		{
			if (bendModel == null) return;
			FEBendedTube clone = ((FEItem)bendModel.BendedTube).Clone() as FEBendedTube;

			var orgBend = this.ImportModel.FirstByIdDeep(clone.ID) as FEBendedTube;
			if (orgBend != null)
			{
				var batchCmd = new BatchCommand(TR.Translate("Bend changed"));

				// A FrameItem ancestor is preferred; a TubeItem is looked for only when no
				// FrameItem encloses the bend.
				ImportItem frameItem = (ImportItem) orgBend.AncestorOfType<FrameItem>() ?? orgBend.AncestorOfType<TubeItem>();
				FrameItem frameItemFrame = frameItem as FrameItem;
				if ( frameItemFrame != null)
				{
					var newFrame = frameItemFrame.Frame.DeepClone();
					var newBend = newFrame.FirstByIdDeep(clone.ID) as FEBendedTube;
					var tube = newBend.Parent;
					tube.RemoveChild(newBend);
					tube.AddChild(clone);
					
					FrameItem newImportItem = ModelConvert.MakeFrameItem(newFrame);
					batchCmd.AddCommand(new RemoveCommand(this.ImportModel, frameItemFrame));
					batchCmd.AddCommand(new AddCommand(this.ImportModel, newImportItem));
				}
				else
				{
					TubeItem tubeItem = frameItem as TubeItem;
					if (tubeItem != null)
					{
						TubeItem newTubeItem = ModelConvert.MakeTubeItem(clone);
						batchCmd.AddCommand(new RemoveCommand(this.ImportModel, tubeItem));
						batchCmd.AddCommand(new AddCommand(this.ImportModel, newTubeItem));
					}
				}
				
				if (batchCmd.Count > 0)
				{
					View.BeginUpdate();
					this.CommandMgr.ExecuteCommand(batchCmd,false);
					View.EndUpdate();
				}
			}
		}


		void ImportModel_ItemChanged(ItemEventArgs e)
		{
		}

		public override void AfterShow()
		{
			base.AfterShow();
        }

		/// <summary>
		/// Prompts only when the model has items and some are not yet detected.
		/// </summary>
		public void AskForDetectionIfNeeded()
		{
			if (this.ImportModel != null && this.ImportModel.Count > 0 && this.ImportModel.AllItemsDetected() == false)
			{
				DetectAllFeatures(true);
			}
		}

		public void DoDetectAllFeatures()
		{
			if (this.ImportModel != null)
			{
				DetectAllFeatures(false);
			}

		}

		/// <summary>
		/// Acts only when the model contains UnknownShape items; with askUser set, answering No to
		/// the prompt cancels detection.
		/// </summary>
		void DetectAllFeatures(bool askUser)
		{
			var allUnknowns = this.ImportModel.ItemsOfType<UnknownShape>().ToList();
			if (allUnknowns.Count > 0)
			{
				if (askUser && MessageBox.Show(
					TR.Translate("Do you want to detect features?") +
					"\n\nDetect round tubes" +
					"\nDetect square tubes" +
					"\nDetect rectangular tubes" +
					"\nDetect bent tubes(round)" +
					"\nDetect flat plates" +
					"\nDetect bent plates", "Detect Features", MessageBoxButtons.YesNo) == DialogResult.No)
				{
					return;
				}
				DetectFeaturesOfUnknowns(allUnknowns);
				return;
			}
		}

		/// <summary>
		/// Detection runs in the first action and stores its result in features, which the second
		/// action reads. With results it applies them and asks either to edit bends lacking a die
		/// or to make jobs; with none it offers to switch to the uniform profile detection tool.
		/// </summary>
		void DetectFeaturesOfUnknowns(IEnumerable<UnknownShape> unknowns)
		{
			List<DetectionPair> features = null;
			ProgressForm.ShowProgressAction(
				()=>
				{
					features= FeatureDetection.Detect(unknowns);
				},
				()=>
				{
					if (features.Count > 0)
					{
						this.ImportModel.ApplyFeatures(features);
						if (this.ImportModel.AllbendsHaveDie() == false)
						{
							AskForEditFrame();
						}
						else
						{
							AskForMakeJobs();
						}
					}
					else
					{
						var sb = new StringBuilder();
						sb.AppendLine("No features detected");
						sb.AppendLine();
						sb.AppendLine("Do you want to detect a profile manually?");
						if (MessageBox.Show(sb.ToString(), "No features detected",MessageBoxButtons.YesNo) == DialogResult.Yes)
						{
							this.SetActiveToolByType<ToolUniformProfileDetection>();
						}
					}
				}, "Detecting features...");
		}

		/// <summary>
		/// Forwards the model's BeginUpdate/EndUpdate events to the view so a batch of model
		/// changes redraws once.
		/// </summary>
		protected override void Model_Changed(ItemEventArgs e)
		{
			base.Model_Changed(e);
			if (e.EventType == "BeginUpdate")
			{
				View.BeginUpdate();
			}
			if (e.EventType == "EndUpdate")
			{
				View.EndUpdate();
			}
		}

		/// <summary>
		/// Adds visuals for each top-level child without selecting it or refreshing text, then
		/// zooms once at the end.
		/// </summary>
		void PopulateView(ImportModel newModel)
		{
			View.BeginUpdate();
			ClearVisuals();
			if (newModel != null)
			{
				foreach (var item in newModel.Children)
				{
					AddVisuals(item,false, false);
				}
			}
			View.ZoomAll();
			View.EndUpdate();
		}

		/// <summary>
		/// A frame has a node for itself and one per sub item, so all are removed; the selection is
		/// cleared because it may have held the removed item.
		/// </summary>
		void RemoveVisuals(JD2Node item)
		{
			if (item == null) return;
			var frameItem = item as FrameItem;
			if (frameItem != null)
			{
				GetVisuals(frameItem).Remove();
				foreach (var tube in frameItem.SubItems)
				{
					GetVisuals(tube).Remove();
				}
			}
			else
			{
				GetVisuals(item).Remove();
			}
			this.selectionMgr.UnSelectAll();
			UpdateButtonState();
		}

		void InitInfoControl()
		{
			textPanel = new RichTextInfoControl();
			textPanel.Dock = DockStyle.Fill;
			textPanel.BorderStyle = BorderStyle.None;
			this.panelTextInfoPlaceholder.Controls.Add(textPanel);
		}

		/// <summary>
		/// Handler for ChildAdded: a newly added item is also selected and the info text refreshed.
		/// </summary>
		void AddVisuals_(ImportItem shapeItem)
		{
			AddVisuals(shapeItem,true, true);
		}

		/// <summary>
		/// Dispatches on item type; a FrameItem gets no shape of its own, only one node per
		/// SubItem. An item of none of the four types adds nothing, but the root is still shown and
		/// the optional select and text steps still run.
		/// </summary>
		void AddVisuals(ImportItem shapeItem, bool updateText, bool select)
		{
			View.BeginUpdate();
			
			if (shapeItem is TubeItem)
			{
				var tubeItem = shapeItem as TubeItem;
				AddVisuals(tubeItem);
			}
			else if (shapeItem is FrameItem)
			{
				foreach (var tubeItem in ((FrameItem)(shapeItem)).SubItems)
				{
					AddVisuals(tubeItem);
				}
			}
			else if (shapeItem is PlateItem)
			{
				var plateItem = shapeItem as PlateItem;
				AddVisuals(plateItem);
			}
			else if (shapeItem is UnknownShape)
			{
				var unknownItem = shapeItem as UnknownShape;
				AddVisuals(unknownItem);
			}
			this.Visualizer.RootNode.Show();

			View.EndUpdate();

			if (select)
			{
				selectionMgr.AddToSelected(shapeItem);
			}
			if (updateText)
			{
				UpdateTextInfo();
			}
			UpdateButtonState();
			
		}

		/// <summary>
		/// Adds the item's shape in gray to the node keyed by that item and sets the selection mode
		/// to whole shapes.
		/// </summary>
		void AddVisuals(ImportItem item)
		{
			var node = GetVisuals(item);
			node.AddShape(item.GetShape(), Color.Gray);
			node.Show();
			BELTETRA.OCDotNet.OCAIS_Shape.SelectionMode(BELTETRA.OCDotNet.OCTopAbs_ShapeEnum.TopAbs_SHAPE); 
		}



		/// <summary>
		/// Nodes are keyed by the model item, which is how UpdateVisuals and RemoveVisuals find the
		/// node for an item.
		/// </summary>
		VisualNode GetVisuals(JD2Node item)
		{
			return RootNode.GetOrCreateNodeBySubject(item);
		}

		void InitView()
		{
			View = new JD2View3D(true,true);
			
			Visualizer = new GALRERIO.Cad.View.ObjectVisualizer();
			Visualizer.ObjectsSelected += Visualizer_ObjectsSelected;
			View.AddVisualizer(Visualizer);

			View.Dock = System.Windows.Forms.DockStyle.Fill;
			View.TriedronVisible = true;
			this.panelMainView.Controls.Add(View);
		}

		/// <summary>
		/// Only the first hit object is used. A right click on an import item opens the context
		/// menu without changing the selection; any other click, when no tool is active, replaces
		/// the selection with that item, or toggles it if Ctrl is held. A click on empty space
		/// clears the selection.
		/// </summary>
		private void Visualizer_ObjectsSelected(object sender, VisualizerEventArgs arg)
		{
			if (arg.SelectedObjects != null && arg.SelectedObjects.Length > 0)
			{
				var selected = arg.SelectedObjects[0].SelectedObject;
				var importItem = selected as ImportItem;

				if (importItem != null)
				{
					if (arg.MouseEventArgs.Button == System.Windows.Forms.MouseButtons.Right)
					{
						this.contextMenuStrip1.Show(View, arg.MouseEventArgs.Location);
					}
					else
					{
						if (ActiveTool == null)
						{
							if (View.Ctrl == false)
							{
								selectionMgr.UnSelectAll();
							}
							selectionMgr.ToggelSelection(importItem);
						}
					}
				}
			}
			else
			{
				selectionMgr.UnSelectAll();
			}
		}

		protected override void OnLoad(EventArgs e)
		{

			base.OnLoad(e);
		}

		private void importStepFileButton_Click(object sender, EventArgs e)
		{
			ImportStepFiles();
		}

		public void ImportStepFiles()
		{
			var stepfiles = StepFileOpenFileDlg.OpenStepFilesDlg();
			if (stepfiles != null && stepfiles.Length > 0)
			{
				ImportStepFiles(stepfiles);
			}
		}
		/// <summary>
		/// Needs at least one file name, since the wait label shows the last one. Each file is
		/// imported into its own ImportModel in the background; models with no items are dropped,
		/// and the rest are added to the project in the completion action.
		/// </summary>
		void ImportStepFilesSeperateModels(IEnumerable<string> stepfiles)
		{
			var models = new List<ImportModel>();
			var lastStep = Path.GetFileName(stepfiles.Last());
			var label = string.Format(TR.Translate("Importing step file {0} .."), lastStep);
			VelviZa.FormWait.RunAsync(label,
				()=>
				{
					foreach (var stepfile in stepfiles)
					{
						var importModel = new ImportModel();
						importModel.ImportStepfileDetectFeatures(stepfile);
						if (importModel.Count > 0)
						{
							models.Add(importModel);
						}
					}	
				},
				()=>
				{
					if (models != null)
					{
						foreach (var model in models)
						{
							this.Project.AddChild(model);
						}
					}
				});
		}

		public void ImportStepFiles(IEnumerable<string> filenames)
		{
			ImportStepFilesSeperateModels(filenames);
		}

		/// <summary>
		/// First resets every node to shown and gray, then recolours per item, so an item neither
		/// selected nor in error ends up gray. Frames are handled through their sub items, so
		/// selection is checked per sub item, not for the frame.
		/// </summary>
		private void UpdateView(bool zoomall)
		{
			UpdateTextInfo();

			View.BeginUpdate();
				RootNode.Show(true);
				RootNode.SetColorDeep(Color.Gray);
				foreach (var item in this.ImportModel.Children)
				{
					var itemFrame = item as FrameItem;
					if (itemFrame != null)
					{
						foreach (var tube in itemFrame.SubItems)
						{
							UpdateVisuals(tube);
						}
					}
					else
					{
						UpdateVisuals(item);
					}
				}

				if (zoomall)
				{
					View.ZoomAll();
				}
			View.EndUpdate();
		}

		private void UpdateVisuals(ImportItem item)
		{
			var node = GetVisuals(item);
			node.SetTransparencyDeep(item.Transparency);
			if (this.selectionMgr.IsSelected(item))
			{
				// Selection colour is applied deep and wins over the error colour, which is set
				// only on the node itself.
				node.SetColorDeep(Color.Cyan);
			}
			else if (item.HaveError())
			{
				node.SetColor(Color.Red);
			}
			node.Show();
		}


		protected override void UnitSystemChanged()
		{
			base.UnitSystemChanged();
			UpdateTextInfo();
		}

		/// <summary>
		/// Shows the single selected import item, or the whole model when nothing or more than one
		/// item is selected.
		/// </summary>
		void UpdateTextInfo()
		{
			textPanel.BeginUpdate();
			textPanel.Clear();
			textPanel.Spacer();
			textPanel.NameLength = 20;
			var item = this.selectionMgr.SingleSelected as ImportItem;
			if (item == null)
			{
				textPanel.ShowImportModel(ImportModel);
			}
			else
			{
				textPanel.ShowImportItem(item);
			}
			textPanel.EndUpdate();
		}

		private VisualNode RootNode
		{
			get
			{
				return this.Visualizer.RootNode;
			}
		}

		/// <summary>
		/// Returns until AddRibbonTools has run, since the buttons are null before that. Enabling
		/// depends on this being the active child view and on model content; tool visibility
		/// follows the licence flags.
		/// </summary>
		void UpdateButtonState()
		{ 
			if (HasRibbonButtons() == false)
			{
				return;
			}
			buttonAddToPost.Enabled = IsActiveChildView() && this.HasTubes();
			buttonAddSelectedToPost.Enabled = IsActiveChildView() && HaveValidSelectedItems();
			buttonDetectBeamTubes.Enabled = IsActiveChildView() && this.ImportModel.Count > 0;
			buttonExportToStepfile.Enabled = IsActiveChildView() && this.ImportModel.Count > 0;

            buttonDetectBeamTubes.Visible = LicensedFeatures.Instance.TubesEnabled;
            buttonDetectFunnelTubes.Visible = LicensedFeatures.Instance.TubesEnabled;
            buttonPlateFromFaces.Visible = LicensedFeatures.Instance.PlatesEnabled;

        }

		private bool HasRibbonButtons()
		{
			return this.buttonAddToPost != null;
		}

		protected override void UpdateRibbonButtons()
		{
			base.UpdateRibbonButtons();

			UpdateButtonState();
		}

		/// <summary>
		/// Counts plates as well as tubes and frames, so a model with only plates returns true.
		/// </summary>
		public bool HasTubes()
		{
			if (ImportModel == null) return false;
			if (ImportModel.TubeItems.Count() > 0) return true;
			if (ImportModel.FrameItems.Count() > 0) return true;
			if (ImportModel.NrOfPlates() > 0) return true;
			return false;
		}

		private bool HaveSingleSelectedTube()
		{
			return this.selectionMgr.SingleSelected is TubeItem;
		}

		/// <summary>
		/// True when the selection holds at least one tube, frame or plate; a selection of only
		/// unknown shapes returns false.
		/// </summary>
		public bool HaveValidSelectedItems()
		{
			if (this.selectionMgr.HasSelected == false) return false;
			if (this.selectionMgr.ItemsOfType<TubeItem>().Count() > 0) return true;
			if (this.selectionMgr.ItemsOfType<FrameItem>().Count() > 0) return true;
			if (this.selectionMgr.ItemsOfType<PlateItem>().Count() > 0) return true;
			return false;
		}

		ImportItem SelectedItem
		{
			get
			{
				if (this.selectionMgr.SingleSelected != null)
				{
					return this.selectionMgr.SingleSelected as ImportItem;
				}
				return null;
			}
		}
		
		/// <summary>
		/// Closes the updates opened in CommandMgr_BeforeExecute, so each command redraws the view
		/// and text panel once.
		/// </summary>
		protected override void CommandMgr_AfterExecute()
		{
			textPanel.EndUpdate();
			View.EndUpdate();
			base.CommandMgr_AfterExecute();
		}

		protected override void CommandMgr_BeforeExecute()
		{
			textPanel.BeginUpdate();
			View.BeginUpdate();
			base.CommandMgr_BeforeExecute();
		}

		void ClearVisuals()
		{
			View.BeginUpdate();
			Visualizer.RemoveAll();
			selectionMgr.UnSelectAll();
			UpdateButtonState();

			View.EndUpdate();
		}

		void MakeCamJobs(List<TubeCamItem> tubeItems, List<PlateCamItem> plateItems)
		{
			MakeTubesJobs(tubeItems);
			MakePlateJobs(plateItems);
		}

		/// <summary>
		/// Groups plates by thickness; each group goes into the plate model for that thickness,
		/// which is added to the project if needed and then activated.
		/// </summary>
		private void MakePlateJobs(List<PlateCamItem> plates)
		{
			foreach (var plateGroup in ModelConvert.SortPlatesByThickness(plates))
			{
				var plateCamModel = this.Project.FindOrCreatePlateModelByThickness(plateGroup.Key);
				plateCamModel.AddUniqueCamItems(plateGroup.Value);
				if (this.Project.IsChild(plateCamModel) == false)
				{
					this.Project.AddChild(plateCamModel);
				}
				this.ViewMgr.ActivateView(plateCamModel);
			}
		}

		/// <summary>
		/// Groups tubes by profile into one model per profile, adds duplicates-free items,
		/// activates each model's view, then saves models that have no file name yet.
		/// </summary>
		private void MakeTubesJobs(List<TubeCamItem> tubeItems)
		{
			var sorted = ModelConvert.SortByProfile(tubeItems);
			foreach (var kvp in sorted)
			{
				TubeCamModel targetModel = this.Project.FindOrCreateModelByProfile(kvp.Key);
				targetModel.AddUniqueCamItems(kvp.Value);

				if (this.Project.IsChild(targetModel) == false)
				{
					this.Project.AddChild(targetModel);
				}
				this.ViewMgr.ActivateView(targetModel);
			}
			SaveJobFiles(sorted);
		}

		/// <summary>
		/// Looks each profile's model up again and saves through its view only when that view lacks
		/// a valid file name; the save is marshalled to the UI thread with Invoke when called from
		/// another thread.
		/// </summary>
		private void SaveJobFiles(Dictionary<ProfileInfo, List<TubeCamItem>> sorted)
		{
			foreach (var kvp in sorted)
			{
				TubeCamModel targetModel = this.Project.FindOrCreateModelByProfile(kvp.Key);
				if (this.Project.IsChild(targetModel) == false)
				{
					this.Project.AddChild(targetModel);
				}
				var view = ViewMgr.FindViewForModel(targetModel);
				if (view != null && view.HasValidFileName() == false)
				{
					if (this.InvokeRequired)
					{
						var saveAction = new Action(() =>
						{
							view.SaveModel();
						});
						this.Invoke(saveAction);
					}
					else
					{
						view.SaveModel();
					}

				}

			}
		}

		bool TubeSelected()
		{
			return SelectedItem != null && SelectedItem is TubeItem;
		}

		/// <summary>
		/// Wraps a clone of the chosen tube, not the tube in the model; SetBendModel later matches
		/// it back by ID.
		/// </summary>
		public BendedTubeModel GetBendModel()
		{
			FEBendedTube orgTube = GetTubeToBend();
			if (orgTube == null)
			{
				MessageBox.Show("No Tube found to bend?");
				return null;
			}
			return new BendedTubeModel((orgTube.Clone() as FEBendedTube));
		}

		/// <summary>
		/// Picks in this order: the selected TubeItem's bended tube, the first bended tube inside a
		/// selected FrameItem, then the first bended tube anywhere in the model. Returns null only
		/// when the model has none.
		/// </summary>
		FEBendedTube GetTubeToBend()
		{
			FEBendedTube orgTube = null;
			if (SelectedItem != null)
			{
				var tubeItem = SelectedItem as TubeItem;
				if (tubeItem != null)
				{
					orgTube = tubeItem.BendedTube;
				}

				if (orgTube == null)
				{
					var frameItem = SelectedItem as FrameItem;
					if (frameItem != null)
					{
						orgTube = frameItem.ItemsOfTypeDeep<FEBendedTube>().FirstOrDefault();
					}
				}
			}
			if (orgTube == null)
			{
				orgTube = this.ImportModel.ItemsOfTypeDeep<FEBendedTube>().FirstOrDefault();
			}
			return orgTube;
		}

		bool ValidBendTube()
		{
			if (TubeSelected() == false)
			{
				MessageBox.Show(TR.Translate("Select an bended tube"));
				return false;
			}
			var tubeItem = this.SelectedItem as TubeItem;
			if (tubeItem == null || tubeItem.BendedTube == null)
			{
				MessageBox.Show(TR.Translate("Select an bended tube"));
				return false;
			}
			return true;
		}

		/// <summary>
		/// All items valid goes straight to job creation; otherwise the user is offered the frame
		/// editor instead.
		/// </summary>
		public void MakeJobs()
		{
			if (LicensedFeatures.AllowPostProcess == false)
			{
				LicenseUpgradeForm.Dialog("Cutting of tubes is not licensed");
				return;
			}
			if (AllItemsValid(this.ImportModel.Children))
			{
				MakeJobsForAllItems();
			}
			else
			{
				AskForEditFrame();
			}
		}

		/// <summary>
		/// Repeats the licence check because AskForMakeJobs reaches this method without going
		/// through MakeJobs.
		/// </summary>
		void MakeJobsForAllItems()
		{
			if (LicensedFeatures.AllowPostProcess == false)
			{
				LicenseUpgradeForm.Dialog("Cutting of tubes and plates is not licensed");
				return;
			}
			var importItems = this.ImportModel.Children.ToList();
			MakeCamJobs(importItems);
		}

		private void sendItemToPPToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MakeJobsForSelectedItems();
		}

		/// <summary>
		/// An invalid selection returns silently, before the licence check, so no licence dialog
		/// appears for an empty or unknown-only selection.
		/// </summary>
		public void MakeJobsForSelectedItems()
		{
			if (this.HaveValidSelectedItems() == false)
			{
				return;
			}
			if (LicensedFeatures.AllowPostProcess == false)
			{
				LicenseUpgradeForm.Dialog("Cutting of tubes and plates is not licensed");
				return;
			}
			var importItems = selectionMgr.ItemsOfType<ImportItem>().ToList();
			if (AllItemsValid(importItems))
			{
				MakeCamJobs(importItems);
			}
			else
			{
				AskForEditFrame();
			}
		}


		/// <summary>
		/// True when every TubeItem is unbent or has a valid bend; failing that, true if any
		/// FrameItem or PlateItem is present. Example: a bent tube without a valid bend plus one
		/// plate gives false, then true from the plate count. An empty list gives true, since All
		/// holds on no elements.
		/// </summary>
		bool AllItemsValid(IEnumerable<ImportItem> items)
		{
			bool isValid = false;
			isValid = items.OfType<TubeItem>().All((i) => ((i.BendedTube == null) || (i.HasValidBendTube())));
			if (!isValid) isValid = items.OfType<FrameItem>().Count() > 0;

			if (!isValid) isValid = items.OfType<PlateItem>().Count() > 0;

			return isValid;
		}

		/// <summary>
		/// The background action fills plate and tube cam items only for licensed kinds; an
		/// unlicensed kind keeps its empty list. The completion action then creates the jobs.
		/// </summary>
		public void MakeCamJobs(IEnumerable<ImportItem> importItems)
		{
			var label = string.Format("{0} {1}", TR.Translate("Calculating path's"), this.Model.Name);
			List<TubeCamItem> tubeCamItems = new List<TubeCamItem>();
			List<PlateCamItem> plateCamItems = new List<PlateCamItem>();
			VelviZa.FormWait.RunAsync(label,
				()=>
				{
					if (LicensedFeatures.Instance.PlatesEnabled)
					{
						plateCamItems = ModelConvert.MakePlateCamItems(importItems);
					}
					if (LicensedFeatures.Instance.TubesEnabled)
					{
						tubeCamItems = ModelConvert.MakeTubeCamItems(importItems);
					}
				}, () =>
				{
					MakeCamJobs(tubeCamItems, plateCamItems);
				});
		}

		void EditAllWithFrameEditor()
		{
			var importModelView = FindParentOfType<ImportModelView>(this);
			if (importModelView != null)
			{
				importModelView.ShowTubeEditor();
			}
		}

		/// <summary>
		/// Starts at the control's parent, not the control itself, and walks up until a control of
		/// type T is found; returns null at the top.
		/// </summary>
		static T FindParentOfType<T>(Control ctrl) where T : Control
		{
			for (Control parent = ctrl.Parent; parent != null; parent = parent.Parent)
				if (parent is T) return parent as T;
			return null;
		}

		private void AskForEditFrame()
		{
			if (MessageBox.Show(TR.Translate("Some bend tubes dont have dies, edit them?"), "", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				EditAllWithFrameEditor();
			}
		}

		private void AskForMakeJobs()
		{
			if (MessageBox.Show(TR.Translate("Make job for detected features?"), "", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				MakeJobsForAllItems();
			}
		}

		/// <summary>
		/// Gathers the solids of every selected item's shape into one compound, skipping items
		/// without a shape, then asks for a file name; a null name cancels the write. With nothing
		/// selected an empty compound is written.
		/// </summary>
		private void exportToSTEPToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var items = this.selectionMgr.ItemsOfType<ImportItem>().ToList();
			var sourceCompound = OCCBuilder.MakeCompound();
			foreach (var item in items)
			{
				var shape = item.GetShape();
				if (shape != null)
				{
					foreach (var exp in OCIt.Solids(shape))
					{
						OCCBuilder.Add(sourceCompound, exp);
					}
				}
			}
			var fileName = StepFileOpenFileDlg.SaveStepFileNameDlg();
			if (fileName != null)
			{
				OCSerialize.ShapeToStepFile(sourceCompound, fileName);
			}
		}

		private void detectFeaturesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DoDetectAllFeatures();
		}

		private void toolStripButtonDetectFeatures_Click(object sender, EventArgs e)
		{
			DoDetectAllFeatures();
		}

		/// <summary>
		/// Only UnknownShape items in the selection are passed on; other selected types are
		/// ignored.
		/// </summary>
		private void detectSelectedToolStripMenuItem_Click(object sender,EventArgs e)
		{
			var selectedItems = this.selectionMgr.ItemsOfType<UnknownShape>().ToList();
			DetectFeaturesOfUnknowns(selectedItems);
			
		}
	}
}
