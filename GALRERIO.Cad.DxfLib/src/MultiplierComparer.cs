using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.DxfLib
{
	/// <summary>
	/// Treats doubles within 0.001 as equal for merging spline knots.
	/// </summary>
	public class MultiplierComparer : EqualityComparer<double>
	{
		/// <summary>
		/// All values share one hash, so Equals decides whether nearly equal values merge.
		/// </summary>
		public override int GetHashCode(double value)
		{
			return 0;
		}

		public override bool Equals(double value1, double value2)
		{
			return System.Math.Abs(value1 - value2) <= 0.001;
		}
	}
}
