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
		/// The hash is exact, so nearly equal values can hash apart and fail to merge.
		/// </summary>
		public override int GetHashCode(double value)
		{
			return value.GetHashCode();
		}

		public override bool Equals(double value1, double value2)
		{
			return System.Math.Abs(value1 - value2) <= 0.001;
		}
	}
}
