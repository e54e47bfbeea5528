/*
 * A collection of plates that groups equal plates, checks and selects by thickness and material,
 * and stores and loads itself through a folder archive. StoreToArchive writes a versioned index
 * file plus one data dictionary per plate, and LoadFromArchive reads them back in the same order.
 * Serialize wraps that archive into a length-prefixed byte block, and Clone deep-copies the
 * collection by running Serialize and DeSerialize on a memory stream. DictionaryPlateCompare sets
 * the equality rule used for grouping.
 */
namespace GALRERIO.Cad.CoreLib.Plates
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.Translator;
    using System.Text.RegularExpressions;
    using GALRERIO.Cad.Utils;
    using WindMill.StructStorage;
    using WindMill.Archive;

    public class PlateCollection : TypedModelItemCollection<Plate>
    {
        /// <summary>
        /// The display name is passed through the translator, so it follows the current language.
        /// </summary>
        public PlateCollection(ModelItem owner) : base(owner)
        {
            this.Name = TR.Translate("Plates");
        }

        public PlateCollection() : this((ModelItem)null) { }

        /// <summary>
        /// Runs the parameterless constructor first, so the plates are added to a collection with
        /// no owner.
        /// </summary>
        public PlateCollection(IEnumerable<Plate> plates)
            : this()
        {
            this.AddRange(plates);
        }

        /// <summary>
        /// Uses the same rule as the grouping dictionary, so two plates are equal here exactly when
        /// GetComparedPlates would put them in one group.
        /// </summary>
        public static bool Equals(Plate x, Plate y)
        {
            DictionaryPlateCompare compare = new DictionaryPlateCompare();
            return compare.Equals(x, y);
        }


        /// <summary>
        /// Finds all plates that are compared
        /// </summary>
        public Dictionary<Plate, List<Plate>> GetComparedPlates()
        {
            // The comparer gives every plate the same hash, so each lookup falls through to its
            // Equals: each key is the first plate of its group, and its list holds that plate too.
            Dictionary<Plate, List<Plate>> platesDict = new Dictionary<Plate, List<Plate>>(new DictionaryPlateCompare());

            foreach ( Plate plate in this )
            {
                if ( !platesDict.ContainsKey(plate) )
                {
                    List<Plate> platesList = new List<Plate>();
                    platesDict.Add(plate, platesList);
                }
                platesDict[plate].Add(plate);
            }

            return platesDict;
        }



        /// <summary>
        /// Stops at the first hidden plate, and an empty collection gives false.
        /// </summary>
        public bool HasInvisiblePlates
        {
            get
            {
                bool hasInvisible = false;
                foreach ( Plate p in this )
                {
                    if ( p.Visible == false )
                    {
                        hasInvisible = true;
                        break;
                    }
                }
                return hasInvisible;
            }
        }

        /// <summary>
        /// NaN marks that no plate has been seen yet. Each later thickness is compared with the
        /// first plate's thickness, with a tolerance of 0.2, not with its neighbour. An empty
        /// sequence leaves NaN and returns false.
        /// </summary>
        public static bool PlatesSameThickness(IEnumerable<Plate> plates)
        {
            double thickness = double.NaN;
            foreach ( Plate p in plates )
            {
                if ( double.IsNaN(thickness) )
                {
                    thickness = p.Thickness;
                }
                else
                {
                    if ( !OCUtils.EqualValue(thickness, p.Thickness, 0.2) )
                    {
                        return false;
                    }
                }
            }
            return !double.IsNaN(thickness);
        }

        public bool SelectedPlatesSameThickness
        {
            get
            {
                return PlateCollection.PlatesSameThickness(GetSelected<Plate>());
            }
        }

        /// <summary>
        /// Writes the archive size as an Int32 and then the archive bytes, so DeSerialize can read
        /// back exactly this block from a shared stream.
        /// </summary>
        internal void Serialize(Stream stream, StorageOptions options)
        {
            var info = new ArchiveInfo();
            info.ArchiveID = "TubeCad";
            info.DocumentID = "GALRERIO.Cad.Tube";

            var memStream = ArchiveProvider.Instance.CreateNewMemoryArchive(info);
            StoreToArchive(memStream.RootFolder , options);

            var bytes = memStream.ToArray();
            memStream.CloseArchive();

            BinaryWriter bw = new BinaryWriter(stream);
            bw.Write(bytes.Length);
            bw.Write(bytes);

        }

        /// <summary>
        /// Expects the Int32 length prefix written by Serialize, followed by that many archive
        /// bytes.
        /// </summary>
        internal void DeSerialize(Stream stream)
        {

            BinaryReader br = new BinaryReader(stream);
            var length = br.ReadInt32();
            var bytes = br.ReadBytes(length);

            var memStream = ArchiveProvider.Instance.OpenExistingArchive(bytes);
            LoadFromArchive(memStream.RootFolder);
            memStream.CloseArchive();
        }
        /// <summary>
        /// Deep copy through serialization: the stream must be rewound to 0 before reading, or
        /// DeSerialize would start after the written data.
        /// </summary>
        public PlateCollection Clone()
        {
            MemoryStream ms = new MemoryStream();
            this.Serialize(ms, StorageOptions.Default);
            PlateCollection plates = new PlateCollection();
            ms.Position = 0;
            plates.DeSerialize(ms);
            return plates;
        }

        /// <summary>
        /// Clears the collection before reading. The index file gives the version and count, then
        /// the id and type name of each plate, in the order StoreToArchive wrote them. A plate
        /// whose dictionary is missing or has no ShapeSet entry is not added.
        /// </summary>
        public virtual void LoadFromArchive(IFolder folder)
        {
            Clear();
            int verIndex = 1;
            int count = 0;
            var shapeFolder = folder.SubFolder("Plates.Folder");

            var infoFile = folder.OpenFile("Plates.info", FILEMODE.READ);
            infoFile.LoadFromArchive(out verIndex);
            infoFile.LoadFromArchive(out count);
            for ( int n = 0 ; n < count ; n++ )
            {
                string id;
                infoFile.LoadFromArchive(out id);
                string typeName;
                infoFile.LoadFromArchive(out typeName);
                var plate = Plate.CreatePlate(typeName, id);
                var shapeDict = shapeFolder.LoadDataDictionary(id);

                ShapeSet shapeSet = null;
                if ( shapeDict != null )
                {
                    if ( shapeDict.Contains("ShapeSet") )
                        shapeSet = ShapeSet.FromByteArray(shapeDict.GetValue("ShapeSet") as byte[]);
                }
                if ( shapeSet != null )
                {
                    plate.FromDataDictionary(shapeDict, shapeSet);
                    this.Add(plate);
                }
            }
            infoFile.Close();
        }

        /// <summary>
        /// Writes version 2, the count, and each plate's id and assembly-qualified type name to the
        /// index file. A plate's shape dictionary is written only when it is not yet stored or when
        /// its stored copy is no older than the plate's modified time.
        /// </summary>
        internal virtual void StoreToArchive(IFolder folder, StorageOptions options)
        {
            var infoFile = folder.OpenFileForWriteCreate("Plates.info");

            var verIndex = 2;
            infoFile.StoreToArchive(verIndex);
            infoFile.StoreToArchive(this.Count);

            var shapeFolder = folder.SubFolderCreate("Plates.Folder");
            foreach ( Plate p in this )
            {
                infoFile.StoreToArchive(p.Id);
                infoFile.StoreToArchive(p.GetType().AssemblyQualifiedName);
                var exists = shapeFolder.ItemExist(p.Id);
                var needsToStore = false;
                if ( exists )
                {
                    needsToStore = shapeFolder.LookupInfo(p.Id).LastWriteDate <= p.ModifiedTime;
                }
                if ( !exists || needsToStore )
                {
                    DataDictionary dict = new DataDictionary();
                    var shapeSet = new ShapeSet();
                    p.ToDataDictionary(dict, shapeSet);
                    dict.AddValue("ShapeSet", shapeSet.ToByteArray());
                    shapeFolder.StoreDataDictionary(p.Id, dict);
                }
            }
            infoFile.Close(true);
        }

        /// <summary>
        /// Only adds to the selection: plates already selected and plates of another thickness keep
        /// their current state.
        /// </summary>
        public void SelectAllPlatesWithSameThickness(double p)
        {
            foreach ( Plate plate in this )
            {
                if ( !plate.Selected )
                {
                    if ( OCUtils.EqualValue(p, plate.Thickness) )
                        plate.Selected = true;
                }
            }
        }


        /// <summary>
        /// Valide material means: id isn't a Guid
        /// </summary>
        public bool IsValidMaterial( string id )
        {
            // Matches 8-4-4-4-12 hexadecimal groups, with an optional brace at either end, so any
            // id in GUID form counts as invalid.
            return !isGuid.IsMatch(id);
        }

        /// <summary>
        /// A selected plate with no material counts as invalid, and an empty selection gives true.
        /// </summary>
        public bool AllSelectedPlatesHaveValidMaterial
        {
            get
            {
                bool allSelectedHaveValidMaterial = true;
                foreach ( Plate plate in GetSelected() )
                {
                    if ( plate.PlateMaterial == null || !IsValidMaterial(plate.PlateMaterial.Id) )
                    {
                        allSelectedHaveValidMaterial = false;
                        break;
                    }
                }
                return allSelectedHaveValidMaterial;
            }
        }

        /// <summary>
        /// Fails on the first selected plate with no material or without silk technology, and an
        /// empty selection gives true.
        /// </summary>
        public bool AllSelectedHaveSilkTechnology
        {
            get
            {
                foreach ( Plate plate in GetSelected() )
                {
                    if ( plate.PlateMaterial == null ) return false;
                    if ( plate.PlateMaterial.SilkTechnologie == false ) return false;
                }
                return true;
            }
        }



        /// <summary>
        /// A selected plate without material, or whose grinding direction is "0", makes this false,
        /// and an empty selection gives true.
        /// </summary>
        public bool AllSelectedHaveGrindingDirection
        {
            get
            {
                bool allSelectedGrinded = true;
                foreach ( Plate plate in GetSelected() )
                {
                    if ( plate.PlateMaterial == null ) return false;
                    if ( plate.PlateMaterial.GrindingDirection.CompareTo("0") == 0 )
                    {
                        allSelectedGrinded = false;
                        break;
                    }
                }
                return allSelectedGrinded;
            }
        }



        public Plate[] GetVisiblePlates()
        {
            return GetVisibleItems();
        }


        /// <summary>
        /// Plates are matched with the default tolerance of OCUtils.EqualValue, not the 0.2 used by
        /// PlatesSameThickness.
        /// </summary>
        public Plate[] GetPlatesByThickness(double thickness)
        {
            List<Plate> result = new List<Plate>();
            foreach ( Plate p in this )
            {
                if ( OCUtils.EqualValue(p.Thickness, thickness) )
                {
                    result.Add(p);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Each plate is disposed before the base collection is disposed.
        /// </summary>
        public override void Dispose()
        {
            foreach ( Plate p in this )
            {
                p.Dispose();
            }
            base.Dispose();
        }

        public bool HasFlatPlates()
        {
            foreach ( Plate p in this )
            {
                if ( p is FlatPlate ) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first plate whose Id matches, or null when none does.
        /// </summary>
        public Plate GetPlateById(string id)
        {
            foreach ( Plate p in this )
            {
                if ( p.Id == id )
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Returns the first plate whose production name matches, or null when none does.
        /// </summary>
        public Plate GetPlateByProductionName(string productionName)
        {
            foreach ( Plate p in this )
            {
                if ( p.ProductionName == productionName )
                    return p;
            }
            return null;
        }

        /// <summary>
        /// A null plate is ignored.
        /// </summary>
        public void AddPlate(Plate plate)
        {
            if ( plate == null ) return;
            var rtn = GetPlateById(plate.Id);
            this.Add(plate);
        }

        public void RemovePlate(Plate plate)
        {
            this.Remove(plate);
        }


        private static Regex isGuid = new Regex(@"^(\{){0,1}[0-9a-fA-F]{8}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{12}(\}){0,1}$", System.Text.RegularExpressions.RegexOptions.Compiled);

        /// <summary>
        /// Two different plates are equal only when their basic data and their geometry both match.
        /// </summary>
        public class DictionaryPlateCompare : IEqualityComparer<Plate>
        {
            private bool CheckGeometry(Plate p1, Plate p2)
            {
                // Both plates must be the same runtime type, a bended pair must agree on
                // IsUnbended, and both dimensions must be set with equal width and height. A
                // missing dimension on either side makes the plates unequal.
                if ( !p1.GetType().Equals(p2.GetType()) ) return false;
                if ( p1 is BendedPlate )
                {
                    BendedPlate cp1 = p1 as BendedPlate;
                    BendedPlate cp2 = p2 as BendedPlate;
                    if ( cp1.IsUnbended != cp2.IsUnbended ) return false;
                }

                if ( p1.PlateDimension != null && p2.PlateDimension != null )
                {
                    if ( OCUtils.EqualValue(p1.PlateDimension.Width, p2.PlateDimension.Width) && OCUtils.EqualValue(p1.PlateDimension.Height, p2.PlateDimension.Height) )
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Compares type, thickness, mass from the shape properties, material id, silk
            /// technology and grinding direction. If either plate has no material, they are
            /// unequal.
            /// </summary>
            private bool CheckBasics(Plate p1, Plate p2)
            {
                if ( !p1.GetType().Equals(p2.GetType()) ) return false;
                if ( !OCUtils.EqualValue(p1.Thickness, p2.Thickness) ) return false;
                var m1 = p1.ShapeProperties.Mass();
                var m2 = p2.ShapeProperties.Mass();
                if ( !OCUtils.EqualValue(m1, m2) ) return false;
                if ( p1.PlateMaterial != null && p2.PlateMaterial != null )
                {
                    if ( p1.PlateMaterial.Id != p2.PlateMaterial.Id ) return false;
                }
                else return false;

                if ( p1.SilkTechnology != p2.SilkTechnology ) return false;
                if ( p1.GrindingDirection != p2.GrindingDirection ) return false;
                return true;
            }

            public bool Equals( Plate x, Plate y )
            {
                // The same instance is equal to itself without running the checks.
                if ( (object)x == (object)y )
                    return true;
                if ( !CheckBasics(x, y) ) return false;
                if ( !CheckGeometry(x, y) ) return false;
                return true;
            }

            /// <summary>
            /// This is the comparer's own hash, not the plate's, so every plate hashes alike and
            /// Equals alone decides.
            /// </summary>
            public int GetHashCode( Plate obj ) { return base.GetHashCode(); }
        }

    }
}
