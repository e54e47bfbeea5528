/*
 * Models one tube of a CAD project: its axis frame, end points, 2D profile, material description
 * and holes, plus the solid shapes and measurements derived from them. Derived tube kinds supply
 * the geometry through the abstract members (length, points along the tube, infinite shells,
 * parameters). On top of those this class builds cached helpers such as the fitting box, extremes,
 * bounding box, shape sorter, surface calculator and transformations, and InvalidateCache drops
 * most of them so they are rebuilt from the current shape on next access. Persistence goes through
 * an archive holding the profile, the holes and an "Options" dictionary; Serialize wraps that
 * archive in a length-prefixed block, which HardClone and HardCopyFrom reuse to copy tubes.
 * Setters report changes by passing EventType names to RaiseChanged, and a shared lock object
 * guards the holes, the base shape and cloning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Logger;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.Utils;
using WindMill.Archive;
using WindMill.StructStorage;

namespace GALRERIO.Cad.CoreLib
{
    [TypeConverter(typeof(PropertySorter))]
    public abstract class Tube : ShapeItem
    {
        /// <summary>
        /// Untranslated base name; both constructors pass it through TR.Translate to set the
        /// initial Name.
        /// </summary>
        public static string TubeBaseName = "Tube";

        /// <summary>
        /// Defaults to true; it is stored under "HasUniformProfile" in the Options dictionary and
        /// restored only when that key exists.
        /// </summary>
        public bool HasUniformProfile { get; set; } = true;

        #region Tube visible aspects

        /// <summary>
        /// Category label shared by the material, thickness and certificate properties below.
        /// </summary>
        protected const string CATEGORY_TUBE_PROPS = "1) Tube properties";
        protected const string CATEGORY_TUBE_DEBUG = "4) Debug";

        /// <summary>
        /// Values passed to the PropertyOrder attributes on the properties in this class;
        /// ShowDimension uses 5 and WireView 10.
        /// </summary>
        protected const int PropertyOrder_TubeMaterial = 2;
        protected const int PropertyOrder_WallThickness = 3;
        protected const int PropertyOrder_MatCertificate = 4;

        protected const int PropertyOrder_ShowDimension = 5;
        protected const int PropertyOrder_ShowCuttingContours = 6;
        protected const int PropertyOrder_ShowSnapPoints = 7;
        protected const int PropertyOrder_ShowShapeVertices = 8;
        protected const int PropertyOrder_ShowWeldingLine = 9;
        protected const int PropertyOrder_WireView = 10;

        /// <summary>
        /// Result of the last reconstruction; WysiwygShape reads from it, and InvalidateCache and
        /// InvalidateReconstruction reset it to null.
        /// </summary>
        protected TubeReconstructionResult _reconstructionResult;

        /// <summary>
        /// Event names passed to RaiseChanged by the setters in this class, so listeners can tell
        /// which aspect changed.
        /// </summary>
        public static class EventType
        {
            public const string ShowCuttingContours = "ShowCuttingContours";
            public const string MaterialCertificate = "MaterialCertificate";
            public const string TubeHolesRemove = "TubeHolesRemove";
            public const string TubeHolesAdded = "TubeHolesAdded";
            public const string WysiwygShape = "WysiwygShape";
            public const string TubeMaterial = "TubeMaterial";
            public const string ShowFittingBox = "ShowFittingBox";
            public const string ShowBoundingBox = "ShowBoundingBox";

            public const string ShowDimension = "ShowDimension";

            public const string DisplayMode = "DisplayMode";

            public const string TubeInterActiveObjectsChanged = "TubeInterActiveObjectsChanged";
            public const string TubeVisibleAspectsChanged = "TubeVisibleAspectsChanged";
            public const string TubeLocationChanged = "TubeLocationChanged";
            public const string TubeProfileChanged = "TubeProfileChanged";

            public const string TubeSelectChanged = "TubeSelectChanged";
            public const string FinalShapeChanged = "FinalShapeChanged";

            public const string ContourCollectionChanged = "ContourCollectionChanged";
        }

        #endregion
        /// <summary>
        /// Returned by GetProfileCurvature when the profile is neither circular nor has a positive
        /// corner radius.
        /// </summary>
        public const double CURVATURE_MAX = 1000;

        #region Visible Items

        protected bool _materialCertificate;

        /// <summary>
        /// Built on first read of ShellDetection from Shape and the tube data; InvalidateCache
        /// clears it.
        /// </summary>
        private ShellsDetection _shellDetection;
        /// <summary>
        /// Built once by GetTubeData; no member of this class resets it or _surfaceCalulator
        /// afterwards.
        /// </summary>
        private TubeData _tubeData;

        private TubeSurfaceCoordCalculator _surfaceCalulator;

        #endregion

        #region Data members

        protected string _profileId;
        protected Profile2D _profile2d;
        protected MaterialDescription _matDescription;
        /// <summary>
        /// The profile and location stamps; their property setters also mark the project modified.
        /// </summary>
        protected DateTime _profileModifiedDate;
        protected DateTime _locationModifiedDate;
        /// <summary>
        /// Result of CreateBaseShape, rebuilt by BaseShape whenever NeedsToUpdateBaseShape returns
        /// true.
        /// </summary>
        protected OCTopoDS_Shape _baseShape;
        protected DateTime _baseShapeDate;
        protected DateTime _finalShapeDate;
        protected bool _showDimension;

        #endregion

        public abstract void ChangeProfileAndTransform(MaterialProfile2D profile);

        public abstract OCTopoDS_Shape CreateSubShape(double param1, double param2);

        public abstract OCTopoDS_Shape CreateSolidSubShape(double param1, double param2, bool outer, double offset);

        public abstract Tube Clone(bool keepId);
        public abstract double Length { get; }

        /// <summary>
        /// Takes a distance along the tube; GetPointOnTubeParam turns a normalized parameter into
        /// this distance by multiplying it with Length.
        /// </summary>
        public abstract OCgp_Pnt GetPointOnTube(double length);

        /// <summary>
        /// outer selects the outer or the inner infinite shell; TubeShapeSorter and the du/dv
        /// overload of GetNormalToSurface are built on them.
        /// </summary>
        public abstract OCTopoDS_Shape GetInfiniteShell(bool outer);
        /// <summary>
        /// Maps a point to a tube parameter; GetExtreme and GetDirectionNearPoint read 0 and 1 as
        /// the two ends.
        /// </summary>
        public abstract double GetParam(OCgp_Pnt p);


        /// <summary>
        /// Editors shown in the property grid, each created on first access.
        /// </summary>
        private TubeEditMat _editMat;
        private TubeEditThick _editThick;
        /// <summary>
        /// Built on first access from the infinite shells and MostCompleteShape;
        /// InvalidateCalculatedFaces drops it.
        /// </summary>
        private TubeShapeSorter _tubeShapeSorter;
        protected TubeHoles _tubeHoles;

        /// <summary>
        /// Filled by Extreme on first access; InvalidateTransformations and InvalidateCache clear
        /// it.
        /// </summary>
        protected TubeExtreme _tubeExtreme;

        #region Subshapes

        private bool _showFittingBox;
        private bool _showBoundingBox;

        /// <summary>
        /// Bounding box of MostCompleteShape, built on the first read of BoundingBox.
        /// </summary>
        private OCBnd_Box _boundingBox;
        /// <summary>
        /// Forward and inverse transforms into the XY frame; every reset clears both, so the
        /// inverse never outlives the forward transform.
        /// </summary>
        private OCgp_Trsf _transFormationXY;
        private OCgp_Trsf _InverseTransFormationXY;
        /// <summary>
        /// Fitting box in global coordinates, aligned with the tube frame; see FittingBox.
        /// </summary>
        protected OCTopoDS_Shape _fittingBox;

        /// <summary>
        /// Cached Axis3-based transform, see TransformationToLocal.
        /// </summary>
        private OCgp_Trsf _fransformationToLocal;

        #endregion

        /// <summary>
        /// One-based index in Project.Tubes, so the third tube gives "T3"; without a project it is
        /// just "T", and a tube absent from the list gets IndexOf -1 and so "T0".
        /// </summary>
        public override string ShortName => Project != null ? "T" + (Project.Tubes.IndexOf(this) + 1) : "T";

        public string TubeName { get => Name; set => Name = value; }

        /// <summary>
        /// Asks the project for the index; returns -1 when the tube has no project.
        /// </summary>
        public int GetIndex()
        {
            return Project != null ? Project.GetTubeIndex(this) : -1;
        }

        /// <summary>
        /// The two end points; Point(0) and Point(1) index into this array, so it must be set
        /// before any geometry query that uses them.
        /// </summary>
        public OCgp_Pnt[] EndPoints { get; set; }

        public bool IsBend => this is BendTube;

        public bool IsStraightTube => this is StraightTube;

        /// <summary>
        /// Midpoint of the straight chord between the two end points.
        /// </summary>
        public virtual OCgp_Pnt GetMidPoint()
        {
            return OCUtils.MidPoint(Point(0), Point(1));
        }

        /// <summary>
        /// Plane through that midpoint with Dir as its normal.
        /// </summary>
        public virtual OCgp_Pln GetPlaneOnMid()
        {
            return new OCgp_Pln(GetMidPoint(), Dir);
        }

        /// <summary>
        /// Period of the outer contour of the profile.
        /// </summary>
        public double OuterWindingLength => Profile.OuterContour.Period;

        /// <summary>
        /// Creates holes only when none are attached; the assignment goes through the TubeHoles
        /// setter, which attaches them and raises the hole events.
        /// </summary>
        public void EnsureTubeHoles()
        {
            if (TubeHoles == null)
            {
                TubeHoles = TubeHoles.CreateHoles(this);
            }
        }

        /// <summary>
        /// Frame of the tube: Dir is its main direction, Normal its X and UpVector its Y direction;
        /// GetTubeData and TransformationToLocal read it too.
        /// </summary>
        public OCgp_Ax3 Axis3 { get; set; }

        /// <summary>
        /// Gives each new tube a fresh GUID as its Id.
        /// </summary>
        public Tube() : this(Guid.NewGuid().ToString())
        {
        }

        /// <summary>
        /// Chains to the profile constructor with nulls, whose body runs first; then the translated
        /// name is set again and the given Id stored. CreateTube and HardClone look up a
        /// constructor taking exactly one string.
        /// </summary>
        internal Tube(string id) : this(profile: null, d: null)
        {
            Name = TR.Translate(TubeBaseName);
            Id = id;
        }

        /// <summary>
        /// Taken by TubeHoles, BaseShape, MostCompleteShape, HardClone and LastModifiedDate; C#
        /// locks are re-entrant, so MostCompleteShape reaching BaseShape on the same thread does
        /// not block.
        /// </summary>
        protected object _threadLock = new object();

        /// <summary>
        /// Deep copies every tube through HardClone, keeping each Id, and keeps the input order.
        /// </summary>
        public static List<Tube> Clone(IEnumerable<Tube> tubes)
        {
            var cl = new List<Tube>();
            foreach (var tube in tubes)
            {
                cl.Add(tube.HardClone());
            }

            return cl;
        }

        /// <summary>
        /// Installs externally computed results. InvalidateCache must run before the reconstruction
        /// result is assigned, because it resets _reconstructionResult and would otherwise discard
        /// the new one.
        /// </summary>
        public void SetValues(OCTopoDS_Shape shape, TubeReconstructionResult result, TubeHoles holes)
        {
            // Sets the inherited field directly; the Shape event is raised once at the end.
            this._shape = shape;
            InvalidateCache();
            TubeHoles = holes;
            ReconstructionResult = result;

            RaiseChanged(ShapeItem.EventType.Shape);
        }


        /// <summary>
        /// Number of identical tubes; stored under the key "TubeAmound".
        /// </summary>
        int _tubeAmount = 1;
        /// <summary>
        /// 1 by default; WireView reads 0 as wire view.
        /// </summary>
        private int _displayMode = 1;

        /// <summary>
        /// Handed out as-is by Markers, so callers edit this same list.
        /// </summary>
        private List<OCTopoDS_Wire> markers = new List<OCTopoDS_Wire>();


        /// <summary>
        /// Profile and MaterialDescription are set through their properties, so the
        /// MaterialDescription setter raises TubeMaterial and invalidates the item check even when
        /// d is null. The final-shape stamp starts at DateTime.MinValue and the location stamp at
        /// the current time.
        /// </summary>
        public Tube(Profile2D profile, MaterialDescription d)
        {
            Name = TR.Translate(TubeBaseName);

            _finalShapeDate = DateTime.MinValue;
            _locationModifiedDate = DateTime.Now;
            Profile = profile;
            MaterialDescription = d;
            Visible = true;
        }


        /// <summary>
        /// Built once from GetTubeData and reused; the winding-coordinate conversions below all go
        /// through it.
        /// </summary>
        public ISurfaceCoordCalculator GetSurfaceCalculator()
        {
            if (_surfaceCalulator == null)
            {
                _surfaceCalulator = TubeSurfaceCoordCalculator.Make(GetTubeData());
            }

            return _surfaceCalulator;
        }

        /// <summary>
        /// Built once from Axis3, Length and Profile, so Axis3 must be set first; later changes to
        /// those are not picked up while this cached value exists.
        /// </summary>
        public TubeData GetTubeData()
        {
            if (_tubeData == null)
            {
                _tubeData = new TubeData(Axis3.Ax2(), Length, Profile);
            }

            return _tubeData;
        }


        #region Visible aspects

        /// <summary>
        /// Raises MaterialCertificate only when the value actually changes; the flag is stored in
        /// the Options dictionary.
        /// </summary>
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadCategory(CATEGORY_TUBE_PROPS)]
        [GALRERIOCadDisplayName("Material certificate")]
        [PropertyOrder(PropertyOrder_MatCertificate)]
        public bool MaterialCertificate
        {
            get { return _materialCertificate; }
            set
            {
                if (value != _materialCertificate)
                {
                    _materialCertificate = value;
                    RaiseChanged(EventType.MaterialCertificate);
                }
            }
        }

        /// <summary>
        /// Returns one shared editor whose ToString gives the grid text; assignments are ignored,
        /// so the grid cannot replace it.
        /// </summary>
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadCategory(CATEGORY_TUBE_PROPS)]
        [GALRERIOCadDisplayName("Tube material")]
        [PropertyOrder(PropertyOrder_TubeMaterial)]
        [TypeConverter(typeof(ReferenceConverter))]
        public TubeEditMat MaterialName
        {
            get
            {
                if (_editMat == null)
                {
                    _editMat = new TubeEditMat(this);
                }

                return _editMat;
            }
            set
            {
            }
        }

        /// <summary>
        /// Same pattern as MaterialName: one shared editor, and assignments are ignored.
        /// </summary>
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadCategory(CATEGORY_TUBE_PROPS)]
        [GALRERIOCadDisplayName("Thickness")]
        [PropertyOrder(PropertyOrder_WallThickness)]
        [TypeConverter(typeof(ReferenceConverter))]
        public TubeEditThick TubeWallThickness
        {
            get
            {
                if (_editThick == null)
                {
                    _editThick = new TubeEditThick(this);
                }

                return _editThick;
            }
            set
            {
            }
        }

        #endregion

        public int TubeAmount
        {
            get { return _tubeAmount; }
            set { _tubeAmount = value; }
        }


        /// <summary>
        /// Built on first access, so GetInfiniteShell and MostCompleteShape must work at that
        /// point; InvalidateCalculatedFaces, and through it InvalidateCache, resets it. Weight,
        /// OuterArea, GetCutArea2 and GetNormalToSurface depend on it.
        /// </summary>
        public TubeShapeSorter TubeShapeSorter
        {
            get
            {
                if (_tubeShapeSorter == null)
                {
                    _tubeShapeSorter = new TubeShapeSorter();
                    _tubeShapeSorter.InfiniteOuterShell = GetInfiniteShell(true);
                    _tubeShapeSorter.InfiniteInnerShell = GetInfiniteShell(false);
                    _tubeShapeSorter.Shape = MostCompleteShape;
                }

                return _tubeShapeSorter;
            }
        }


        /// <summary>
        /// Names the set "Tube= " plus Name unless a non-empty name is passed. The profile face is
        /// placed at the midpoint with Dir and UpVector, and the up-vector axis is drawn 1.2 times
        /// the largest profile size long, e.g. 48 for a size of 40.
        /// </summary>
        public override DebugShapes CreateDebugShapes(string name = null)
        {
            var shapeName = "Tube= " + this.Name;
            if (!string.IsNullOrEmpty(name))
            {
                shapeName = name;
            }
            var dbg = new DebugShapes(shapeName);
            dbg.AddShape("Shape", Shape);
            dbg.AddShape("WysiwygShape", WysiwygShape);
            var face = Profile.GetFaceAt(GetMidPoint(), Dir, UpVector);
            dbg.AddWires("profle wires", OCIt.Wires(face));
            var ax1 = new OCgp_Ax1(Point(0), UpVector);
            dbg.AddAxis("UpVector", ax1, Profile.MaxProfileSize * 1.2, color: Color.Blue);
            if (TubeShapeSorter != null)
            {
                dbg.AddSubShape(TubeShapeSorter.CreateDebugShapes());
            }

            if (TubeHoles != null)
            {
                dbg.AddSubShape(TubeHoles.CreateDebugShapes());
            }

            return dbg;
        }

        /// <summary>
        /// Swaps holes under the lock. TubeHolesRemove is raised while the old set is still
        /// attached; the old set is detached and its cutting attributes copied onto the new one;
        /// then the new set is attached and TubeHolesAdded raised. Assigning the same instance does
        /// nothing.
        /// </summary>
        public TubeHoles TubeHoles
        {
            get
            {
                lock (_threadLock)
                {
                    return _tubeHoles;
                }
            }
            set
            {
                lock (_threadLock)
                {
                    if (!ReferenceEquals(_tubeHoles, value))
                    {
                        RaiseChanged(EventType.TubeHolesRemove);

                        if (_tubeHoles != null)
                        {
                            _tubeHoles.Tube = null;
                            // Must run before _tubeHoles is reassigned, because
                            // CopyHolesAttributes reads the old set from that field.
                            CopyHolesAttributes(value);
                        }

                        _tubeHoles = value;
                        if (_tubeHoles != null)
                        {
                            _tubeHoles.Tube = this;
                        }

                        RaiseChanged(EventType.TubeHolesAdded);
                    }
                }
            }
        }


        /// <summary>
        /// Gives each new hole that has the same Hash as an old hole that hole's CuttingAttribute;
        /// new holes without a match keep their own. Returns at once when either set is null.
        /// </summary>
        public void CopyHolesAttributes(TubeHoles newHoles)
        {
            if (_tubeHoles == null || newHoles == null)
            {
                return;
            }

            foreach (var tubeHole in _tubeHoles)
            {
                var pos = newHoles.LookupByHash(tubeHole.Hash);
                if (pos != null)
                    pos.CuttingAttribute = tubeHole.CuttingAttribute;
            }
        }

        /// <summary>
        /// The MaterialDescription setter and InvalidateCache call InvalidateItemCheckResult, which
        /// ties this check to the current material and shape.
        /// </summary>
        protected override ItemCheckResult GetItemCheckResult()
        {
            return TubeCheck.CheckTube(this);
        }

        /// <summary>
        /// Wraps a tube aspect so the property grid can show it as text; two editors compare equal
        /// when their ToString texts match.
        /// </summary>
        public class TubeEditBase
        {
            public Tube Tube;

            public TubeEditBase(Tube t)
            {
                this.Tube = t;
            }

            public override bool Equals(object obj)
            {
                return obj.ToString() == ToString();
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        public class TubeEditMat : TubeEditBase
        {
            public TubeEditMat(Tube t) : base(t)
            {
            }

            /// <summary>
            /// Joins the translated material code and description as "&lt;code&gt; -
            /// &lt;description&gt; mm".
            /// </summary>
            public override string ToString()
            {
                return TR.Translate(Tube.MaterialDescription.MaterialCode.ToString()) + " - " +
                       TR.Translate(Tube.MaterialDescription.Description) + " mm";
            }
        }

        public class TubeEditThick : TubeEditBase
        {
            public TubeEditThick(Tube t) : base(t)
            {
            }

            /// <summary>
            /// Thickness rounded to two decimals, e.g. 2.456 gives "t=2.46 [mm]".
            /// </summary>
            public override string ToString()
            {
                var material = Tube.GetTubeMaterial();
                return string.Format("t={0} [mm]", Math.Round(material.Thickness, 2));
            }
        }

        /// <summary>
        /// ConvertedToFixed is true when a StraightTube type name was turned into
        /// FixedStraightTube.
        /// </summary>
        public class CreateTubeResult
        {
            public Tube Tube;
            public bool ConvertedToFixed;
        }

        /// <summary>
        /// Builds an empty tube of the named type through its single string constructor. Type names
        /// still under the GALRERIO.Cad.TubeCADLib namespace are rewritten to GALRERIO.Cad.CoreLib
        /// before lookup, so those archives still resolve. Returns null when Type.GetType finds
        /// nothing.
        /// </summary>
        public static CreateTubeResult CreateTube(string typeName, string tubeId)
        {
            CreateTubeResult createResult = new CreateTubeResult();
            if (typeName.Contains("GALRERIO.Cad.TubeCADLib"))
            {
                typeName = typeName.Replace("GALRERIO.Cad.TubeCADLib", "GALRERIO.Cad.CoreLib");
            }

            var type = Type.GetType(typeName);
            if (type == null)
            {
                return null;
            }

            // A plain StraightTube is never built here; FixedStraightTube is used instead and the
            // result records the swap.
            if (type == typeof(StraightTube))
            {
                type = typeof(FixedStraightTube);
                createResult.ConvertedToFixed = true;
            }

            // GetConstructor with a type array finds only public instance constructors, so the
            // resolved type must have a public constructor taking one string.
            var ctor = type.GetConstructor(new Type[] { typeof(string) });
            createResult.Tube = (ctor.Invoke(new object[] { tubeId })) as Tube;

            return createResult;
        }

        /// <summary>
        /// Reads the layout written by ToByteArray in the same order: type name, Id, then the
        /// length-prefixed archive. Returns null when the type cannot be resolved, without reading
        /// the archive.
        /// </summary>
        public static Tube FromByteArray(byte[] data)
        {
            MemoryStream mstr = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(mstr);

            var typeName = reader.ReadString();
            var tubeId = reader.ReadString();

            var createTubeResult = CreateTube(typeName, tubeId);

            Tube tube = null;
            if (createTubeResult != null && createTubeResult.Tube != null)
            {
                tube = createTubeResult.Tube;
                tube.DeSerialize(mstr);
            }

            return tube;
        }


        public byte[] ToByteArray()
        {
            return ToByteArray(StorageOptions.Default);
        }

        /// <summary>
        /// The assembly-qualified type name and the Id go first as length-prefixed strings, so
        /// FromByteArray can build the right type before loading the archive.
        /// </summary>
        public byte[] ToByteArray(StorageOptions opt)
        {
            MemoryStream mstr = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(mstr);
            writer.Write(GetType().AssemblyQualifiedName);
            writer.Write(Id);

            Serialize(mstr, opt);
            byte[] res = mstr.ToArray();
            mstr.Close();
            return res;
        }

        public void Serialize(Stream stream)
        {
            Serialize(stream, StorageOptions.Default);
        }

        /// <summary>
        /// Builds the tube in an in-memory archive, then writes an Int32 byte count followed by the
        /// archive bytes; the count lets DeSerialize take exactly this block from a stream that may
        /// hold more data.
        /// </summary>
        public void Serialize(Stream stream, StorageOptions options)
        {
            ArchiveInfo info = new ArchiveInfo();
            info.ArchiveID = "TubeCad";
            info.DocumentID = "GALRERIO.Cad.Tube";
            IArchive arch = ArchiveProvider.Instance.CreateNewMemoryArchive(info);
            StoreToArchiveFile(arch.RootFolder, options);
            Byte[] data = arch.ToArray();
            arch.CloseArchive();

            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(data.Length);
            writer.Write(data);
        }

        /// <summary>
        /// Reads the count and the block written by Serialize and loads from the archive root; the
        /// stream must be positioned at the count.
        /// </summary>
        public void DeSerialize(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            var cnt = reader.ReadInt32();
            IArchive arch = ArchiveProvider.Instance.OpenExistingArchive(reader.ReadBytes(cnt));
            LoadFromArchiveFile(arch.RootFolder);
            arch.CloseArchive();
        }

        /// <summary>
        /// HardClone already copies the Id; with keepId false a fresh GUID replaces it afterwards.
        /// </summary>
        public Tube HardClone(bool keepId)
        {
            var tube = HardClone();
            if (!keepId)
            {
                tube.Id = Guid.NewGuid().ToString();
            }

            return tube;
        }

        /// <summary>
        /// The rewind is needed because Serialize leaves the stream at its end. Loaded entries
        /// overwrite this tube's values, while entries absent from the archive, such as holes not
        /// stored, leave the current values in place.
        /// </summary>
        public void HardCopyFrom(Tube orginal)
        {
            MemoryStream mstr = new MemoryStream();
            orginal.Serialize(mstr);
            mstr.Position = 0;
            DeSerialize(mstr);
        }

        /// <summary>
        /// Round-trips this tube through Serialize and DeSerialize into a new instance of the same
        /// runtime type, built with this Id, all under the lock. The Project reference is shared,
        /// but this method does not add the clone to the project's tubes.
        /// </summary>
        public Tube HardClone()
        {
            lock (_threadLock)
            {
                MemoryStream mstr = new MemoryStream();
                Serialize(mstr);

                var newTube =
                    (GetType().GetConstructor(new Type[] { typeof(string) }).Invoke(new object[] { Id })) as Tube;

                mstr.Position = 0;
                newTube.DeSerialize(mstr);
                newTube.Project = this.Project;
                return newTube;
            }
        }

        /// <summary>
        /// Circular profiles give half the diameter (Diameter 40 gives 20); others give Radius when
        /// it is positive, otherwise CURVATURE_MAX.
        /// </summary>
        public double GetProfileCurvature()
        {
            if (MaterialDescription.IsCicular)
            {
                return 0.5 * MaterialDescription.Diameter;
            }
            else if (MaterialDescription.Radius > 0)
            {
                return MaterialDescription.Radius;
            }


            return CURVATURE_MAX;
        }


        /// <summary>
        /// Maps onto DisplayMode: 0 reads as true and any other value as false; setting true stores
        /// 0 and false stores 1, raising DisplayMode each time.
        /// </summary>
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("3) Visibility aspects")]
        [GALRERIOCadDisplayName("WireView")]
        [PropertyOrder(PropertyOrder_WireView)]
        public virtual bool WireView
        {
            get { return (DisplayMode == 0); }
            set { DisplayMode = value ? 0 : 1; }
        }

        #region Date stamps

        /// <summary>
        /// Does nothing when the tube has no project.
        /// </summary>
        protected void SetProjectDirty()
        {
            if (Project != null)
                Project.Dirty = true;
        }

        public DateTime FinalShapeDate
        {
            get => _finalShapeDate;
            set
            {
                // The project is marked dirty on every assignment, before the stamp is stored.
                this.SetProjectDirty();
                _finalShapeDate = value;
            }
        }

        protected DateTime BaseShapeDate => _baseShapeDate;

        #endregion

        #region Tube Shape

        /// <summary>
        /// Derived classes should implement this function
        /// </summary>
        /// <returns></returns>
        public virtual OCTopoDS_Shape CreateBaseShape()
        {
            // While this returns null, the base NeedsToUpdateBaseShape stays true, so BaseShape
            // calls it again on every access.
            return null;
        }

        /// <summary>
        /// Base class returns true when there is no base shape yet.
        /// </summary>
        /// <returns></returns>
        public virtual bool NeedsToUpdateBaseShape()
        {
            return _baseShape == null;
        }

        /// <summary>
        /// Gets the shape
        /// Will recreate a new shape if ther are changes.
        /// </summary>
        public virtual OCTopoDS_Shape BaseShape
        {
            get
            {
                lock (_threadLock)
                {
                    // Rebuilds under the lock and stamps _baseShapeDate with the time of the
                    // rebuild.
                    if (NeedsToUpdateBaseShape())
                    {
                        this._baseShape = CreateBaseShape();
                        this._baseShapeDate = DateTime.Now;
                    }

                    return this._baseShape;
                }
            }
        }

        /// <summary>
        /// Forces recalulation of subitems
        /// </summary>
        protected void InvalidateTransformations()
        {
            // Clears the extremes, both XY transforms, the local transform and the fitting box,
            // but not the bounding box, shape sorter or reconstruction result, which
            // InvalidateCache also clears.
            this._tubeExtreme = null;
            this._fransformationToLocal = null;
            this._transFormationXY = null;
            this._InverseTransFormationXY = null;
            this._fittingBox = null;
        }

        #endregion

        /// <summary>
        /// Clears the field directly, so unlike the ReconstructionResult setter no WysiwygShape
        /// event is raised; the holes also drop their own reconstruction.
        /// </summary>
        public void InvalidateReconstruction()
        {
            _reconstructionResult = null;
            if (TubeHoles != null)
            {
                TubeHoles.InvalidateReconstruction();
            }
        }

        /// <summary>
        /// null until a reconstruction result is set.
        /// </summary>
        public OCTopoDS_Shape WysiwygShape
        {
            get
            {
                if (ReconstructionResult == null)
                    return null;

                return ReconstructionResult.WysiwygShape;
            }
        }

        /// <summary>
        /// Raises WysiwygShape on every assignment, including the same value or null.
        /// </summary>
        public TubeReconstructionResult ReconstructionResult
        {
            get { return _reconstructionResult; }
            set
            {
                _reconstructionResult = value;
                RaiseChanged(EventType.WysiwygShape);
            }
        }

        /// <summary>
        /// Prefers the current Shape and falls back to BaseShape, which may build it; the bounding
        /// box, fitting box and shape sorter of this class all start from this shape.
        /// </summary>
        public virtual OCTopoDS_Shape MostCompleteShape
        {
            get
            {
                lock (_threadLock)
                {
                    OCTopoDS_Shape shape = Shape;

                    if (shape == null)
                        shape = BaseShape;

                    return shape;
                }
            }
        }

        /// <summary>
        /// Computed on first access from the fitting box.
        /// </summary>
        public TubeExtreme Extreme
        {
            get
            {
                if (_tubeExtreme == null)
                {
                    CalculateExtreme();
                }

                return _tubeExtreme;
            }
        }

        #region Tube Extreme

        /// <summary>
        /// Extremes of the fitting box measured from the end plane at Point(0): the smallest and
        /// largest signed distances, the corners where they occur, and the plane shifted to the
        /// minimum.
        /// </summary>
        public class TubeExtreme
        {
            public OCgp_Pnt MinPoint;
            public OCgp_Pnt MaxPoint;
            public double DistanceMin;
            public double DistanceMax;
            public OCgp_Pln PlaneOnMin;

            /// <summary>
            /// Translates PlaneOnMin along its own normal by DistanceMax.
            /// </summary>
            public OCgp_Pln GetPlaneOnMax()
            {
                var l = PlaneOnMin;
                var vec = OCUtils.GetVec(l.Position().Direction(), DistanceMax);
                return l.Translated(vec);
            }
        }

        /// <summary>
        /// When DistanceMin is zero within tolerance the end plane is kept as it is; otherwise it
        /// is translated along Dir by DistanceMin.
        /// </summary>
        private void CalculateExtreme()
        {
            this._tubeExtreme = new TubeExtreme();
            this.GetExtreme(out this._tubeExtreme.MinPoint, out this._tubeExtreme.MaxPoint, out this._tubeExtreme.DistanceMin,
                out this._tubeExtreme.DistanceMax);
            var l = this.GetEndPlane(0);
            if (OCUtils.IsZero(_tubeExtreme.DistanceMin))
            {
                this._tubeExtreme.PlaneOnMin = l;
            }
            else
            {
                var vec = OCUtils.GetVec(Dir, _tubeExtreme.DistanceMin);
                this._tubeExtreme.PlaneOnMin = l.Translated(vec);
            }
        }

        /// <summary>
        /// Measures the signed distance of each fitting-box vertex to the end plane at Point(0).
        /// The first vertex seeds both minimum and maximum, and later ones replace them only when
        /// strictly smaller or larger; with no vertices the points stay null and the distances NaN.
        /// For straight tubes the found corners are moved onto the tube through GetParam and
        /// GetPointOnTubeParam, while the distances keep their corner values.
        /// </summary>
        private void GetExtreme(out OCgp_Pnt pMin, out OCgp_Pnt pMax, out double distMin, out double distMax)
        {
            var transformToLocal = FittingBox;
            pMin = null;
            pMax = null;
            distMax = double.NaN;
            distMin = double.NaN;
            var vertexMap = new OCTopTools_IndexedMapOfShape(10);
            OCTopExp.MapShapes(transformToLocal, OCTopAbs_ShapeEnum.TopAbs_VERTEX, vertexMap);
            var pln = GetEndPlane(0);

            // OCCT indexed maps are 1-based, hence the loop from 1 to Extent inclusive.
            for (var i = 1; i <= vertexMap.Extent(); i++)
            {
                OCTopoDS_Vertex vertex = OCTopoDS.Vertex(vertexMap.FindKey(i));
                OCgp_Pnt p = OCBRep_Tool.Pnt(vertex);
                double signedDist = OCUtils.SignedDistance(p, pln);
                if (pMin == null)
                {
                    distMin = signedDist;
                    distMax = signedDist;
                    pMin = p;
                    pMax = p;
                }
                else
                {
                    if (signedDist < distMin)
                    {
                        distMin = signedDist;
                        pMin = p;
                    }

                    if (signedDist > distMax)
                    {
                        distMax = signedDist;
                        pMax = p;
                    }
                }
            }


            if (IsStraightTube)
            {
                if (pMin != null)
                {
                    var param = GetParam(pMin);
                    pMin = GetPointOnTubeParam(param);
                }

                if (pMax != null)
                {
                    var param = GetParam(pMax);
                    pMax = GetPointOnTubeParam(param);
                }
            }
        }

        /// <summary>
        /// True within OCUtils tolerance of 0 or 1, the parameters of the two ends.
        /// </summary>
        public static bool IsEndParam(double param)
        {
            return OCUtils.EqualValue(param, 0) || OCUtils.EqualValue(param, 1);
        }

        /// <summary>
        /// Parameters up to and including 0.5 pick end 0: 0.5 gives Dir, 0.7 gives Dir reversed.
        /// </summary>
        public OCgp_Dir GetDirectionNearPoint(OCgp_Pnt p)
        {
            var param = GetParam(p);
            return GetDirection(param <= 0.5 ? 0 : 1);
        }

        /// <summary>
        /// End 0 gives Dir, and any other value gives its reverse.
        /// </summary>
        public OCgp_Dir GetDirection(int end)
        {
            return new OCgp_Dir(end == 0 ? Dir.XYZ() : Dir.Reversed().XYZ());
        }

        /// <summary>
        /// The plane passes through Point(0) for either end; end only chooses whether the normal is
        /// Dir or its reverse, with Normal as its X direction. Flipping the normal flips the sign
        /// of distances measured against it.
        /// </summary>
        public OCgp_Pln GetEndPlane(int end)
        {
            var dir = GetDirection(end);
            return new OCgp_Pln(new OCgp_Ax3(Point(0), dir, Normal));
        }

        /// <summary>
        /// Span between the extremes: DistanceMin -3 and DistanceMax 497 give 500.
        /// </summary>
        public double GetCutLength()
        {
            return Math.Abs(Extreme.DistanceMax - Extreme.DistanceMin);
        }

        /// <summary>
        /// Divides both extremes by Length: with Length 500 and the values above, p1 is -0.006 and
        /// p2 0.994.
        /// </summary>
        public void GetMaxMinParamCutLength(out double p1, out double p2)
        {
            p1 = Extreme.DistanceMin / Length;
            p2 = Extreme.DistanceMax / Length;
        }


        /// <summary>
        /// Outer surface area from TubeShapeSorter times the material thickness, times 10^-6 and
        /// 7.85, rounded to four decimals: thickness 2 and area 100000 give 1.57. Returns 0 without
        /// a material, though the area, and so the sorter, is computed first.
        /// </summary>
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("2) Info")]
        [GALRERIOCadDisplayName("Weight [kg]")]
        public double Weight
        {
            get
            {
                var area = TubeShapeSorter.GetInnerOrOuterInfo(outer: true).TotalArea;

                var material = GetTubeMaterial();
                if (material != null)
                {
                    return Math.Round(material.ProfileInfo.Thickness * area * Math.Pow(10, -6) * 7.85, 4);
                }


                return 0.0;
            }
        }

        /// <summary>
        /// Bends report 0; otherwise the outer area is scaled by 10^-4 to match the label and
        /// rounded to two decimals, so 250000 gives 25.
        /// </summary>
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("2) Info")]
        [GALRERIOCadDisplayName("Outer area [dm2]")]
        public double OuterArea
        {
            get
            {
                if (IsBend)
                {
                    return 0.0;
                }

                var area = TubeShapeSorter.GetInnerOrOuterInfo(outer: true).TotalArea;
                return Math.Round(area * Math.Pow(10, -4), 2);
            }
        }

        /// <summary>
        /// Length of the outer contour wire, taken from its linear properties, times GetCutLength:
        /// a perimeter of 120 and a cut length of 500 give 60000.
        /// </summary>
        public double GetCutArea()
        {
            var wire = Profile.OuterContour.Wire;
            var gProper = new OCGProp_GProps();
            OCBRepGProp.LinearProperties(wire, gProper);
            return gProper.Mass() * GetCutLength();
        }

        /// <summary>
        /// Sums the surface areas of the outer faces that TubeShapeSorter picks.
        /// </summary>
        public double GetCutArea2()
        {
            var list = new OCTopoDS_ListOfShape();
            var s = MostCompleteShape;
            var faces = TubeShapeSorter.GetInnerOrOuterFacesOfShape(outer: true);
            var area = 0.0;
            foreach (var face in faces)
            {
                var gProper = new OCGProp_GProps();
                OCBRepGProp.SurfaceProperties(face, gProper);
                area += gProper.Mass();
            }

            return area;
        }

        /// <summary>
        /// The base value is the material thickness; derived types may override it.
        /// </summary>
        public virtual double WallThickness => this.MaterialDescription.Thickness;

        /// <summary>
        /// Circular materials use the ring area; all others go through CalcCutArea, which uses the
        /// outer sizes, thickness and corner radius.
        /// </summary>
        public double GetCutFace()
        {
            if (MaterialDescription.IsCicular)
            {
                return GetCircularCutArea();
            }

            return CalcCutArea();
        }

        /// <summary>
        /// Uses Radius for all three lengths of each corner term: the outer term h comes from
        /// Radius, and the inner term r2 from Radius minus Thickness, staying 0 when that is not
        /// positive. With Radius 2: r1_2 = √8 ≈ 2.828, h1 = 1.414·√(4−2) = 2.0, p1 ≈ 0.586, h2 ≈
        /// 0.138, so h ≈ 1.862.
        /// </summary>
        private double CalcCutArea()
        {
            var r1 = MaterialDescription.Radius;

            var a1 = r1;
            var b1 = r1;
            var c1 = r1;

            var r1_2 = Math.Sqrt(a1 * a1 + c1 * c1);

            var h1 = r1_2 / 2 * Math.Sqrt(a1 * a1 - r1_2 * r1_2 / 4);


            var p1 = r1 - 0.5 * Math.Sqrt(4 * Math.Pow(r1, 2) - Math.Pow(r1_2, 2));
            var h2 = 2.0 / 3 * (p1 / r1_2);

            var h = h1 - h2;

            var r2 = 0.0;


            if ((r1 - MaterialDescription.Thickness) > 0.0)
            {
                r1 = r1 - MaterialDescription.Thickness;

                var a2 = r1;
                var b2 = r1;
                var c2 = r1;

                var r2_2 = Math.Sqrt(a2 * a2 + c2 * c2);

                var h2_1 = r2_2 / 2 * Math.Sqrt(a2 * a2 - r2_2 * r2_2 / 4);

                var p2 = r1 - 0.5 * Math.Sqrt(4 * Math.Pow(r1, 2) - Math.Pow(r2_2, 2));

                var h2_2 = 2.0 / 3 * (p2 / r2_2);

                r2 = h2_1 - h2_2;
            }

            var ar_all = MaterialDescription.SizeX * MaterialDescription.SizeY;
            var ar_s = (MaterialDescription.SizeX - 2 * MaterialDescription.Thickness) *
                       (MaterialDescription.SizeY - 2 * MaterialDescription.Thickness);

            // Result is SizeX·SizeY − h − ((SizeX−2t)(SizeY−2t) − r2); for SizeX 40, SizeY 20 and
            // thickness 2 the two rectangles are 800 and 576.
            return ar_all - h - (ar_s - r2);
        }

        /// <summary>
        /// Ring area π/4·(D² − (D−2t)²): D 40 and t 2 give π/4·304 ≈ 238.76.
        /// </summary>
        private double GetCircularCutArea()
        {
            var area1 = Math.Pow(MaterialDescription.Diameter, 2) * Math.PI / 4.0;
            var area2 = Math.Pow(MaterialDescription.Diameter - 2 * MaterialDescription.Thickness, 2) * Math.PI / 4.0;
            return area1 - area2;
        }


        #endregion

        /// <summary>
        /// True when there is no material description or when it is not a known type.
        /// </summary>
        public bool IsUserDefined => MaterialDescription == null ? true : !MaterialDescription.IsKnownType();

        /// <summary>
        /// Needs a non-null MaterialDescription; true for known materials marked available.
        /// </summary>
        public bool IsTubeStoreTube => !MaterialDescription.IsUserDefined && MaterialDescription.Available;

        /// <summary>
        /// Each assignment also calls Project.SetModified when a project is set.
        /// </summary>
        public DateTime LocationModifiedDate
        {
            get => _locationModifiedDate;
            set
            {
                _locationModifiedDate = value;
                Project?.SetModified();
            }
        }

        public DateTime ProfileModifiedDate
        {
            get => _profileModifiedDate;
            set
            {
                _profileModifiedDate = value;
                Project?.SetModified();
            }
        }

        /// <summary>
        /// Stamps the location as changed now, which also notifies the project.
        /// </summary>
        internal void SetModified()
        {
            LocationModifiedDate = DateTime.Now;
        }

        /// <summary>
        /// The later of the two stamps, read under the lock.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get
            {
                lock (_threadLock)
                {
                    return LocationModifiedDate > ProfileModifiedDate ? LocationModifiedDate : ProfileModifiedDate;
                }
            }
        }

        /// <summary>
        /// Plain field access; unlike MaterialDescription it raises no event and clears no cache.
        /// </summary>
        public Profile2D Profile
        {
            get { return _profile2d; }
            set { _profile2d = value; }
        }

        #region Material functions

        /// <summary>
        /// GetGeometryStatus overwrites this default with an empty string before any check runs.
        /// </summary>
        public class TubeGeometryStatus
        {
            public bool ValidForProduction;
            public string InvalidDescription = TR.Translate("Geoemetry is not valid");
        }

        /// <summary>
        /// Checks run in order, and the first failure returns with ValidForProduction false: too
        /// long, too short, not a known-material straight tube, no tube material, then for
        /// rectangular and square profiles an outer radius that is zero or negative. Only a tube
        /// that passes all of them gets its validity and message from ProfileInfo.CompareProfile
        /// with the production tolerance.
        /// </summary>
        public TubeGeometryStatus GetGeometryStatus()
        {
            var res = new TubeGeometryStatus();
            res.ValidForProduction = false;
            res.InvalidDescription = "";

            // A length equal to TubeLenMax, within tolerance, already counts as too long.
            if (Length > MaterialDescription.TubeLenMax || OCUtils.EqualValue(Length, MaterialDescription.TubeLenMax))
            {
                res.InvalidDescription = TR.Translate("Tube is too long");
                return res;
            }

            if (Length < MaterialDescription.TubeLenMin || OCUtils.EqualValue(Length, MaterialDescription.TubeLenMax))
            {
                res.InvalidDescription = TR.Translate("Tube is too short");
                return res;
            }

            // The is-test accepts StraightTube and any type derived from it.
            if (this.IsUserDefined || !(this is StraightTube))
            {
                res.InvalidDescription = TR.Translate("No valid tube");
                return res;
            }

            var m = GetTubeMaterial();

            if (m == null || m.IsTubeMaterial == false)
            {
                res.InvalidDescription = TR.Translate("No material");
                return res;
            }


            var tst = m.ProfileInfo;

            var otstr = this.MaterialDescription.ProfileInfo;

            var bOldTubeLine = true;

            if (otstr.ProfileType == ProfileType.Rectangular || otstr.ProfileType == ProfileType.Square)
            {
                if (otstr.InnerRadius <= 0d && !bOldTubeLine)
                {
                    res.InvalidDescription = TR.Translate("Inner radius is 0");
                    return res;
                }

                // IsZero applies the OCUtils tolerance, so a tiny positive radius also fails here
                // before the sign test.
                if (OCUtils.IsZero(otstr.Radius))
                {
                    res.InvalidDescription = TR.Translate("Outer radius is 0");
                    return res;
                }

                if (otstr.Radius < 0d)
                {
                    res.InvalidDescription = TR.Translate("Outer radius < 0");
                    return res;
                }

                if (otstr.Radius < otstr.Thickness && !bOldTubeLine)
                {
                    res.InvalidDescription = TR.Translate("Outer radius < material thickness");
                    return res;
                }
            }

            var compareRes = ProfileInfo.CompareProfile(tst, otstr, ProfileTolerance.ToleranceForProduction);

            res.ValidForProduction = compareRes.Valid;
            if (!res.ValidForProduction)
            {
                res.InvalidDescription = compareRes.InvalidDescription;
            }

            return res;
        }

        /// <summary>
        /// Returns MaterialDescription itself, so GetGeometryStatus and Weight read the same
        /// object.
        /// </summary>
        public MaterialDescription GetTubeMaterial()
        {
            return MaterialDescription;
        }

        #endregion

        /// <summary>
        /// Every assignment raises TubeMaterial and invalidates the item check, even when the value
        /// is unchanged.
        /// </summary>
        public MaterialDescription MaterialDescription
        {
            get => _matDescription;
            set
            {
                this._matDescription = value;
                RaiseChanged(EventType.TubeMaterial);
                InvalidateItemCheckResult();
            }
        }

        /// <summary>
        /// Copies the tube with a fresh GUID as its Id.
        /// </summary>
        public override ShapeItem Copy()
        {
            return HardClone(keepId: false);
        }

        /// <summary>
        /// False for a left-handed Axis3, which makes the two-argument GetNormalToSurface reverse
        /// its normal.
        /// </summary>
        public bool RighHandAxis => Axis3.Direct();

        public OCTopAbs_Orientation Orientation => MostCompleteShape.Orientation();

        /// <summary>
        /// This and ShowBoundingBox raise their event only when the value changes.
        /// </summary>
        public bool ShowFittingBox
        {
            get { return _showFittingBox; }
            set
            {
                if (_showFittingBox != value)
                {
                    _showFittingBox = value;
                    RaiseChanged(EventType.ShowFittingBox);
                }
            }
        }

        public bool ShowBoundingBox
        {
            get { return _showBoundingBox; }
            set
            {
                if (_showBoundingBox != value)
                {
                    _showBoundingBox = value;
                    RaiseChanged(EventType.ShowBoundingBox);
                }
            }
        }

        /// <summary>
        /// Asks whether this tube's box lies outside the other's; IsOut below asks the same from
        /// the other side.
        /// </summary>
        public bool IsOutsideBB(Tube other)
        {
            return other.BoundingBox.IsOut(this.BoundingBox);
        }

        /// <summary>
        /// Keeps the part of MostCompleteShape between paramMin and paramMax by cutting away two
        /// prisms 5000 deep: pln1 faces back along Dir at paramMin, and pln2 faces forward at
        /// paramMax. Material more than 5000 beyond either plane is not removed.
        /// </summary>
        public OCTopoDS_Shape GetTubeSection(double paramMin, double paramMax)
        {
            var p1 = GetPointOnTubeParam(paramMin);
            var p2 = GetPointOnTubeParam(paramMax);

            var pln1 = new OCgp_Pln(p1, Dir.Reversed());
            var pln2 = new OCgp_Pln(p2, Dir);

            var f1 = new OCBRepBuilderAPI_MakeFace(pln1);
            var shape1 = OCUtils.MakePrism(f1.Shape(), Dir.Reversed(), 0.0, 5000);
            var f2 = new OCBRepBuilderAPI_MakeFace(pln2);
            var shape2 = OCUtils.MakePrism(f2.Shape(), Dir, 0, 5000d);


            return OCUtils.CutShape(OCUtils.CutShape(MostCompleteShape, shape1), shape2);
        }


        public bool IsOut(Tube other)
        {
            return BoundingBox.IsOut(other.BoundingBox);
        }

        /// <summary>
        /// Built once, with triangulation, from MostCompleteShape; InvalidateCache clears it.
        /// </summary>
        public OCBnd_Box BoundingBox
        {
            get
            {
                if (_boundingBox == null)
                {
                    _boundingBox = CalculateBoundingBox();
                }


                return this._boundingBox;
            }
        }

        private OCBnd_Box CalculateBoundingBox()
        {
            var s = MostCompleteShape;

            var box = new OCBnd_Box();
            OCBRepBndLib.Add(s, box, useTriangulation: true);
            return box;
        }

        /// <summary>
        /// Maps Point(0) to the origin, Dir to Z and UpVector to Y; cached until invalidated.
        /// </summary>
        public OCgp_Trsf TransFormationXY
        {
            get
            {
                if (_transFormationXY != null)
                    return _transFormationXY;

                var tOrg = OCgp.Origin();
                var tPnt = Point(0);

                _transFormationXY = OCUtils.GetTransformation(tPnt, tOrg, Dir, OCgp.DZ(), UpVector, OCgp.DY());
                return _transFormationXY;
            }
        }

        /// <summary>
        /// Inverse of TransFormationXY, cached on first use.
        /// </summary>
        public OCgp_Trsf InverseTransFormationXY
        {
            get
            {
                if (_InverseTransFormationXY != null)
                    return _InverseTransFormationXY;

                this._InverseTransFormationXY = TransFormationXY.Inverted();
                return _InverseTransFormationXY;
            }
        }

        /// <summary>
        /// Public entry to InvalidateCache.
        /// </summary>
        public void InvalidateTube()
        {
            InvalidateCache();
        }

        /// <summary>
        /// Drops the reconstruction result, bounding box, all transforms, fitting box, extremes,
        /// shell detection, check result and shape sorter. The base shape, tube data and surface
        /// calculator stay.
        /// </summary>
        protected virtual void InvalidateCache()
        {
            this._reconstructionResult = null;
            this._boundingBox = null;
            this._transFormationXY = null;
            this._InverseTransFormationXY = null;
            this._fransformationToLocal = null;
            this._fittingBox = null;
            this._tubeExtreme = null;
            this._shellDetection = null;
            InvalidateItemCheckResult();
            InvalidateCalculatedFaces();
        }

        protected void InvalidateCalculatedFaces()
        {
            this._tubeShapeSorter = null;
        }

        /// <summary>
        /// Linear mapping in the base class: 150 on a tube 300 long gives 0.5.
        /// </summary>
        public virtual double GetParamForLength(double dist)
        {
            return dist / this.Length;
        }

        /// <summary>
        /// Winding coordinates are 2D positions on the outer shell; this and the next two members
        /// convert between them and 3D through the cached calculator.
        /// </summary>
        public SurfaceCoordinatePair GetSurfaceCoordinate(OCgp_Pnt2d windingCoordinate)
        {
            return GetSurfaceCalculator().To3D(windingCoordinate);
        }

        public virtual bool GetSurfaceCoordinate(OCgp_Pnt2d wc, out OCgp_Pnt p, out OCgp_Dir normal)
        {
            return GetSurfaceCalculator().Get3D(wc, out p, out normal);
        }

        public virtual OCgp_Pnt2d GetWindingCoordinate(OCgp_Pnt pointOnOuterShell)
        {
            return GetSurfaceCalculator().To2D(pointOnOuterShell);
        }


        /// <summary>
        /// Uses the sorted outer or inner shell of the real shape and reverses the normal when
        /// Axis3 is left-handed.
        /// </summary>
        public OCgp_Dir GetNormalToSurface(OCgp_Pnt p, bool outer)
        {
            var shell = this.TubeShapeSorter.GetInnerOrOuterShellOfShape(outer);
            OCgp_Vec du;
            OCgp_Vec dv;
            var normal = OCUtils.GetNormalOnShell(shell, p, out du, out dv);
            if (!RighHandAxis)
            {
                normal = normal.Reversed();
            }

            return normal;
        }

        /// <summary>
        /// Computed in the XY frame, where the box is axis-aligned, then moved back with the
        /// inverse transform, so in global coordinates the box is aligned with Dir and UpVector
        /// rather than with the world axes.
        /// </summary>
        public OCTopoDS_Shape FittingBox
        {
            get
            {
                if (_fittingBox == null)
                {
                    this._fittingBox = CalculateFittingBox();
                    this._fittingBox = OCUtils.TransformShape(_fittingBox, InverseTransFormationXY);
                }

                return this._fittingBox;
            }
        }

        /// <summary>
        /// Makes a box solid from the minimum and maximum corners of the bounding box of the
        /// transformed shape; box.Get overwrites the starting values.
        /// </summary>
        private OCTopoDS_Shape CalculateFittingBox()
        {
            var transformedShape = OCUtils.TransformShape(MostCompleteShape, TransFormationXY);
            var box = CalculateBB(transformedShape);

            double xMin = 0.0;
            double yMin = 0.0;
            double zMin = 0d;
            double xMax = 1.0;
            double yMax = 1d;
            double zMax = 1d;

            box.Get(ref xMin, ref yMin, ref zMin, ref xMax, ref yMax, ref zMax);
            var pMin = new OCgp_Pnt(xMin, yMin, zMin);
            var pMax = new OCgp_Pnt(xMax, yMax, zMax);
            var m = new OCBRepPrimAPI_MakeBox(pMin, pMax);
            return m.Shape();
        }

        private static OCBnd_Box CalculateBB(OCTopoDS_Shape shape)
        {
            var box = new OCBnd_Box();
            OCBRepBndLib.Add(shape, box, useTriangulation: true);
            return box;
        }

        /// <summary>
        /// Unlike the two-argument overload, this one uses the infinite shell and never flips the
        /// normal for a left-handed axis.
        /// </summary>
        public OCgp_Dir GetNormalToSurface(OCgp_Pnt p, bool outer, out OCgp_Vec du, out OCgp_Vec dv)
        {
            return OCUtils.GetNormalOnShell(GetInfiniteShell(outer), p, out du, out dv);
        }

        /// <summary>
        /// These three overloads apply TransformationToLocal, the Axis3-based transform, not
        /// TransFormationXY.
        /// </summary>
        public OCgp_Vec TransFormToLocal(OCgp_Vec globalVec)
        {
            var tr = TransformationToLocal;
            return globalVec.Transformed(tr);
        }


        public OCgp_Dir TransFormToLocal(OCgp_Dir globalDir)
        {
            var tr = TransformationToLocal;
            return globalDir.Transformed(tr);
        }

        public OCgp_Pnt TransFormToLocal(OCgp_Pnt globalPoint)
        {
            var tr = TransformationToLocal;
            return globalPoint.Transformed(tr);
        }

        /// <summary>
        /// Creates the transformation matrix to transform objects to the local coord system
        /// </summary>
        public OCgp_Trsf TransformationToLocal
        {
            get
            {
                if (_fransformationToLocal == null)
                {
                    // SetDisplacement maps the loc frame onto target, so positions given in the
                    // Axis3 frame come out at their coordinates in that frame.
                    OCgp_Ax3 loc = new OCgp_Ax3(this.Axis3);
                    OCgp_Ax3 target = OCUtils.CreateAx3(OCgp.Origin(), OCgp.DX(), OCgp.DY());
                    _fransformationToLocal = new OCgp_Trsf();
                    _fransformationToLocal.SetDisplacement(loc, target);
                }

                return _fransformationToLocal;
            }
        }

        /// <summary>
        /// Intersects the infinite lines through each tube's end points; the parameter found on
        /// this tube becomes a point through GetPointOnTubeParam, and null is returned when OCUtils
        /// reports no intersection.
        /// </summary>
        public virtual OCgp_Pnt GetIntersectionPoint(Tube other)
        {
            var para = 0.0;
            var paraOther = 0.0;
            if (OCUtils.IntersectLineLine(Point(0), Point(1), other.Point(0), other.Point(1), ref para, ref paraOther))
            {
                var p = GetPointOnTubeParam(para);
                return p;
            }

            return null;
        }



        /// <summary>
        /// Loads the profile and material first, then the Options dictionary, then the holes using
        /// the shared shape set, which may be null.
        /// </summary>
        public virtual void LoadFromArchive(IFolder folder, ShapeSet shapeSet)
        {
            LoadProfiles(folder);
            LoadTubeProperties(folder);
            LoadTubeHoles(folder, shapeSet);
        }

        /// <summary>
        /// Skipped when there is no "Profile" entry; the loaded material is marked Available and
        /// the MaterialDescription setter raises its event.
        /// </summary>
        private void LoadProfiles(IFolder folder)
        {
            if (folder.FileExist("Profile"))
            {
                var data = folder.LoadRawData("Profile");

                using (var mStr = new MemoryStream(data))
                {
                    mStr.Position = 0;
                    MaterialProfile2D p = new MaterialProfile2D();
                    p.LoadFromStream(mStr);
                    this.Profile = p.Profile;
                    this.MaterialDescription = p.MaterialDescription;
                    this.MaterialDescription.Available = true;
                }
            }
        }


        /// <summary>
        /// Holes are replaced only when the "TubeHoles.V3" folder exists, which StoreTubeHoles
        /// writes only with StoreCachedShapes; otherwise the current holes stay.
        /// </summary>
        private void LoadTubeHoles(IFolder folder, ShapeSet shapeSet)
        {
            if (folder.FolderExist("TubeHoles.V3"))
            {
                TubeHoles holes = new TubeHoles();
                holes.LoadFromArchive(folder.SubFolder("TubeHoles.V3"), shapeSet);
                TubeHoles = holes;
            }
        }


        /// <summary>
        /// Each key is read only if present, so absent keys keep the current value. Amount, display
        /// mode and transparency are written to fields and raise no events; the others go through
        /// their properties, which may raise events and, for Selected, start a project bulk update.
        /// </summary>
        private void LoadTubeProperties(IFolder folder)
        {
            if (!folder.FileExist("Options")) return;

            DataDictionary dataDict = folder.LoadDataDictionary("Options");
            if (dataDict.Contains("GroupId"))
            {
                GroupId = dataDict.GetString("GroupId");
            }

            if (dataDict.Contains("Selected"))
            {
                Selected = dataDict.GetBoolean("Selected");
            }

            // The key "TubeAmound" matches the one StoreTubeProperties writes.
            if (dataDict.Contains("TubeAmound"))
            {
                this._tubeAmount = dataDict.GetInt32("TubeAmound");
            }

            if (dataDict.Contains("DisplayMode"))
            {
                this._displayMode = dataDict.GetInt32("DisplayMode");
            }

            if (dataDict.Contains("Transparency"))
            {
                this._transparency = dataDict.GetDouble("Transparency");
            }


            if (dataDict.Contains("ShowDimension"))
            {
                ShowDimension = dataDict.GetBoolean("ShowDimension");
            }

            if (dataDict.Contains("Visible"))
            {
                Visible = dataDict.GetBoolean("Visible");
            }

            if (dataDict.Contains("Name"))
            {
                Name = dataDict.GetString("Name");
            }

            if (dataDict.Contains("ProductionName"))
            {
                ProductionName = dataDict.GetString("ProductionName");
            }

            if (dataDict.Contains("ImportFileName"))
            {
                ImportFileName = dataDict.GetString("ImportFileName");
            }

            // Overwrites the Id given at construction, which is how HardClone and FromByteArray
            // end with the stored Id.
            if (dataDict.Contains("Id"))
            {
                Id = dataDict.GetString("Id");
            }

            if (dataDict.Contains("MaterialCertificate"))
            {
                MaterialCertificate = dataDict.GetBoolean("MaterialCertificate");
            }

            if (dataDict.Contains("HasUniformProfile"))
            {
                this.HasUniformProfile = dataDict.GetBoolean("HasUniformProfile");
            }
        }

        /// <summary>
        /// The shape set is loaded first because the holes resolve their shapes from it; it stays
        /// null when the archive has none.
        /// </summary>
        public void LoadFromArchiveFile(IFolder folder)
        {
            ShapeSet shapeSet = null;

            if (folder.FileExist("Tube.ShapeSet"))
            {
                shapeSet = ShapeSet.FromByteArray(folder.LoadRawData("Tube.ShapeSet"));
            }

            LoadFromArchive(folder, shapeSet);
        }

        /// <summary>
        /// StoreToArchive fills the shape set, so it can only be written afterwards.
        /// </summary>
        public void StoreToArchiveFile(IFolder folder, StorageOptions options)
        {
            ShapeSet shapeSet = new ShapeSet();

            StoreToArchive(folder, options, shapeSet);

            folder.StoreRawData("Tube.ShapeSet", shapeSet.ToByteArray());
        }

        /// <summary>
        /// Stores the profile, then the holes, then the Options dictionary, each under its own
        /// entry name as read back by LoadFromArchive.
        /// </summary>
        public virtual void StoreToArchive(IFolder folder, StorageOptions options, ShapeSet shapeSet)
        {
            StoreProfile(folder, options);
            StoreTubeHoles(folder, options, shapeSet);
            StoreTubeProperties(folder, options);
        }

        private void StoreProfile(IFolder folder, StorageOptions options)
        {
            var matProfile = new MaterialProfile2D(Profile, MaterialDescription);
            var mStr = new MemoryStream();
            matProfile.StoreToStream(mStr);
            folder.StoreRawData("Profile", mStr.ToArray());
        }

        private void StoreTubeProperties(IFolder folder, StorageOptions options)
        {
            // Writes every key that LoadTubeProperties reads, under dictionary version 1.0.0.
            var dataDict = new DataDictionary(new Version(1, 0, 0));

            dataDict.AddValue("Selected", Selected);
            dataDict.AddValue("TubeAmound", TubeAmount);
            dataDict.AddValue("Transparency", Transparency);
            dataDict.AddValue("DisplayMode", DisplayMode);
            dataDict.AddValue("Name", Name);
            dataDict.AddValue("ProductionName", ProductionName);
            dataDict.AddValue("ShowDimension", ShowDimension);
            dataDict.AddValue("Visible", Visible);
            dataDict.AddValue("GroupId", GroupId);
            dataDict.AddValue("ImportFileName", ImportFileName);
            dataDict.AddValue("MaterialCertificate", MaterialCertificate);
            dataDict.AddValue("Id", Id);
            dataDict.AddValue("HasUniformProfile", HasUniformProfile);


            folder.StoreDataDictionary("Options", dataDict);
        }

        private void StoreTubeHoles(IFolder folder, StorageOptions options, ShapeSet shapeSet)
        {
            if (TubeHoles != null)
            {
                if (options.StoreCachedShapes)
                {
                    var tolesFolder = folder.SubFolderCreate("TubeHoles.V3");
                    TubeHoles.StoreToArchive(tolesFolder, shapeSet);
                }
            }
        }

        /// <summary>
        /// Parameters 0 and 1 map to lengths 0 and Length; 0.25 on a tube 400 long is 100 along it.
        /// </summary>
        public OCgp_Pnt GetPointOnTubeParam(double param)
        {
            return GetPointOnTube(param * Length);
        }

        /// <summary>
        /// Straight-line distance from Point(0) to the point at param, signed by param: -0.1 on a
        /// tube 300 long gives minus the distance to the point at -30.
        /// </summary>
        public double GetLengthForTubeParam(double param)
        {
            var p = GetPointOnTube(param * Length);
            return (Math.Sign(param) * p.Distance(Point(0)));
        }

        /// <summary>
        /// 0 and 1 count within tolerance; anything else must lie strictly between them.
        /// </summary>
        public bool IsOnTube(double param)
        {
            if (OCUtils.EqualValue(param, 0) || OCUtils.EqualValue(param, 1))
            {
                return true;
            }

            return param > 0.0 && param < 1.0;
        }

        /// <summary>
        /// Widens the range by the allowed distance as a fraction of Length: 10 on a tube 200 long
        /// accepts -0.05 to 1.05 inclusive.
        /// </summary>
        public bool IsOnTube(double param, double allowedDistanceFromEndPoints)
        {
            if (OCUtils.EqualValue(param, 0) || OCUtils.EqualValue(param, 1))
            {
                return true;
            }

            var lr = Math.Abs(allowedDistanceFromEndPoints) / this.Length;
            var minp = 0d - lr;
            var maxp = 1 + lr;
            return param >= minp && param <= maxp;
        }


        /// <summary>
        /// Raises ShowDimension on every assignment, even when the value is unchanged.
        /// </summary>
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadBrouwsable]
        [GALRERIOCadCategory("3) Visibility aspects")]
        [GALRERIOCadDisplayName("Show dimension")]
        [PropertyOrder(PropertyOrder_ShowDimension)]
        public bool ShowDimension
        {
            get => this._showDimension;
            set
            {
                _showDimension = value;


                {
                    RaiseChanged(EventType.ShowDimension);
                }
            }
        }


        /// <summary>
        /// Ties go to end 1.
        /// </summary>
        public int GetNearbyEnd(OCgp_Pnt p)
        {
            return (Point(0).Distance(p) < Point(1).Distance(p)) ? 0 : 1;
        }

        public Project Project { get; set; }

        /// <summary>
        /// Normal, Dir and UpVector are the X, main and Y directions of Axis3.
        /// </summary>
        public virtual OCgp_Dir Normal => Axis3.XDirection();

        public virtual OCgp_Dir Dir => Axis3.Direction();

        public OCgp_Dir UpVector => Axis3.YDirection();

        /// <summary>
        /// Only indices 0 and 1 are used in this class.
        /// </summary>
        public OCgp_Pnt Point(int index)
        {
            return EndPoints[index];
        }

        /// <summary>
        /// Acts only on a change; with a project the base setter runs inside a project bulk update,
        /// and TubeSelectChanged is raised after that update ends.
        /// </summary>
        public override bool Selected
        {
            get => base.Selected;
            set
            {
                if (base.Selected != value)
                {
                    if (Project != null)
                    {
                        Project.BeginBulkUpdate();
                        base.Selected = value;
                        Project.EndBulkUpdate();
                    }
                    else
                    {
                        base.Selected = value;
                    }

                    RaiseChanged(EventType.TubeSelectChanged);
                }
            }
        }

        /// <summary>
        /// Fires the literal event name "Visible", and only when the value changes.
        /// </summary>
        public override bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RaiseChanged("Visible");
                }
            }
        }

        /// <summary>
        /// Returns an empty array or an array with one shape.
        /// </summary>
        public OCTopoDS_Shape[] GetShapesToView()
        {
            var loShape = new List<OCTopoDS_Shape>();

            if (this.MostCompleteShape != null)
            {
                loShape.Add(MostCompleteShape);
            }

            return loShape.ToArray();
        }

        /// <summary>
        /// Raises DisplayMode on every assignment.
        /// </summary>
        public int DisplayMode
        {
            get { return _displayMode; }
            set
            {
                _displayMode = value;
                RaiseChanged(EventType.DisplayMode);
            }
        }

        public List<OCTopoDS_Wire> Markers => markers;

        /// <summary>
        /// Prefers the material's profile info, then the profile's, and returns null when neither
        /// has one.
        /// </summary>
        public ProfileInfo ProfileInfo
        {
            get
            {
                if ((MaterialDescription != null) && (MaterialDescription.ProfileInfo != null))
                    return MaterialDescription.ProfileInfo;
                else if ((Profile != null) && (Profile.ProfileInfo != null))
                    return Profile.ProfileInfo;
                else
                    return null;
            }
        }

        /// <summary>
        /// Built on first read from Shape rather than MostCompleteShape; the setter accepts an
        /// outside result, and InvalidateCache clears it.
        /// </summary>
        public ShellsDetection ShellDetection
        {
            get
            {
                if (_shellDetection == null)
                {
                    this._shellDetection = ShellsDetect.Detect(Shape, GetTubeData());
                }

                return this._shellDetection;
            }
            set { _shellDetection = value; }
        }

        /// <summary>
        /// Builds a new pair on each call from the current profile and material.
        /// </summary>
        public MaterialProfile2D GetMaterialProfile()
        {
            return new MaterialProfile2D(Profile, MaterialDescription);
        }

        /// <summary>
        /// Takes the material data from m but keeps the current profile info, so
        /// MaterialDescription must already be set.
        /// </summary>
        public void SetMaterialDataWithoutGeometry(MaterialDescription m)
        {
            this.MaterialDescription = m.CloneKeepProfile(this.MaterialDescription.ProfileInfo);
        }
    }
}
