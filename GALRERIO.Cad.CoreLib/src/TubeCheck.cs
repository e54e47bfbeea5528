/*
 * Checks one tube and collects every problem found into a single result instead of stopping at the
 * first. A missing material yields only that one error, since all other checks depend on it.
 * Otherwise it checks the holes, material availability and expiry, the length limits with a 0.001
 * allowance, a positive corner radius for rectangular and square profiles, and the corner-radius
 * check, which runs for every profile type.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Windows.Forms;

namespace GALRERIO.Cad.CoreLib
{
	public static class TubeCheck
	{
		public static ItemCheckResult CheckTube(Tube tube)
		{
			var res = new ItemCheckResult();
			if (tube.MaterialDescription == null)
			{
				res.ItemErrors.Add(NoTubeMaterial.Exception);
			}
			else
			{

				if (tube.TubeHoles != null)
				{
					foreach (TubeHole th in tube.TubeHoles)
					{
						// Engraved holes, ignored holes and holes cut as Outer may lack an inner
						// wire; the break means at most one such error is added.
						if (th.InnerWire == null && !th.IsEngraved && !th.IsIgnored && th.CuttingAttribute != HoleCuttingAttribute.Outer)
						{
							res.ItemErrors.Add(new ItemCheckError("Some holes have no inner wire", ErrorLevel.Error));
							break;
						}
					}
				}
				var mat = tube.MaterialDescription;

				if (!mat.Available)
					res.ItemErrors.Add(TubeMaterialNotAvailable.Exception);
				if (mat.IsExpired)
					res.ItemErrors.Add(TubeMaterialExpired.Exception);
				// The 0.001 allowance means that, with TubeLenMax 6000, a length of 6000.0005
				// passes and 6000.002 fails.
				if (tube.Length > mat.TubeLenMax + 0.001)
					res.ItemErrors.Add(TubeTooLong.Exception);
				if (tube.Length < mat.TubeLenMin - 0.001)
					res.ItemErrors.Add(TubeTooShort.Exception);

				var profileInfo = tube.MaterialDescription.ProfileInfo;
				if (profileInfo.ProfileType == ProfileType.Rectangular || profileInfo.ProfileType == ProfileType.Square)
				{
					if (profileInfo.InnerRadius <= 0 || profileInfo.Radius.IsZero() || profileInfo.Radius <= 0)
					{
						res.ItemErrors.Add(TubeRectangularWithNoRadius.Exception);
					}
				}
				var cornerKind = CheckRectangualProfileForValidRadius.Check(tube);
				if (cornerKind != CheckRectangualProfileForValidRadius.CornerKind.OK)
				{
					res.ItemErrors.Add(TubeRectangularWithInvalidRadius.Exception(cornerKind));
				}
			}
			return res;
		}
	}
}
