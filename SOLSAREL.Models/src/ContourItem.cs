/*
 * Holds one cutting contour as a model node: its source wires (BaseWires), an optional sketch, the
 * offset geometry and the CAM path computed for it, plus the ContourParameters that path was made
 * with. Geometry arrives through the constructors or later through SetOffsetAndPath/SetPath, and
 * Transform moves every geometric part at once. LoadFromArchive and StoreToArchive use one
 * "ContourItem" data dictionary plus a "ContourParameters" subfolder. Both need the context to be
 * an ItemSerializeContext whenever shape-based parts (sketch, wires, offsets) are present. A
 * lazily built 2D bounds cache is cleared whenever the path or geometry changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class ContourItem : JD2Node
    {
        /// <summary>
        /// Source wires of the contour. When there is no sketch, IsOpenContour reads IsOpenWire
        /// from here.
        /// </summary>
        public ContourWiresInfo BaseWires { get; private set; }
        public string SourceId { get; set; }

        /// <summary>
        /// Always non-null after construction and after loading. LoadFromArchive replaces a missing
        /// subfolder with a fresh instance.
        /// </summary>
        public ContourParameters ContourParameters { get; private set; } = new ContourParameters();


        /// <summary>
        /// Set only through SetPath, SetOffsetAndPath, the path constructor or loading. Each of
        /// those except loading also clears the cached bounds.
        /// </summary>
        public CamPath Path { get; private set; }
        public WireOffset Offsets { get; private set; }
        public SketchesOfWire Sketch { get; private set; }

        /// <summary>
        /// A contour counts as a sketch whenever Sketch is set, and then IsOpenContour is always
        /// true.
        /// </summary>
        public bool HasPath { get { return Path != null; } }
        public bool IsSketch { get { return Sketch != null; } }

        public string LayerID { get; set; } = Models.Layers.DefaultLayerID;
        /// <summary>
        /// Backing field for Selected. LoadFromArchive writes it directly, so loading raises no
        /// Selected event.
        /// </summary>
        private bool selected;

        /// <summary>
        /// Defaults are black and width 2. Only the protected constructor falls back to width 1
        /// when no lineWidth is given.
        /// </summary>
        public Color Color { get; private set; } = Color.Black;
        public double LineWidth { get; private set; } = 2;

        public ContourItem() : base()
        {
            ContourParameters = new ContourParameters();
        }

        /// <summary>
        /// Nullable arguments let a caller keep the default Color. Passing lineWidth as null keeps
        /// the field default of 2 rather than the parameter default of 1.
        /// </summary>
        protected ContourItem(Color? color = null, double? lineWidth = 1) : this()
        {
            if (color != null) Color = color.Value;
            if (lineWidth != null) LineWidth = lineWidth.Value;
        }

        public ContourItem(ContourWiresInfo baseWires) : this()
        {
            this.BaseWires = baseWires;
        }

        public ContourItem(ContourWiresInfo baseWires, Color color, int lineWidth, string sourceId, string layerId) : this()
        {
            this.BaseWires = baseWires;
            this.Color = color;
            LineWidth = lineWidth;
            SourceId = sourceId;
            this.LayerID = layerId;
        }

        public ContourItem(ContourWiresInfo baseWires, string sourceId, string layerId) : this(baseWires)
        {
            this.SourceId = sourceId;
            this.LayerID = layerId;
        }
        /// <summary>
        /// Event names passed to RaiseChanged. Listeners compare against these strings.
        /// </summary>
        public static class EventTypes
        {
            public const string Selected = "Selected";
            public const string ContoursChanged = "ContoursChanged";
        }

        /// <summary>
        /// Creates a contour that already has a path, used for sketch contours. BaseWires stays
        /// null here.
        /// </summary>
        public ContourItem(CamPath path, SketchesOfWire sketch, Color? color, double? lineWidth) : this()
        {
            Path = path;
            Sketch = sketch;
            if (color != null) Color = color.Value;
            if (lineWidth != null) LineWidth = lineWidth.Value;
        }

        /// <summary>
        /// Walks up the node tree to the nearest CamModelBase and asks it for the operation that
        /// owns this contour. Returns null while the item is not attached under such a model.
        /// </summary>
        public Operation GetOperation()
        {
            var model = AncestorOfType<CamModelBase>();
            if (model != null)
            {
                return model.GetOperationForContour(this);
            }

            return null;
        }

        /// <summary>
        /// The setter raises the Selected event only on an actual change, so setting the same value
        /// twice notifies once.
        /// </summary>
        public bool Selected
        {
            get => selected;
            set
            {
                if (value != selected)
                {
                    selected = value;
                    RaiseChanged(EventTypes.Selected);
                }
            }
        }

        public bool IsOpenContour { get { return IsOpenBaseWire(); } }

        /// <summary>
        /// Sketches are treated as open without looking at BaseWires. Otherwise the answer comes
        /// from the wire info.
        /// </summary>
        private bool IsOpenBaseWire()
        {
            if (IsSketch)
            {
                return true;
            }

            return BaseWires.IsOpenWire;
        }
        private void RaiseContourChanged()
        {
            RaiseChanged(EventTypes.ContoursChanged);
        }

        /// <summary>
        /// Only LayerID and selected are read unconditionally. Every other part is read only when
        /// its key is present, so an archive without it leaves the constructor default in place.
        /// Keys must match those written in StoreToArchive.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // Sketch, Windings and Offsets resolve their shapes through itemContext.ShapeSet, so
            // those branches need an ItemSerializeContext. The path branch does not use it.
            var itemContext = context as ItemSerializeContext;

            DataDictionary dictionary = folder.LoadDataDictionary("ContourItem");
            LayerID = dictionary.GetString("LayerID");
            selected = dictionary.GetBoolean("selected");
            if (dictionary.Contains("Sketch"))
            {
                Sketch = SketchSeialize.LoadSketch(dictionary, "Sketch", itemContext.ShapeSet);
            }
            if (dictionary.Contains("Color"))
            {
                Color = dictionary.GetValue<Color>("Color");
            }
            if (dictionary.Contains("SourceId"))
            {
                SourceId = dictionary.GetString("SourceId");
            }

            // ContourParameters lives in its own subfolder rather than in the dictionary.
            ContourParameters = folder.LoadFromSubfolder<ContourParameters>(context, "ContourParameters");
            if (ContourParameters == null)
            {
                ContourParameters = new ContourParameters();
            }

            if (dictionary.Contains("Windings"))
            {
                BaseWires = WindingSerialize.LoadWireInfo(dictionary, "Windings", itemContext.ShapeSet);
            }
            if (dictionary.Contains("Offsets.V3"))
            {
                Offsets = WindingOffsetSerialize.LoadOffsets(dictionary, "Offsets.V3", itemContext.ShapeSet);
            }
            if (dictionary.Contains("PathPart.V4"))
            {
                Path = PathSerialize.LoadPath(dictionary, "PathPart.V4");
            }
        }

        /// <summary>
        /// Writes the same keys LoadFromArchive reads. Optional parts are skipped when null, and
        /// the load side then keeps its defaults.
        /// </summary>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var itemContext = context as ItemSerializeContext;

            DataDictionary dictionary = new DataDictionary();
            dictionary.AddValue("LayerID", LayerID);
            dictionary.AddValue("selected", selected);
            if (Sketch != null)
            {
                SketchSeialize.StoreSketch(dictionary, "Sketch", Sketch, itemContext.ShapeSet);
            }

            // Color and SourceId are always written, even though loading checks for them.
            dictionary.AddValue("Color", Color);

            dictionary.AddValue("SourceId", SourceId);

            folder.StoreToSubfolder(this.ContourParameters, context, "ContourParameters");

            if (BaseWires != null)
            {
                WindingSerialize.StoreWireInfo(dictionary, "Windings", BaseWires, itemContext.ShapeSet);
            }
            if (Offsets != null)
            {
                WindingOffsetSerialize.StoreOffsets(dictionary, "Offsets.V3", Offsets, itemContext.ShapeSet);
            }
            if (Path != null)
            {
                PathSerialize.StorePathPart(dictionary, "PathPart.V4", Path);
            }
            folder.StoreDataDictionary("ContourItem", dictionary);
        }

        /// <summary>
        /// Sketch contours return every path point. Other contours return only feed-motion points,
        /// so the non-feed moves are left out of the 2D outline and bounds.
        /// </summary>
        public IEnumerable<OCgp_Pnt2d> GetPathPoints2D()
        {
            if (IsSketch)
            {
                return Path.GetPoints2D();
            }
            return Path.Points2DByMotionType(MotionType.Feed);
        }

        /// <summary>
        /// Cached result of GetPathBounds2D. Null means it must be recomputed; SetPath and
        /// Transform reset it.
        /// </summary>
        private BoundsXYZ bounds2D;
        /// <summary>
        /// Built on first use by joining all GetPathPoints2D points, then reused until the cache is
        /// cleared.
        /// </summary>
        public BoundsXYZ GetPathBounds2D()
        {
            if (bounds2D == null)
            {
                bounds2D = new BoundsXYZ();
                bounds2D.Join(GetPathPoints2D());
            }
            return bounds2D;
        }

        /// <summary>
        /// After this, HasStartPointInfo is false and GetStartPointHint returns null.
        /// </summary>
        public void ResetStartPoint()
        {
            ContourParameters.StartPointInfo = null;
        }

        /// <summary>
        /// Returns false when no offsets have been computed. Otherwise compares the stored offset
        /// with EqualValue.
        /// </summary>
        public bool MatchOffset(double offset)
        {
            return (Offsets != null) && Offsets.Offset.EqualValue(offset);
        }

        public bool MatchParameters(ContourParameters p)
        {

            return ContourParameters.Match(p);
        }

        /// <summary>
        /// Sets offsets and path together and raises ContoursChanged once, after both are in place.
        /// SetPath on its own raises no event.
        /// </summary>
        internal void SetOffsetAndPath(WireOffset offsets, CamPath pathPart, ContourParameters param)
        {
            Offsets = offsets;
            SetPath(pathPart, param);
            RaiseContourChanged();
        }

        /// <summary>
        /// Stores a DeepClone of param rather than the caller's instance, so MatchParameters later
        /// compares against the settings this path was built with.
        /// </summary>
        public void SetPath(CamPath path, ContourParameters param)
        {
            this.ContourParameters = param.DeepClone();
            Path = path;
            bounds2D = null;
        }

        /// <summary>
        /// Applies the same transform to the sketch, the start point, the path, the offsets and the
        /// base wires, skipping any that are null.
        /// </summary>
        internal void Transform(OCgp_Trsf transForm)
        {
            if (Sketch != null)
            {
                Sketch.Transform(transForm);
            }

            if (this.ContourParameters.StartPointInfo != null)
            {
                this.ContourParameters.StartPointInfo.Transform(transForm);
            }

            if (Path != null)
            {
                Path.Transform(transForm);
            }
            if (Offsets != null)
            {
                Offsets.Transform(transForm);
            }
            if (BaseWires != null)
            {
                BaseWires.Transform(transForm);
            }

            // The transformed path makes the cached bounds stale.
            bounds2D = null;
        }

        /// <summary>
        /// Returns null when there are no parameters or no start point info.
        /// </summary>
        public OCgp_Pnt GetStartPointHint()
        {
            if(!HasStartPointInfo)
            {
                return null;
            }
            return ContourParameters.StartPointInfo.StartPointHint;
        }

        public bool HasStartPointInfo
        {
            get
            {
                return (ContourParameters != null) && (ContourParameters.StartPointInfo != null);
            }
        }
    }
}
