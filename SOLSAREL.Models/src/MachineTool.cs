using System;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using Solsarel.Tech.Plasma;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using SOLSAREL.Units;
using WindMill.Archive;

namespace SOLSAREL.Models
{
	/// <summary>
	/// Node describing one MachineTool that can be used for cutting/Scribing/Markingc
	/// </summary>
	public class MachineTool : JD2Node
	{
		/// <summary>
		/// EventType names
		/// </summary>
		public static class EventTypes
		{
			/// <summary>
			/// Tool has changed
			/// </summary>
			public static readonly string ToolChanged = "ToolChanged";
		}

		private MachineToolType toolType;
		private JD2PlasmaData _plasmaData;

		/// <summary>
		/// Get/set the plasma data - passed as property instead of ctor parameters 
		/// </summary>
		public JD2PlasmaData PlasmaData
		{
			get => _plasmaData;
			set
			{
				// The check compares references, so only assigning a different instance raises
				// ToolChanged.
				if (value == _plasmaData)
					return;
				_plasmaData = value;
				RaiseChanged(EventTypes.ToolChanged);
			}
		}

		/// <summary>
		/// Do not use!
		/// </summary>
		public MachineTool() : this(MachineToolType.Plasma) { }

		/// <summary>
		/// Constructor
		/// </summary>
		public MachineTool(MachineToolType type)
		{
			toolType = type;
		}

		/// <summary>
		/// Type of this tool
		/// </summary>
		public MachineToolType ToolType
		{
			get { return toolType; }
			set { toolType = value; }
		}

		/// <summary>
		/// Diameter of kerf for use with e.g. OPF
		/// </summary>
		public double Diameter
		{
			get
			{
				if (PlasmaData != null)
					return 25.4 * PlasmaData.KerfWidth;
				return 0;
			}
		}

		/// <summary>
		/// Load from Storage
		/// </summary>
		public override void LoadFromArchive(IFolder folder, ISerializeContext context)
		{
			base.LoadFromArchive(folder, context);

			// load tool data
			if (folder.FileExist("MachineTool"))
			{
				var tooldata = folder.LoadDataDictionary("MachineTool");
				// ToolType is read only when the "MachineTool" file exists; otherwise the type set
				// by the constructor stays.
				ToolType = PlasmaSerialize.GetEnum<MachineToolType>(tooldata, "ToolType");

				if (tooldata.Contains("PlasmaData"))
					_plasmaData = PlasmaSerialize.GetPlasmaData(tooldata, "PlasmaData");
			}
		}

		/// <summary>
		/// Store to Archive
		/// </summary>
		public override void StoreToArchive(IFolder folder, ISerializeContext context)
		{
			base.StoreToArchive(folder, context);
			DataDictionary dic = new DataDictionary();
			dic.AddValue("ToolType", ToolType.ToString());
			// Plasma data is written even when null; on load it is read only if the "PlasmaData"
			// key is present.
			PlasmaSerialize.StorePlasmaData(dic, "PlasmaData", PlasmaData);
			folder.StoreDataDictionary("MachineTool", dic);
		}
	}
}
