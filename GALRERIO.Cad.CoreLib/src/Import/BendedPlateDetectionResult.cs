/*
 * Wraps the bent-plate unfolding algorithm as a detection step, working on a shape that has
 * already gone through shell detection. DetectBendedPlate turns any exception into an undetected
 * result. When the algorithm finishes, the result holds the thickness, both shells and the
 * algorithm object, which the plate-building code reads back later.
 */
using System;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.CoreLib.KFactor;

namespace GALRERIO.Cad.CoreLib.Import
{
	public class BendedPlateDetectionResult : DetectionResult
	{
		public BendedPlateDetectionResult() : base("BendedPlate")
		{
		}
		
		public double Thicknes { get; set; }

		public OCTopoDS_Shape Shell1;
		public OCTopoDS_Shape Shell2;
		public UnfoldBendedPlateAlgo Algo;

	}

	public class BendedPlateDetection
	{
		public static BendedPlateDetectionResult DetectBendedPlate(ShellsDetection shapeToUnfold)
		{
			try
			{
				return TryIsbendedPlate(shapeToUnfold);						
			}
			catch (Exception ex)
			{
				// An exception leaves IsDetected false and is stored in Exceptions instead of
				// reaching the caller.
				return new BendedPlateDetectionResult() { IsDetected = false, Exceptions = { ex } };
			}
		}
		private static BendedPlateDetectionResult TryIsbendedPlate(ShellsDetection shapeToUnfold)
		{
			var result = new BendedPlateDetectionResult();
			result.IsDetected = false;

			if (!shapeToUnfold.IsDetected)
			{
				return result;
			}



			GALRERIO.Cad.CoreLib.KFactor.KFactorTable kfTable = null;
			if (KFactorTables.Instance != null)
				kfTable = KFactorTables.Instance.DefaultTable;

			var algo = new UnfoldBendedPlateAlgo(shapeToUnfold, kfTable, null, false);

			// Exceptions and debug shapes are copied even when the algorithm is not done, so a
			// failed result still records why.
			result.Exceptions.AddRange(algo.Exceptions);
			result.DebugShapes.AddSubShape(algo.DebugShapes);

			if (algo.IsDone)
			{
				result.Thicknes = algo.Thickness;
				result.Shell1 = shapeToUnfold.ShellFeature.OuterShell.Shell;
				result.Shell2 = shapeToUnfold.ShellFeature.InnerShell.Shell;
				result.IsDetected = true;
				result.Algo = algo;
			}
			return result;
		}
	}
}
