/*
 * Process-wide library of 2D material profiles (round and rectangular tubes), exposed through the
 * singleton Instance. The static constructor seeds a 1.5 x 0.2 inch round profile, converted to
 * 38.1 x 5.08 mm, and selects the first profile. Profiles go into a memory archive stored through
 * ResourceManager. Favorites are kept separately as an array of profile IDs. ModifiedDate and
 * SaveDate, both in ticks, decide whether profiles need writing again. Get-or-create helpers match
 * existing profiles by dimensions using EqualValue before making and adding new ones.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Config;
using SOLSAREL.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class ProfileManager
    {
        private static string PROFILES_ID = "ProfileManager.23";
        private static string FAVORITES_ID = "Profile.Favorites.23";
        private static ProfileManager instance = null;

        private List<string> favorites = new List<string>();
        private List<Profile2D> profiles = new List<Profile2D>();
        private Profile2D selected;

        private long ModifiedDate = 1;
        private long SaveDate = 0;
        public event Action FavoritesChanged;
        public event Action SelectedChanged;
        public event Action<Profile2D> ProfileAdded;

        private ProfileManager()
        {
        }

        /// <summary>
        /// Instance is always null when this runs, so the seed profile is created on first use of
        /// the class. Profiles are not loaded from storage here.
        /// </summary>
        static ProfileManager()
        {
            if (instance == null)
            {
                instance = new ProfileManager();
                instance.GetOrCreateRound(ToMM(1.5), ToMM(0.2));
            }

            instance.Selected = instance.Profiles.FirstOrDefault();
        }


        private static double ToMM(double inchValue)
        {
            return Converter.ConvertLength(inchValue, LengthUnit.Inch, LengthUnit.Milimeter);
        }

        private static double ToInch(double mmValue)
        {
            return Converter.ConvertLength(mmValue, LengthUnit.Milimeter, LengthUnit.Inch);
        }
        /// <summary>
        /// Profiles and favorites in this one object are shared by all callers.
        /// </summary>
        public static ProfileManager Instance { get { return instance; } }

        public bool IsFavorite(Profile2D p) { return favorites.Contains(p.ID); }
        /// <summary>
        /// Yields favorites in the order they were added and skips any stored ID with no matching
        /// profile in the current list.
        /// </summary>
        public IEnumerable<Profile2D> Favorites
        {
            get
            {
                foreach (string id in favorites)
                {
                    Profile2D profile2D = Lookup(id);
                    if (profile2D != null)
                    {
                        yield return profile2D;
                    }
                }
            }
        }
        /// <summary>
        /// Duplicate IDs are ignored. A new favorite is written out at once and FavoritesChanged is
        /// raised.
        /// </summary>
        public void AddToFavorites(Profile2D p)
        {
            if (!favorites.Contains(p.ID))
            {
                favorites.Add(p.ID);
                StoreFavorites();
                if (FavoritesChanged != null)
                {
                    FavoritesChanged();
                }
            }
        }
        /// <summary>
        /// Writes profiles and favorites only when a profile was added after the last save or load.
        /// </summary>
        private void Store()
        {
            if (NeedToStore())
            {
                StoreProfiles();
                StoreFavorites();
            }
        }

        /// <summary>
        /// Writes each profile as raw data "item.0", "item.1", ... in list order, then the save
        /// time in ticks under profileFolder/profile.info. The whole archive is then stored as
        /// bytes under PROFILES_ID. SaveDate is updated here, so NeedToStore turns false.
        /// </summary>
        private void StoreProfiles()
        {
            WindMill.Archive.ArchiveInfo info = new WindMill.Archive.ArchiveInfo();
            info.ArchiveID = PROFILES_ID;
            info.DocumentID = PROFILES_ID;
            var archive = WindMill.StructStorage.ArchiveProvider.Instance.CreateNewMemoryArchive(info);
            int i = 0;
            foreach (Profile2D profile in this.Profiles)
            {
                archive.RootFolder.StoreRawData("item." + i.ToString(), profile.ToByteArray());
                i++;
            }

            var dictionary = new WindMill.Archive.DataDictionary();
            SaveDate = DateTime.Now.Ticks;
            dictionary.AddValue("Store_date", SaveDate);

            var profileFolder = archive.RootFolder.SubFolderCreate("profileFolder");
            profileFolder.StoreDataDictionary("profile.info", dictionary);

            archive.Save();

            ResourceManager.StoreObject(PROFILES_ID, archive.ToArray());
            archive.CloseArchive();
        }

        /// <summary>
        /// Starts true because ModifiedDate begins at 1 and SaveDate at 0.
        /// </summary>
        private bool NeedToStore()
        {
            return this.ModifiedDate > this.SaveDate;
        }

        private static ProfileManager Load()
        {
            if (ResourceManager.Exist(PROFILES_ID))
            {
                var result = new ProfileManager();
                result.LoadProfiles();
                result.LoadFavorites();
                return result;
            }
            return null;
        }

        /// <summary>
        /// Reads every raw file in the root folder as a profile. Each AddProfile moves ModifiedDate
        /// to now, and the stored save time then resets both dates so freshly loaded profiles do
        /// not count as changed.
        /// </summary>
        private void LoadProfiles()
        {
            if (ResourceManager.GetObject(PROFILES_ID) is byte[] data)
            {
                var archive = WindMill.StructStorage.ArchiveProvider.Instance.OpenExistingArchive(data);
                foreach (var item in archive.RootFolder.ItemInfo.Files())
                {
                    var profile = Profile2D.FromByteArray(archive.RootFolder.LoadRawData(item.Name));
                    AddProfile(profile);
                }

                var profileFolder = archive.RootFolder.SubFolderCreate("profileFolder");
                if (profileFolder.FileExist("profile.info"))
                {
                    var dictionary = profileFolder.LoadDataDictionary("profile.info");
                    this.SaveDate = dictionary.GetInt64("Store_date");
                    this.ModifiedDate = this.SaveDate;
                }
                archive.CloseArchive();
            }
        }

        private void LoadFavorites()
        {
            favorites.Clear();
            string[] favStr = ResourceManager.GetTypedObject<string[]>(FAVORITES_ID);
            if (favStr != null)
            {
                favorites.AddRange(favStr);
            }
        }
        private void StoreFavorites()
        {
            ResourceManager.StoreObject(FAVORITES_ID, favorites.ToArray());
        }
        /// <summary>
        /// Null profiles are ignored. Otherwise the profile is appended, with no duplicate check,
        /// the modified time moves to now, and ProfileAdded is raised.
        /// </summary>
        private void AddProfile(Profile2D p)
        {
            if (p == null)
            {
                return;
            }
            profiles.Add(p);
            ModifiedDate = DateTime.Now.Ticks;
            if (ProfileAdded != null)
            {
                ProfileAdded(p);
            }
        }
        public IEnumerable<Profile2D> Profiles { get { return this.profiles; } }
        /// <summary>
        /// SelectedChanged fires only when the reference actually changes.
        /// </summary>
        public Profile2D Selected
        {
            get { return this.selected; }
            set
            {
                if (value != this.selected)
                {
                    this.selected = value;
                    if (SelectedChanged != null)
                    {
                        SelectedChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first profile with this ID, or null.
        /// </summary>
        public Profile2D Lookup(string id)
        {
            return Profiles.Where(p => p.ID == id).FirstOrDefault();
        }
        /// <summary>
        /// A negative cornerRad means the outer radius defaults to twice the wall. The inner radius
        /// is the outer minus the wall, never below 0. For example, wt=3 with no radius gives outer
        /// 6 and inner 3, while cornerRad=2 with wt=3 gives inner 0. The description lists sizes in
        /// mm, then in inches, each rounded to 3 decimals.
        /// </summary>
        public static Profile2D MakeRectangleProfile(double w, double h, double wt, double cornerRad = -1)
        {
            double outerRad = cornerRad;
            if (outerRad < 0)
            {
                outerRad = wt * 2;
            }
            double innerRad = outerRad - wt;
            if (innerRad < 0) innerRad = 0;
            var result = MaterialProfile2D.CreateRectangularProfile(w, h, wt, outerRad, innerRad);
            if (result != null)
            {
                result.Description = string.Format("{0} x {1} x {2} ({3} x {4} x{5})", Round(w), Round(h), Round(wt), Round(ToInch(w)), Round(ToInch(h)), Round(ToInch(wt)));
            }
            return result;
        }

        public Profile2D GetOrCreateRound(double od, double wall)
        {
            var p = FindRound(od, wall);
            if (p == null)
            {
                p = MakeRoundProfile(od, wall);
                AddProfile(p);
            }
            return p;
        }

        /// <summary>
        /// Works out the radii with the same rule as MakeRectangleProfile, so the search looks for
        /// exactly the radii a new profile would get. Rectangular and Square profiles both count as
        /// matches.
        /// </summary>
        public Profile2D GetOrCreateRect(double width, double height, double wall, double cornerRad = -1)
        {
            double outerRad = cornerRad;
            if (outerRad < 0)
            {
                outerRad = wall * 2;
            }
            double innerRad = outerRad - wall;
            if (innerRad < 0) innerRad = 0;
            var p = FindRect(width, height, wall, outerRad, innerRad);
            if (p == null)
            {
                p = MakeRectangleProfile(width, height, wall, outerRad);
                AddProfile(p);
            }
            return p;
        }

        public Profile2D FindRound(double od, double wall)
        {
            foreach (var p in profiles)
            {
                if ((p.ProfileInfo.ProfileType == ProfileType.Round) && p.ProfileInfo.Diameter.EqualValue(od) && p.ProfileInfo.Thickness.EqualValue(wall))
                {
                    return p;
                }
            }

            return null;
        }

        public Profile2D FindRect(double width, double height, double wall, double cornerRad, double innerRad)
        {
            foreach (var p in profiles)
            {
                if (!((p.ProfileInfo.ProfileType == ProfileType.Rectangular) || (p.ProfileInfo.ProfileType == ProfileType.Square))) continue;
                if (p.ProfileInfo.SizeX.EqualValue(width) &&
                    p.ProfileInfo.SizeY.EqualValue(height) &&
                    p.ProfileInfo.Thickness.EqualValue(wall) &&
                    p.ProfileInfo.Radius.EqualValue(cornerRad) &&
                    p.ProfileInfo.InnerRadius.EqualValue(innerRad))
                {
                    return p;
                }
            }

            return null;
        }

        private static double Round(double w)
        {
            return Math.Round(w, 3);
        }

        /// <summary>
        /// Description looks like "38.1 x 5.08 (1.5 x 0.2)": millimetres first, then inches,
        /// rounded to 3 decimals.
        /// </summary>
        public static Profile2D MakeRoundProfile(double diam, double w)
        {
            var result = MaterialProfile2D.CreateCircularProfle(diam, w);
            result.Description = string.Format("{0} x {1} ({2} x {3})", Round(diam), Round(w), Round(ToInch(diam)), Round(ToInch(w)));
            return result;
        }

        private void AddRoundProfile(double diam, double w)
        {
            AddProfile(MakeRoundProfile(diam, w));
        }

        /// <summary>
        /// Always adds, even when an equal profile exists. It then optionally marks the profile as
        /// a favorite.
        /// </summary>
        public void AddProfile(Profile2D p, bool addToFavorites)
        {
            AddProfile(p);
            if (addToFavorites)
            {
                AddToFavorites(p);
            }
        }
    }
}
