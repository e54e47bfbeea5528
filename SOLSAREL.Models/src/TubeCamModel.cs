using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    /// <summary>
    /// CAM job for tubes of one profile: the tube parts and the nest tubes (raw tubes) they are
    /// nested on, both held as children so they are saved and loaded with the model.
    /// </summary>
    public class TubeCamModel : CamModelBase
    {
        /// <summary>
        /// A difference between material and profile wall thickness above this (mm) is shown as a
        /// hint.
        /// </summary>
        public const double MAX_MAT_THICKNESS_DIFF_HINT = 0.5;

        public TubeCamItems Tubes { get; private set; }
        public TubeCamNestTubes NestTubes { get; private set; }

        /// <summary>
        /// The profile all tubes of this job share; null for a job made without one.
        /// </summary>
        public ProfileInfo Profile { get; private set; }

        public TubeCamModel() : base()
        {
            this.Name = "Tube Cam Job";
            Tubes = AddChild(new TubeCamItems());
            NestTubes = AddChild(new TubeCamNestTubes());
        }

        public TubeCamModel(ProfileInfo profile) : this()
        {
            Profile = profile;
        }

        public TubeCamItem ActiveTube
        {
            get => ActiveItem as TubeCamItem;
            set { ActiveItem = value; }
        }

        public bool MatchProfile(ProfileInfo profile)
        {
            return Profile != null && profile != null && ProfileInfo.SameProfile(Profile, profile);
        }

        public override NestingCollection Nestings()
        {
            return NestTubes;
        }

        public override IEnumerable<CamItem> CamItems()
        {
            return Tubes.Children;
        }

        public override bool HasCamItems()
        {
            return Tubes.Count > 0;
        }

        public override bool HasGeometricThickness()
        {
            return Profile != null;
        }

        /// <summary>
        /// The wall thickness of the profile.
        /// </summary>
        public override double GetGeometricThickness()
        {
            return Profile != null ? Profile.Thickness : 0.0;
        }

        /// <summary>
        /// Adds only tubes whose ID is not already present, in one update batch.
        /// </summary>
        public void AddUniqueCamItems(IEnumerable<TubeCamItem> camItems)
        {
            this.BeginUpdate();
            foreach (var item in camItems)
            {
                if (Tubes.ContainsById(item.ID) == false)
                {
                    Tubes.AddChild(item);
                }
            }
            EnsureLayers(camItems);
            this.EndUpdate();
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            Tubes = FirstOfType<TubeCamItems>();
            NestTubes = FirstOfType<TubeCamNestTubes>();
            Profile = null;
            if (folder.FileExist("TubeCamModel"))
            {
                var dd = folder.LoadDataDictionary("TubeCamModel");
                if (dd.Contains("ProfileType"))
                {
                    Profile = new ProfileInfo
                    {
                        ProfileType = PlasmaSerialize.GetEnum<ProfileType>(dd, "ProfileType"),
                        Diameter = dd.GetDouble("Diameter"),
                        Thickness = dd.GetDouble("Thickness"),
                        FlangeThickness = dd.GetDouble("FlangeThickness"),
                        InnerRadius = dd.GetDouble("InnerRadius"),
                        Radius = dd.GetDouble("Radius"),
                        SizeX = dd.GetDouble("SizeX"),
                        SizeY = dd.GetDouble("SizeY"),
                    };
                }
            }
            NestTubes.ActiveNest = NestTubes.Nestings.FirstOrDefault();
            ActiveTube = Tubes.Children.FirstOrDefault();
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dd = new DataDictionary();
            if (Profile != null)
            {
                dd.AddValue("ProfileType", Profile.ProfileType.ToString());
                dd.AddValue("Diameter", Profile.Diameter);
                dd.AddValue("Thickness", Profile.Thickness);
                dd.AddValue("FlangeThickness", Profile.FlangeThickness);
                dd.AddValue("InnerRadius", Profile.InnerRadius);
                dd.AddValue("Radius", Profile.Radius);
                dd.AddValue("SizeX", Profile.SizeX);
                dd.AddValue("SizeY", Profile.SizeY);
            }
            folder.StoreDataDictionary("TubeCamModel", dd);
        }
    }
}
