/*
 * Decides whether a shell-detected solid is a flat plate. It must be exactly one solid with one
 * shell, and its outer and inner shells must each be a single planar face. Those faces must have
 * parallel axes, and the thickness must be a number no greater than MAX_THICKNESS. The public
 * entry points catch any exception and return it in an undetected result; the solid overload runs
 * shell detection first with its second argument false.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;


namespace GALRERIO.Cad.CoreLib.Import
{
	public class FlatPlateDetectionResult : DetectionResult
	{
		public FlatPlateDetectionResult() : base("FlatPlate") 
		{
		}

		public double Thickness { get; internal set; }
		public OCTopoDS_Solid Shape { get; internal set; }
		public OCTopoDS_Face OuterFace { get; internal set; }
		public OCTopoDS_Face InnerFace { get; internal set; }
		public OCgp_Dir Normal { get; internal set; }
		public List<OCTopoDS_Face> Sides { get; internal set; }
	}

	public class FlatPlateDetection
	{
		/// <summary>
		/// Thicknesses above this value reject the shape; a thickness of exactly 25 still passes
		/// because the test is &lt;=.
		/// </summary>
		private static double MAX_THICKNESS = 25;

		public static FlatPlateDetectionResult DetetectFlatPlate(OCTopoDS_Solid shape)
		{
			try
			{
				var detector = new FlatPlateDetection();
				var plateFeatures = ShellsDetect.Detect(shape, false);
				return detector.DetectFlatPlate(plateFeatures);

			}
			catch (Exception ex)
			{
				return new FlatPlateDetectionResult() { Exceptions = { ex } };
			}
		}

		public static FlatPlateDetectionResult DetetectFlatPlate(ShellsDetection features)
		{
			try
			{
				var detector = new FlatPlateDetection();

				return detector.DetectFlatPlate(features);

			}
			catch (Exception ex)
			{
				return new FlatPlateDetectionResult() { Exceptions = { ex } };
			}
		}

		private FlatPlateDetectionResult DetectFlatPlate(ShellsDetection f)
		{
			var s = f;
			FlatPlateDetectionResult result = new FlatPlateDetectionResult();
			if (!s.IsDetected)
			{
				return result;
			}


			var t = s.Shape.ShapeType();
			var solids = OCIt.Solids(s.Shape).ToList();
			var shells = OCIt.Shells(s.Shape).ToList();

			// A shape with two solids, or a solid with more than one shell, is not treated as a
			// plate.
			if ((solids.Count != 1) || (shells.Count != 1))
				return result;

			var plateSolid = solids[0];

			if (!s.ShellFeature.OuterShell.IsSinglePlanerFace())
				return result;

			if (!s.ShellFeature.InnerShell.IsSinglePlanerFace())
				return result;
			var outerInfo = s.ShellFeature.OuterShell.ShellInfo.Faces[0];
			var innerInfo = s.ShellFeature.InnerShell.ShellInfo.Faces[0];

			OCgp_Dir normal = null;
			OCgp_Ax1 outerAx = null;
			OCgp_Ax1 innerAx = null;
			if (BothFacesParallel(outerInfo.Face, innerInfo.Face, out normal, out outerAx, out innerAx))
			{
				double thk = double.NaN;
				// The boolean return is ignored; a NaN thickness is what rejects the shape below.
				s.TryGetThickness(out thk);

				if ((!double.IsNaN(thk)) && (thk <= MAX_THICKNESS))
				{
					SetPlateResultOK(result, plateSolid, outerInfo.Face, innerInfo.Face, thk, normal);
				}
			}

			return result;
		}
		private static void SetPlateResultOK(FlatPlateDetectionResult result, 
			OCTopoDS_Solid shape, 
			OCTopoDS_Face outerFace, 
			OCTopoDS_Face innerFace, 
			double thickness, OCgp_Dir normal)
		{
			result.IsDetected = true;
			result.InnerFace = innerFace;
			result.OuterFace = outerFace;
			result.Shape = shape;
			result.Thickness = thickness;
			result.Normal = normal;		
		}

		public static double GetDistance(OCTopoDS_Face planerFace0, OCTopoDS_Face planerFace1)
		{
			// Both faces must lie on planes, or the as-cast yields null. The distance is measured
			// from the first plane's location point to the second plane.
			var psf0 = OCUtils.GetSurface(planerFace0) as OCGeom_Plane;
			var psf1 = OCUtils.GetSurface(planerFace1) as OCGeom_Plane;
			return OCUtils.DistanceToPlane(psf0.Location(), psf1.Pln());
		}

		public static bool BothFacesParallel(OCTopoDS_Face f0, OCTopoDS_Face f1, out OCgp_Dir normal, out OCgp_Ax1 ax0, out OCgp_Ax1 ax1)
		{
			normal = null;
			ax0 = OCUtils.GetFaceAxis(f0);
			ax1 = OCUtils.GetFaceAxis(f1);

			var d0 = ax0.Direction();
			var d1 = ax1.Direction();

			// Normal is set to the first face's axis direction only when the axes are parallel and
			// stays null otherwise; both axes are returned either way.
			var b = OCUtils.IsParallel(d0, d1);

			if (b)
				normal = d0;
			return b;
		}
	}
}
