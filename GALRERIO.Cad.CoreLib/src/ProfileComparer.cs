/*
 * Compares cross-section descriptions dimension by dimension and reports the first mismatch as a
 * translated message in a ProfileCompareResult. Each comparison checks profile type first, then
 * branches on Round, Channel or any other type, measuring absolute differences against a
 * ProfileTolerance and returning at the first failure. SameProfile fixes the production tolerance
 * and feeds both AllSameProfiles and the Profile2DCompare equality used by ProfileDictionary, so
 * dictionary keys are grouped by near-equal sections rather than by identity. MakeProfile turns a
 * description back into a Profile2D through MaterialDescription.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// 对比结果
    /// </summary>
    public class ProfileCompareResult
    {
        /// <summary>
        /// Starts false; the comparison methods set it true only after every check for the profile
        /// type has passed.
        /// </summary>
        public bool Valid = false;
        /// <summary>
        /// 用于向用户显示的文本
        /// </summary>
        public string InvalidDescription = "";
    }

    public struct ProfileTolerance
    {
        /// <summary>
        /// Outer sizes may differ by up to 0.1 and wall thicknesses by up to 0.5; the corner radius
        /// ratio bounds are 1.9 and 2.1.
        /// </summary>
        public static readonly ProfileTolerance ToleranceForProduction = new ProfileTolerance(0.1, 0.5, 1.9, 2.1);

        public double OuterDimensionTolerance;
        public double WallThicknessTolerance;
        public double CornerRadiusRatioMin;
        public double CornerRadiusRatioMax;
        public ProfileTolerance(double outerDimensionTolerance, double wallThicknessTolerance, double cornerRadiusRatioMin, double cornerRadiusRatioMax)
        {
            OuterDimensionTolerance = outerDimensionTolerance;
            WallThicknessTolerance = wallThicknessTolerance;
            CornerRadiusRatioMin = cornerRadiusRatioMin;
            CornerRadiusRatioMax = cornerRadiusRatioMax;
        }
    }

    /// <summary>
    /// 断面信息
    /// </summary>
    public class ProfileInfo
    {
        private ProfileType _profileType = ProfileType.Undefined;

        /// <summary>
        /// 断面类型
        /// </summary>
        public ProfileType ProfileType
        {
            get { return _profileType; }
            set { _profileType = value; }
        }

        /// <summary>
        /// 直径（圆管专用）
        /// 注：具有方向属性，对于不规则物体可能不是某个尺寸，可能是最靠近极大轴线方向的的一个尺寸
        /// </summary>
        public double Diameter { get; set; }
        /// <summary>
        /// 壁厚- 不单单局限于圆管
        /// </summary>
        public double Thickness { get; set; }
        /// <summary>
        /// 法兰厚度
        /// </summary>
        public double FlangeThickness { get; set; }
        /// <summary>
        /// 圆角半径
        /// </summary>
        public double InnerRadius { get; set; }
        /// <summary>
        /// 外圆角
        /// </summary>
        public double Radius { get; set; }
        /// <summary>
        /// 尺寸1，不管是否方形，最大尺寸数值，一直放在这个属性里面
        /// </summary>
        public double SizeX { get; set; }
        /// <summary>
        /// 尺寸2
        /// </summary>
        public double SizeY { get; set; }

        /// <summary>
        /// Returns at the first failing check, so InvalidDescription names only one mismatch.
        /// Example with ToleranceForProduction on two Round profiles: diameters 50.0 and 50.08
        /// differ by 0.08 and pass, thicknesses 2.0 and 2.4 differ by 0.4 and pass, so the result
        /// is valid; a diameter of 50.2 would fail with the diameter message.
        /// </summary>
        static public ProfileCompareResult CompareProfile(ProfileInfo mat1, ProfileInfo mat2, ProfileTolerance tolerance)
        {
            var r = new ProfileCompareResult();
            r.Valid = false;

            // The same instance, including both arguments null, is valid at once; a single null
            // argument throws at the type check below.
            if (object.ReferenceEquals(mat1, mat2))
            {
                r.Valid = true;
                return r;
            }

            if (mat1.ProfileType != mat2.ProfileType)
            {
                r.InvalidDescription = TR.Translate("Different dimension types");
                return r;
            }

            // Undefined types fall back to SizeX and SizeY matching by EqualValue and ignore the
            // tolerance; no description text is set when that fails.
            if(mat1.ProfileType == ProfileType.Undefined)
            {
                r.Valid = CompareBySizeOnly(mat1, mat2);

                return r;
            }

            // Round sections compare Diameter and Thickness only; SizeX and SizeY are not
            // consulted.
            if (mat1.ProfileType == ProfileType.Round)
            {
                if (Math.Abs(mat1.Diameter - mat2.Diameter) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Diameter differs from material diameter");
                    return r;

                }
                if (Math.Abs(mat1.Thickness - mat2.Thickness) > tolerance.WallThicknessTolerance)
                {
                    r.InvalidDescription = TR.Translate("Wall thickness differs from material wall thickness");
                    return r;
                }
            }
            else if (mat1.ProfileType == ProfileType.Channel)
            {
                // After both outer sizes, channels check web Thickness and FlangeThickness, both
                // against the wall tolerance.
                if (Math.Abs(mat1.SizeX - mat2.SizeX) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Width differs from material width");
                    return r;
                }

                if (Math.Abs(mat1.SizeY - mat2.SizeY) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Height differs from material height");
                    return r;
                }
                if (Math.Abs(mat1.Thickness - mat2.Thickness) > tolerance.WallThicknessTolerance)
                {
                    r.InvalidDescription = TR.Translate("Web thickness differs from material wall thickness");
                    return r;
                }
                if (Math.Abs(mat1.FlangeThickness - mat2.FlangeThickness) > tolerance.WallThicknessTolerance)
                {
                    r.InvalidDescription = TR.Translate("Flange thickness differs from material wall thickness");
                    return r;
                }
            }
            else
            {
                // All remaining types compare the two outer sizes and one wall thickness.
                if (Math.Abs(mat1.SizeX - mat2.SizeX) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Width differs from material width");
                    return r;
                }

                if (Math.Abs(mat1.SizeY - mat2.SizeY) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Height differs from material height");
                    return r;
                }
                if (Math.Abs(mat1.Thickness - mat2.Thickness) > tolerance.WallThicknessTolerance)
                {
                    r.InvalidDescription = TR.Translate("Wall thickness differs from material wall thickness");
                    return r;
                }
            }

            // Reached only when every check for this type passed.
            r.Valid = true;
            r.InvalidDescription = "";
            return r;
        }

        /// <summary>
        /// Uses the EqualValue extension instead of a caller tolerance, so the result does not
        /// depend on ProfileTolerance.
        /// </summary>
        static private bool CompareBySizeOnly(ProfileInfo mat1, ProfileInfo mat2)
        {
            if (!mat1.SizeX.EqualValue(mat2.SizeX))
            {
                return false;
            }
            if (!mat1.SizeY.EqualValue(mat2.SizeY))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like CompareProfile, but mat2's wall thickness is checked against the explicit thickness
        /// argument with a fixed 0.1 margin, and mat1.Thickness is not read: thickness 3.0 against
        /// mat2.Thickness 3.08 passes, 3.2 fails. There is no same-instance shortcut, Undefined
        /// types are rejected, and channels go through the general branch, so FlangeThickness is
        /// not checked.
        /// </summary>
        static public ProfileCompareResult CompareProfileExactThickness(ProfileInfo mat1,ProfileInfo mat2,ProfileTolerance tolerance,double thickness)
        {
            var r = new ProfileCompareResult();
            r.Valid = false;
            
            if(mat1.ProfileType!=mat2.ProfileType)
            {
                r.InvalidDescription = TR.Translate("Different dimension types");
                return r;
            }

            if (mat1.ProfileType == ProfileType.Undefined)
            {
                r.InvalidDescription = TR.Translate("Dimension types is unknown");
                return r;
            }
            
            if (mat1.ProfileType==ProfileType.Round)
            {
                if(Math.Abs(mat1.Diameter-mat2.Diameter)> tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Diameter differs from material diameter");
                    return r;
                }
                if (Math.Abs(thickness - mat2.Thickness) > 0.1)
                {
                    r.InvalidDescription = TR.Translate("Wall thickness differs from material wall thickness");
                    return r;
                }
            }
            else
            {
                if(Math.Abs(mat1.SizeX-mat2.SizeX)>tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Width differs from material width");
                    return r;
                }
                if(Math.Abs(mat1.SizeY-mat2.SizeY)>tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Height differs from material height");
                    return r;
                }
                if (Math.Abs(thickness - mat2.Thickness) > 0.1)
                {
                    r.InvalidDescription = TR.Translate("Wall thickness differs from material wall thickness");
                    return r;
                }
            }
            r.Valid = true;
            r.InvalidDescription = "";
            return r;
        }

        /// <summary>
        /// True only when each later profile matches the first one by SameProfile. Every item is
        /// compared with the first, not with its neighbour, so small drifts along the sequence
        /// cannot add up. The sequence is enumerated twice, once by FirstOrDefault and again by
        /// Skip.
        /// </summary>
        static public bool AllSameProfiles(IEnumerable<ProfileInfo> profiles)
        {
            var f = profiles.FirstOrDefault();
            // An empty sequence, or one whose first element is null, counts as not uniform.
            if(f == null)
            {
                return false;
            }

            foreach(var item in profiles.Skip(1))
            {
                if(!SameProfile(f, item))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Values within 0.001 are equal: 2.0 and 2.0005 give true, 2.0 and 2.002 give false.
        /// Because the test is a negated greater-than, a difference of exactly 0.001 counts as
        /// equal, and so does a NaN difference.
        /// </summary>
        static public bool CompareWallThickness(double th1,double th2)
        {
            return !(Math.Abs(th1 - th2) > 0.001);
        }

        /// <summary>
        /// Checks only type and outer dimensions, so sections differing only in wall or flange
        /// thickness are valid; Undefined types are rejected rather than compared by size.
        /// </summary>
        static public ProfileCompareResult CompareProfileIgnoreWallThickness(ProfileInfo mat1,ProfileInfo mat2,ProfileTolerance tolerance)
        {
            var r = new ProfileCompareResult();
            r.Valid = false;

            if (mat1.ProfileType != mat2.ProfileType)
            {
                r.InvalidDescription = TR.Translate("Different dimension types");
                return r;
            }

            if (mat1.ProfileType == ProfileType.Undefined)
            {
                r.InvalidDescription = TR.Translate("Dimension types is unknown");
                return r;
            }

            if (mat1.ProfileType == ProfileType.Round)
            {
                if (Math.Abs(mat1.Diameter - mat2.Diameter) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Diameter differs from material diameter");
                    return r;
                }
            }
            else if (mat1.ProfileType == ProfileType.Channel)
            {
                if (Math.Abs(mat1.SizeX - mat2.SizeX) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Width differs from material width");
                    return r;
                }
                if (Math.Abs(mat1.SizeY - mat2.SizeY) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Height differs from material height");
                    return r;
                }
            }
            else
            {
                if (Math.Abs(mat1.SizeX - mat2.SizeX) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Width differs from material width");
                    return r;
                }
                if (Math.Abs(mat1.SizeY - mat2.SizeY) > tolerance.OuterDimensionTolerance)
                {
                    r.InvalidDescription = TR.Translate("Height differs from material height");
                    return r;
                }
            }
            r.Valid = true;
            r.InvalidDescription = "";
            return r;
        }

        /// <summary>
        /// Returns null when no MaterialDescription can be built from this description; otherwise
        /// the profile is generated from that material description.
        /// </summary>
        public Profile2D MakeProfile()
        {
            var mat = MaterialDescription.FromProfileInfo(this);
            if (mat == null)
            {
                return null;
            }
            return mat.CreateProfileFromMaterialDescription().Profile;
        }

        /// <summary>
        /// 两个断面描述是否相同。这里不考虑角材的方向。
        /// 这里是对应dxf型材，不涉及minMat编号
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        static public bool SameProfile(ProfileInfo p1, ProfileInfo p2)
        {
            // Always uses ToleranceForProduction, so near-equal sections count as the same.
            return ProfileInfo.CompareProfile(p1, p2, ProfileTolerance.ToleranceForProduction).Valid;
        }
    }

    /// <summary>
    /// 以截面信息为Key的字典
    /// </summary>
    public class ProfileDictionary<TValue> : Dictionary<Profile2D, TValue>
    {
        /// <summary>
        /// Keys match through Profile2DCompare, so looking up a different Profile2D whose
        /// ProfileInfo is near-equal finds the existing entry.
        /// </summary>
        public ProfileDictionary() : base(new Profile2DCompare())
        {

        }
    }

    public class Profile2DCompare : IEqualityComparer<Profile2D>
    {
        /// <summary>
        /// Reference equality comes first so the same instance matches without reading its
        /// ProfileInfo.
        /// </summary>
        public bool Equals(Profile2D x, Profile2D y)
        {
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }
            return ProfileInfo.SameProfile(x.ProfileInfo, y.ProfileInfo);
        }

        /// <summary>
        /// A constant hash puts every key in one bucket, so lookups scan entries with Equals.
        /// Tolerance-based equality needs this: near-equal profiles hashed by their dimension
        /// values could land in different buckets and never be compared.
        /// </summary>
        public int GetHashCode(Profile2D obj)
        {
            return 0;
        }
    }
}
