/*
 * Holds one model made of tubes, bended tubes, plates, geometry and dimensions, together with item
 * groups, grid descriptions and project info, and passes selection, visibility and lookup requests
 * on to each collection. Child changes arrive through RaiseChildChanged, which sets the dirty
 * flag, clears the cached hole connectivity through SetModified, keeps tube back-references and
 * group membership up to date, and forwards the event. Saving writes every part into a "Project"
 * folder of a structured-storage archive in a fixed order, with the tubes' shapes gathered in one
 * ShapeSet. Loading reads the parts back in the same order and reads groups last. The same archive
 * code serves files, which may be zipped, as well as length-prefixed streams, byte arrays and deep
 * clones.
 */
namespace GALRERIO.Cad.CoreLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;

    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib.Algorithms;
    using GALRERIO.Cad.CoreLib.Plates;
    using GALRERIO.Cad.CoreLib.Groups;
    using GALRERIO.Cad.Translator;
    using GALRERIO.Cad.Utils;

    using WindMill.Archive;
    using WindMill.StructStorage;

    /// <summary>
    /// The project is itself a ModelItemCollection whose children are the sub-collections added in
    /// the constructor, so their change events bubble up into RaiseChildChanged.
    /// </summary>
    public class Project : ModelItemCollection
    {
        /// <summary>
        /// Aspect strings that the project passes to RaiseChanged for its own events, separate from
        /// the aspects that arrive from child items.
        /// </summary>
        public static class EventType
        {
            public static string ProjectSaved = "ProjectSaved";
            public static string BeginReadRawImportData = "BeginReadRawImportData";
            public static string EndReadRawImportData = "EndReadRawImportData";
            public static string DirtyFlagChanged = "DirtyFlagChanged";
            public static string TubeRemoved = "TubeRemoved";
            public static string TubeAdded = "TubeAdded";
            public static string ShowUserDefinedTubesChanged = "ShowUserDefinedTubesChanged";
        }

        /// <summary>
        /// DocumentID and ArchiveID are written into every archive header and must both match in
        /// IsCADArchive for a file to count as a project file.
        /// </summary>
        public static string DocumentID = "GALRERIO.Cad.Project";
        public static string ArchiveID = "TubeCAD";

        /// <summary>
        /// Version stamped into new archives. SaveToArchiveFile compares it to decide whether an
        /// existing file must be rebuilt, and IsFutureVersion compares it to reject newer files.
        /// </summary>
        private static Version DocumentVersion = new Version(3, 0, 0, 2);

        private PlateCollection _plates;
        private ItemGroups _itemGroups;
        GridDescriptionCollection _gridDescriptionCollection = new GridDescriptionCollection();
        private TubeCollection _tubes;
        CompositeBendedTubeCollection _bendedTubes;
        private bool _dirty;
        ProjectInfo _projInfo = new ProjectInfo();
        private bool _showUserDefinedTubes;
        /// <summary>
        /// Filled only by StoreProfilesUsedInProject during a store, and read by FindMaterialByID.
        /// It stays null until the project has been serialized, saved or cloned at least once.
        /// </summary>
        MaterialProfile2D[] _profilesInProject;
        /// <summary>
        /// Cached hole connectivity result. SetModified resets it to null, so any model change
        /// invalidates it.
        /// </summary>
        FindTubeHoleConectivityResult _holeConectivityResult;
        GeometryDataCollection _geometryDataCollection;
        private Dimensions _dimensions;
        /// <summary>
        /// Builds each sub-collection with this project as owner and adds it as a child, so its
        /// events reach RaiseChildChanged. Item groups are created but not added as a child
        /// collection.
        /// </summary>
        public Project()
        {
            _dirty = false;
            _itemGroups = new ItemGroups(this);
            _bendedTubes = new CompositeBendedTubeCollection(this);
            Add(_bendedTubes);
            _tubes = new TubeCollection(this);
            Add(_tubes);
            _plates = new PlateCollection(this);
            Add(_plates);
            _geometryDataCollection = new GeometryDataCollection(this);
            Add(_geometryDataCollection);
            _dimensions = new Dimensions(this);
            Add(_dimensions);
            // Any change to the main grid marks the project dirty through GridChanged.
            this.GridDescription = new GridDescription();
            this.GridDescription.GridChanged += GridChanged;
        }

        /// <summary>
        /// Tubes, plates, geometry and dimensions are counted. The bended tube collection is not
        /// checked.
        /// </summary>
        public override bool HasItems
        {
            get
            {
                return this.Tubes.Count > 0 || this.Plates.Count > 0 || this.GeometryDataCollection.Count > 0 || this.Dimensions.Count > 0;
            }
        }

        public override bool HasSelectedItems => (this.Tubes.HasSelectedItems || this.Plates.HasSelectedItems || this.GeometryDataCollection.HasSelectedItems || this.Dimensions.HasSelectedItems);

        /// <summary>
        /// True only when all four collections report every item visible. An empty collection
        /// counts as whatever its AllVisible returns.
        /// </summary>
        public bool AllItemsVisible => (this.Tubes.AllVisible && this.Plates.AllVisible && this.GeometryDataCollection.AllVisible && this.Dimensions.AllVisible);

        /// <summary>
        /// Shape items come from tubes, plates and geometry only. Dimensions are left out here but
        /// included in GetItems.
        /// </summary>
        public List<ShapeItem> GetShapeItems()
        {
            List<ShapeItem> items = new List<ShapeItem>();
            this.Tubes.CollectItems(items);
            this.Plates.CollectItems(items);
            this.GeometryDataCollection.CollectItems(items);
            return items;
        }
        public override List<ModelItem> GetItems()
        {
            List<ModelItem> items = new List<ModelItem>();
            this.Tubes.CollectItems(items);
            this.Plates.CollectItems(items);
            this.GeometryDataCollection.CollectItems(items);
            this.Dimensions.CollectItems(items);
            return items;

        }
        /// <summary>
        /// The selection is gathered in the fixed order tubes, plates, geometry, dimensions.
        /// RaiseChildChanged uses this list to report the current selection.
        /// </summary>
        public override List<ModelItem> GetSelected()
        {
            List<ModelItem> items = new List<ModelItem>();
            this.Tubes.CollectSelectedItems(items);
            this.Plates.CollectSelectedItems(items);
            this.GeometryDataCollection.CollectSelectedItems(items);
            this.Dimensions.CollectSelectedItems(items);
            return items;
        }

        public List<ShapeItem> GetSelectedShapeItems()
        {
            List<ShapeItem> items = new List<ShapeItem>();
            this.Tubes.CollectSelectedItems(items);
            this.Plates.CollectSelectedItems(items);
            this.GeometryDataCollection.CollectSelectedItems(items);
            return items;
        }

        /// <summary>
        /// Any failure, including a file that is not an archive (GetArchiveInfo then returns null),
        /// falls into the catch and yields 0.0.
        /// </summary>
        public static Version GetDocumentVersion(string filename)
        {
            try
            {
                ArchiveInfo info = Project.GetArchiveInfo(filename);
                return info.ArchiveVersion;
            }
            catch
            {
                return new Version(0, 0);
            }
        }

        public static bool IsFutureVersion(string filename)
        {
            Version v = Project.GetDocumentVersion(filename);
            return (Project.DocumentVersion < v);
        }

        /// <summary>
        /// ProjectId, IsLocked, LabelTubes and LastModificationTime pass through to _projInfo, so
        /// they are persisted with it and replaced whenever LoadProjectParams reads a new
        /// ProjectInfo.
        /// </summary>
        public string ProjectId
        {
            get { return _projInfo.ProjectId; }
            set
            {
                _projInfo.ProjectId = value;
            }
        }

        public bool IsLocked
        {
            get
            {
                return _projInfo.IsLocked;
            }

            set
            {
                _projInfo.IsLocked = value;
            }
        }

        public bool LabelTubes
        {
            get
            {
                return _projInfo.LabelTubes;
            }

            set
            {
                _projInfo.LabelTubes = value;
            }
        }

        public DateTime LastModificationTime => _projInfo.LastModDat;

        /// <summary>
        /// The null check on _plates makes a second call skip the collection cleanup and only run
        /// base.Dispose. The forced collection and finalizer wait run after the collections are
        /// released.
        /// </summary>
        public override void Dispose()
        {
            if (null != _plates)
            {
                this.Plates.Dispose();
                this.Tubes.Dispose();
                this.GeometryDataCollection.Dispose();
                this.Dimensions.Dispose();
                _plates = null;
                _tubes = null;
                _itemGroups = null;
                _geometryDataCollection = null;
                _dimensions = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            base.Dispose();
        }

        public OCgp_XYZ GetMidOfTube(Tube tube)
        {
            return OCUtils.MidPoint(tube.Point(0), tube.Point(1)).XYZ();
        }

        /// <summary>
        /// Averages the midpoints of all tubes that are not user-defined. For example, midpoints
        /// (0,0,0) and (10,20,0) give (5,10,0). With no such tubes the result is the origin.
        /// </summary>
        public OCgp_XYZ GetCenterPointOfProject()
        {
            OCgp_XYZ sum = null;
            int n = 0;
            foreach (Tube tube in this.Tubes)
            {
                if (!tube.IsUserDefined)
                {
                    OCgp_XYZ mid = this.GetMidOfTube(tube);
                    // The first midpoint seeds the sum. Each later one is added with Added, whose
                    // result replaces sum.
                    if (null == sum)
                    {
                        sum = mid;
                    }
                    else
                    {
                        sum = sum.Added(mid);
                    }

                    n++;
                }
            }

            // n is at least 1 whenever sum is non-null, so the division is never by zero.
            if (null != sum)
            {
                sum.SetX(sum.X() / n);
                sum.SetY(sum.Y() / n);
                sum.SetZ(sum.Z() / n);
            }

            if (null == sum)
            {
                sum = OCgp.Origin().XYZ();
            }

            return sum;
        }

        public GridDescriptionCollection GridDescriptionCollection => _gridDescriptionCollection;

        public FindTubeHoleConectivityResult GetHoleConectivity()
        {
            return _holeConectivityResult;
        }

        /// <summary>
        /// Called for structural changes: it drops the cached hole connectivity, stamps the
        /// modification time used by PanicFileName, and sets Dirty, which raises DirtyFlagChanged
        /// only if the flag actually changes.
        /// </summary>
        public void SetModified()
        {
            _holeConectivityResult = null;
            _projInfo.LastModDat = DateTime.Now;
            this.Dirty = true;
        }

        private void GridChanged(object sender, EventArgs e)
        {
            this.Dirty = true;
        }

        /// <summary>
        /// Does nothing when the project has no file name. Otherwise the file is rebuilt with
        /// deleteExist set to true, after which the dirty flag is cleared and ProjectSaved is
        /// raised.
        /// </summary>
        public void Save(StorageOptions options)
        {
            if (!string.IsNullOrEmpty(this.FileName))
            {
                this.SaveAs(this.FileName, options, true);
                this.Dirty = false;
                this.RaiseChanged(EventType.ProjectSaved);
            }
        }
        /// <summary>
        /// Public save-as writes to the given file but leaves FileName and Dirty unchanged, because
        /// the private overload restores the previous name.
        /// </summary>
        public void SaveAs(string filename)
        {
            bool deleteExist = true;
            this.SaveAs(filename, StorageOptions.Default, deleteExist);
        }

        /// <summary>
        /// FileName is switched to the target only while the archive is written, and the finally
        /// block puts the old name back even when writing or zipping throws. With CreateZipArchive
        /// set, the written archive is then zipped in place.
        /// </summary>
        private void SaveAs(string filename, StorageOptions options, bool deleteExist)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                string fn_orig = this.FileName;
                try
                {
                    this.FileName = filename;
                    this.SaveToArchiveFile(filename, options, deleteExist);
                    if (options.CreateZipArchive)
                    {
                        TCUtils.ZipSingleZipfileInplace(filename);
                    }
                }
                finally
                {
                    this.FileName = fn_orig;
                }
            }
        }

        /// <summary>
        /// Writes a copy next to the given directory under PanicFileName. Any exception is
        /// swallowed and reported as a null return instead of a path. Because SaveAs restores
        /// FileName, the project keeps pointing at its original file.
        /// </summary>
        public string PanicSave(string path)
        {
            string panicFile = null;
            try
            {
                panicFile = Path.Combine(path, PanicFileName);
                SaveAs(panicFile);
            }
            catch (Exception)
            {
                panicFile = null;
            }

            return panicFile;
        }

        /// <summary>
        /// Returns false for an empty name or a missing file, leaving the project untouched.
        /// Otherwise tubes are cleared and FileName is set before loading, because LoadGroups names
        /// its fallback group after FileName.
        /// </summary>
        public bool Load(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                this.Tubes.Clear();
                this.FileName = fileName;
                string filename = fileName;
                // A zipped project is unpacked to a temporary file, which is deleted once loading
                // ends.
                if (TCUtils.IsZipFile(fileName))
                {
                    filename = TCUtils.UnzipSingleZipfileToTempFile(fileName);
                }

                bool bRet = this.LoadFromArchiveFile(filename);
                if (filename != fileName)
                {
                    File.Delete(filename);
                }

                // Dirty and FileName are set even when LoadFromArchiveFile returned false.
                this.Dirty = false;
                this.FileName = fileName;
                return bRet;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only straight tubes have their holes dropped. Other tube types keep theirs.
        /// </summary>
        public void ClearAllHoleCalculations()
        {
            foreach (StraightTube tube in this.GetTubesOfType<StraightTube>())
            {
                tube.TubeHoles = null;
            }
        }

        /// <summary>
        /// Creates an empty project and fills it from the "Project" folder of an already open
        /// archive. The caller keeps ownership of the archive and must close it.
        /// </summary>
        public static Project FromArchive(IArchive archive)
        {
            Project project = new Project();
            project.LoadFromArchive(archive);
            return project;
        }

        public void LoadFromArchive(IArchive archive)
        {
            IFolder projectFolder = GetProjectFolderFromArchive(archive);
            LoadFromArchive(projectFolder);
        }

        /// <summary>
        /// Writes "Project.info" as: an int format version of 1, the tube count, then for each tube
        /// its id and assembly-qualified type name. Each tube stores its own data in
        /// Tubes/&lt;id&gt;, adding shapes to the shared ShapeSet. LoadTubesFromArchive reads the
        /// fields in exactly this order.
        /// </summary>
        public static void StoreTubesToArchive(IFolder folder, TubeCollection tubes, StorageOptions options, ShapeSet shapeSet)
        {
            IFile projectInfoFile = folder.OpenFileForWriteCreate("Project.info");
            int version = 1;
            projectInfoFile.StoreToArchive(version);
            projectInfoFile.StoreToArchive(tubes.Count);
            IFolder tuben = folder.SubFolderCreate("Tubes");
            foreach (Tube tube in tubes)
            {
                projectInfoFile.StoreToArchive(tube.Id);
                projectInfoFile.StoreToArchive(tube.GetType().AssemblyQualifiedName);
                IFolder f = tuben.SubFolderCreate(tube.Id);
                tube.StoreToArchive(f, options, shapeSet);
            }

            projectInfoFile.Close(true);
        }

        /// <summary>
        /// The header is read in the order StoreTubesToArchive writes it: version, then count. When
        /// there is no "Tubes" subfolder, tube folders are looked up directly under the given
        /// folder.
        /// </summary>
        public static Tube[] LoadTubesFromArchive(IFolder folder, Project project, ShapeSet shapeSet)
        {
            int version = 1;
            int count = 0;
            IFile projectInfoFile = folder.OpenFile("Project.info", FILEMODE.kReadonly);
            projectInfoFile.LoadFromArchive(out version);
            projectInfoFile.LoadFromArchive(out count);
            IFolder tuben = folder;
            if (folder.FolderExist("Tubes"))
            {
                tuben = folder.SubFolder("Tubes");
            }

            List<Tube> tubes = new List<Tube>();
            for (int i = 0; i < count; i++)
            {
                string id;
                projectInfoFile.LoadFromArchive(out id);
                string tubeTypeName;
                projectInfoFile.LoadFromArchive(out tubeTypeName);
                IFolder tFolder = tuben.SubFolder(id);
                // A null result from CreateTube skips the entry, so the returned array can be
                // shorter than the stored count.
                Tube.CreateTubeResult result = Tube.CreateTube(tubeTypeName, id);
                if (null != result)
                {
                    result.Tube.LoadFromArchive(tFolder, shapeSet);
                    result.Tube.Project = project;

                    // A tube converted to a fixed type loses its stored holes, so
                    // CalculateAllTubeHoles creates them again.
                    if (result.ConvertedToFixed)
                    {
                        result.Tube.TubeHoles = null;
                    }

                    tubes.Add(result.Tube);
                }
            }
            projectInfoFile.Close();
            return tubes.ToArray();
        }

        /// <summary>
        /// The shape set must be read before the tubes, which take their shapes from it. It is
        /// optional, so older folders load with a null shape set.
        /// </summary>
        public void LoadFromArchive(IFolder projectFolder)
        {
            ShapeSet shapeSet = null;
            if (projectFolder.FileExist("Project.ShapeSet"))
            {
                shapeSet = ShapeSet.FromByteArray(projectFolder.LoadRawData("Project.ShapeSet"));
            }

            // Garbage collection plus OCStandard.Purge runs before and after loading, so geometry
            // memory held for earlier shapes and for the temporary shape set can be released.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            OCStandard.Purge();

            // Groups are loaded last: the fallback in LoadGroups collects items from tubes, plates
            // and geometry, which must already be present by then.
            this.LoadTubes(projectFolder, shapeSet);
            this.LoadGridDescription(projectFolder);
            this.LoadProjectParams(projectFolder);
            this.LoadDimensions(projectFolder);
            this.LoadGeomtry(projectFolder);
            this.LoadPlates(projectFolder);
            this.LoadGroups(projectFolder);
            // The backing field is set directly, so no DirtyFlagChanged event is raised for the
            // load itself.
            this._dirty = false;
            shapeSet = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            OCStandard.Purge();
        }

        private void StoreGroups(IFolder projectFolder)
        {
            ItemGroups.StoreToArchive(projectFolder.SubFolderCreate("Groups.v2"));
        }

        /// <summary>
        /// With a "Groups.v2" folder the stored groups are read. Otherwise every tube, plate and
        /// geometry item is placed in the default group, or in a group named after the file when a
        /// file name is known.
        /// </summary>
        private void LoadGroups(IFolder projectFolder)
        {
            if (projectFolder.FolderExist("Groups.v2"))
            {
                ItemGroups.LoadFromArchive(projectFolder.SubFolder("Groups.v2"));
            }
            else
            {
                ItemGroup g = ItemGroups.GetDefaultGroup();
                if (this.HasFileName)
                {
                    g = new ItemGroup(ItemGroups, Path.GetFileNameWithoutExtension(FileName)); 
                }                
                g.AddItems(Tubes.GetItemsOfType<ItemGroupItem>());
                g.AddItems(Plates.GetItemsOfType<ItemGroupItem>());
                g.AddItems(GeometryDataCollection.GetItemsOfType<ItemGroupItem>());
            }
        }

        /// <summary>
        /// Geometry, dimensions, plates and grid collections are each optional on load. A missing
        /// entry simply leaves that collection as it was.
        /// </summary>
        private void LoadGeomtry(IFolder projectFolder)
        {
            if (projectFolder.FileExist("Geometry"))
            {
                this.GeometryDataCollection.FromDataDictionary(projectFolder.LoadDataDictionary("Geometry"));
            }
        }

        private void LoadDimensions(IFolder projectFolder)
        {
            if (projectFolder.FolderExist("Dimensions.2"))
            {
                this.Dimensions.LoadFromArchive(projectFolder.SubFolder("Dimensions.2"));
            }
        }

        private void LoadPlates(IFolder projectFolder)
        {
            if (projectFolder.FolderExist("Plates.2"))
            {
                this.Plates.LoadFromArchive(projectFolder.SubFolder("Plates.2"));
            }
        }

        private void LoadJoints(IFolder projectFolder)
        {
        }

        /// <summary>
        /// Replaces the whole ProjectInfo, so id, lock state, tube labelling and modification time
        /// all come from the folder.
        /// </summary>
        private void LoadProjectParams(IFolder projectFolder)
        {
            _projInfo = ProjectInfo.GetProjectInfoFromFolder(projectFolder);
        }

        /// <summary>
        /// The single grid is read from a data-dictionary file in the project folder, and the named
        /// grid collection is read from the "GridDescriptions" subfolder. Either can be missing.
        /// </summary>
        private void LoadGridDescription(IFolder projectFolder)
        {
            if (projectFolder.FileExist("GridDescription.dd"))
            {
                this.GridDescription.LoadFromArchive(projectFolder, "GridDescription.dd");
            }

            if (projectFolder.FolderExist("GridDescriptions"))
            {
                this.GridDescriptionCollection.LoadFromArchive(projectFolder.SubFolder("GridDescriptions"));
            }
        }

        /// <summary>
        /// Owner is cleared while the tube list is replaced and restored afterwards. Each loaded
        /// tube already has Project set by LoadTubesFromArchive.
        /// </summary>
        private void LoadTubes(IFolder projectFolder, ShapeSet shapesSet)
        {
            Tube[] loadedTubes = Project.LoadTubesFromArchive(projectFolder, this, shapesSet);
            _tubes.Owner = null;
            _tubes.Clear();
            _tubes.AddRange(loadedTubes);
            _tubes.Owner = this;
        }

        /// <summary>
        /// Returns the tube with the greatest LastModifiedDate. On a tie the earlier tube in the
        /// list wins, and null is returned when there are no tubes.
        /// </summary>
        public Tube LastModifiedTube()
        {
            Tube last = null;
            foreach (Tube tube in this.Tubes)
            {
                if (null == last || tube.LastModifiedDate > last.LastModifiedDate)
                {
                    last = tube;
                }
            }

            return last;
        }

        /// <summary>
        /// The stream format is an Int32 byte count followed by the in-memory archive's bytes.
        /// DeSerialize reads exactly this. The writer is not disposed, so the stream stays open for
        /// the caller.
        /// </summary>
        public void Serialize(Stream stream, StorageOptions options)
        {
            IArchive archive = CreateProjectMemoryArchive();
            this.StoreToArchive(archive, options);
            byte[] buf = archive.ToArray();
            archive.CloseArchive();
            BinaryWriter wr = new BinaryWriter(stream);
            wr.Write(buf.Length);
            wr.Write(buf);
        }

        public static Project FromStream(Stream stream)
        {
            Project p = new Project();
            p.DeSerialize(stream);
            return p;
        }

        public static Project FromByteArray(byte[] data)
        {
            return Project.FromStream(new MemoryStream(data));
        }

        public byte[] ToByteArray(StorageOptions options)
        {
            MemoryStream ms = new MemoryStream();
            this.Serialize(ms, options);
            return ms.ToArray();
        }

        public byte[] ToByteArray()
        {
            return ToByteArray(StorageOptions.Default);
        }

        /// <summary>
        /// Reads one length-prefixed archive from the current stream position, loads it into this
        /// project, and closes the archive.
        /// </summary>
        public void DeSerialize(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int size = reader.ReadInt32();
            byte[] buffer = reader.ReadBytes(size);
            IArchive archive = ArchiveProvider.Instance.OpenExistingArchive(buffer);
            this.LoadFromArchive(archive);
            archive.CloseArchive();
        }

        public static Project Clone(Project project)
        {
            return project.Clone();
        }

        public Project Clone()
        {
            return this.Clone(StorageOptions.Default);
        }

        /// <summary>
        /// Makes a deep copy by serializing into memory, rewinding, and deserializing into a new
        /// project. Ids are kept because they are part of the archive, while FileName is not stored
        /// and stays null on the copy.
        /// </summary>
        public Project Clone(StorageOptions options)
        {
            MemoryStream ms = new MemoryStream();
            Serialize(ms, options);
            ms.Position = 0;
            Project project = new Project();
            project.DeSerialize(ms);
            ms.Close();
            return project;
        }

        /// <summary>
        /// Gets the archive reference into an Archive, The file may be zipped, in this case a temp file is creted
        /// containing the unzipped content, the name of this temp file is returned in tempFilename
        /// </summary>
        /// <param name="fileName">The filename</param>
        /// <param name="tempFilename">The temp filename in naese a file was decompressed.</param>
        /// <returns>A reference to an IArchive</returns>
        public static IArchive OpenArchiveFromFile(string fileName, ref string tempFilename)
        {
            // tempFilename is reset first, so callers can rely on it being null unless a zip was
            // unpacked. Returns null when the file is not a project archive.
            tempFilename = null;
            if (!IsCADFile(fileName))
            {
                return null;
            }

            string unZippedFileName = fileName;
            if (TCUtils.IsZipFile(fileName))
            {
                unZippedFileName = TCUtils.UnzipSingleZipfileToTempFile(fileName);
                // The caller owns this temporary file and must delete it after closing the
                // archive.
                tempFilename = unZippedFileName;
            }

            return ArchiveProvider.Instance.OpenExistingArchive(unZippedFileName);
        }

        /// <summary>
        /// Gets the folder from a compound document  where the project was stored
        /// </summary>
        /// <param name="archive">The compound document, not zipped</param>
        /// <returns>A reference to a IFolder</returns>
        public static IFolder GetProjectFolderFromArchive(IArchive archive)
        {
            // Projects always live in a root subfolder named "Project", matching what
            // StoreToArchive(IArchive, StorageOptions) creates.
            IFolder projectFolder = archive.RootFolder.SubFolder("Project");
            return projectFolder;
        }

        /// <summary>
        /// Any exception while opening or reading lands in the catch, which closes the archive if
        /// it was opened and falls through to return false.
        /// </summary>
        private bool LoadFromArchiveFile(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                IArchive info = null;
                try
                {
                    string tempFilename = null;
                    info = OpenArchiveFromFile(fileName, ref tempFilename);
                    LoadFromArchive(info);
                    bool convertTo3;
                    convertTo3 = (info.Info.ArchiveVersion.Major <= 2);
                    info.CloseArchive();
                    if (convertTo3)
                    {
                        MakeGroupsForCadProjects();
                    }

                    if (tempFilename != null && File.Exists(tempFilename))
                    {
                        File.Delete(tempFilename);
                    }

                    return true;
                }
                catch (Exception)
                {
                    if (null != info)
                    {
                        info.CloseArchive();
                        info = null;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stands for the change to make a group for every tube, plate and geometry. For earlier versions of the program it was not possible to
        /// make groups, this situation is added by this code.
        /// </summary>
        private void MakeGroupsForCadProjects()
        {
            // Existing groups, including any built by LoadGroups, are discarded. Numbering
            // restarts at 1 for each kind, giving names like Tube1, Plate1, Geo1.
            this.ItemGroups.Clear();
            ItemGroup g = new ItemGroup(this.ItemGroups, "tube cad");
            this.ItemGroups.Add(g);
            int tubeNr = 1;
            foreach (ItemGroupItem tube in this.Tubes)
            {
                tube.Name = "Tube" + tubeNr;
                g.AddItem(tube);
                tubeNr++;
            }

            tubeNr = 1;
            foreach (ItemGroupItem plate in Plates)
            {
                plate.Name = "Plate" + tubeNr;
                g.AddItem(plate);
                tubeNr++;
            }

            tubeNr = 1;
            foreach (ItemGroupItem geometry in GeometryDataCollection)
            {
                geometry.Name = "Geo" + tubeNr;
                g.AddItem(geometry);
                tubeNr++;
            }
        }

        public void StoreToArchive(IArchive archive)
        {
            StoreToArchive(archive, StorageOptions.Default);
        }
        public void StoreToArchive(IArchive archive, StorageOptions options)
        {
            IFolder projectFolder = archive.RootFolder.SubFolderCreate("Project");
            StoreToArchive(projectFolder, options);
        }

        /// <summary>
        /// Parts are written in the same order LoadFromArchive reads them. Only StoreTubes adds to
        /// the shape set, which is written last as "Project.ShapeSet" once it holds every tube
        /// shape.
        /// </summary>
        public void StoreToArchive(IFolder projectFolder, StorageOptions options)
        {
            ShapeSet ss = new ShapeSet();
            this.StoreTubes(projectFolder, options, ss);
            this.StoreGrid(projectFolder);
            this.StoreProjectInfo(projectFolder);
            this.StoreDimensions(projectFolder);
            this.StoreProfilesUsedInProject(projectFolder);
            this.StoreGeometry(projectFolder);
            this.StorePlates(projectFolder, options);
            this.StoreGroups(projectFolder);


            GC.Collect();
            GC.WaitForPendingFinalizers();
            OCStandard.Purge();
            projectFolder.StoreRawData("Project.ShapeSet", ss.ToByteArray());


            ss = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            OCStandard.Purge();
        }

        private void StorePlates(IFolder projectFolder, StorageOptions options)
        {
            if (null != this.Plates)
            {
                this.Plates.StoreToArchive(projectFolder.SubFolderCreate("Plates.2"), options);
            }
        }

        /// <summary>
        /// Geometry is written as a single data dictionary named "Geometry". LoadGeomtry reads back
        /// only this entry.
        /// </summary>
        private void StoreGeometry(IFolder projectFolder)
        {
            if (null != this.GeometryDataCollection)
            {
                DataDictionary dd = this.GeometryDataCollection.ToDataDictionary();
                projectFolder.StoreDataDictionary("Geometry", dd);
            }
        }

        /// <summary>
        /// Each profile is written as a raw data entry named by its material id. Two profiles with
        /// the same id would use the same entry name.
        /// </summary>
        public static void StoreProfilesToArchiveFolder(MaterialProfile2D[] profiles, IFolder folder)
        {
            foreach (MaterialProfile2D profile in profiles)
            {
                MemoryStream ms = new MemoryStream();
                profile.StoreToStream(ms);
                folder.StoreRawData(profile.MaterialDescription.Id, ms.ToArray());
            }
        }

        /// <summary>
        /// Besides writing the "Profiles" folder, this refreshes _profilesInProject, which
        /// GetProfileByMaterialID searches. The folder is created only when at least one profile
        /// exists.
        /// </summary>
        private void StoreProfilesUsedInProject(IFolder projectFolder)
        {
            _profilesInProject = this.GetMatProfilesInProject();
            if (_profilesInProject.Length != 0)
            {
                IFolder profilesFolder = projectFolder.SubFolderCreate("Profiles");
                Project.StoreProfilesToArchiveFolder(_profilesInProject, profilesFolder);
            }
        }

        private void StoreDimensions(IFolder projectFolder)
        {
            this.Dimensions.StoreToArchive(projectFolder.SubFolderCreate("Dimensions.2"));
        }

        private void StoreTubes(IFolder projectFolder, StorageOptions options, ShapeSet shapeSet)
        {
            Project.StoreTubesToArchive(projectFolder, _tubes, options, shapeSet);
        }

        private void StoreProjectInfo(IFolder projectFolder)
        {
            _projInfo.StoreToDataFolder(projectFolder);
        }

        /// <summary>
        /// The main grid goes into a data-dictionary file and the grid collection into the
        /// "GridDescriptions" subfolder, matching LoadGridDescription.
        /// </summary>
        private void StoreGrid(IFolder projectFolder)
        {
            this.GridDescription.StoreToArchive(projectFolder, "GridDescription.dd");
            this.GridDescriptionCollection.StoreToArchive(projectFolder.SubFolderCreate("GridDescriptions"));
        }

        /// <summary>
        /// Header for every archive this class creates: project ids, current DocumentVersion, no
        /// shadow archive, writable and without password.
        /// </summary>
        public static ArchiveInfo CreateProjectArchiveInfo()
        {
            ArchiveInfo info = new
                ArchiveInfo(Project.ArchiveID, Project.DocumentID);
            info.UseShadowArchive = false;
            info.ReadOnly = false;
            info.PassWordProtected = false;
            info.ArchiveVersion = Project.DocumentVersion;
            return info;
        }

        public static IArchive CreateProjectMemoryArchive()
        {
            ArchiveInfo info = Project.CreateProjectArchiveInfo();
            return ArchiveProvider.Instance.CreateNewMemoryArchive(info);
        }

        /// <summary>
        /// Any existing file at the path is deleted before the new archive is created there.
        /// </summary>
        public static IArchive CreateNewProjectFileArchive(string filename)
        {
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            ArchiveInfo info = CreateProjectArchiveInfo();

            return ArchiveProvider.Instance.CreateNewArchive(filename, info);
        }

        /// <summary>
        /// A fresh archive is built when deleteExist is set, the file is missing, or the file's
        /// version is older than DocumentVersion. For example, a 2.x file saved with deleteExist
        /// false is still rebuilt, and only a current or newer file is opened and overwritten in
        /// place.
        /// </summary>
        private void SaveToArchiveFile(string filename, StorageOptions options, bool deleteExist)
        {
            IArchive archive = null;
            if (deleteExist ||
                !File.Exists(filename) ||
                Project.GetArchiveInfo(filename).ArchiveVersion < Project.DocumentVersion)
            {
                archive = CreateNewProjectFileArchive(filename);
            }
            else
            {
                archive = OpenExistingProjectFileArchive(filename, archive);
            }

            this.StoreToArchive(archive, options);
            archive.Save();
            archive.CloseArchive();
        }

        /// <summary>
        /// A zipped file is unpacked in place first, so the archive is opened on the plain file.
        /// The archive parameter is only overwritten and returned.
        /// </summary>
        private static IArchive OpenExistingProjectFileArchive(string filename, IArchive archive)
        {
            if (TCUtils.IsZipFile(filename))
            {
                TCUtils.UnzipSingleZipfileInplace(filename);
            }

            archive = ArchiveProvider.Instance.OpenExistingArchive(filename, false, false);
            return archive;
        }

        /// <summary>
        /// Returns null and disposes the half-built project when loading fails, so callers never
        /// receive a partly loaded project.
        /// </summary>
        public static Project LoadProject(string fileName)
        {
            Project project = new Project();
            if (!project.Load(fileName))
            {
                project.Dispose();
                return null;
            }

            return project;
        }

        /// <summary>
        /// end selects which point of t is compared. It matches when that point equals either end
        /// point of any BendTube, within OCUtils.EqualPoint's tolerance.
        /// </summary>
        public bool IsConnectedToBendTube(int end, Tube t)
        {
            foreach (BendTube bt in GetTubesOfType<BendTube>())
            {
                if (OCUtils.EqualPoint(t.Point(end), bt.Point(0)) || OCUtils.EqualPoint(t.Point(end), bt.Point(1)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Counts tubes that are user-defined or not straight. An empty project gives 0 == 0 and so
        /// reports true.
        /// </summary>
        public bool OnlyBendedOrUserDefinedTubes
        {
            get
            {
                int cnt = 0;
                foreach (Tube tube in this.Tubes)
                {
                    if (tube.IsUserDefined || !(tube is StraightTube))
                    {
                        cnt++;
                    }
                }

                return (cnt == this.Tubes.Count);
            }
        }

        /// <summary>
        /// Drops reconstruction and hole results on every tube and marks each tube modified, then
        /// marks the project modified, which also clears the hole connectivity cache.
        /// </summary>
        public void ClearAllCalculationCache()
        {
            foreach (Tube tube in this.Tubes)
            {
                tube.ReconstructionResult = null;
                tube.TubeHoles = null;
                tube.InvalidateTube();
                tube.SetModified();
            }

            this.SetModified();
        }

        /// <summary>
        /// Invalidates each tube and raises "TubeInterActiveObjectsChanged" on it, but leaves hole
        /// data and the project's dirty state unchanged.
        /// </summary>
        public void InvalidateAllTubes()
        {
            foreach (Tube tube in this.Tubes)
            {
                tube.InvalidateTube();
                tube.RaiseChanged("TubeInterActiveObjectsChanged");
            }
        }

        public GeometryDataCollection GeometryDataCollection => _geometryDataCollection;

        public CompositeBendedTubeCollection BendedTubes => _bendedTubes;

        public PlateCollection Plates => _plates;

        public TubeCollection Tubes => _tubes;

        public ItemGroups ItemGroups => _itemGroups;

        /// <summary>
        /// The display mode changes and their events run between BeginBulkUpdate and EndBulkUpdate.
        /// The same pattern is used by the selection and amount methods below.
        /// </summary>
        public void SetDisplayMode(Tube[] tubes, int mode)
        {
            this.BeginBulkUpdate();
            foreach (Tube tube in tubes)
            {
                tube.DisplayMode = mode;
                tube.RaiseChanged("TubeVisibleAspectsChanged");
            }

            this.EndBulkUpdate();
        }

        public Tube[] GetAllTubes()
        {
            return this.Tubes.ToArray();
        }

        public int GetTubeIndex(Tube tube)
        {
            return this.Tubes.IndexOf(tube);
        }

        public Tube[] GetAllTubes(Tube[] notThisOne)
        {
            return this.Tubes.GetAllItems(notThisOne).ToArray();
        }

        /// <summary>
        /// The main grid, created in the constructor and used by GetUpVectorForNewTube for new tube
        /// orientation.
        /// </summary>
        public GridDescription GridDescription { get; private set; }

        /// <summary>
        /// Gets or sets a BOOL value that indicates if the project is dirty and needs to be saved
        /// </summary>
        public bool Dirty
        {
            // DirtyFlagChanged is raised only on a real change, so setting the same value again
            // raises no event.
            set
            {
                if (value != this._dirty)
                {
                    this._dirty = value;
                    this.RaiseChanged(EventType.DirtyFlagChanged);
                }
            }
            get
            {
                return this._dirty;
            }
        }

        // Methods
        public override void ReverseAllSelections()
        {
            this.BeginBulkUpdate();
            this.Tubes.ReverseAllSelections();
            this.Plates.ReverseAllSelections();
            this.GeometryDataCollection.ReverseAllSelections();
            this.Dimensions.ReverseAllSelections();
            
            this.EndBulkUpdate();
        }

        /// <summary>
        /// A null sequence is ignored. Otherwise each item's Selected flag is set directly, so
        /// items need not belong to this project's collections.
        /// </summary>
        public void SetSelection(IEnumerable<ModelItem> modelItems, bool selected)
        {
            if (null == modelItems)
            {
                return;
            }

            this.BeginBulkUpdate();
            foreach (ModelItem item in modelItems)
            {
                item.Selected = selected;
            }

            this.EndBulkUpdate();
        }

        public override void SelectAll()
        {

            this.BeginBulkUpdate();
            this.Tubes.SelectAll();
            this.Plates.SelectAll();
            this.GeometryDataCollection.SelectAll();
            this.Dimensions.SelectAll();
            
            this.EndBulkUpdate();

        }

        public override void UnselectAll()
        {
            this.BeginBulkUpdate();
            this.Tubes.UnselectAll();
            this.Plates.UnselectAll();
            this.GeometryDataCollection.UnselectAll();
            this.Dimensions.UnselectAll();
            this.EndBulkUpdate();

        }

        public bool IsValidTubeIndex(int index)
        {
            return this.Tubes.IsValidIndex(index);
        }

        /// <summary>
        /// The up vector for a tube between p1 and p2 comes from the main grid's normal for those
        /// points.
        /// </summary>
        public OCgp_Dir GetUpVectorForNewTube(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return this.GridDescription.GetNormal(p1, p2);
        }

        public Tube GetTubeByIndex(int index)
        {
            return this.Tubes[index];
        }

        public Tube GetTubeById(string id)
        {
            return this.Tubes.GetTubeById(id);
        }

        public Tube GetTubeByProductionName(string productionName)
        {
            return this.Tubes.GetTubeByProductionName(productionName);
        }

        public Tube[] GetUnselectedTubes()
        {
            return this.Tubes.GetUnselectedItems().ToArray();
        }

        public Tube GetFirstSelectedTube()
        {
            return this.Tubes.GetFirstSelectedItem();
        }

        public Tube GetSoleSelectedTube()
        {
            return this.Tubes.GetSoleSelectedItem();
        }

        public Plate GetPlateById(string id)
        {
            return this.Plates.GetPlateById(id);
        }

        public Plate GetPlateByProductionName(string productionName)
        {
            return this.Plates.GetPlateByProductionName(productionName);
        }

        public Plate[] GetVisiblePlates()
        {
            return this.Plates.GetVisibleItems();
        }

        public Tube[] GetVisibleTubes()
        {
            return this.Tubes.GetVisibleItems();
        }

        public Tube[] GetSelectedTubes()
        {
            return this.Tubes.GetSelected().ToArray();
        }

        /// <summary>
        /// Each clone is detached from any project. Unless keepId is set it gets a new GUID, so the
        /// clones can be added next to their originals without id clashes.
        /// </summary>
        public static Tube[] CloneTubes(Tube[] tubes, bool keepId)
        {
            List<Tube> clonedTubes = new List<Tube>();
            foreach (Tube obj in tubes)
            {
                Tube nh = obj.HardClone();
                nh.Project = null;
                if (!keepId)
                {
                    nh.Id = System.Guid.NewGuid().ToString();
                }

                clonedTubes.Add(nh);
            }

            return clonedTubes.ToArray();
        }

        /// <summary>
        /// Selects plates whose thickness matches t within OCUtils.EqualValue and deselects all
        /// others, so the result replaces the previous plate selection.
        /// </summary>
        public void SelectPlatesByThickness(double t)
        {
            this.BeginBulkUpdate();
            foreach (Plate plate in this.Plates)
            {
                plate.Selected = OCUtils.EqualValue(plate.Thickness, t);
            }

            this.EndBulkUpdate();
        }

        /// <summary>
        /// Plates without a material are always deselected. The same replace-the-selection rule
        /// applies as for thickness.
        /// </summary>
        public void SelectPlatesByMaterial(PlateMaterial pm)
        {
            this.BeginBulkUpdate();
            foreach (Plate plate in this.Plates)
            {
                plate.Selected = (null != plate.PlateMaterial && plate.PlateMaterial.SameMaterial(pm));
            }

            this.EndBulkUpdate();
        }

        /// <summary>
        /// Tubes whose material matches p become selected and all others are deselected. Tubes
        /// without material are never selected.
        /// </summary>
        public void SelectTubesByProfile(MaterialDescription p)
        {
            this.BeginBulkUpdate();

            foreach (Tube tube in this.Tubes)
            {
                tube.Selected = (null != tube.MaterialDescription && tube.MaterialDescription.SameMaterial(p));
            }

            this.EndBulkUpdate();
        }

        public void SelectAllDimensions(bool select)
        {
            this.BeginBulkUpdate();
            if (select)
            {
                this.Dimensions.SelectAll();
            }
            else
            {
                this.Dimensions.UnselectAll();
            }

            this.EndBulkUpdate();
        }

        public void SelectAllGeometries(bool select)
        {
            this.BeginBulkUpdate();
            if (select)
            {
                this.GeometryDataCollection.SelectAll();
            }
            else
            {
                this.GeometryDataCollection.UnselectAll();
            }

            this.EndBulkUpdate();
        }

        public void SelectAllPlates(bool select)
        {
            this.BeginBulkUpdate();

            if (select)
            {
                this.Plates.SelectAll();
            }
            else
            {
                this.Plates.UnselectAll();
            }

            this.EndBulkUpdate();
        }

        public void SelectAllTubes(bool select)
        {
            this.BeginBulkUpdate();
            if (select)
            {
                this.Tubes.SelectAll();
            }
            else
            {
                this.Tubes.UnselectAll();
            }

            this.EndBulkUpdate();
        }

        // Properties
        /// <summary>
        /// Gets the number of selected tubes in this project
        /// </summary>
        public int SelectedTubeCount => this.Tubes.SelectedCount;

        /// <summary>
        /// The number of Tubes in this project 
        /// </summary>
        public int TubeCount => this.Tubes.Count;

        /// <summary>
        /// Counted fresh on each access by filtering the plate collection.
        /// </summary>
        public int BendedPlateCount => this.Plates.GetItemsOfType<BendedPlate>().Count;

        /// <summary>
        /// Not persisted in the archive. It is set by Load and only switched temporarily by SaveAs.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Builds "Error in &lt;name&gt; at &lt;now&gt;.tub", where name is the file name without
        /// extension or, for an unsaved project, "Project modified at" plus the last modification
        /// time. For example, Frame.tub gives "Error in Frame at &lt;now&gt;.tub".
        /// </summary>
        public string PanicFileName
        {
            get
            {
                string f = null;
                f = this.FileName;
                if (string.IsNullOrEmpty(f))
                {
                    f = string.Format("Project modified at {0}", TCUtils.DateTimeToSortString(this.LastModificationTime));
                }
                else
                {
                    f = Path.GetFileNameWithoutExtension(FileName);
                }

                f = string.Format("Error in {0} at {1}.tub", f, TCUtils.DateTimeToSortString(DateTime.Now));
                return f;
            }
        }

        /// <summary>
        /// Looks for a thumbnail next to the project file, trying the jpg extension before bmp, and
        /// returns null when neither exists.
        /// </summary>
        public string FileNameOfExistingTumbnail()
        {
            string filename = Path.ChangeExtension(this.FileName, "jpg");
            if (!File.Exists(filename))
            {
                filename = Path.ChangeExtension(this.FileName, "bmp");
                if (!File.Exists(filename))
                {
                    return null;
                }
            }

            return filename;
        }

        public bool HasSelectedTubes()
        {
            return this.Tubes.HasSelectedItems;
        }

        public void RemoveTube(Tube tube)
        {
            this.Tubes.RemoveTube(tube);
        }

        public void AddTube(Tube tube)
        {
            this.Tubes.AddTube(tube);
        }

        public void AddPlate(Plate plate)
        {
            this.Plates.AddPlate(plate);
        }

        public void RemovePlate(Plate plate)
        {
            this.Plates.RemovePlate(plate);
        }

        public void RemoveTubes(IEnumerable<Tube> tubes)
        {
            this.Tubes.RemoveRange(tubes);
        }

        public void AddTubes(IEnumerable<Tube> tubes)
        {
            this.Tubes.AddRange(tubes);
        }

        public void AddBendedTubes(IEnumerable<CompositeBendedTube> bendedTubes)
        {
            this.BendedTubes.AddRange(bendedTubes);
        }

        /// <summary>
        /// "SelectedChanged" reports the whole current selection. Any other non-empty aspect except
        /// the bulk-update and selection aspects sets Dirty. Added, Removed and Shape changes also
        /// call SetModified. Tube and group handling runs before the event is passed to the base
        /// class.
        /// </summary>
        internal override void RaiseChildChanged(ModelItem item, string aspect, object eventData)
        {
            if (aspect == "SelectedChanged")
            {
                object[] items = this.GetSelected().ToArray();
                RaiseObjectsSelected(items);
            }

            // For example, a "TubeSelectChanged" or "BeginBulkUpdate" aspect leaves Dirty alone,
            // while any other named change such as "TubeVisibleAspectsChanged" sets it.
            if (aspect != "EndBulkUpdate" && aspect != "BeginBulkUpdate" &&
                aspect != "SelectedChanged" && !string.IsNullOrEmpty(aspect) && aspect != "TubeSelectChanged")
            {
                this.Dirty = true;
            }

            if (aspect == ModelItemCollection.EventType.Added || aspect == ModelItemCollection.EventType.Removed || aspect == ShapeItem.EventType.Shape)
            {
                this.SetModified();
            }

            HandleTubeItem(item, aspect);
            HandleGroupItem(item, aspect);

            base.RaiseChildChanged(item, aspect, eventData);
        }

        /// <summary>
        /// Adds or removes group membership when a groupable item enters or leaves a collection.
        /// Other aspects are ignored.
        /// </summary>
        private void HandleGroupItem(ModelItem item, string aspect)
        {
            if (item is ItemGroupItem)
            {
                ItemGroupItem tube = (ItemGroupItem)item;
                if (aspect == ModelItemCollection.EventType.Added)
                {
                    HandleGroupItemAdded(tube);
                }
                else if (aspect == ModelItemCollection.EventType.Removed)
                {
                    HandleGroupItemRemoved(tube);
                }
            }
        }

        void HandleGroupItemRemoved(ItemGroupItem groupItem)
        {
            ItemGroup group = _itemGroups.GetGroup(groupItem);
            if (null != group)
            {
                group.RemoveItem(groupItem);
            }
        }

        /// <summary>
        /// A new item goes to the group named by its GroupId. If no such group exists, it goes to
        /// the default group.
        /// </summary>
        private void HandleGroupItemAdded(ItemGroupItem groupItem)
        {
            ItemGroup group = _itemGroups.GetGroupById(groupItem.GroupId);
            if (null != group)
            {
                group.AddItem(groupItem);
            }
            else
            {
                _itemGroups.GetDefaultGroup().AddItem(groupItem);
            }
        } 
        private void HandleTubeItem(ModelItem item, string aspect)
        {
            if (item is Tube)
            {
                Tube tube = (Tube)item;
                if (aspect == ModelItemCollection.EventType.Added)
                {
                    HandleTubeAdded(tube);
                }
                else if (aspect == ModelItemCollection.EventType.Removed)
                {
                    HandleTubeRemoved(tube);
                }
            }
        }

        /// <summary>
        /// Removing a tube clears its back-reference, marks the project modified and raises
        /// TubeRemoved. Adding does the reverse and raises TubeAdded.
        /// </summary>
        private void HandleTubeRemoved(Tube tube)
        {
            tube.Project = null;
            SetModified();
            this.RaiseChanged(EventType.TubeRemoved);
        }

        private void HandleTubeAdded(Tube tube)
        {
            tube.Project = this;
            SetModified();
            this.RaiseChanged(EventType.TubeAdded);
        }

        /// <summary>
        /// Builds one profile entry per distinct material id among tubes that have a material. The
        /// first tube with a given id supplies the Profile. For example, three tubes using
        /// materials A, B and A give two entries, with A's profile taken from the first tube.
        /// </summary>
        public MaterialProfile2D[] GetMatProfilesInProject()
        {

            if (this.Tubes.Count ==0 )
            {
                return new MaterialProfile2D[0];
            }

            Dictionary<string, MaterialProfile2D> list = new Dictionary<string, MaterialProfile2D>();
            foreach (Tube tube in this.Tubes)
            {
                if (tube.MaterialDescription != null)
                {
                    if (!list.ContainsKey(tube.MaterialDescription.Id))
                    {
                        MaterialProfile2D mp = new MaterialProfile2D();
                        mp.MaterialDescription = tube.MaterialDescription;
                        mp.Profile = tube.Profile;
                        list.Add(tube.MaterialDescription.Id, mp);
                    }
                }
            }

            MaterialProfile2D[] ret = new MaterialProfile2D[list.Count];
            list.Values.CopyTo(ret, 0);
            return ret;
        }

        /// <summary>
        /// Distinct plate materials keyed by id, where the first plate with an id wins. Plates
        /// without material are skipped.
        /// </summary>
        public PlateMaterial[] GetPlateMaterialsInProject()
        {
            if (this.Plates.Count == 0)
            {
                return new PlateMaterial[0];
            }

            Dictionary<string, PlateMaterial> list = new Dictionary<string, PlateMaterial>();
            foreach (Plate item in this.Plates)
            {
                if (null != item.PlateMaterial)
                {
                    if (!list.ContainsKey(item.PlateMaterial.Id))
                    {
                        list.Add(item.PlateMaterial.Id, item.PlateMaterial);
                    }
                }
            }

            PlateMaterial[] ret = new PlateMaterial[list.Count];
            list.Values.CopyTo(ret, 0);
            return ret;
        }

        /// <summary>
        /// Thicknesses are rounded to two decimals before de-duplication and then sorted ascending.
        /// For example, 5.004, 5.0 and 3.456 give [3.46, 5.0].
        /// </summary>
        public double[] GetPlateThicknessInProject()
        {
            List<double> thicknesses = new List<double>();
            if (this.Plates.Count == 0)
            {
                return thicknesses.ToArray();
            }

            foreach (Plate plate in this.Plates)
            {
                double d = Math.Round(plate.Thickness, 2);
                if (!thicknesses.Contains(d))
                {
                    thicknesses.Add(d);
                }
            }

            thicknesses.Sort();
            return thicknesses.ToArray();
        }

        /// <summary>
        /// Distinct tube material descriptions keyed by id, where the first tube wins.
        /// </summary>
        public MaterialDescription[] GetProfilesInProject()
        {
            if (_tubes.Count == 0)
            {
                return new MaterialDescription[0];
            }

            Dictionary<string, MaterialDescription> list = new Dictionary<string, MaterialDescription>();
            foreach (Tube item in this.Tubes)
            {
                if (!list.ContainsKey(item.MaterialDescription.Id))
                {
                    list.Add(item.MaterialDescription.Id, item.MaterialDescription);
                }
            }

            MaterialDescription[] ret = new MaterialDescription[list.Count];
            list.Values.CopyTo(ret, 0);
            return ret;
        }

        public Dimensions Dimensions => _dimensions;

        /// <summary>
        /// Sums GetCutLength over the given tubes, whether or not they belong to this project. An
        /// empty array gives 0.
        /// </summary>
        public double GetTotalCutLenght(Tube[] tubes)
        {
            double cutLength = 0.0;
            foreach (Tube tube in tubes)
            {
                cutLength += tube.GetCutLength();
            }

            return cutLength;
        }

        /// <summary>
        /// Setting the value applies it as the visibility of every tube whose material is
        /// user-defined, then raises ShowUserDefinedTubesChanged. The stored value is not
        /// persisted.
        /// </summary>
        public bool ShowUserDefinedTubes
        {
            get
            {
                return _showUserDefinedTubes;
            }

            set
            {
                _showUserDefinedTubes = value;
                foreach (Tube tube in GetUserDefinedTubes())
                {
                    tube.Visible = _showUserDefinedTubes;
                }

                RaiseChanged(EventType.ShowUserDefinedTubesChanged);
            }
        }

        /// <summary>
        /// Filters the tube collection with an is-check, so T may be a tube subclass or an
        /// interface.
        /// </summary>
        public T[] GetTubesOfType<T>() where T : class
        {
            List<T> tubes = new List<T>();
            foreach (Tube t in Tubes)
            {
                if (t is T)
                {
                    tubes.Add(t as T);
                }
            }

            return tubes.ToArray();
        }

        public T[] GetPlatesOfType<T>() where T : class
        {
            List<T> plates = new List<T>();
            foreach (Plate p in Plates)
            {
                if (p is T)
                {
                    plates.Add(p as T);
                }
            }

            return plates.ToArray();
        }

        /// <summary>
        /// Works like GetUserDefinedTubes but returns hard clones, which can be changed without
        /// touching the project's tubes. The scan holds a lock on the tube collection object.
        /// </summary>
        public Tube[] GetUserDefinedTubesClones()
        {
            List<Tube> tubes = new List<Tube>();
            lock (_tubes)
            {
                foreach (Tube tube in this.Tubes)
                {
                    if (tube.MaterialDescription.IsUserDefined)
                    {
                        tubes.Add(tube.HardClone());
                    }
                }
            }
            return tubes.ToArray();
        }

        public Tube[] GetUserDefinedTubes()
        {
            List<Tube> tubes = new List<Tube>();
            lock (_tubes)
            {
                foreach (Tube tube in this.Tubes)
                {
                    if (tube.MaterialDescription.IsUserDefined)
                    {
                        tubes.Add(tube);
                    }
                }
            }
            return tubes.ToArray();
        }

        /// <summary>
        /// A file counts as a project only when both the archive id and the document id match this
        /// class's constants.
        /// </summary>
        public static bool IsCADArchive(ArchiveInfo info)
        {
            if (info.ArchiveID != Project.ArchiveID || info.DocumentID != Project.DocumentID)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A zipped file is unpacked to a temporary file, which is deleted before returning.
        /// Returns null for a missing file or one the archive provider does not recognise.
        /// </summary>
        public static ArchiveInfo GetArchiveInfo(string fileName)
        {
            string filename = fileName;
            ArchiveInfo info = null;
            if (TCUtils.IsZipFile(fileName))
            {
                filename = TCUtils.UnzipSingleZipfileToTempFile(fileName);
            }

            if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
            {
                if (ArchiveProvider.Instance.IsArchive(filename))
                {
                    info = ArchiveProvider.Instance.GetArchiveInfo(filename);
                }
            }

            if (filename != fileName)
            {
                File.Delete(filename);
            }

            return info;
        }

        public static bool IsCADFile(string fileName)
        {
            ArchiveInfo info = GetArchiveInfo(fileName);
            bool bCAD = false;
            if (null != info)
            {
                bCAD = Project.IsCADArchive(info);
            }
            else
            {
                bCAD = false;
            }

            return bCAD;
        }

        /// <summary>
        /// Creates holes only for straight tubes that are not user-defined and have none yet, then
        /// computes their area and length. Returns false if any creation returned null, but
        /// continues with the remaining tubes.
        /// </summary>
        public bool CalculateAllTubeHoles()
        {
            bool success = true;
            foreach (Tube tube in this.Tubes)
            {
                if (null == tube.TubeHoles)
                {
                    if (!tube.IsUserDefined && tube.IsStraightTube)
                    {
                        tube.TubeHoles = TubeHoles.CreateHoles(tube);
                        if (null == tube.TubeHoles)
                        {
                            success = false;
                        }
                        else
                        {
                            tube.TubeHoles.CalculateAreaAndLength();
                        }

                    }
                }
            }

            return success;
        }

        public void SelectTubes(IEnumerable<Tube> tubes, bool selected)
        {
            this.BeginBulkUpdate();
            this.Tubes.SelectItems(tubes, selected);
            this.EndBulkUpdate();
        }

        public void RaiseTubeChanged(Tube tube, string arg)
        {
            tube.RaiseChanged(arg);
        }

        /// <summary>
        /// Selected tubes get iAmount and all others get 0, so unselected tubes end up without an
        /// amount.
        /// </summary>
        public void SetAmount(int iAmount)
        {
            this.BeginBulkUpdate();
            foreach (Tube tube in this.Tubes)
            {
                if (tube.Selected)
                {
                    tube.TubeAmount = iAmount;
                }
                else
                {
                    tube.TubeAmount = 0;
                }

                tube.RaiseChanged("TubeInterActiveObjectsChanged");
            }

            this.EndBulkUpdate();
        }
        public void SetAmountToOneAllTubes()
        {
            this.BeginBulkUpdate();
            foreach (Tube tube in this.Tubes)
            {
                tube.TubeAmount = 1;
                tube.RaiseChanged("TubeVisibleAspectsChanged");
            }

            this.EndBulkUpdate();
        }

        /// <summary>
        /// Only adds tubes with amount 0 to the selection. Nothing is deselected, and no bulk
        /// update brackets the changes.
        /// </summary>
        public void SelectAllNoAmount()
        {
            foreach (Tube tube in this.Tubes)
            {
                if (tube.TubeAmount == 0)
                {
                    tube.Selected = true;
                }
            }
        }

        /// <summary>
        /// Always removes the first tube until the collection is empty, so the loop relies on
        /// RemoveTube actually shrinking the collection.
        /// </summary>
        public void RemoveAllTubes()
        {
            while (Tubes.Count > 0)
            {
                RemoveTube(Tubes[0]);
            }
        }

        /// <summary>
        /// Each bended plate found is removed through RemovePlate, so the usual removal events fire
        /// for it.
        /// </summary>
        public void RemoveBendedPlates()
        {
            foreach (BendedPlate bp in Plates.GetItemsOfType<BendedPlate>())
            {
                RemovePlate(bp);
            }
        }

        public void RemoveAllPlates()
        {
            while (Plates.Count > 0)
            {
                RemovePlate(Plates[0]);
            }
        }

        /// <summary>
        /// Tubes are gathered first and removed afterwards, so the collection is not changed while
        /// it is being enumerated.
        /// </summary>
        public void RemoveAllTubesNoAmount()
        {
            List<Tube> deleteTubes = new List<Tube>();
            foreach (Tube tube in this.Tubes)
            {
                if (tube.TubeAmount == 0)
                {
                    deleteTubes.Add(tube);
                }
            }

            foreach (Tube tube in deleteTubes)
            {
                RemoveTube(tube);
            }
        }

        /// <summary>
        /// The file name without extension, or a translated "unnamed" when no file name is set.
        /// </summary>
        public override string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    return System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(FileName));
                }
                else
                {
                    return TR.Translate("unnamed");
                }
            }
        }

        public bool ContainsFixedTubes()
        {
            foreach (Tube tube in Tubes)
            {
                if (tube is FixedStraightTube)
                {
                    return true;
                }
            }

            return false;
        }

        public void EnsureAllTubeHolesCalculated()
        {
            CalculateAllTubeHoles();
        }

        /// <summary>
        /// Gathers selected shape items from tubes, plates and geometry. Dimensions are not
        /// included.
        /// </summary>
        public List<ShapeItem> CollectSelectedShapeItems()
        {
            List<ShapeItem> itemgroup = new List<ShapeItem>();
            this.CollectSelectedShapeItems(itemgroup);
            return itemgroup;
        }

        public override void CollectSelectedShapeItems(List<ShapeItem> l)
        {
            _tubes.CollectSelectedShapeItems(l);
            _plates.CollectSelectedShapeItems(l);
            _geometryDataCollection.CollectSelectedShapeItems(l);
        }

        /// <summary>
        /// Each item is routed to its matching collection by GetCollectionForItem, so tubes, plates
        /// and geometry can be mixed in one call.
        /// </summary>
        public void RemoveItems(IEnumerable<ModelItem> items)
        {
            foreach (ModelItem item in items)
            {
                GetCollectionForItem(item).Remove(item);
            }
        }

        public void AddItem(ModelItem item)
        {
            GetCollectionForItem(item).Add(item);
        }

        public void RemoveItem(ModelItem item)
        {
            GetCollectionForItem(item).Remove(item);
        }

        public void AddItems(IEnumerable<ModelItem> items)
        {
            foreach (ModelItem item in items)
            {
                GetCollectionForItem(item).Add(item);
            }
        }

        /// <summary>
        /// Only tubes, plates and geometry are routed. Any other type, dimensions included, throws.
        /// </summary>
        private ModelItemCollection GetCollectionForItem(ModelItem i)
        {
            if (i is Tube)
            {
                return _tubes;
            }

            if (i is Plate)
            {
                return _plates;
            }

            if (i is GeometryData)
            {
                return GeometryDataCollection;
            }

            throw new Exception("Illegal type: " + i.ToString());
        }

        public bool HasFileName => !string.IsNullOrEmpty(FileName);

        /// <summary>
        /// Searches tubes, then plates, then geometry, and returns the first match that is an
        /// ItemGroupItem, or null.
        /// </summary>
        internal ItemGroupItem GetItemById(string id)
        {
            ItemGroupItem item = null;
            item = Tubes.LookupItem(id) as ItemGroupItem;
            if (null != item)
            {
                return item;
            }            

            item = Plates.LookupItem(id) as ItemGroupItem;
            if (null != item)
            {
                return item;
            }

            item = GeometryDataCollection.LookupItem(id) as ItemGroupItem;

            return item;
        }

        /// <summary>
        /// Tubes are matched by material id only.
        /// </summary>
        public Tube[] GetTubesByProfile(MaterialDescription p)
        {
            List<Tube> tubes = new List<Tube>();

            foreach (Tube t in Tubes)
            {
                if (t.MaterialDescription.Id == p.Id)
                {
                    tubes.Add(t);
                }
            }

            return tubes.ToArray();
        }

        /// <summary>
        /// Answers from the profile list cached by the last store, so a material added since then
        /// is not found, and the result is null before any store.
        /// </summary>
        public MaterialProfile2D GetProfileByMaterialID(string id)
        {
            return FindMaterialByID(id);
        }

        private MaterialProfile2D FindMaterialByID(string id)
        {
            if (null != _profilesInProject)
            {
                foreach (MaterialProfile2D mp2d in _profilesInProject)
                {
                    if (mp2d.MaterialDescription.Id == id)
                    {
                        return mp2d;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only adds bended plates to the selection. Other plates keep their current state.
        /// </summary>
        public void SelectAllBendedPlates()
        {
            foreach (Plate plate in Plates)
            {
                if (plate is BendedPlate)
                {
                    plate.Selected = true;
                }
            }
        }

        public bool ContainsFlatPlates()
        {
            return Plates.GetItemsOfType<FlatPlate>().Count > 0;
        }

        public bool ContainsBendedPlates()
        {
            return Plates.GetItemsOfType<BendedPlate>().Count > 0;
        }

        public bool ContainsBendedPlatesNotOrderAsFlatPlate()
        {
            return Plates.GetItemsOfType<BendedPlate>().Any(bendedPlate => !bendedPlate.OrderAsFlatPlate);
        }

        public bool ContainsTubes()
        {
            return Tubes.Count > 0;
        }

        public void AddPlates(IEnumerable<Plate> plates)
        {
            foreach (Plate plate in plates)
            {
                AddPlate(plate);
            }
        }

        /// <summary>
        /// Walks groups in order and yields their items lazily, so the groups are read while the
        /// caller enumerates.
        /// </summary>
        public IEnumerable<ItemGroupItem> GetAllItemGroupItems()
        {
            foreach (ItemGroup g in ItemGroups)
            {
                foreach (ItemGroupItem i in g.Items)
                {
                    yield return i;
                }
            }
        }

        /// <summary>
        /// Numbers groups from 1 and, within each group, only its plates and tubes from 1. For
        /// example, quote "Q7" names the second group "Q7-2" and its third plate or tube "Q7-2-3".
        /// Geometry items get no production name.
        /// </summary>
        public void SetProductionNames(string quoteId)
        {
            int lineIndex = 1;
            
            foreach (ItemGroup g in ItemGroups)
            {
                g.ProductionName = String.Format("{0}-{1}",quoteId, lineIndex);
                int partIndex = 1;
                foreach (ItemGroupItem i in g.Items.Where(i=>(i is Plate || i is Tube)))
                {
                    i.ProductionName = String.Format("{0}-{1}-{2}", quoteId, lineIndex, partIndex);
                    partIndex++;
                }

                lineIndex++;
            }

        }

        /// <summary>
        /// Repeats the numbering of SetProductionNames: lineIndexSearch picks the group and
        /// partIndexSearch the plate or tube within it, both starting at 1. Returns null when
        /// either index is out of range.
        /// </summary>
        public ItemGroupItem  GetItemGroupItemByIndexes(int lineIndexSearch, int partIndexSearch)
        {
            int lineIndex = 1;
            foreach (ItemGroup g in ItemGroups)
            {
                int partIndex = 1;
                foreach (ItemGroupItem i in g.Items.Where(i => (i is Plate || i is Tube)))
                {
                    if (lineIndex == lineIndexSearch && partIndex == partIndexSearch)
                    {
                        return i;
                    }
                    partIndex++;
                }
                lineIndex++;
            }

            return null;
        }

        public void AddGeomtries(List<GeometryData> geometries)
        {
            GeometryDataCollection.AddRange(geometries);
        }
    }
}
