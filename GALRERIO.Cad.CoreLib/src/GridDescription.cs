/*
 * Holds the size, spacing, visibility and orientation of a grid plane, and answers geometric
 * questions against it. The orientation is a base coordinate system (AX3), three rotation angles
 * in degrees applied on top of it, and an offset along the base normal. The rotated plane, the
 * offset axis and the two plane objects built from it are computed lazily and kept in a private
 * cash object, which the AX3, rotation and offset setters empty. Property setters raise
 * PropertyChanged followed by GridChanged, while bulk resets raise one change with an empty
 * property name. State is saved to a versioned data dictionary in an archive folder; Serialize
 * wraps that archive in a binary stream, and CopyFrom and Clone copy state by round-tripping
 * through that stream.
 */
using System;
using System.IO;
using System.ComponentModel;
using GALRERIO.Cad.Utils;


using BELTETRA.OCDotNet;
using WindMill.Archive;
using WindMill.StructStorage;
using GALRERIO.Cad.CCUtils;




namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// this class describes the sizes and appearance of a grid plane
    /// </summary>
    public class GridDescription : INotifyPropertyChanged
    {
        /// <summary>
        /// Bounds used only by the XSize and YSize setters to clamp input. ResetGrid and
        /// LoadFromArchive write the fields directly and do not apply them.
        /// </summary>
        public static double cMinimumGridSize = 1e-3;
        public static double cMaximumGridSize = 1e6;
        public static double cDefaultGridSize = 5000;

        /// <summary>
        /// Bounds used only by the XStep and YStep setters to clamp input. As with the size bounds,
        /// loading and resetting do not apply them.
        /// </summary>
        public static double cMinimumGridStep = 1e-4;
        public static double cMaximumGridStep = 1e6;
        public static double cDefaultGridStep = 100;

        /// <summary>
        /// Base coordinate system of the grid before rotation and offset. Write it through AX3 so
        /// the cached derived planes are emptied.
        /// </summary>
        private OCgp_Ax3 _ax = new OCgp_Ax3();

        double _XSize = cDefaultGridSize;
        double _YSize = cDefaultGridSize;
        double _XStep = cDefaultGridStep;
        double _YStep = cDefaultGridStep;

        /// <summary>
        /// Persisted and exposed through OriginX and OriginY. The location of the base system is
        /// taken from _origin3d instead.
        /// </summary>
        double _OriginX = 0;
        double _OriginY = 0;
        /// <summary>
        /// Angles in degrees. Plane and Axis convert them to radians when rotating the base system.
        /// </summary>
        double _RotationX = 0;
        double _RotationY = 0;
        double _RotationZ = 0;
        /// <summary>
        /// Set to 100 by ResetGrid. When an archive has no "_ArrowSize" entry it falls back to the
        /// loaded X step.
        /// </summary>
        double _ArrowSize;

        double _Rotation = 0;
        /// <summary>
        /// Distance along the base normal. Only Axis applies it, and so do PlaneWithOffset and
        /// GeoPlane, which are built from Axis; Plane ignores it.
        /// </summary>
        double _Offset = 0;

        bool _visible = true;
        bool _showProjectionOfConstruction;
        bool _showAxis = true;
        bool _showLines = true;

        /// <summary>
        /// Location used by the Origin3d setter to rebuild AX3. The SetPlane overloads change AX3's
        /// location without writing this field, so the two can differ until Origin3d is set again.
        /// </summary>
        OCgp_Pnt _origin3d;
        /// <summary>
        /// Neither grid type nor draw mode is written by StoreToArchive, so they keep their enum
        /// defaults after a load or clone.
        /// </summary>
        OCAspect_GridType _gridType;
        OCAspect_GridDrawMode _drawMode;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised after every PropertyChanged raise, and on its own by ResetRotation.
        /// </summary>
        public event EventHandler GridChanged;

        /// <summary>
        /// Holds geometry derived from AX3, the rotations and the offset. A null member means it
        /// has to be rebuilt. The members depend on each other: planeWithOffset is built from
        /// axisWithOffset, and geoPlaneWithOffset from planeWithOffset. Clear therefore empties all
        /// four at once so they never mix old and new values.
        /// </summary>
        private class PlaneCash
        {

            public OCgp_Ax3 plane;
            public OCgp_Pln planeWithOffset;
            public OCGeom_Plane geoPlaneWithOffset;
            public OCgp_Ax3 axisWithOffset;

            public void Clear()
            {
                plane = null;
                planeWithOffset = null;
                geoPlaneWithOffset = null;
                axisWithOffset = null;
            }
        };
        PlaneCash cash = new PlaneCash();



        #region constructors

        /// <summary>
        /// AX3 is first set here to an XY system at the origin, then ResetGrid sets the same system
        /// again together with the default sizes and steps.
        /// </summary>
        public GridDescription()
        {
            _showProjectionOfConstruction = false;
            _origin3d = new OCgp_Pnt(0, 0, 0);
            AX3 = new OCgp_Ax3(_origin3d, new OCgp_Dir(0, 0, 1));


            // The default name also becomes the dictionary name that Serialize stores under.
            Name = "GridDescription";

            ResetGrid();
        }

        /// <summary>
        /// Each rotation setter raises its own change events only if its value actually changes.
        /// GridChanged is then raised once more even when all three angles were already zero.
        /// </summary>
        public void ResetRotation()
        {
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            cash.Clear();
            RaiseGridChanged();

        }
        #endregion
        #region properties

        [GALRERIOCadDescription("Name of the grid")]
        [GALRERIOCadDisplayName("Name")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        [ReadOnly(true)]
        public string Name { get; set; }
        #endregion

        #region public methods

        /// <summary>
        /// Fields are written directly, so no per-property events fire. A single PropertyChanged
        /// with an empty name then signals that every property may have changed. Visibility flags,
        /// Name, OriginX/OriginY, grid type and draw mode keep their current values. The cache is
        /// emptied by the AX3 setter.
        /// </summary>
        public void ResetGrid()
        {
            _XSize = cDefaultGridSize;
            _YSize = cDefaultGridSize;
            _XStep = cDefaultGridStep;
            _YStep = cDefaultGridStep;

            _RotationX = 0;
            _RotationY = 0;
            _RotationZ = 0;

            _Offset = 0;
            _ArrowSize = 100;

            _origin3d = new OCgp_Pnt(0, 0, 0);
            AX3 = new OCgp_Ax3(_origin3d, new OCgp_Dir(0, 0, 1));

            RaisePropertyChanged("");
        }

        /// <summary>
        /// Keeps the offset and AX3. The cache must be emptied explicitly because the fields are
        /// written without going through their setters.
        /// </summary>
        public void ResetGridAngles()
        {
            _RotationX = 0;
            _RotationY = 0;
            _RotationZ = 0;
            cash.Clear();

            RaisePropertyChanged("");
        }


        /// <summary>
        /// Same as ResetGridAngles, but also returns the plane to zero offset.
        /// </summary>
        public void ResetGridAnglesAndOffset()
        {
            _RotationX = 0;
            _RotationY = 0;
            _RotationZ = 0;
            _Offset = 0;
            cash.Clear();

            RaisePropertyChanged("");
        }


        /// <summary>
        /// Goes through Origin3d, so the normal and X direction of the base system are kept and
        /// change events are raised.
        /// </summary>
        public void ResetOrigin()
        {
            Origin3d = OCgp.Origin();
        }

        /// <summary>
        /// Writes every persisted field under a key equal to its field name into a version 2.0
        /// dictionary. LoadFromArchive reads the same keys and uses the major version to decide
        /// whether "_basePlane" is present.
        /// </summary>
        public void StoreToArchive(IFolder folder, string dictionaryName)
        {
            DataDictionary dict = new DataDictionary(new Version(2, 0));
            dict.AddValue("_OriginX", _OriginX);
            dict.AddValue("_OriginY", _OriginY);

            dict.AddValue("_XSize", _XSize);
            dict.AddValue("_YSize", _YSize);
            dict.AddValue("_XStep", _XStep);
            dict.AddValue("_YStep", _YStep);

            dict.AddValue("_RotationX", _RotationX);
            dict.AddValue("_RotationY", _RotationY);
            dict.AddValue("_RotationZ", _RotationZ);

            dict.AddValue("_Offset", _Offset);
            dict.AddValue("_visible", _visible);
            dict.AddValue("_showProjectionOfConstruction", _showProjectionOfConstruction);
            dict.AddValue("_showLines", _showLines);

            // The origin is stored as three separate doubles, because LoadFromArchive rebuilds the
            // point from these keys.
            dict.AddValue("_origin3d.X", _origin3d.X());
            dict.AddValue("_origin3d.Y", _origin3d.Y());
            dict.AddValue("_origin3d.Z", _origin3d.Z());

            dict.AddValue("_ArrowSize", _ArrowSize);
            dict.AddValue("_showAxis", _showAxis);

            dict.AddValue("Name", Name);

            // The full base system, including its X direction, is stored here. Version 1
            // dictionaries lack this entry, which is why the dictionary is created with version
            // 2.0 above.
            OCSerialize.AddAx3ToDataDicTionary(dict, "_basePlane", AX3);

            folder.StoreDataDictionary(dictionaryName, dict);
        }

        /// <summary>
        /// If the dictionary is missing, the grid is reset to defaults instead. Name, the
        /// rotations, _showAxis and _ArrowSize are read only when present; every other key is read
        /// without a check. On a successful load no change event is raised, so callers such as
        /// CopyFrom raise one themselves.
        /// </summary>
        public void LoadFromArchive(IFolder folder, string dictionaryName)
        {
            if (folder.FileExist(dictionaryName))
            {
                DataDictionary dataDic = folder.LoadDataDictionary(dictionaryName);

                _OriginX = dataDic.GetDouble("_OriginX");
                _OriginY = dataDic.GetDouble("_OriginY");
                _XSize = dataDic.GetDouble("_XSize");
                _YSize = dataDic.GetDouble("_YSize");
                _XStep = dataDic.GetDouble("_XStep");
                _YStep = dataDic.GetDouble("_YStep");

                // Angles are zeroed first so a dictionary without rotations loads an unrotated
                // plane instead of keeping the previous angles.
                _RotationX = 0;
                _RotationY = 0;
                _RotationZ = 0;
                if (dataDic.Contains("Name"))
                {
                    Name = dataDic.GetString("Name");
                }

                // Only "_RotationX" is tested. StoreToArchive writes all three angles together, so
                // the other two are read on the assumption that they are present too.
                if (dataDic.Contains("_RotationX"))
                {
                    _RotationX = dataDic.GetDouble("_RotationX");
                    _RotationY = dataDic.GetDouble("_RotationY");
                    _RotationZ = dataDic.GetDouble("_RotationZ");
                }

                if (dataDic.Contains("_showAxis"))
                {
                    _showAxis = dataDic.GetBoolean("_showAxis");
                }
                _Offset = dataDic.GetDouble("_Offset");

                _visible = dataDic.GetBoolean("_visible");
                _showProjectionOfConstruction = dataDic.GetBoolean("_showProjectionOfConstruction");
                _showLines = dataDic.GetBoolean("_showLines");

                // For example, a dictionary with an X step of 250 and no "_ArrowSize" entry loads
                // an arrow size of 250.
                _ArrowSize = _XStep;
                if (dataDic.Contains("_ArrowSize"))
                {
                    _ArrowSize = dataDic.GetDouble("_ArrowSize");
                }

                double x = dataDic.GetDouble("_origin3d.X");
                double y = dataDic.GetDouble("_origin3d.Y");
                double z = dataDic.GetDouble("_origin3d.Z");
                _origin3d = new OCgp_Pnt(x, y, z);


                // StoreToArchive writes major version 2. Older dictionaries get a base system at
                // the stored origin with a Z normal and a default X direction.
                if (dataDic.Version.Major >= 2)
                {
                    AX3 = OCSerialize.GetAx3FromDataDicTionary(dataDic, "_basePlane");
                }
                else
                {
                    AX3 = new OCgp_Ax3(_origin3d, new OCgp_Dir(0, 0, 1));
                }

            }
            else
            {
                ResetGrid();

            }
            // Emptying the cache here means Plane, Axis and the offset planes are rebuilt from the
            // loaded values on their next use, whichever branch ran.
            cash.Clear();


        }

        /// <summary>
        /// Copies by writing org to a stream and reading it back. The dictionary name travels
        /// inside the stream, so the read matches the write, and this grid takes org's stored Name.
        /// </summary>
        public void CopyFrom(GridDescription org)
        {
            MemoryStream stream = new MemoryStream();
            org.Serialize(stream);
            // Serialize leaves the position at the end of the data. Without this rewind the reader
            // would start at the end of the stream and find nothing to read.
            stream.Position = 0;
            this.DeSerialize(stream);
            // Needed because LoadFromArchive raises no event.
            RaiseChangedEvent();
        }


        /// <summary>
        /// The new instance starts from constructor defaults, which DeSerialize then overwrites
        /// with this grid's state. Grid type and draw mode are not copied.
        /// </summary>
        public GridDescription Clone()
        {
            MemoryStream stream = new MemoryStream();
            this.Serialize(stream);
            GridDescription clone = new GridDescription();

            stream.Position = 0;
            clone.DeSerialize(stream);

            return clone;
        }


        public void SetOrigin(double x, double y, double z)
        {
            Origin3d = new OCgp_Pnt(x, y, z);
        }

        /// <summary>
        /// Stream layout: an int32 format version (1), Name as a length-prefixed string, an int32
        /// byte count, then the archive bytes. The dictionary inside the archive is stored under
        /// Name.
        /// </summary>
        public void Serialize(Stream stream)
        {
            ArchiveInfo archiveInfo = new ArchiveInfo();
            archiveInfo.ArchiveID = "TubeCad";
            archiveInfo.DocumentID = "GALRERIO.Cad.GridDescription";

            IArchive archive = ArchiveProvider.Instance.CreateNewMemoryArchive(archiveInfo);

            StoreToArchive(archive.RootFolder, Name);

            // The bytes are taken before the archive is closed. The writer below is not disposed,
            // so the caller's stream stays open for rewinding.
            byte[] arr = archive.ToArray();
            archive.CloseArchive();

            BinaryWriter writer = new BinaryWriter(stream);

            // This stream version is independent of the dictionary's 2.0 version. DeSerialize
            // reads it but does not branch on it.
            int version = 1;
            writer.Write(version);
            writer.Write(Name);
            writer.Write(arr.Length);
            writer.Write(arr);

        }

        /// <summary>
        /// Reads the fields in the same order Serialize wrote them. The dictionary name comes from
        /// the stream, not from this.Name, and Name is then replaced by the archived value when the
        /// dictionary contains one.
        /// </summary>
        public void DeSerialize(System.IO.Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            int version = reader.ReadInt32();
            string _Name = reader.ReadString();
            int numbytes = reader.ReadInt32();
            byte[] data = reader.ReadBytes(numbytes);

            IArchive archive = ArchiveProvider.Instance.OpenExistingArchive(data);
            LoadFromArchive(archive.RootFolder, _Name);
            archive.CloseArchive();
        }



        #endregion

        #region private methods
        private void RaiseChangedEvent()
        {
            RaisePropertyChanged("");

        }

        /// <summary>
        /// Builds a direction from the two points with OCUtils.GetDir and picks a normal to it, as
        /// in the overload below.
        /// </summary>
        public OCgp_Dir GetNormal(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            return GetNormal(OCUtils.GetDir(p1, p2));
        }

        /// <summary>
        /// Returns a direction perpendicular to vec, using 0.01 as the IsNormal angular tolerance.
        /// It tries the rotated plane's normal first, then global X, Y and Z. With an XY plane, vec
        /// (1,0,0) yields the plane normal Z, and vec (0,0,1) yields X. If none of these is
        /// perpendicular, global Z crossed with vec is returned; for vec along (1,1,1) that is
        /// about (-0.707,0.707,0).
        /// </summary>
        public OCgp_Dir GetNormal(OCgp_Dir vec)
        {
            OCgp_Ax3 ax3 = Plane;
            if (ax3.Direction().IsNormal(vec, 0.01))
                return ax3.Direction();
            else if (OCgp.DX().IsNormal(vec, 0.01))
                return OCgp.DX();
            else if (OCgp.DY().IsNormal(vec, 0.01))
                return OCgp.DY();
            else if (OCgp.DZ().IsNormal(vec, 0.01))
                return OCgp.DZ();
            else
                return OCgp.DZ().Crossed(vec);
        }

        /// <summary>
        /// Changes the base location and keeps the normal and X direction.
        /// </summary>
        [Browsable(false)]
        public OCgp_Pnt Origin3d
        {
            get
            {
                return _origin3d;
            }
            set
            {
                // The cast to object makes this a reference null check that skips any overloaded
                // equality. A null value is ignored silently and raises no event.
                if ((object)value != null)
                {
                    _origin3d = value;
                    AX3 = new OCgp_Ax3(_origin3d, AX3.Direction(), AX3.XDirection());
                    RaiseChangedEvent();
                }
            }
        }

        /// <summary>
        /// Builds a new system from the argument's location and directions rather than storing the
        /// argument itself. The rotation angles still apply on top, and _origin3d is not updated.
        /// </summary>
        public void SetPlane(OCgp_Ax3 ax3)
        {
            AX3 = new OCgp_Ax3(ax3.Location(), ax3.Direction(), ax3.XDirection());
            RaiseChangedEvent();
        }

        /// <summary>
        /// The X direction is chosen by the OCgp_Ax3 constructor from the normal. Rotations and
        /// offset are kept.
        /// </summary>
        public void SetPlane(OCgp_Pnt org, OCgp_Dir dir)
        {
            AX3 = new OCgp_Ax3(org, dir);
            RaiseChangedEvent();
        }

        [GALRERIOCadDescription("Set visibility of axis on the gridplane")]
        [GALRERIOCadDisplayName("Axis Visible")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Visibility")]
        public bool ShowAxis
        {
            get
            {
                return _showAxis;
            }
            set
            {
                if (_showAxis != value)
                {
                    _showAxis = value;
                    RaisePropertyChanged("ShowAxis");
                }
            }
        }

        /// <summary>
        /// Coincident points, or collinear ones where the two edge directions are parallel, leave
        /// the plane unchanged and raise no event. Otherwise the origin is p1 and the normal is
        /// (p2-p1)×(p3-p2). For example, p1 (0,0,0), p2 (1,0,0) and p3 (1,1,0) give a normal of
        /// (0,0,1).
        /// </summary>
        public void SetPlane(OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Pnt p3)
        {
            if (OCUtils.EqualPoint(p1, p2) || OCUtils.EqualPoint(p2, p3) || OCUtils.EqualPoint(p3, p1))
                return;


            OCgp_Dir dir1 = new OCgp_Dir(p2.XYZ().Subtracted(p1.XYZ()));
            OCgp_Dir dir2 = new OCgp_Dir(p3.XYZ().Subtracted(p2.XYZ()));

            if (!OCUtils.IsParallel(dir1, dir2))
            {
                OCgp_Dir Z = dir1.Crossed(dir2);
                AX3 = new OCgp_Ax3(p1, Z);
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Resets the base normal to global Z at the current location and encodes the orientation
        /// in the rotation angles instead. The angle fields are written after the AX3 setter has
        /// already emptied the cache, and nothing rebuilds it in between.
        /// </summary>
        public void SetPlaneXY()
        {
            AX3 = new OCgp_Ax3(AX3.Location(), OCgp.DZ());
            _RotationX = 0;
            _RotationY = 0;
            _RotationZ = 0;
            RaiseChangedEvent();
        }

        /// <summary>
        /// A 90 degree turn about the base Y axis tilts the normal from Z to X, giving a YZ plane.
        /// </summary>
        public void SetPlaneYZ()
        {
            AX3 = new OCgp_Ax3(AX3.Location(), OCgp.DZ());
            _RotationX = 0;
            _RotationY = 90;
            _RotationZ = 0;
            RaiseChangedEvent();
        }

        /// <summary>
        /// A -90 degree turn about the base X axis tilts the normal from Z to Y, giving a ZX plane.
        /// </summary>
        public void SetPlaneZX()
        {
            AX3 = new OCgp_Ax3(AX3.Location(), OCgp.DZ());
            _RotationX = -90;
            _RotationY = 0;
            _RotationZ = 0;
            RaiseChangedEvent();
        }


        /// <summary>
        /// The setter only empties the cache and raises no event. Public callers raise the change
        /// themselves afterwards.
        /// </summary>
        public OCgp_Ax3 AX3
        {
            get
            {
                return _ax;
            }
            set
            {
                _ax = value;
                cash.Clear();
            }
        }


        /// <summary>
        /// Rotates the base system in turn about its own X, Y and Z axes through the base location.
        /// All three axes are taken from the unrotated AX3, not from the system after earlier
        /// turns. Degrees are converted to radians first, so 90 becomes π/2. The offset is not
        /// applied here.
        /// </summary>
        [Browsable(false)]
        public OCgp_Ax3 Plane
        {
            get
            {
                if ((object)cash.plane == null)
                {
                    OCgp_Ax3 ax = AX3;
                    ax = ax.Rotated(new OCgp_Ax1(AX3.Location(), AX3.XDirection()), _RotationX * Math.PI / 180.0);
                    ax = ax.Rotated(new OCgp_Ax1(AX3.Location(), AX3.YDirection()), _RotationY * Math.PI / 180.0);
                    ax = ax.Rotated(new OCgp_Ax1(AX3.Location(), AX3.Direction()), _RotationZ * Math.PI / 180.0);
                    cash.plane = ax;
                }
                return cash.plane;
            }
        }

        /// <summary>
        /// Translates the base system by the offset along its normal, then applies the same three
        /// rotations about axes through the unmoved base location, so the offset point turns with
        /// the plane. With base XY at the origin, an offset of 10 and a Y rotation of 90, the
        /// location ends at (10,0,0) with an X normal.
        /// </summary>
        public OCgp_Ax3 Axis
        {
            get
            {
                if ((object)cash.axisWithOffset == null)
                {
                    OCgp_Ax3 ax = AX3;
                    // Offsets of 0.001 or less in magnitude are treated as zero.
                    if (Math.Abs(_Offset) > 0.001)
                    {
                        OCgp_Vec vec = new OCgp_Vec(AX3.Direction().XYZ().Multiplied(_Offset));
                        ax = AX3.Translated(vec);
                    }

                    ax = ax.Rotated(new OCgp_Ax1(AX3.Location(), AX3.XDirection()), _RotationX * Math.PI / 180.0);
                    ax = ax.Rotated(new OCgp_Ax1(AX3.Location(), AX3.YDirection()), _RotationY * Math.PI / 180.0);
                    ax = ax.Rotated(new OCgp_Ax1(AX3.Location(), AX3.Direction()), _RotationZ * Math.PI / 180.0);

                    cash.axisWithOffset = ax;
                }
                return cash.axisWithOffset;
            }
        }

        /// <summary>
        /// First link in the chain Axis → PlaneWithOffset → GeoPlane. Each level is cached, and all
        /// three are emptied together.
        /// </summary>
        public OCgp_Pln PlaneWithOffset
        {
            get
            {
                if ((object)cash.planeWithOffset == null)
                {
                    cash.planeWithOffset = new OCgp_Pln(Axis);
                }
                return cash.planeWithOffset;
            }
        }

        /// <summary>
        /// The offset, rotated plane that the intersection, projection and conversion methods below
        /// work against.
        /// </summary>
        public OCGeom_Plane GeoPlane
        {
            get
            {
                if ((object)cash.geoPlaneWithOffset == null)
                {
                    cash.geoPlaneWithOffset = new OCGeom_Plane(PlaneWithOffset);
                }
                return cash.geoPlaneWithOffset;
            }
        }


        [GALRERIOCadDescription("Set visibility of the grid plane")]
        [GALRERIOCadDisplayName("Visible")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Visibility")]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RaisePropertyChanged("Visible");
                }
            }
        }


        [GALRERIOCadDescription("Set the arrow size")]
        [GALRERIOCadDisplayName("Arrow size")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double ArrowSize
        {
            get
            {
                return _ArrowSize;
            }
            set
            {
                if (_ArrowSize != value)
                {
                    _ArrowSize = value;
                    RaisePropertyChanged("ArrowSize");
                }
            }
        }


        /// <summary>
        /// Both events fire in this order. An empty propName means all properties may have changed.
        /// </summary>
        private void RaisePropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
            if (GridChanged != null)
            {
                GridChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises only GridChanged, for changes whose individual property events were already
        /// raised.
        /// </summary>
        private void RaiseGridChanged()
        {
            if (GridChanged != null)
            {
                GridChanged(this, EventArgs.Empty);
            }
        }




        [GALRERIOCadDescription("Show projection of construction")]
        [GALRERIOCadDisplayName("Show projection of construction")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Visibility")]
        public bool ShowProjectionOfConstruction
        {
            get
            {
                return _showProjectionOfConstruction;
            }
            set
            {
                if (_showProjectionOfConstruction != value)
                {
                    _showProjectionOfConstruction = value;
                    RaisePropertyChanged("ShowProjectionOfConstruction");
                }
            }
        }


        [GALRERIOCadDescription("The offset of the plane")]
        [GALRERIOCadDisplayName("The offset of the plane")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double Offset
        {
            get
            {
                return _Offset;
            }
            set
            {
                // EqualValue compares with a tolerance, so a new value within that tolerance of
                // the old one is ignored and raises no event.
                if (!OCUtils.EqualValue(_Offset, value))
                {
                    _Offset = value;
                    cash.Clear();
                    RaisePropertyChanged("Offset");
                }

            }
        }

        [Browsable(false)]
        [GALRERIOCadDisplayName("OriginX")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double OriginX
        {
            get
            {
                return _OriginX;
            }
            set
            {
                if (!OCUtils.EqualValue(_OriginX, value))
                {
                    _OriginX = value;
                    RaisePropertyChanged("OriginX");
                }
            }
        }

        [Browsable(false)]
        [GALRERIOCadDisplayName("OriginY")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double OriginY
        {
            get
            {
                return _OriginY;
            }
            set
            {
                if (!OCUtils.EqualValue(_OriginY, value))
                {
                    _OriginY = value;
                    RaisePropertyChanged("OriginY");
                }
            }
        }

        [GALRERIOCadDescription("The size of the plane in Y Direction")]
        [GALRERIOCadDisplayName("X Size")]
        [GALRERIOCadCategory("Grid properties")]
        [GALRERIOCadBrouwsable]
        public double XSize
        {
            get
            {
                return _XSize;
            }
            set
            {
                // The change test runs on the unclamped value, so requesting 2e7 while already at
                // 1e6 still raises an event. Values below 1e-3, such as 0, become 1e-3, and values
                // above 1e6 become 1e6.
                if (!OCUtils.EqualValue(_XSize, value))
                {
                    _XSize = value;
                    if (_XSize < cMinimumGridSize)
                    {
                        _XSize = cMinimumGridSize;
                    }
                    else if (_XSize > cMaximumGridSize)
                    {
                        _XSize = cMaximumGridSize;
                    }
                    RaisePropertyChanged("XSize");
                }
            }
        }
        [GALRERIOCadDescription("The size of the plane in Y Direction")]
        [GALRERIOCadDisplayName("Y Size")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double YSize
        {
            get
            {
                return _YSize;
            }
            set
            {
                // Clamped like XSize: a value of -5 becomes 1e-3.
                if (!OCUtils.EqualValue(_YSize, value))
                {
                    _YSize = value;
                    if (_YSize < cMinimumGridSize)
                    {
                        _YSize = cMinimumGridSize;
                    }
                    else if (_YSize > cMaximumGridSize)
                    {
                        _YSize = cMaximumGridSize;
                    }
                    RaisePropertyChanged("YSize");
                }
            }
        }

        [GALRERIOCadDescription("Step size in X Direction")]
        [GALRERIOCadDisplayName("Step size in X")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double XStep
        {
            get
            {
                return _XStep;
            }
            set
            {
                // Values below 1e-4 become 1e-4, and values above 1e6 become 1e6. For example, 0
                // becomes 1e-4.
                if (!OCUtils.EqualValue(_XStep, value))
                {
                    _XStep = value;
                    if (_XStep < cMinimumGridStep)
                    {
                        _XStep = cMinimumGridStep;
                    }
                    else if (_XStep > cMaximumGridStep)
                    {
                        _XStep = cMaximumGridStep;
                    }
                    RaisePropertyChanged("XStep");
                }
            }
        }
        [GALRERIOCadDescription("Step size in Y Direction")]
        [GALRERIOCadDisplayName("Step size in Y")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double YStep
        {
            get
            {
                return _YStep;
            }
            set
            {
                // Clamped like XStep: a value of 5e6 becomes 1e6.
                if (!OCUtils.EqualValue(_YStep, value))
                {
                    _YStep = value;
                    if (_YStep < cMinimumGridStep)
                    {
                        _YStep = cMinimumGridStep;
                    }
                    else if (_YStep > cMaximumGridStep)
                    {
                        _YStep = cMaximumGridStep;
                    }
                    RaisePropertyChanged("YStep");
                }
            }
        }

        public double Rotation
        {
            get
            {
                return _Rotation;
            }
            set
            {
                if (!OCUtils.EqualValue(_Rotation, value))
                {
                    _Rotation = value;
                    RaisePropertyChanged("RotationX");
                }
            }
        }

        [GALRERIOCadDescription("rotation of the plane X")]
        [GALRERIOCadDisplayName("rotation of the plane X")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double RotationX
        {
            get
            {

                return _RotationX;
            }
            set
            {
                // The cache is emptied so Plane and Axis are rebuilt with the new angle.
                if (!OCUtils.EqualValue(_RotationX, value))
                {
                    _RotationX = value;
                    cash.Clear();
                    RaisePropertyChanged("RotationX");
                }
            }
        }

        [GALRERIOCadDescription("rotation of the plane Y")]
        [GALRERIOCadDisplayName("rotation of the plane Y")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double RotationY
        {
            get
            {

                return _RotationY;
            }
            set
            {
                // The cache is emptied for the same reason as in RotationX.
                if (!OCUtils.EqualValue(_RotationY, value))
                {
                    _RotationY = value;
                    cash.Clear();
                    RaisePropertyChanged("RotationY");
                }
            }
        }

        [GALRERIOCadDescription("rotation of the plane Z")]
        [GALRERIOCadDisplayName("rotation of the plane Z")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Grid properties")]
        public double RotationZ
        {
            get
            {

                return _RotationZ;
            }
            set
            {
                // The cache is emptied for the same reason as in RotationX.
                if (!OCUtils.EqualValue(_RotationZ, value))
                {
                    _RotationZ = value;
                    cash.Clear();
                    RaisePropertyChanged("RotationZ");
                }
            }
        }

        [Browsable(true)]
        [GALRERIOCadDisplayName("Show lines")]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("Visibility")]
        public bool ShowLines
        {
            get
            {
                return _showLines;
            }
            set
            {
                if (_showLines != value)
                {
                    _showLines = value;
                    RaisePropertyChanged("ShowLines");
                }
            }
        }

        public OCAspect_GridType GridType
        {
            get
            {
                return _gridType;
            }
            set
            {
                if (_gridType != value)
                {
                    _gridType = value;
                    RaisePropertyChanged("GridType");
                }
            }
        }

        public OCAspect_GridDrawMode DrawMode
        {
            get
            {
                return _drawMode;
            }
            set
            {
                if (_drawMode != value)
                {
                    _drawMode = value;
                    RaisePropertyChanged("DrawMode");
                }
            }
        }
        #endregion


        #region Math

        /// <summary>
        /// returns the point located otn the intersection of the plane described by this object
        /// and the specified line. 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public OCgp_Pnt GetIntersection(OCGeom_Line line)
        {
            // Intersects against the offset, rotated plane. Null is returned unless the algorithm
            // succeeds with exactly one point; a line parallel to the plane, for example, yields
            // none.
            var func = new OCGeomAPI_IntCS(line, GeoPlane);
            if (func.IsDone() && func.NbPoints() == 1)
            {
                // to prevent possible interference with memory management of parent
                return new OCgp_Pnt(func.Point(1).XYZ());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// projects the specified 3d point onto the plane described by this object.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public OCgp_Pnt2d ToLocal(OCgp_Pnt p)
        {
            // The result is the pair of plane parameters measured from Axis's location along its X
            // and Y directions. ToGlobal maps it back to 3D.
            return OCProjLib.Project(GeoPlane.Pln(), p);
        }

        public OCgp_Pnt Project(OCgp_Pnt p)
        {
            // Gives the nearest point on the offset, rotated plane, or null if the projection
            // fails.
            var func = new OCGeomAPI_ProjectPointOnSurf(p, GeoPlane);
            if (func.IsDone())
            {
                return func.NearestPoint();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// converts the specified local coordinate to a 3d point. the point is expected to be
        /// defined in the plane of reference of this object.
        /// </summary>
        /// <param name="p2d"></param>
        /// <returns></returns>
        public OCgp_Pnt ToGlobal(OCgp_Pnt2d p2d)
        {
            // Evaluates the plane at the given parameters, i.e. the location plus x times its X
            // direction plus y times its Y direction. With no rotation, base XY at the origin and
            // an offset of 10, (3,4) maps to (3,4,10).
            return GeoPlane.Value(p2d.X(), p2d.Y());
        }

        public OCgp_Pnt ToGlobal(double x, double y)
        {
            return GeoPlane.Value(x, y);
        }
        #endregion

        /// <summary>
        /// True when the projection of p onto the offset plane lies within the tolerance of p, that
        /// is, when p is no farther than the tolerance from the plane.
        /// </summary>
        public bool IsOn(OCgp_Pnt p, double tolerance = 0.001)
        {
            return Project(p).IsEqual(p, tolerance);
        }
    }


}
