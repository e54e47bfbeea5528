/*
 * Describes a tube material and turns it into a 2D profile. The dimensions live in a ProfileInfo
 * object, and the dimension properties read and write through it.
 * CreateProfileFromMaterialDescription chooses a builder in MaterialProfile2D by profile type and
 * stamps the result with a copy of this ProfileInfo. StoreToStream and LoadFromStream write and
 * read the stock fields and then the profile info in one fixed order. Profile2D reuses
 * WriteProfileInfo and ReadProfileInfo, so the two layouts must stay in step.
 */
using System;
using System.IO;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Describes a tube material: its profile dimensions (held in <see cref="ProfileInfo"/>) and
    /// the stock data (code, lengths, availability).
    /// </summary>
    public class MaterialDescription
    {
        /// <summary>
        /// Each new instance gets its own GUID. SameMaterial compares only this id, so clones of a
        /// description count as the same material.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public int Kind { get; set; }
        public int MaterialCode { get; set; }
        public string Description { get; set; } = "";
        public bool Available { get; set; }
        public DateTime AvailDate { get; set; }
        public bool IsExpired { get; set; }
        public double TubeLenMax { get; set; }
        public double TubeLenMin { get; set; }

        /// <summary>
        /// A new description is user defined until it is taken from the material store.
        /// </summary>
        public bool IsUserDefined { get; set; } = true;

        /// <summary>
        /// The six dimension properties below forward to this object, so assigning a new
        /// ProfileInfo changes all of them at once.
        /// </summary>
        public ProfileInfo ProfileInfo { get; set; } = new ProfileInfo();

        public double Diameter { get => ProfileInfo.Diameter; set => ProfileInfo.Diameter = value; }
        public double Thickness { get => ProfileInfo.Thickness; set => ProfileInfo.Thickness = value; }
        public double Radius { get => ProfileInfo.Radius; set => ProfileInfo.Radius = value; }
        public double InnerRadius { get => ProfileInfo.InnerRadius; set => ProfileInfo.InnerRadius = value; }
        public double SizeX { get => ProfileInfo.SizeX; set => ProfileInfo.SizeX = value; }
        public double SizeY { get => ProfileInfo.SizeY; set => ProfileInfo.SizeY = value; }

        public bool IsCicular => ProfileInfo.ProfileType == ProfileType.Round;
        public bool IsRectangular => ProfileInfo.ProfileType == ProfileType.Rectangular || ProfileInfo.ProfileType == ProfileType.Square;
        /// <summary>
        /// This is decided by the sizes, compared with OCUtils.EqualValue, and not by a Square
        /// profile type. A Rectangular type with SizeX equal to SizeY gives true, and a Square type
        /// with unequal sizes gives false.
        /// </summary>
        public bool IsSquare => IsRectangular && OCUtils.EqualValue(SizeX, SizeY);

        /// <summary>
        /// Round, rectangular and square profiles are tubes; channels and undefined ones are not.
        /// </summary>
        public bool IsTubeMaterial => IsCicular || IsRectangular;

        public bool IsKnownType()
        {
            return ProfileInfo.ProfileType != ProfileType.Undefined;
        }

        /// <summary>
        /// Everything that is not round uses the larger side, channels included. For example, SizeX
        /// 100 and SizeY 50 give 100.
        /// </summary>
        public double MaxProfileSize => IsCicular ? Diameter : Math.Max(SizeX, SizeY);

        public bool SameMaterial(MaterialDescription other)
        {
            // A null other gives false rather than throwing.
            return other != null && Id == other.Id;
        }

        /// <summary>
        /// The outline's 2D bounds, as the profiles built from this description lie: round and
        /// rectangular ones centred on the origin, channels from the origin on.
        /// </summary>
        public void GetMaxMin2D(out OCgp_Pnt2d min, out OCgp_Pnt2d max)
        {
            if (IsCicular)
            {
                // For example, a diameter of 40 gives the corners (-20, -20) and (20, 20).
                min = new OCgp_Pnt2d(-0.5 * Diameter, -0.5 * Diameter);
                max = new OCgp_Pnt2d(0.5 * Diameter, 0.5 * Diameter);
            }
            else if (ProfileInfo.ProfileType == ProfileType.Channel)
            {
                min = new OCgp_Pnt2d(0, 0);
                // For example, SizeX 100 and SizeY 50 give the bounds (0, 0) to (100, 50).
                max = new OCgp_Pnt2d(SizeX, SizeY);
            }
            else
            {
                min = new OCgp_Pnt2d(-0.5 * SizeX, -0.5 * SizeY);
                max = new OCgp_Pnt2d(0.5 * SizeX, 0.5 * SizeY);
            }
        }

        /// <summary>
        /// A copy with the same id and its own ProfileInfo.
        /// </summary>
        public MaterialDescription Clone()
        {
            // MemberwiseClone copies every field, the id too. The shared ProfileInfo reference is
            // then replaced, so changing the clone's dimensions leaves the original as it was.
            MaterialDescription m = (MaterialDescription)MemberwiseClone();
            m.ProfileInfo = CopyProfileInfo(ProfileInfo);
            return m;
        }

        public MaterialDescription CloneKeepProfile(ProfileInfo profileInfo)
        {
            MaterialDescription m = (MaterialDescription)MemberwiseClone();
            // The given ProfileInfo is not copied. Later changes to it show in the clone, and in
            // any other holder of that object.
            m.ProfileInfo = profileInfo;
            return m;
        }

        /// <summary>
        /// Null when the profile type is undefined.
        /// </summary>
        public static MaterialDescription FromProfileInfo(ProfileInfo profileInfo)
        {
            if (profileInfo == null || profileInfo.ProfileType == ProfileType.Undefined)
            {
                return null;
            }
            // The info is copied so that the caller's object stays separate. The new description
            // has a fresh id and default stock fields, and it is user defined.
            return new MaterialDescription() { ProfileInfo = CopyProfileInfo(profileInfo) };
        }

        public static MaterialProfile2D CreateProfileFromMaterialDescription(MaterialDescription description)
        {
            // The description must not be null, because the call is made on it.
            return description.CreateProfileFromMaterialDescription();
        }

        /// <summary>
        /// Builds the 2D profile from the dimensions; null for an undefined profile type.
        /// </summary>
        public MaterialProfile2D CreateProfileFromMaterialDescription()
        {
            Profile2D profile;
            switch (ProfileInfo.ProfileType)
            {
                case ProfileType.Round:
                    profile = MaterialProfile2D.CreateCircularProfle(Diameter, Thickness);
                    break;
                case ProfileType.Rectangular:
                case ProfileType.Square:
                    profile = MaterialProfile2D.CreateRectangularProfile(SizeX, SizeY, Thickness, Radius, InnerRadius);
                    break;
                case ProfileType.Channel:
                    // The Channel builder takes SizeX as the profile height, Thickness as the web
                    // thickness and SizeY as the flange width.
                    profile = MaterialProfile2D.CreateChannelProfile(Description, SizeX, Thickness, SizeY, ProfileInfo.FlangeThickness);
                    break;
                default:
                    return null;
            }
            // This replaces the info the builder filled in. As a result a Square type survives,
            // although the rectangular builder sets Rectangular, and the description's values are
            // the ones that win.
            profile.ProfileInfo = CopyProfileInfo(ProfileInfo);
            profile.Description = Description;
            // The result keeps a reference to this description, not a copy.
            return new MaterialProfile2D(profile, this);
        }

        public static MaterialProfile2D CreateCircularProfile(double diameter, double thickness, string description = "", int materialCode = 0)
        {
            MaterialDescription d = new MaterialDescription() { Description = description, MaterialCode = materialCode };
            d.ProfileInfo.ProfileType = ProfileType.Round;
            d.Diameter = diameter;
            d.Thickness = thickness;
            return d.CreateProfileFromMaterialDescription();
        }

        /// <summary>
        /// The inner corner radius is the outer one less the wall thickness, at least 0.
        /// </summary>
        public static MaterialProfile2D CreateRectangularProfile(double width, double height, double thickness, double radius, string description = "")
        {
            MaterialDescription d = new MaterialDescription() { Description = description };
            d.ProfileInfo.ProfileType = ProfileType.Rectangular;
            d.SizeX = width;
            d.SizeY = height;
            d.Thickness = thickness;
            d.Radius = radius;
            // For example, radius 3 and thickness 2 give an inner radius of 1. Radius 1 and
            // thickness 2 would give -1, which is clamped to 0.
            d.InnerRadius = Math.Max(0, radius - thickness);
            return d.CreateProfileFromMaterialDescription();
        }

        internal static ProfileInfo CopyProfileInfo(ProfileInfo p)
        {
            return new ProfileInfo()
            {
                ProfileType = p.ProfileType,
                Diameter = p.Diameter,
                Thickness = p.Thickness,
                FlangeThickness = p.FlangeThickness,
                InnerRadius = p.InnerRadius,
                Radius = p.Radius,
                SizeX = p.SizeX,
                SizeY = p.SizeY
            };
        }

        internal void StoreToStream(BinaryWriter w)
        {
            // LoadFromStream reads these values back in exactly this order, so a field added here
            // must be added there at the same position.
            w.Write(Id);
            w.Write(Kind);
            w.Write(MaterialCode);
            w.Write(Description ?? "");
            w.Write(Available);
            // The date is stored as its tick count and rebuilt from that count on load.
            w.Write(AvailDate.Ticks);
            w.Write(IsExpired);
            w.Write(TubeLenMax);
            w.Write(TubeLenMin);
            w.Write(IsUserDefined);
            // The profile info is written last, so it also comes last when the description is
            // read.
            WriteProfileInfo(w, ProfileInfo);
        }

        internal void LoadFromStream(BinaryReader r)
        {
            Id = r.ReadString();
            Kind = r.ReadInt32();
            MaterialCode = r.ReadInt32();
            Description = r.ReadString();
            Available = r.ReadBoolean();
            AvailDate = new DateTime(r.ReadInt64());
            IsExpired = r.ReadBoolean();
            TubeLenMax = r.ReadDouble();
            TubeLenMin = r.ReadDouble();
            IsUserDefined = r.ReadBoolean();
            ProfileInfo = ReadProfileInfo(r);
        }

        internal static void WriteProfileInfo(BinaryWriter w, ProfileInfo p)
        {
            // The type is written as an int, followed by seven doubles. ReadProfileInfo expects
            // this same order.
            w.Write((int)p.ProfileType);
            foreach (double v in new[] { p.Diameter, p.Thickness, p.FlangeThickness, p.InnerRadius, p.Radius, p.SizeX, p.SizeY })
            {
                w.Write(v);
            }
        }

        internal static ProfileInfo ReadProfileInfo(BinaryReader r)
        {
            return new ProfileInfo()
            {
                ProfileType = (ProfileType)r.ReadInt32(),
                Diameter = r.ReadDouble(),
                Thickness = r.ReadDouble(),
                FlangeThickness = r.ReadDouble(),
                InnerRadius = r.ReadDouble(),
                Radius = r.ReadDouble(),
                SizeX = r.ReadDouble(),
                SizeY = r.ReadDouble()
            };
        }
    }
}
