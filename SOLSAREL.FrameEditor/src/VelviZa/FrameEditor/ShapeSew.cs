/*
 * Static helpers that merge shapes into one. SewShapes runs one sewing pass over all of them,
 * SewShelShapes passes them as a single compound to shell sewing, and GlueShapes folds them
 * together with the feature gluer.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;

namespace VelviZa.FrameEditor
{
	public class ShapeSew
	{
		public static OCTopoDS_Shape SewShapes(IEnumerable<OCTopoDS_Shape> shapes)
		{
			var sewing = new OCBRepBuilderAPI_Sewing();
			foreach (var shape in shapes)
			{
				sewing.Add(shape);
			}
			sewing.Perform();
			
			return sewing.SewedShape();
		}
		public static OCTopoDS_Shape SewShelShapes(IEnumerable<OCTopoDS_Shape> shapes)
		{
			var compound = shapes.CreateCompoundShape();

			var upgrader = new OCShapeUpgrade_ShellSewing();
			var result = upgrader.ApplySewing(compound);
			return result;
		}
		/// <summary>
		/// The first shape seeds the result. Each pass glues on the first remaining shape the gluer
		/// accepts, then restarts, so a shape that fails early can still join later. Success needs
		/// every shape consumed, and empty input returns true with a null result.
		/// </summary>
		public static bool GlueShapes(IEnumerable<OCTopoDS_Shape> theShapes, out OCTopoDS_Shape r)
		{
			r = null;
			var shapes = new List<OCTopoDS_Shape>(theShapes);
			OCTopoDS_Shape glue = null;
			bool found = true;
			OCTopoDS_Shape toDelete = null;
			while (found)
			{
				found = false;
				toDelete = null;
				foreach (var shape in shapes)
				{
					
					if (glue == null)
					{
						glue = shape;
						found = true;
						toDelete = shape;
						break;
					}
					var gluer = new OCBRepFeat_Gluer(glue, shape);
					if (gluer.IsDone())
					{
						glue = gluer.GluedShape();
						found = true;
						toDelete = shape;
						break;
					}
				}
				if (found)
				{
					shapes.Remove(toDelete);
				}

			}
			bool succeeded = shapes.Count == 0;
			if (succeeded)
				r = glue;

			return succeeded;
		}
	}
}
