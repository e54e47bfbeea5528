/*
 * Wraps a tube frame as an import item: the frame is kept as a child, and each of its parts
 * becomes a TubeItem child, skipping parts that ModelConvert turns into null. The Frame property
 * is read back from the children, both after construction and after loading from an archive.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using log4net;
using SOLSAREL.Config;

namespace SOLSAREL.Models
{
	public class FrameItem : ImportItem
	{
		public FEFrame Frame { get; private set; }
		

		public FrameItem()
		{			
			ItemType = "Tube";
		}

		public FrameItem(FEFrame frame) : this()
		{
			Name = frame.Name;
			AddChild(frame);			
			Frame = FirstOfType<FEFrame>();
			foreach(var part in Frame.Parts)
			{
				var tubeitem = ModelConvert.MakeTubeItem(part);
				AddSubItemIfNotNull(tubeitem);
			}
		}

		public override OCTopoDS_Shape GetShape()
		{
			return Frame.Shape;
		}

		public override void LoadFromArchive(WindMill.Archive.IFolder folder, ISerializeContext context)
		{
			base.LoadFromArchive(folder, context);
			Frame = FirstOfType<FEFrame>();
		}

		public IEnumerable<TubeItem> SubItems
		{
			get
			{
				return ItemsOfType<TubeItem>();
			}
		}

		private void AddSubItemIfNotNull(TubeItem subItem)
		{
			if (subItem != null)
			{
				AddChild(subItem);
				
			}
		}
	}
}
