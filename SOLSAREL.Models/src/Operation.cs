using System;
using Solsarel.Tech.Plasma;
using SOLSAREL.AppFrameWork;
using SOLSAREL.PlasmaTech;
using WindMill.Archive;

namespace SOLSAREL.Models
{
	/// <summary>
	/// Operation describes the parameters for a single step of the machining process;
	/// </summary>
	public class Operation : JD2Node
	{
		private string layerID;

		/// <summary>
		/// Constructor
		/// </summary>
		public Operation()
		{
			Name = "Operation";
			// Each operation starts with its own plasma tool; the setter is private, so only
			// loading from an archive replaces its contents.
			Tool = new MachineTool();
		}

		/// <summary>
		/// Tool to use
		/// </summary>
		public MachineTool Tool { get; private set; }

		/// <summary>
		/// How the operation contour appears on NC-Program
		/// </summary>
		public ContourMethod ContourMethod { get; set; } = ContourMethod.OutsideOffset;

		/// <summary>
		/// ID of Layer that will be assigned by this operation
		/// </summary>
		public string LayerID
		{
			get { return layerID; }
			set { layerID = value; }
		}

		/// <summary>
		/// Leadin distance
		/// </summary>
		public double LeadinLength { get; set; } = CalclationParameters.Default.LeadInLength;

		/// <summary>
		/// Leadout distance
		/// </summary>
		public double LeadOutLength { get; set; } = CalclationParameters.Default.LeadOutLength;

		/// <summary>
		/// Overcut distance
		/// </summary>
		public double OvercutLength { get; set; } = CalclationParameters.Default.OvercutLength;

		/// <summary>
		/// Feedrate could be changed after reading the NC-Program
		/// </summary>
		public double FeedrateModifier { get; set; }= 1.0;

		/// <summary>
		/// How much the cutting tool deviate cutting speed seconds
		/// </summary>
		public double Deflection { get; set; }= CalclationParameters.Default.Deflection;

		/// <summary>
		/// Free comment
		/// </summary>
		public string Comment { get; set; }

		/// <summary>
		/// Enable Coolant 1
		/// </summary>
		public bool EnableCoolant1 { get; set; }= true;

		/// <summary>
		/// Enable Coolant 2
		/// </summary>
		public bool EnableCoolant2 { get; set; }

		/// <summary>
		/// Enable Pneumatic Stabilizer
		/// </summary>
		public bool EnablePneumaticStabilizer { get; set; } = true;

		/// <summary>
		/// Seconds to dwell before moving to next operation
		/// </summary>
		public double CoolantDwellSeconds { get; set; }= MachineDefaultParams.Instance.DefaultCoolantDwellSeconds;

		/// <summary>
		/// True if the offset to use will be forced to given Manual_offset instead of
		/// machine tool kerf
		/// </summary>
		public bool UseManualOffset { get; set; }

		/// <summary>
		/// Manual offset that will be used if UseManualOffset==true
		/// </summary>
		public double ManualOffset { get; set; }

		/// <summary>
		/// Maximum segment length for contour lineariztion
		/// </summary>
		public double MaxSegmentLength { get; set; }= CalclationParameters.Default.MaximumStraightSegmentLength;

		/// <summary>
		/// True if the operation is enabled
		/// </summary>
		public bool Enabled { get; set; } = true;

		/// <summary>
		/// DrillHead Depth
		/// </summary>
		public double DrillDepth { get; set; }

		/// <summary>
		/// DrillHead R-Plane
		/// </summary>
		public double DrillRPlane { get; set; }= 5.08;

		/// <summary>
		/// DrillHead feedrate
		/// </summary>
		public double DrillFeedrate { get; set; }

		/// <summary>
		/// Rules set of this operation
		/// </summary>
		public CamRulesSet RuleSet { get; set; } = CamRulesSet.EmptySet();

		/// <summary>
		/// Names for use in UI
		/// </summary>
		public static string NameOfContourMethod(ContourMethod method)
		{
			switch (method)
			{
				case ContourMethod.InsideOffset: return "Flipped Offset";
				case ContourMethod.OutsideOffset: return "Normal Offset";
				case ContourMethod.NoOffset: return "No Offset";
			}
			// Methods not listed here give null, so UI callers have to handle a missing name.
			return null;
		}

		/// <summary>
		/// Load from Storage
		/// </summary>
		public override void LoadFromArchive(IFolder folder, ISerializeContext context)
		{
			base.LoadFromArchive(folder, context);
			var dic = folder.LoadDataDictionary("Operation");
			LayerID = dic.GetString("LayerID");
			// "LayerID" and "LeadinLength" are read without a Contains check, so an archive must
			// hold them; the keys read after them are optional, and properties whose key is
			// missing keep their initializer defaults.
			LeadinLength = dic.GetDouble("LeadinLength");
			if (dic.Contains("LeadOutLength"))
				LeadOutLength = dic.GetDouble("LeadOutLength");
			if (dic.Contains("Comment"))
				Comment = dic.GetString("Comment");
			if (dic.Contains("OvercutLength"))
				OvercutLength = dic.GetDouble("OvercutLength");
			if (dic.Contains("FeedrateModifier"))
				FeedrateModifier = dic.GetDouble("FeedrateModifier");
			if (dic.Contains("Deflection"))
				Deflection = dic.GetDouble("Deflection");
			if (dic.Contains("CoolantDwellSeconds"))
				CoolantDwellSeconds = dic.GetDouble("CoolantDwellSeconds");
			if (dic.Contains("EnableCoolant1"))
				EnableCoolant1 = dic.GetBoolean("EnableCoolant1");
			if (dic.Contains("EnableCoolant2"))
				EnableCoolant2 = dic.GetBoolean("EnableCoolant2");
			if (dic.Contains("EnablePneumaticStabilizer"))
				EnablePneumaticStabilizer = dic.GetBoolean("EnablePneumaticStabilizer");
			if (dic.Contains("MaxSegmentLength"))
				MaxSegmentLength = dic.GetDouble("MaxSegmentLength");
			if (dic.Contains("DrillDepth"))
				DrillDepth = dic.GetDouble("DrillDepth");
			if (dic.Contains("DrillRPlane"))
				DrillRPlane = dic.GetDouble("DrillRPlane");
			if (dic.Contains("DrillFeedrate"))
				DrillFeedrate = dic.GetDouble("DrillFeedrate");
			if (dic.Contains("ManualOffset"))
				ManualOffset = dic.GetDouble("ManualOffset");
			if (dic.Contains("UseManualOffset"))
				UseManualOffset = dic.GetBoolean("UseManualOffset");
			if (dic.Contains("Enabled"))
				Enabled = dic.GetBoolean("Enabled");
			// The tool is loaded only when a "Tool" subfolder exists; otherwise the default plasma
			// tool from the constructor stays.
			if (folder.SubFolder("Tool") != null)
				Tool.LoadFromArchive(folder.SubFolder("Tool"), context);

			// ContourMethod is read without a presence check, and the value is parsed from the
			// enum name written by StoreToArchive, so renaming enum members breaks older files.
			this.ContourMethod = PlasmaSerialize.GetEnum<ContourMethod>(dic, "ContourMethod");
			RuleSet = MemberSerialize.LoadFromSubfolder<CamRulesSet>(folder, context, "RuleSet");
			// A missing rule-set subfolder loads as null and is turned into an empty set, so
			// RuleSet is not left null after loading.
			if (RuleSet == null)
				RuleSet = CamRulesSet.EmptySet();
		}

		/// <summary>
		/// Store to Archive
		/// </summary>
		public override void StoreToArchive(IFolder folder, ISerializeContext context)
		{
			base.StoreToArchive(folder, context);
			DataDictionary dic = new DataDictionary();
			dic.AddValue("LayerID", LayerID);
			dic.AddValue("LeadinLength", LeadinLength);
			// The store writes every key that LoadFromArchive reads, so a saved file always
			// reloads with its own values and not the defaults.
			dic.AddValue("Comment", Comment);
			dic.AddValue("LeadOutLength", LeadOutLength);
			dic.AddValue("Deflection", Deflection);
			dic.AddValue("CoolantDwellSeconds", CoolantDwellSeconds);
			dic.AddValue("EnableCoolant1", EnableCoolant1);
			dic.AddValue("EnableCoolant2", EnableCoolant2);
			dic.AddValue("EnablePneumaticStabilizer", EnablePneumaticStabilizer);
			dic.AddValue("MaxSegmentLength", MaxSegmentLength);
			dic.AddValue("DrillDepth", DrillDepth);
			dic.AddValue("DrillRPlane", DrillRPlane);
			dic.AddValue("DrillFeedrate", DrillFeedrate);
			dic.AddValue("OvercutLength", OvercutLength);
			dic.AddValue("FeedrateModifier", FeedrateModifier);
			dic.AddValue("ContourMethod", ContourMethod.ToString());
			dic.AddValue("UseManualOffset", UseManualOffset);
			dic.AddValue("ManualOffset", ManualOffset);
			dic.AddValue("Enabled", Enabled);
			folder.StoreDataDictionary("Operation", dic);
			// Tool is always set by the constructor, so this check and the RuleSet check below
			// only matter if these are set to null elsewhere.
			if (Tool != null)
				Tool.StoreToArchive(folder.SubFolderCreate("Tool"), context);
			if (RuleSet != null)
				MemberSerialize.StoreToSubfolder(folder, RuleSet, context, "RuleSet");
		}

		internal bool MatchLayer(string layerID)
		{
			// This is an exact, case-sensitive string comparison; a null LayerID matches only a
			// null argument.
			return LayerID == layerID;
		}

		/// <summary>
		/// Return a string to be used in UI based on the given tool type
		/// </summary>
		public static string NameOfToolType(MachineToolType toolType)
		{
			switch(toolType)
			{
				case MachineToolType.Marker: return "Marker tool";
				case MachineToolType.Plasma: return "Plasma tool";
				case MachineToolType.Scriber: return "Scriber tool";
				case MachineToolType.DrillHead1: return "Drill Head 1";
				case MachineToolType.DrillHead2: return "Drill Head 2";
			}
			// Tool types not listed here give null.
			return null;
		}

		/// <summary>
		/// Get offset to use
		/// </summary>
		public double GetOffset()
		{
			// The default offset is half the kerf diameter; for example a kerf of 0.06 in gives a
			// diameter of 1.524 and an offset of 0.762.
			var offset = Tool.Diameter * 0.5;
			// A manual offset is used exactly as given, with no sign flip for inside offsets.
			if (UseManualOffset)
				offset = ManualOffset;
			else if (ContourMethod == ContourMethod.InsideOffset)
				offset = -offset;
			else if (ContourMethod == ContourMethod.NoOffset)
				offset = 0;
			// Only plasma tools are offset; for any other tool type this overrides even a manual
			// offset and returns 0.
			if (Tool.ToolType != MachineToolType.Plasma)
				offset = 0;
			return offset;
		}

	}
}
