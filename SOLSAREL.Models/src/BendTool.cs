/*
 * Describes a tube bending tool, with sizes in millimetres, for either a round profile (OD and
 * Wall) or a rectangular one (Width, Height, Wall, CornerRadius), plus its CLR. Which kind it is
 * follows from which size is non-zero. That choice drives the generated display name, the lazily
 * built Profile2D and the archive round trip. StoreToArchive and LoadFromArchive write and read
 * the same keys in one dictionary, and a loaded tool gets its corner radius filled in afterwards.
 * BendFilter picks tools whose wall and cross-section sizes match its own.
 */
using System;
using System.Linq;
using System.Text;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using Newtonsoft.Json;

namespace SOLSAREL.Models
{
    public class BendTool : JD2Node
    {
        public static readonly double DefaultStrechFactor = 1.0;
        public static string DefaultMaterialName = "Mildsteel";

        public double CLR;

        public double LeadIn;

        public double OD;

        public string MaterialName = DefaultMaterialName;

        public double StrechFactor = DefaultStrechFactor;

        public double Width;

        public double Height;

        public double Wall;

        public double SpringBackAngle;

        /// <summary>
        /// Negative means not set; EnsureCornerRadius replaces it with twice the wall for
        /// rectangular tools, so a 2 mm wall gives a 4 mm radius.
        /// </summary>
        public double CornerRadius = -1;

        public bool Stock;

        public BendTool()
        {
        }

        /// <summary>
        /// Round tool; a null or blank name is replaced by one generated from the sizes.
        /// </summary>
        public BendTool(double od, double wall, double clr, string name = null) : this()
        {
            this.Name = name;
            OD = od;
            Wall = wall;
            CLR = clr;
            EnsureDefaultNames();
        }

        public BendTool(double width, double height, double wall, double clr, string name = null) : this()
        {
            this.Name = name;
            Width = width;
            Height = height;
            Wall = wall;
            CLR = clr;
            EnsureDefaultNames();
        }

        /// <summary>
        /// Takes sizes from the profile's ProfileInfo when present and keeps the profile itself, so
        /// GetProfile returns it instead of building one. Other profile types leave every size at
        /// zero, and the tool is then named as a custom profile.
        /// </summary>
        public BendTool(GALRERIO.Cad.CoreLib.Profile2D profile, double clr)
        {
            Name = null;
            this.profile = profile;

            CLR = clr;

            var p = profile.ProfileInfo;
            if (p != null)
            {
                if (p.ProfileType == GALRERIO.Cad.CoreLib.ProfileType.Round)
                {
                    OD = p.Diameter;
                    Wall = p.Thickness;
                }
                else if (p.ProfileType == GALRERIO.Cad.CoreLib.ProfileType.Square ||
                    p.ProfileType == GALRERIO.Cad.CoreLib.ProfileType.Rectangular)
                {
                    Width = p.SizeX;
                    Height = p.SizeY;
                    Wall = p.Thickness;
                    CornerRadius = p.Radius;
                }
            }

            EnsureDefaultNames();
        }

        /// <summary>
        /// Defaults CLR to twice the profile's largest size, so a 50 mm profile gets a 100 mm CLR.
        /// </summary>
        public BendTool(GALRERIO.Cad.CoreLib.Profile2D profile) : this(profile, profile.MaxProfileSize * 2)
        {
        }

        private void EnsureDefaultNames()
        {
            if (string.IsNullOrWhiteSpace(MaterialName))
            {
                MaterialName = DefaultMaterialName;
            }

            // Round is tested before rectangular, so a tool with both OD and Width set is named as
            // round. Sizes are shown in inches to three decimals: OD 25.4, Wall 1.5875 and CLR
            // 50.8 give "1x0.0625 CLR:2".
            if (string.IsNullOrWhiteSpace(Name))
            {
                if (IsRoundProfile())
                {
                    Name = $"{ToInchRound(OD)}x{ToInchRound(Wall)} CLR:{ToInchRound(CLR)}";
                }
                else if (IsRectangularProfile())
                {
                    Name = $"{ToInchRound(Width)}x{ToInchRound(Height)}x{ToInchRound(Wall)} CLR:{ToInchRound(CLR)}";
                }
                else
                {
                    Name = "Custom profile tool";
                }

            }
        }

        private double ToInchRound(double value)
        {
            return Math.Round(value.MMToInch(), 3);
        }

        /// <summary>
        /// Cache for GetHash; -1 means not yet computed.
        /// </summary>
        private int hashcode = -1;

        /// <summary>
        /// Mixes the profile's hash with CLR rounded to three decimals, so tools whose CLR differs
        /// only past the third decimal hash alike. The result is stored in hashcode on the first
        /// call and returned from then on without recomputation.
        /// </summary>
        public int GetHash()
        {
            if (hashcode == -1)
            { 
                hashcode = 881017;

                hashcode = hashcode * 815869 ^ GetProfile().GetHash();
                hashcode = hashcode * 187547 ^ Math.Round(CLR, 3).GetHashCode();
            }

            return hashcode;
        }

        public override void LoadFromArchive(WindMill.Archive.IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);

            var dic = folder.LoadDataDictionary("BendTool.V1");

            CLR = dic.GetDouble("CLR");
            OD = dic.GetDouble("OD");
            MaterialName = dic.GetString("MaterialName");
            SpringBackAngle = dic.GetDouble("SpringBackAngle");
            StrechFactor = dic.GetDouble("StrechFactor");
            Stock = dic.GetBoolean("Stock");
            // Archives without LeadIn leave it at its current value.
            if (dic.Contains("LeadIn"))
            {
                LeadIn = dic.GetDouble("LeadIn");
            }
            CornerRadius = dic.GetDouble("CornerRadius");
            Width = dic.GetDouble("Width");
            Height = dic.GetDouble("Height");
            Wall = dic.GetDouble("Wall");
            var reloadedProfiles = dic.GetValue<byte[]>("profile");
            profile = GALRERIO.Cad.CoreLib.Profile2D.FromByteArray(reloadedProfiles);
            // Runs after the sizes are read, so a stored -1 corner radius on a rectangular tool
            // becomes twice the wall.
            EnsureCornerRadius();
        }

        public override void StoreToArchive(WindMill.Archive.IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dic = new WindMill.Archive.DataDictionary();
            dic.AddValue("CLR", CLR);
            dic.AddValue("OD", OD);
            dic.AddValue("MaterialName", MaterialName);
            dic.AddValue("SpringBackAngle", SpringBackAngle);
            dic.AddValue("StrechFactor", StrechFactor);
            dic.AddValue("Stock", Stock);
            dic.AddValue("LeadIn", LeadIn);
            dic.AddValue("CornerRadius", CornerRadius);
            dic.AddValue("Width", Width);
            dic.AddValue("Height", Height);
            dic.AddValue("Wall", Wall);

            // GetProfile builds the profile if none is cached, so a tool made from sizes alone
            // still has profile bytes to store.
            var bfs = GetProfile();

            dic.AddValue("profile", bfs.ToByteArray());

            folder.StoreDataDictionary("BendTool.V1", dic);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// A tool is round when OD is non-zero and rectangular when Width is non-zero; Height is
        /// not tested.
        /// </summary>
        public bool IsRoundProfile()
        {
            return !GALRERIO.Cad.CCUtils.CompareExtensions.IsZero(OD);
        }

        public bool IsRectangularProfile()
        {
            return !GALRERIO.Cad.CCUtils.CompareExtensions.IsZero(Width);
        }

        public bool IsUnknownProfile()
        {
            return !IsRoundProfile() && !IsRectangularProfile();
        }

        internal void EnsureCornerRadius()
        {
            if(IsRectangularProfile() && CornerRadius < 0)
            {
                CornerRadius = 2 * Wall;
            }
        }

        private Profile2D profile;

        /// <summary>
        /// Built on the first call from ProfileManager.Instance, with round taking precedence over
        /// rectangular. It stays null when neither OD nor Width is set, and a later call tries
        /// again.
        /// </summary>
        public Profile2D GetProfile()
        {
            if(profile == null)
            {
                if (IsRoundProfile())
                {
                    profile = ProfileManager.Instance.GetOrCreateRound(OD, Wall);
                }
                else if (IsRectangularProfile())
                {
                    profile = ProfileManager.Instance.GetOrCreateRect(Width, Height, Wall, CornerRadius);
                }
            }

            return profile;
        }

        /// <summary>
        /// Looks the tool up in, or adds it to, BendToolsLibrary.Instance rather than constructing
        /// a new one; the one-argument overload uses twice the profile's largest size as CLR.
        /// </summary>
        public static BendTool GetOrCreateTool(Profile2D profile, double clr)
        {
            return BendToolsLibrary.Instance.GetOrCreateToolByProfile(profile, clr);
        }

        public static BendTool GetOrCreateTool(Profile2D profile)
        {
            return GetOrCreateTool(profile, profile.MaxProfileSize * 2);
        }
    }

    public class BendFilter
    {
        public double OD;
        public double Width;
        public double Height;
        public double Wall;

        /// <summary>
        /// Wall must match first. A round tool is then compared on OD only and any other tool on
        /// Width and Height, using EqualValue rather than exact equality.
        /// </summary>
        public bool Match(BendTool b)
        {
            if (!b.Wall.EqualValue(Wall)) return false;

            if (b.IsRoundProfile())
            {
                return OD.EqualValue(b.OD);
            }
            else
            {
                return Width.EqualValue(b.Width) && Height.EqualValue(b.Height);
            }
        }
    }
}
