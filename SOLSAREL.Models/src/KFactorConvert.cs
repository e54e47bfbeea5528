/*
 * Converts a bend tool's stretch factor to a K-factor and back, using the centre-line radius and
 * the tube diameter, or the smaller of width and height when OD is zero. E.g. with CLR 100,
 * stretch 0.99 and diameter 40: d = 1, K = (20 − 1)/40 = 0.475, and the reverse conversion gives
 * 0.99 again.
 */
using GALRERIO.Cad.CCUtils;
using System;
using System.Linq;

namespace SOLSAREL.Models
{
	public static class KFactorConvert
	{
		public static double StretchFactorToKactor(BendTool tool)
		{
			double diameter = tool.OD;
			if (diameter.IsZero())
			{
				diameter = Math.Min(tool.Width, tool.Height);
			}
			return StretchFactorToKactor(tool.StrechFactor, tool.CLR, diameter);
		}

		public static double StretchFactorToKactor(double stretchFactor, double cLR, double diameter)
		{
			double d = cLR - cLR * stretchFactor;
			double kFactor = (0.5 * diameter - d)/diameter;
			return kFactor;
		}

		public static double KFactorToStretchFactor(double kFactor, double cLR, double diameter)
		{
			double d = diameter * kFactor;
			double dif = 0.5 * diameter - d;
			double stretchFactor = 1 - (dif / cLR);
			return stretchFactor;
		}

		public static double KFactorToStretchFactor(BendTool tool, double kFactor)
		{
			double diameter = tool.OD;
			if (diameter.IsZero())
			{
				diameter = Math.Min(tool.Width, tool.Height);
			}
			return KFactorToStretchFactor(kFactor, tool.CLR, diameter);
		}
	}
}
