/*
 * Validates a plate against its material and geometry rules and collects every finding in an
 * ItemCheckResult instead of stopping at the first one. CheckPlate is the entry point.
 * Material-dependent checks, including CheckPlateDimension and ValidLengthWidth, run only when a
 * material is assigned. Bended plates also get CheckBendedPlate and a bend radius and angle check
 * on their top shell, whether or not they have a material. Each error is a fresh
 * ItemCheckError-derived object obtained through a static Exception property, as NoMaterial shows.
 */
using System;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
	public static class PlateCheck
	{
        #region PlateValidator

        /// <summary>
        /// Returns one result that holds all errors found; a failing check never throws.
        /// CheckPlateDimension reads PlateMaterial without a null test, so it is called only inside
        /// the branch where a material exists.
        /// </summary>
        public static ItemCheckResult CheckPlate(Plate plate)
        {
            ItemCheckResult result = new ItemCheckResult();

            if (plate.PlateMaterial == null)
            {
                result.ItemErrors.Add(NoMaterial.Exception);
            }
            else
            {
                if (!plate.PlateMaterial.Available)
                {
                    result.ItemErrors.Add(MaterialNotAvailable.Exception);
                }

                if ((plate.PlateMaterial.Foilcoated == 1) && (plate.HasEngravings()))
                {
                    result.ItemErrors.Add(EngravingNotAllowed.Exception);
                }

                if (plate.IsPlanerShape())
                {
                    result.ItemErrors.Add(new ItemCheckError("Invalid plate shape", ErrorLevel.Error));
                }


                if (!ValidLengthWidth(plate))
                {
                    result.ItemErrors.Add(LengthWidthRatio.Exception);
                }


                // A silk plate always gets the warning entry. A weight over 40 adds an error as
                // well, so a silk plate weighing 50 yields both.
                if (plate.SilkTechnology)
                {
                    if (plate.Weight > 40)
                    {
                        result.ItemErrors.Add(WeightUnbendable.Exception);
                    }

                    result.ItemErrors.Add(SilkSurfaceWarning.Exception);
                }

                //Plate too small
                //Plate too large // PlateDimension
                CheckPlateDimension(result, plate);



            }

            // This runs outside the material branch. CheckBendedPlate guards its own material
            // checks with HasMaterial.
            if (plate is BendedPlate)
            {
                BendedPlate bp = plate as BendedPlate;

                CheckBendedPlate(result, bp);

                OCTopoDS_Shape innerShell = bp.TopShell();
                CheckShell(result, innerShell, bp.OrginalThickness);

            }



            return result;
        }

        /// <summary>
        /// A plate ordered flat must have unbent cleanly. A plate ordered bent needs a bendable
        /// material and a weight of at most 40.
        /// </summary>
        private static void CheckBendedPlate(ItemCheckResult r, BendedPlate bp)
        {
            if (bp.OrderAsFlatPlate && bp.UnbendResultType != UnbendResultType.OK)
            {
                r.ItemErrors.Add(UnbendError.Exception(BendedPlate.GetErrMessage(bp.UnbendResultType)));
            }
            if (bp.HasMaterial)
            {
                if (!bp.OrderAsFlatPlate && !bp.PlateMaterial.BendIndication)
                {
                    r.ItemErrors.Add(MaterialUnbendable.Exception);
                }

                if (!bp.OrderAsFlatPlate && bp.Weight > 40)
                {
                    r.ItemErrors.Add(WeightUnbendable.Exception);
                }

            }


        }


        /// <summary>
        /// A null shell adds nothing. Radii are judged relative to thickness: radius 12 on
        /// thickness 2 gives a ratio of 6, above 5, so it is too large; radius 0.8 on thickness 2
        /// gives 0.4, below 0.5, so it is too small.
        /// </summary>
        private static void CheckShell(ItemCheckResult r, OCTopoDS_Shape shell, double thickness)
        {
            if (shell != null)
            {
                ShapeInfo shapeInfo = new ShapeInfo(shell);

                FaceInfo cs = shapeInfo.GetCylindricalWithMaxRadius();
                if (cs != null)
                {
                    double th = cs.Cylindrical.Radius() / thickness;
                    if (th > 5.0d)
                    {
                        r.ItemErrors.Add(RadiusExtremeLargeRelatedToMaterialThickness.Exception);
                    }
                }

                cs = shapeInfo.GetCylindricalWithMinRadius();
                if (cs != null)
                {
                    double th = cs.Cylindrical.Radius() / thickness;
                    if (th < 0.5d)
                    {
                        r.ItemErrors.Add(RadiusExtremeSmallRelatedToMaterialThickness.Exception);
                    }
                }
                
                var maxAngleFace = shapeInfo.GetCylindricalWithMaxAngle();
                // With no cylindrical face the angle is 0, which never triggers the check. The
                // limit is 145 degrees in radians (about 2.531) plus 0.01 of slack.
                double minAngle = maxAngleFace != null ? maxAngleFace.GetAngle() : 0.0d;
                double maxAngle = 145 / 180.0d * Math.PI;
                if (minAngle >= (maxAngle + 0.01))
                {
                    r.ItemErrors.Add(AngleTooSharp.Exception);
                }

            }

        }

        /// <summary>
        /// Prüft die Plattenausdehnung und meldet zu kleine oder zu große Platten.
        /// </summary>
        public static void CheckPlateDimension(ItemCheckResult r, Plate plate)
        {
            // The first pass compares width with the material's width limits and height with its
            // length limits, each with 0.001 of slack.
            bool bToSmallWidth = plate.Width < plate.PlateMaterial.MinWidth - 0.001;
            bool bToLargeWidth = plate.Width > plate.PlateMaterial.MaxWidthNetto + 0.001;

            bool bToSmallLength = plate.Height < plate.PlateMaterial.MinLen - 0.001;
            bool bToLargeLength = plate.Height > plate.PlateMaterial.MaxLenNetto + 0.001;

            // Grinding in X always swaps the roles, so width is measured against the length
            // limits. DontCare retries the swapped orientation only when the first pass failed,
            // and the retry replaces the first result. Example: width 2000 and height 500, with
            // width limits 100 to 1500 and length limits 100 to 3000, fails at first but passes
            // when rotated, so no error is added.
            if (plate.GrindingDirectionType == GrindingDirectionType.X || (plate.GrindingDirectionType == GrindingDirectionType.DontCare && (bToSmallLength || bToLargeLength || bToSmallWidth || bToLargeWidth)))
            {
                bToSmallWidth = plate.Width < plate.PlateMaterial.MinLen - 0.001;
                bToLargeWidth = plate.Width > plate.PlateMaterial.MaxLenNetto + 0.001;

                bToSmallLength = plate.Height < plate.PlateMaterial.MinWidth - 0.001;
                bToLargeLength = plate.Height > plate.PlateMaterial.MaxWidthNetto + 0.001;
            }

            if (bToSmallLength || bToSmallWidth)
            {
                r.ItemErrors.Add(PlateTooSmall.Exception);
            }

            if (bToLargeLength || bToLargeWidth)
            {
                r.ItemErrors.Add(PlateTooLarge.Exception);
            }
        }

        /// <summary>
        /// The required smaller side grows with the larger side. A larger side up to 100 is always
        /// valid. Above 100 and below 750, the smaller side must be at least 15; from 750 to below
        /// 1500 it must be at least 40; from 1500 up it must be at least 60. A plate of 800 by 30
        /// therefore fails.
        /// </summary>
        public static bool ValidLengthWidth(Plate plate)
        {
            double min = Math.Min(plate.Width, plate.Height);
            double max = Math.Max(plate.Width, plate.Height);

            if (max > 100 && max < 750)
            {
                return OCUtils.EqualOrBiggerValue(min, 15);
            }
            else if (max >= 750 && max < 1500)
            {
                return OCUtils.EqualOrBiggerValue(min, 40);
            }
            else if (max >= 1500)
            {
                return OCUtils.EqualOrBiggerValue(min, 60);
            }
            else
            {
                return true;
            }
        }


        #endregion
    }

	/// <summary>
	/// The constructor is private, so instances come only through Exception, which builds a new one
	/// on each read. Both texts pass through TR.Scan.
	/// </summary>
	public class NoMaterial : ItemCheckError
	{
		private NoMaterial() : base(TR.Scan("Plate has no material assigned"), TR.Scan("No Material"), ErrorLevel.Error)
		{

		}

		public static NoMaterial Exception
		{
			get
			{
				return new NoMaterial();
			}
		}
	}
}
