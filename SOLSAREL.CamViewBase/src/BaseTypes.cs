/*
 * Holds shared pieces of the CAM view layer: tab and panel name constants, a base view tool, its
 * tool context, and a timer-driven updater for DXF-linked contours. The base tool subscribes to
 * its model's change events only while it listens to the mouse, and turns active-item and
 * active-nest events into virtual hooks that subclasses override. The updater polls the model's
 * contour sources every few seconds. When a source DXF file is newer than its sync date, it asks
 * the user, then rebuilds every contour that references that file as one undoable batch command.
 */
using GALRERIO.Cad.Utils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
	public static class TabNames
	{
		public static readonly string PlateJob = "Plate Job";
		public static readonly string TubeJob = "Tube Job";
		public static readonly string Main = "Main";
	}
	public static class CamBasePanelNames
	{
		public static readonly string Post = "Post";
		public readonly static string EditPost = "Edit Post";
		public readonly static string Tube = "Tube";
		public readonly static string Contours = "Contours";
	}

	public class CamViewBaseTool : SOLSAREL.ModelView.ViewTool
	{
		/// <summary>
		/// The `as` cast yields null when the context's model is not a CamModelBase, so callers
		/// such as ConnectToModel check for null.
		/// </summary>
		public CamModelBase CamModel => ToolContext.Model as CamModelBase;
		protected CamModelViewBase CamModelView => Context.ModelViewBase;
		protected CamViewToolContextBase Context => ToolContext as CamViewToolContextBase;

		public CamViewBaseTool(SOLSAREL.ModelView.IViewToolContext context) : base(context)
		{
		}

		/// <summary>
		/// Subscription follows mouse-listener activation, so an inactive tool receives no model
		/// events.
		/// </summary>
		public override void OnMouseListenerActivate()
		{
			base.OnMouseListenerActivate();
			ConnectToModel();
		}


		public override void OnMouseListenerDeactivate()
		{
			base.OnMouseListenerDeactivate();
			DisconnectFromModel();
		}

		private void ConnectToModel()
		{
			if (CamModel != null)
			{
				CamModel.Changed += OnModelChanged;
				CamModel.DescendentChanged += OnDescendentChanged;
			}
		}

		private void DisconnectFromModel()
		{
			if (CamModel != null)
			{
				CamModel.Changed -= OnModelChanged;
				CamModel.DescendentChanged -= OnDescendentChanged;
			}
		}

		/// <summary>
		/// Close and Dispose both unsubscribe as well, so handlers do not outlive the tool if
		/// deactivation never ran.
		/// </summary>
		public override void OnToolClose()
		{
			DisconnectFromModel();
			base.OnToolClose();
		}

		protected virtual void OnDescendentChanged(ItemEventArgs arg)
		{
			HandleEvent(arg);
		}

		protected virtual void OnModelChanged(ItemEventArgs arg)
		{
			HandleEvent(arg);
		}
		/// <summary>
		/// Model-level and descendant events share this dispatch. Only ActiveItem and ActiveNest
		/// event types reach a hook, and every other event type is ignored.
		/// </summary>
		private void HandleEvent(ItemEventArgs arg)
		{
			if (arg.EventType == CamModelBase.EventTypes.ActiveItem)
			{
				OnActiveCamItemChanged();
			}
			else if (arg.EventType == NestingCollection.EventTypes.ActiveNest)
			{
				OnActiveNestChanged();
			}
		}

		protected virtual void OnActiveNestChanged()
		{
		}

		protected virtual void OnActiveCamItemChanged()
		{
		}

		public override void Dispose()
		{
			DisconnectFromModel();
			base.Dispose();
		}
	}
	public class CamViewToolContextBase : SOLSAREL.ModelView.ToolContext
	{
		public CamModelViewBase ModelViewBase { get; }

		/// <summary>
		/// Defaults to the tube job tab, and only subclasses can change it.
		/// </summary>
		public string DefaultTabName
		{
			get; protected set;
		} = TabNames.TubeJob;

		public CamViewToolContextBase(CamModelViewBase modelView,
				SOLSAREL.AppFrameWork.IJD2AppContext appContext, GALRERIO.Cad.View.View3D view,
				SOLSAREL.AppFrameWork.CommandManager commandManager,
				SOLSAREL.AppFrameWork.SelectionMgr selectionMgr,
				SOLSAREL.ModelView.ToolsManager toolsManager) : base(appContext, view, commandManager, selectionMgr, toolsManager)
		{
			ModelViewBase = modelView;
		}

	}
	/// <summary>
	/// Watches the DXF files behind ContourSource items and offers to regenerate the contours
	/// imported from them when a file changes on disk.
	/// </summary>
	public sealed class ContourSourceUpdater
	{
		private class ContoursForSource
		{
			public ContourSource Source;
			public List<ContoursOnTube> ContoursOnTubes = new List<ContoursOnTube>();
		}
		private class ContoursOnTube
		{
			public TubeCamItem Tube;
			public List<ContourItem> Contours = new List<ContourItem>();
		}
		/// <summary>
		/// A Windows Forms timer, so ticks, the message box and command execution all run on the UI
		/// thread.
		/// </summary>
		private Timer timer;
		private CamModelViewBase camView;
		private CamModelBase model;
		private bool paused;
		public bool Paused
		{
			get => paused;
			set => paused = value;
		}

		public ContourSourceUpdater(CamModelViewBase camView)
		{
			this.camView = camView;
			timer = new Timer();
			// Polls every 3000 ms, which is 3 seconds.
			timer.Interval = 3000;
			timer.Tick += Timer_Tick;
			timer.Enabled = false;
		}

		/// <summary>
		/// While Paused is set, ticks return early but the timer keeps running, so checking resumes
		/// as soon as Paused is cleared.
		/// </summary>
		private void Timer_Tick(object sender, EventArgs e)
		{
			if (model == null || Paused) return;
			// Stopping the timer while the modal dialog is open keeps further ticks from stacking
			// more dialogs on top of it.
			timer.Enabled = false;
			CheckForUpdate();
			timer.Enabled = true;
		}

		private void CheckForUpdate()
		{
			List<ContoursForSource> sourcesToUpdate = GetSourceToUpdate();
			if (sourcesToUpdate.Count > 0)
			{
				string txt = GetMessageText(sourcesToUpdate);
				string capt = GALRERIO.Cad.Translator.TR.Translate("Dxf file has changed");
				if (MessageBox.Show(txt, capt, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.Cancel)
				{
					Update(sourcesToUpdate);
				}
				// The sync date advances even when the user cancels. A declined change is
				// therefore not offered again until the file is written once more.
				SetSyncToNow(sourcesToUpdate);

			}
		}

		/// <summary>
		/// Entries are deduplicated by bare file name, so two sources whose files share a name in
		/// different folders are listed once.
		/// </summary>
		private static string GetMessageText(List<ContoursForSource> sourcesToUpdate)
		{
			StringBuilder sb = new StringBuilder();
			List<string> added = new List<string>();
			sb.AppendLine(GALRERIO.Cad.Translator.TR.Translate("Dxf file(s) has changed:"));
			foreach (ContoursForSource cfs in sourcesToUpdate)
			{
				string f = System.IO.Path.GetFileName(cfs.Source.SourceFileName);
				if (!added.Contains(f))
				{
					sb.AppendLine(f);
					added.Add(f);
				}
			}
			sb.AppendLine();
			sb.AppendLine(GALRERIO.Cad.Translator.TR.Translate("Update the contours?"));
			string txt = sb.ToString();
			return txt;
		}

		/// <summary>
		/// All sources are combined into one batch, so a single undo reverts the whole update. A
		/// source whose DXF yields no shape contributes no command.
		/// </summary>
		private void Update(List<ContoursForSource> sourcesToUpdate)
		{
			BatchCommand bc = new BatchCommand(GALRERIO.Cad.Translator.TR.Translate("Update Contours from dxf"));
			foreach (ContoursForSource sourceToUpdate in sourcesToUpdate)
			{
				UndoCommand cmd = MakeCmd(sourceToUpdate);
				if (cmd != null)
				{
					bc.AddCommand(cmd);
				}
			}
			camView.ExecuteCommand(bc);
		}

		/// <summary>
		/// The DXF is read and transformed by the source's scale and location once. The resulting
		/// wires are then reused for each tube that has contours from this source.
		/// </summary>
		private UndoCommand MakeCmd(ContoursForSource sourceToUpdate)
		{
			BatchCommand bc = new BatchCommand();
			ContourSource source = sourceToUpdate.Source;
			BELTETRA.OCDotNet.OCTopoDS_Compound shp = GALRERIO.Cad.CCUtils.OCIt.ToCompound(
					Dxf.DxfImport.ReadWiresFromDxfFile(source.SourceFileName));
			if (shp == null) return null;
			List<BELTETRA.OCDotNet.OCTopoDS_Wire> wires2D = GALRERIO.Cad.CCUtils.OCIt.Wires(WiresOnTubeCalculator.GetTransformedShape(
							shp, source.Scale, source.Location)).ToList();
			foreach (ContoursOnTube contoursOnTube in sourceToUpdate.ContoursOnTubes)
			{
				TubeCamItem tube = contoursOnTube.Tube;
				List<ContourItem> contours = contoursOnTube.Contours;
				// Removing the old contours is queued before adding the new ones, so the tube
				// never holds both sets after the batch runs.
				bc.AddCommand(SOLSAREL.AppFrameWork.RemoveCommand.Batch(tube.Contours, contours));
				var newContours = MakeNewContours(source, tube, wires2D);
				List<ContourItem> newContourItems = newContours.Item2;
				foreach(var ci in newContourItems)
				{
					// New contours take the source's layer and have their parameters recomputed
					// against the model's layers and operations before they are added.
					ci.LayerID = source.LayerId;
					tube.UpdateContour(ci, ci.ContourParameters, Model.Layers, Model.Operations);
				}
				bc.AddCommand(AddCommand.Batch(tube.Contours, newContourItems, "Add items"));
			}
			return bc;
		}

		private Tuple<TubeCamItem, List<ContourItem>> MakeNewContours(ContourSource source, TubeCamItem tube,
						IEnumerable<BELTETRA.OCDotNet.OCTopoDS_Wire> wires2D)
		{
			string baseId = source.ID;
			GALRERIO.Cad.CoreLib.ISurfaceCoordCalculator calc = tube.SurfaceCalculator;
			// The 2D wires are mapped onto the tube surface through its surface calculator. Their
			// edges are then rejoined into wires with a tolerance of 0.001.
			var sketches = SOLSAREL.Models.SketchMaker.MakeSketchesFromWires(wires2D, calc, null);
			List<BELTETRA.OCDotNet.OCTopoDS_Wire> connectedWires = GALRERIO.Cad.CCUtils.OCUtils.ConnectEdgesToWires(sketches.AllEdges(), 0.001, false);
			// The source ID is passed as the base ID, which ties the new contours back to this
			// source for later matching on SourceId.
			List<ContourItem> contours = ContourMaker.MakeContours(calc, connectedWires, null, baseId, null, false).ToList();
			return new Tuple<TubeCamItem, List<ContourItem>>(tube, contours);
		}

		private static void SetSyncToNow(List<ContoursForSource> sourcesToUpdate)
		{
			foreach (ContoursForSource sourceToUpdate in sourcesToUpdate)
			{
				sourceToUpdate.Source.SetSyncToNow();
			}
		}

		/// <summary>
		/// A changed source with no contours on any tube is left out. Because its sync date is
		/// never advanced, it is checked again on every tick.
		/// </summary>
		private List<ContoursForSource> GetSourceToUpdate()
		{
			List<ContoursForSource> sourcesToUpdate = new List<ContoursForSource>();
			foreach (ContourSource source in Model.ContourSources.Children)
			{
				if (NeedUpdate(source))
				{
					List<ContoursOnTube> contoursOnTube = GetContoursForSource(source);
					if (contoursOnTube.Count > 0)
					{
						ContoursForSource sourceToUpdate = new ContoursForSource() { Source = source, ContoursOnTubes = contoursOnTube };
						sourcesToUpdate.Add(sourceToUpdate);
					}
				}
			}
			return sourcesToUpdate;
		}

		/// <summary>
		/// A missing or empty path means no update. Otherwise the file's local last-write time must
		/// be later than the stored sync date.
		/// </summary>
		private bool NeedUpdate(ContourSource source)
		{
			if (!IsValidFile(source.SourceFileName)) return false;
			System.IO.FileInfo fi = new System.IO.FileInfo(source.SourceFileName);
			return (fi.LastWriteTime > source.SyncDate);
		}

		/// <summary>
		/// Scans every tube and keeps only those that hold at least one contour whose SourceId
		/// equals this source's ID.
		/// </summary>
		private List<ContoursOnTube> GetContoursForSource(ContourSource source)
		{
			List<ContoursOnTube> toUpdate = new List<ContoursOnTube>();
			foreach (TubeCamItem tube in (Model as TubeCamModel).Tubes.Children)
			{
				ContoursOnTube contourOnTube = new ContoursOnTube() { Tube = tube };
				foreach (ContourItem contour in tube.Contours.Children)
				{
					if (contour.SourceId == source.ID) contourOnTube.Contours.Add(contour);
				}
				if (contourOnTube.Contours.Count > 0) toUpdate.Add(contourOnTube);
			}
			return toUpdate;
		}

		private bool IsValidFile(string sourceFileName)
		{
			return (!string.IsNullOrEmpty(sourceFileName) && System.IO.File.Exists(sourceFileName));
		}
		/// <summary>
		/// Setting a model starts polling, and setting null stops it. The timer stays off until a
		/// model is assigned.
		/// </summary>
		public CamModelBase Model
		{
			get => model;
			set
			{
				model = value;
				timer.Enabled = (model != null);
			}
		}

	}
}
