using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
	/// <summary>
	/// Return from splitting contour
	/// </summary>
	public class ContourSplitResult
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ContourSplitResult(ContourItem orginalContour, IEnumerable<ContourItem> newContours)
		{
			OrginalContour = orginalContour;
			NewContours = new List<ContourItem>(newContours);
		}

		/// <summary>
		/// Get/Set orginal contour
		/// </summary>
		public ContourItem OrginalContour { get; }

		/// <summary>
		/// Get/Set new contours
		/// </summary>
		public IEnumerable<ContourItem> NewContours { get; }
	}

	/// <summary>
	/// Describes how to calculate the split of a contour
	/// </summary>
	public class ContourSplitInfo
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ContourSplitInfo(OCgp_Pnt splitLocation, double splitGap)
		{
			SplitLocation = splitLocation;
			SplitGap = splitGap;
		}

		/// <summary>
		/// The splitting location
		/// </summary>
		public OCgp_Pnt SplitLocation { get; }


		/// <summary>
		/// Gap between the split contours
		/// </summary>
		public double SplitGap { get; }
	}

	/// <summary>
    /// Methods for splitting contours
    /// </summary>
    public static class ContourSplit
    {
		/// <summary>
		/// Split the given contour
		/// </summary>
		public static ContourSplitResult Split(ContourItem contour, ContourSplitInfo splitInfo)
        {
            // Any exception from splitting becomes null, the same result as "nothing to split", so
            // callers cannot tell a failure from an empty split.
            try
            {
				return _Split(contour, splitInfo);
            }
            catch
            {
                return null;
            }
        }

		private static ContourSplitResult _Split(ContourItem contour, ContourSplitInfo splitInfo)
		{
			// obtain parameters
			CamItem cam = contour.AncestorOfType<CamItem>();
			// The calculators come from the owning CamItem, so a contour that is not under one
			// cannot be split.
			if (cam == null)
				return null;

			ContourCalculator cc = cam.ContourCalculator;
			ISurfaceCoordCalculator surf = cam.SurfaceCalculator;

			// use position 2D for plates, were z does not matter
			OCTopoDS_Wire wire = contour.BaseWires.CombinedWire3D;
			// For a closed contour marked as start or end, the 2D offset wire is lifted back onto
			// the surface and closed again, so the split works on that rebuilt loop and not the
			// combined 3D wire.
			if (contour.BaseWires.IsEnd || contour.BaseWires.IsStart)
				if (!contour.IsOpenContour)
				{
					wire = contour.BaseWires.WireToOffset2D;
					List<OCgp_Pnt> opoints = surf.To3D(wire.PointsOfWire().To2D()).ToList();
					opoints.EnsureClosed();
					wire = TopoCast.WireFromPoints(opoints);
				}
			if (wire == null)
				wire = contour.BaseWires.OriginalWire;
			if (wire == null)
				return null;

			var orientation = wire.Orientation(); //Debug only

			// split wire
			var splitter = new SplitWireWithGap(wire, splitInfo.SplitLocation, splitInfo.SplitGap);
			// A split that yields no pieces gives null and not an empty result.
			if (splitter.Count == 0)
				return null;

			List<ContourItem> splitted = new List<ContourItem>();
			string id = contour.SourceId;
			string layerid = contour.LayerID;
			int ctype = contour.BaseWires.ContourType;
			bool internalFlag = contour.BaseWires.IsInternal;
			SegmentationParameters sp = null;
			// Every piece keeps the source ID, layer, contour type and internal flag of the
			// original contour.
			foreach (var wireitem in splitter.SplittedWires)
			{
				// create contour
				ContourItem newcon = ContourMaker.MakeContour(cam.SurfaceCalculator, wireitem, sp, id, layerid, ctype, internalFlag);
				// Parameters are deep-cloned so each piece can reset its start point, offsets and
				// rotations without changing the original contour.
				var newparams = contour.ContourParameters.DeepClone();
				newparams.StartPointInfo = null;
				newparams.SetStartEndOffset(0, 0);
				newparams.SetRotationsStartEnd(0, 0);
				if (newcon.IsOpenContour)
				{
					// Open pieces get no overcut; both open and closed pieces end up with
					// rotations -90 to 90.
					newparams.OverCutLength = 0;
					newparams.SetRotationsStartEnd(-90, 90);
				}
				else
				{
					newparams.SetRotationsStartEnd(-90, 90);
				}
				// set data on contour
				cc.UpdateContour(newcon, newparams);
				splitted.Add(newcon);
			}

			return new ContourSplitResult(contour, splitted);
		}
	}
}
