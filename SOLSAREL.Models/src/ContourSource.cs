using System;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;

namespace SOLSAREL.Models
{
	/// <summary>
	/// Source Sketch from which a contour is made
	/// </summary>
	public class ContourSource : JD2Node
	{
		/// <summary>
		/// Source sketch scalefactor
		/// </summary>
		public double Scale { get; private set; }

		/// <summary>
		/// Source sketch offset point
		/// </summary>
		public OCgp_Pnt2d Location { get; private set; }

		/// <summary>
		/// Filename of source file (likely dxf)
		/// </summary>
		public string SourceFileName { get; private set; }

		/// <summary>
		/// Text source of sketch
		/// </summary>
		public string SourceText { get; private set; }

		/// <summary>
		/// ID of Layer containing this sketch
		/// </summary>
		public string LayerId { get; private set; }

		/// <summary>
		/// Time-Stamp of last synchronization (dfxs only)
		/// </summary>
		public DateTime SyncDate { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public ContourSource() { }

		private ContourSource(double scale, OCgp_Pnt2d location)
		{
			Scale = scale;
			Location = location;
			// SyncDate starts at the moment of construction, so a fresh source counts as
			// synchronized when it is made.
			SyncDate = DateTime.Now;
		}

		/// <summary>
		/// Constuctor
		/// </summary>
		public ContourSource(double scale, OCgp_Pnt2d location, string layerId, string sourceFileName, string sourceText = null) 
			:this(scale, location)
		{
			LayerId = layerId;
			SourceFileName = sourceFileName;
			SourceText = sourceText;
		}

		/// <summary>
		/// Load from Storage
		/// </summary>
		public override void LoadFromArchive(IFolder folder, ISerializeContext context)
		{
			base.LoadFromArchive(folder, context);
			var dic = (DataDictionary)folder.LoadDataDictionary("ContourSource.Data");
			Scale = dic.GetDouble("Scale");
			Location = OCSerialize.GetPoint2D(dic, "Location");
			SourceFileName = dic.GetString("SourceFileName");
			SourceText = dic.GetString("SourceText");
			// Files without "SyncDate.Ticks" get the load time as their sync date, so an absent
			// key never leaves DateTime.MinValue.
			SyncDate = DateTime.Now;
			if (dic.Contains("SyncDate.Ticks"))
			{
				// The stored value is raw ticks, so the DateTimeKind is lost and the loaded date
				// comes back as Unspecified.
				SyncDate = new DateTime(dic.GetInt64("SyncDate.Ticks"));
			}
			// Files without a "LayerId" key fall back to this fixed layer ID; it is replaced only
			// when the key is present.
			LayerId = "B74C0EFF-6BE9-481D-A6C0-777A4C2B948F"; //Was not a variable in older files
			if (dic.Contains("LayerId"))
			{
				LayerId = dic.GetString("LayerId");
			}
		}

		/// <summary>
		/// Mark Source as syncronized now
		/// </summary>
		public void SetSyncToNow()
		{
			SyncDate = DateTime.Now;
		}

		/// <summary>
		/// Store to Archive
		/// </summary>
		public override void StoreToArchive(IFolder folder, ISerializeContext context)
		{
			base.StoreToArchive(folder, context);
			var dic = new DataDictionary();
			dic.AddValue("Scale", Scale);
			OCSerialize.AddPoint2D(dic, "Location", Location);
			dic.AddValue("SourceFileName", SourceFileName);
			dic.AddValue("SourceText", SourceText);
			dic.AddValue("LayerId", LayerId);
			// Ticks are written under their own key; LoadFromArchive looks for exactly
			// "SyncDate.Ticks", so the two names must stay in step.
			dic.AddValue("SyncDate.Ticks", SyncDate.Ticks);
			folder.StoreDataDictionary("ContourSource.Data", dic);
		}
	}
}
