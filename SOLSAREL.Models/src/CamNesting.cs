/*
 * Models a nesting as a list of references to CAM items, and builds plate trajects, tube-nesting
 * removals and tube splits from it. CamNesting answers which items it refers to, passes transforms
 * to every reference and raises a GCode change event when its post-processing result is replaced.
 * PlateCamTrajectMaker works on a deep clone of the plate model and feeds each placed plate's
 * contours into one traject through TrajectHelpers. RemoveFromNestings returns old/new pairs of
 * cloned tube nestings with chosen tubes removed, and leaves the model as it is. SplitNestedTube
 * clones one tube nesting into two parts that point at each other through SplitTubeInfo, moves
 * both so the split point sits at the origin and turns the second part half a turn about Z.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using System.Linq;
using System;
using WindMill.Archive;

namespace SOLSAREL.Models
{    
    /// <summary>
    /// Children are references whose RefId is matched against a CamItem's ID; the same item may be
    /// referenced several times.
    /// </summary>
    public class CamNesting : JD2ModelSameChildType<CamItemRef>
    {
        /// <summary>
        /// Stays null until a result is assigned; the query methods below treat null as "no
        /// result".
        /// </summary>
        private PostPResult postResult;
        /// <summary>
        /// Returns false for an empty nesting; stops at the first matching reference.
        /// </summary>
        public bool HasRef(string camId)
        {
            return this.Children.Any(refTube => refTube.RefId == camId);
        }

        /// <summary>
        /// True as soon as one of the items is referenced; an empty sequence gives false.
        /// </summary>
        public bool UseAny(System.Collections.Generic.IEnumerable<CamItem> items)
        {
            return items.Any(tube => UseCamItem(tube));
        }

        public bool UseCamItem(CamItem item)
        {
            return HasRef(item.ID);
        }

        /// <summary>
        /// The nesting holds no transform of its own; tr is handed to each reference's Multiply,
        /// and PostMultiply below does the same through each reference's PostMultiply.
        /// </summary>
        public void Multiply(OCgp_Trsf tr)
        {
            foreach (CamItemRef refItem in this.Children)
            {
                refItem.Multiply(tr);
            }
        }

        public void PostMultiply(OCgp_Trsf tr)
        {
            foreach (CamItemRef refItem in this.Children)
            {
                refItem.PostMultiply(tr);
            }
        }

        public PostPResult PostResult 
        {
            get { return postResult; }
            set
            {
                // Assigning the value already held raises nothing; only a change notifies
                // listeners, with the GCode event type.
                if (value != postResult)
                {
                    postResult = value;
                    RaiseChanged(CamNesting.EventTypes.GCode);
                }
            }
        }

        /// <summary>
        /// A missing result counts as "no error", so this is false both before post-processing and
        /// after a clean run.
        /// </summary>
        public bool HasPostError()
        {
            if (PostResult != null)
            {
                if (PostResult.Error != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All three must hold: a result exists, it has no error and its GCode text is non-empty; a
        /// result with an error is invalid even if it also carries GCode.
        /// </summary>
        public bool HasValidGCode()
        {
            if (PostResult == null)
            {
                return false;
            }
            if (PostResult.Error != null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(PostResult.GCode))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts every placement: an item referenced three times gives 3, and an unreferenced item
        /// gives 0.
        /// </summary>
        public int GetNumberOfUses(CamItem item)
        {
            return this.Children.Count(n => n.RefId == item.ID);                            
        }

        /// <summary>
        /// Event type keys passed to RaiseChanged; GCode is raised by the PostResult setter.
        /// </summary>
        public static class EventTypes
        {
            public const string GCode = "GCode";
        }
    }

    /// <summary>
    /// Gives typed access to the base Model and Nesting; each property returns null if the stored
    /// object is of another type.
    /// </summary>
    public class PlateCamTraject: CamTraject
    {
        public PlateCamTraject(PlateCamModel model, PlateCamNesting nesting) : base(model, nesting)
        {
            
        }

        public PlateCamNesting NestPlate
        {
            get
            {
                return Nesting as PlateCamNesting;
            }
        }

        public PlateCamModel PlateCamModel
        {
            get
            {
                return Model as PlateCamModel;
            }
        }
    }

    public static class PlateCamTrajectMaker
    {
        /// <summary>
        /// Walks plate references in nesting order and, inside each plate, enabled operations in
        /// list order, so point indices run on without a gap across plates and operations.
        /// </summary>
        internal static CamTraject MakePlateTraject(PlateCamNesting orgNesting, PlateCamModel orginalModel)
        {
            // Unselecting and contour rebuilding below happen on this clone, not on the caller's
            // model.
            var model = orginalModel.DeepClone();                               
            model.UnselectAllContours();
            var currrentPointIndex = 0;
            var layerOrder = model.ContourOrder;
            // The nesting is fetched from the clone by the original's ID, so the loop reads the
            // cloned references; a missing ID leaves nesting null and the loop throws.
            var nesting = model.PlateNestings.GetFirstById(orgNesting.ID) as PlateCamNesting;
            // The traject keeps the original nesting but the cloned model.
            var traject = new PlateCamTraject(model, orgNesting);

            for (int i = 0; i < nesting.Count; i++)
            {
                var refPlate = nesting[i];
                var plate = model.Plates.GetFirstById(refPlate.RefId);
                // Each reference gets its own copy, because the same plate can be placed several
                // times with different transformations.
                var plateCopy = plate.DeepClone();
                // Contours are rebuilt from the layers and operations first, then moved by the
                // placement transformation.
                plateCopy.UpdateContours(model.Layers, model.Operations);
                var transformation = refPlate.Transformation;
                plateCopy.Transform(transformation);

                foreach (var operation in model.Operations.Children)
                {
                    if (operation.Enabled)
                    {
                        var contours = plateCopy.GetContoursByOperation(operation).ToList();
                        // The running index is threaded through: starting at 0, a contour with 5
                        // points makes the next one start at 5.
                        currrentPointIndex = TrajectHelpers.AddContours(currrentPointIndex, traject, contours);
                    }
                }                
            }
            return traject;
        }                    
    }

    public class RemoveFromNestingsItem
    {
        public RemoveFromNestingsItem(TubeCamNestTube oldTube, TubeCamNestTube newTube)
        {
            OldTube = oldTube;
            NewTube = newTube;
        }

        public TubeCamNestTube OldTube { get; }

        public TubeCamNestTube NewTube { get; }
    }

    public static class RemoveFromNestings
    {
        /// <summary>
        /// Only nestings that use at least one of the tubes produce a pair; the model's nestings
        /// are not changed, so the caller swaps OldTube for NewTube.
        /// </summary>
        public static System.Collections.Generic.List<RemoveFromNestingsItem> Apply(TubeCamModel model, System.Collections.Generic.IEnumerable<TubeCamItem> tubes)
        {
            var result = new System.Collections.Generic.List<RemoveFromNestingsItem>();
            foreach (var nest in model.NestTubes.Nestings)
            {
                var newNestTube = CloneAndRemoveTubes(nest, tubes);
                if (newNestTube != null)
                {
                    result.Add(new RemoveFromNestingsItem(nest, newNestTube));
                }
            }
            return result;
        }

        private static TubeCamNestTube CloneAndRemoveTubes(TubeCamNestTube nest, System.Collections.Generic.IEnumerable<TubeCamItem> tubes)
        {
            if (nest.UseAny(tubes))
            {
                var newNest = nest.DeepClone();
                // The cleaned clone loses any split data (partner ID and marker contours).
                newNest.SplitInfo = null;
                foreach (var tube in tubes)
                {
                    RemoveFromNest(newNest, tube);
                }
                return newNest;
            }
            return null;
        }

        private static void RemoveFromNest(TubeCamNestTube nesting, TubeCamItem tube)
        {
            // Iterates a snapshot because RemoveChild changes Children; every reference to the
            // tube is removed, duplicates included.
            var refsToTube = nesting.Children.ToList();
            foreach (var reference in refsToTube)
            {
                if (reference.RefId == tube.ID)
                {
                    nesting.RemoveChild(reference);
                }
            }
        }
    }

    /// <summary>
    /// Holds the inputs of one split; Perform reads them and changes neither the model nor the
    /// nesting being split.
    /// </summary>
    public class SplitNestedTube
    {        
        private TubeCamModel model;
        private TubeCamNestTube tubeToSplit;
        private double splitLocation;
        private double crossSize;

        public static SplitNestedTubeResult Split(TubeCamModel model, TubeCamNestTube tubeToSplit, double splitLocation, double crossSize)
        {
            var app = new SplitNestedTube(model, tubeToSplit, splitLocation, crossSize);
            return app.Perform();
        }

        public SplitNestedTube(TubeCamModel model, TubeCamNestTube tubeToSplit, double splitLocation, double crossSize)
        {
            this.model = model;
            this.tubeToSplit = tubeToSplit;
            this.splitLocation = splitLocation;
            this.crossSize = crossSize;
        }
        
        /// <summary>
        /// Both parts are cloned from the same nesting with fresh IDs and differ in their
        /// SplitPart; their names get prefixes "#1_" and "#2_".
        /// </summary>
        public SplitNestedTubeResult Perform()
        {
            var fromNest = MakeSplitNestTube(this.tubeToSplit, model, splitLocation, crossSize, SplitPart.Part1);
            fromNest.Name = "#1_" + tubeToSplit.Name;
            var toNest = MakeSplitNestTube(this.tubeToSplit, model, splitLocation, crossSize, SplitPart.Part2);
            toNest.Name = "#2_" + tubeToSplit.Name;
            // Partner IDs can only be set once both parts exist, so each part points at the other.
            fromNest.SplitInfo.SplitPartnerID = toNest.ID;
            toNest.SplitInfo.SplitPartnerID = fromNest.ID;

            // Translate both nests
            var trsf1 = new OCgp_Trsf();
            // A shift of -splitLocation along X: with splitLocation 1200, a point at x=1200 moves
            // to x=0, for both parts.
            trsf1.SetTranslation(OCgp.DX().ToVec(-splitLocation));
            fromNest.Multiply(trsf1);
            toNest.Multiply(trsf1);

            // transform ToNest
            var trsf = new OCgp_Trsf();
            var ax = new OCgp_Ax1(new OCgp_Pnt(0, 0, 0), OCgp.DZ());
            // A half turn about the Z axis through the origin maps (x, y, z) to (-x, -y, z), so
            // after the shift a point at x=300 in part 2 ends at x=-300.
            trsf.SetRotation(ax, Math.PI);
            toNest.PostMultiply(trsf);

            // The original nesting is returned unchanged, next to the two new parts.
            return new SplitNestedTubeResult(this.tubeToSplit, fromNest, toNest);
        }

        /// <summary>
        /// LookupTube finds the reference lying at splitLocation; the referenced tube supplies the
        /// surface calculator and segmentation used for the marker.
        /// </summary>
        static TubeCamNestTube MakeSplitNestTube(TubeCamNestTube orginal, TubeCamModel model, double splitLocation, double crossSize, SplitPart splitPart)
        {            
            var newNest = orginal.DeepCloneNewIds();
            var splitItem = newNest.LookupTube(splitLocation);
            var origininalTube = model.Tubes.GetFirstById(splitItem.RefId);
            var calculator = origininalTube.SurfaceCalculator;
            var segmentationParams = origininalTube.SegmentationParameters;
            // RefTubeId receives the reference's own ID (splitItem.ID), not the tube ID it points
            // to (splitItem.RefId).
            newNest.SplitInfo = new SplitTubeInfo(splitPart, splitLocation, crossSize, splitItem.ID);
            AddSketch(newNest, calculator, segmentationParams, splitItem);
            return newNest;
        }

        private static void AddSketch(TubeCamNestTube nestTube, GALRERIO.Cad.CoreLib.ISurfaceCoordCalculator calculator, GALRERIO.Cad.CoreLib.SegmentationParameters segmentationParams, TubeCamItemNestRef splitItem)
        {
            // The marker position is made relative to the reference's start: SplitLocation 1200
            // with Position 1000 gives 200.
            var xLocation = nestTube.SplitInfo.SplitLocation - splitItem.Position;
            var sketches = SplitSketchMaker.Make(calculator, segmentationParams, nestTube.SplitInfo, xLocation);
            // The marker sketches are added in red to the split info's own contour set, not to the
            // tube's contours.
            nestTube.SplitInfo.Contours.AddSketches(sketches, calculator, System.Drawing.Color.Red, 3, null, null);
        }
    }
    
    public class SplitNestedTubeResult
    {
        public SplitNestedTubeResult(TubeCamNestTube orginal, TubeCamNestTube newPart1, TubeCamNestTube newPart2)
        {
            Orginal = orginal;
            NewPart1 = newPart1;
            NewPart2 = newPart2;
        }

        public TubeCamNestTube Orginal { get; }

        public TubeCamNestTube NewPart1 { get; }

        public TubeCamNestTube NewPart2 { get; }
    }

    public static class SplitSketchMaker
    {
        public static readonly string SplitMarkerLayerName = "Split Marker";

        /// <summary>
        /// Only CrossSize is read from splitInfo; location is the tube-relative X passed in by the
        /// caller.
        /// </summary>
        public static GALRERIO.Cad.CoreLib.SketchesOnTube Make(GALRERIO.Cad.CoreLib.ISurfaceCoordCalculator calculator, GALRERIO.Cad.CoreLib.SegmentationParameters segmentationParameters, SplitTubeInfo splitInfo, double location)
        {
            var crossSize = splitInfo.CrossSize;
            return MakeCrossSketch(calculator, segmentationParameters, location, crossSize);
        }

        static GALRERIO.Cad.CoreLib.SketchesOnTube MakeCrossSketch(GALRERIO.Cad.CoreLib.ISurfaceCoordCalculator calculator, GALRERIO.Cad.CoreLib.SegmentationParameters segmentationParameters, double xPosition, double crossSize)
        {
            // crossSize becomes the half-length: a size of 20 gives a line from x-10 to x+10 along
            // y=0 and a cross line from y=+10 to y=-10 at x.
            crossSize = 0.5 * crossSize;

            var result = new System.Collections.Generic.List<OCTopoDS_Wire>();
            var from = xPosition - crossSize;
            var to = xPosition + crossSize;
            var crossYEnd = crossSize;
            var crossYStart = -crossSize;

            var axLine = new OCgp_Pnt(from, 0, 0);
            var lineEnd = new OCgp_Pnt(to, 0, 0);
            var line = axLine.MakeEdgeTo(lineEnd);
            var wire = OCCBuilder.WireFromEdge(line);
            result.Add(wire);

            var crossStart = new OCgp_Pnt(xPosition, crossYEnd, 0);
            var crossEnd = new OCgp_Pnt(xPosition, crossYStart, 0);
            var cross = crossStart.MakeEdgeTo(crossEnd);
            wire = OCCBuilder.WireFromEdge(cross);
            result.Add(wire);

            // The two flat wires are turned into sketches on the tube surface through the
            // calculator.
            return SketchMaker.MakeSketchesFromWires(result, calculator, segmentationParameters);
        }        
    }

    public class SplitTubeInfo : JD2Node
    {
        /// <summary>
        /// Used when loading from an archive; Contours stays null until LoadFromArchive finds the
        /// child.
        /// </summary>
        public SplitTubeInfo()
        {
        }

        public SplitTubeInfo(SplitPart splitPart, double splitLocation, double crossSize, string refId)
        {
            SplitPart = splitPart;
            SplitLocation = splitLocation;
            CrossSize = crossSize;
            RefTubeId = refId;
            // Contours is a child node, so the base archive code stores it and LoadFromArchive
            // gets it back with FirstOfType.
            Contours = AddChild(new ContoursItems());
        }

        public SplitPart SplitPart { get; private set; }

        public double SplitLocation { get; private set; }

        /// <summary>
        /// Settable, unlike the other values, because the partner's ID is known only after both
        /// parts are built.
        /// </summary>
        public string SplitPartnerID { get; set; }

        public double CrossSize { get; private set; }

        public string RefTubeId { get; private set; }

        public ContoursItems Contours { get; private set; }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            DataDictionary dictionary = new DataDictionary();
            // SplitPart is written as its enum name and read back with GetEnum; the keys must
            // match those in LoadFromArchive.
            dictionary.AddValue("SplitPart", this.SplitPart.ToString());
            dictionary.AddValue("SplitLocation", SplitLocation);
            dictionary.AddValue("SplitPartnerID", SplitPartnerID);
            dictionary.AddValue("CrossSize", CrossSize);
            dictionary.AddValue("RefTubeId", RefTubeId);
            folder.StoreDataDictionary("SplitTubeInfo", dictionary);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder,  context);
            var dictionary = folder.LoadDataDictionary("SplitTubeInfo");
            SplitPart = dictionary.GetEnum<SplitPart>("SplitPart");
            SplitLocation = dictionary.GetDouble("SplitLocation");
            SplitPartnerID = dictionary.GetString("SplitPartnerID");
            CrossSize = dictionary.GetDouble("CrossSize");
            RefTubeId = dictionary.GetString("RefTubeId");
            Contours = this.FirstOfType<ContoursItems>();
        }
    }
}
