/*
 * Keeps a selection available at all times: EnsureSelected picks the first set, adding a default
 * set when the library is empty, and every getter and load path runs it. Loading prefers the V3
 * resource, then V2, then a new library, while Store always writes V3. The selected set is saved
 * by ID in an archive entry beside the children and looked up again on load.
 */
using BELTETRA.OCDotNet;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using System;
using System.Linq;
using System.Text;

namespace SOLSAREL.Models
{
	/// <summary>
	/// The stored library of wedge-cut parameter sets, together with the selected set. A static
	/// Instance is loaded from the resources and written back when the process exits.
	/// </summary>
	public class FEWedgeParamLib : JD2ModelSameChildType<FECutWedgeParameters>
	{
		private static string RESOURCE_ID_V2 = "FEWedgeParamLib.V2";
		private static string RESOURCE_ID_V3 = "FEWedgeParamLib.V3";

		/// <summary>
		/// The static constructor runs Load after this initializer and replaces this instance.
		/// </summary>
		public static FEWedgeParamLib Instance { get; private set; } = new FEWedgeParamLib();

		public FECutWedgeParameters Selected 
		{ 
			get
			{
				EnsureSelected();
				return selected;
			}
			set
			{
				// Null is ignored; a set whose ID is not yet in the library is added before it is
				// selected.
				if (value != null)
				{
					if (!ContainsById(value.ID))
					{
						AddChild(value);
					}

					selected = value;
				}
			}
		}

		public string SelectedID
		{
			get
			{
				EnsureSelected();
				return Selected.ID;
			}
			set
			{
				if (value != SelectedID)
				{
					// If the lookup yields null, the Selected setter ignores it and the old
					// selection stays.
					Selected = GetFirstById(value);
					EnsureSelected();
				}
			}
		}

		private FECutWedgeParameters selected;
		static FEWedgeParamLib()
		{
			
			Load();
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => Store();
		}

		~FEWedgeParamLib()
		{
			// Only the current Instance stores itself, so replaced instances, such as the one from
			// the field initializer, do not overwrite the resource.
			if (ReferenceEquals(this, Instance))
			{
				Store();
			}
		}

		private void EnsureSelected()
		{
			if (selected == null)
			{
				if(Count == 0)
				{
					AddChild(new FECutWedgeParameters());
				}
				selected = FirstChild();
			}
		}

		public override void LoadFromArchive(WindMill.Archive.IFolder folder, ISerializeContext context)
		{
			base.LoadFromArchive(folder, context);
			if (folder.FileExist("FEWedgeParamLib"))
			{
				var dict = folder.LoadDataDictionary("FEWedgeParamLib");
				if (dict.Contains("Selected.ID"))
				{
					// When the lookup yields null, selected stays unset and EnsureSelected below
					// falls back to the first set.
					Selected = GetFirstById(dict.GetString("Selected.ID"));
				}
			}
			EnsureSelected();
		}

		public override void StoreToArchive(WindMill.Archive.IFolder folder, ISerializeContext context)
		{
			base.StoreToArchive(folder, context);

			var dict = new WindMill.Archive.DataDictionary();
			if(Selected != null)
			{
				dict.AddValue("Selected.ID", Selected.ID);
			}

			folder.StoreDataDictionary("FEWedgeParamLib", dict);
		}

		private static void Store()
		{
			ResourceManager.StoreObject(RESOURCE_ID_V3, Instance.ToByteArray());
		}

		public static void Load()
		{
			byte[] ar = ResourceManager.GetTypedObject<byte[]>(RESOURCE_ID_V3);
			if (ar != null)
			{
				Instance = CloneExtensions.NodeFromByteArray(ar) as FEWedgeParamLib;
				Instance.EnsureSelected();
				return;
			}
			ar = ResourceManager.GetTypedObject<byte[]>(RESOURCE_ID_V2);
			if (ar != null)
			{
				Instance = CloneExtensions.NodeFromByteArray(ar) as FEWedgeParamLib;
				Instance.EnsureSelected();
				return;
			}

			Instance = new FEWedgeParamLib();
			Instance.EnsureSelected();
		}
	}
}
