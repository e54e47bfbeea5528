/*
 * Represents a tube frame as one item that owns child tubes (bent tubes or straight parts) inside
 * an FETubeBaseParts container, the point list they were built from, and an optional bend tool.
 * ChangeParts is the central step used by the constructor and by callers that rebuild a frame: it
 * replaces the children and points, registers the tool in the shared BendToolsLibrary, sets the
 * shape, computes CAM markers and stamps the modification time. The frame's shape is a compound of
 * its children's shapes. AllParts flattens bent tubes into their parts, and both GetSubShapes and
 * GetSubItemByIndex use that same order. Archive loading relinks the parts container from the
 * child list and restores the bend tool either by ID or from a subfolder.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;
    using SOLSAREL.AppFrameWork;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;
    using WindMill.Archive;

    /// <summary>
    /// With opt-in serialization, only members marked JsonProperty, here bendTool and parts, are
    /// written to JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class FEFrame : FETubeBase
    {
        /// <summary>
        /// May be null; GetBendTool fills it lazily from the first bent tube.
        /// </summary>
        [JsonProperty]
        BendTool bendTool;

        public IEnumerable<FETubeBase> Parts => parts.Children;
        public FETubeBaseParts BaseParts => parts;
        /// <summary>
        /// The container is also a child node of the frame, so LoadFromArchive can find it again
        /// with FirstOfType.
        /// </summary>
        [JsonProperty]
        FETubeBaseParts parts;

        /// <summary>
        /// With no parts, UpdateShape produces an empty compound, so the new frame has a shape but
        /// no sub-items.
        /// </summary>
        public static FEFrame NewEmptyFrame(BendTool tool)
        {
            List<FETubeBase> newParts = new List<FETubeBase>();
            FEXYZPoints newPoints = FEXYZPoints.New();
            return new FEFrame(newParts, newPoints, tool);
        }

        /// <summary>
        /// Does not create the parts container; the other constructor, JSON or LoadFromArchive
        /// supplies it.
        /// </summary>
        public FEFrame() : base()
        {
            Name = GALRERIO.Cad.Translator.TR.Translate("S");
        }

        public FEFrame(List<FETubeBase> partList, FEXYZPoints xyzPoints, BendTool tool, bool fuse = false, OCTopoDS_Shape shape = null)
            : this()
        {
            // The container must be attached before ChangeParts, which clears and fills it.
            parts = AddChild(new FETubeBaseParts());
            ChangeParts(partList, xyzPoints, tool, fuse, shape);
        }

        internal void ChangeParts(List<FETubeBase> newParts, FEXYZPoints xyzPoints, BendTool tool, bool fuse = false, OCTopoDS_Shape shape = null)
        {
            // Clearing first makes repeated calls replace the children rather than append to them.
            parts.Clear();
            // Stores the result of Clone rather than the passed instance, while polyPoints is
            // cached from the passed points.
            XyzPoints = xyzPoints.Clone() as FEXYZPoints;
            polyPoints = xyzPoints.GetPoints();
            this.bendTool = tool;
            // A null tool is kept as null and is not registered.
            if (bendTool != null)
            {
                BendToolsLibrary.Instance.Add(bendTool);
            }
            parts.AddChilds(newParts);
            // A shape passed in, for example one already built for the source tube, is used as is;
            // otherwise the compound is built from the new children.
            if (shape == null)
            {
                UpdateShape(fuse);
               
            }
            else
            {
                this.Shape = shape;
            }
            // Runs on the finished frame, after its parts, points and shape are set.
            CalculateCamMarkers.Calculate(this);
            SetTimeStampToNow("Modified");
        }

        /// <summary>
        /// Bent tubes are rebuilt first so that the compound collects their current shapes;
        /// straight parts contribute the shape they already hold, and children with a null shape
        /// are skipped.
        /// </summary>
        public override void UpdateShape(bool fuse = false)
        {
            foreach (var item in parts.ItemsOfType<FEBendedTube>())
            {
                item.UpdateShape(fuse);
            }
            OCTopoDS_Compound compound = OCCBuilder.MakeCompound();
            foreach (var item in parts.Children)
            {
                if (item.Shape != null)
                {
                    OCCBuilder.Add(compound, item.Shape);
                }
            }
            this.Shape = compound;
        }

        /// <summary>
        /// Moves every child and the points, then clears the polyline cache so GetPolyPoints
        /// recomputes it from the moved first child, and rebuilds the compound from the moved
        /// shapes.
        /// </summary>
        public override void TransForm(OCgp_Trsf tr)
        {
            foreach (var item in parts.Children)
            {
                item.TransForm(tr);
            }
            if (xyzPoints != null)
            {
                xyzPoints.TransForm(tr);
            }
            polyPoints = null;
            this.UpdateShape();
        }

        /// <summary>
        /// Null unless the frame holds exactly one child and that child is a bent tube.
        /// </summary>
        public FEBendedTube SingleBentTube
        {
            get
            {
                if (IsSingleBentTube())
                {
                    return parts.ItemsOfType<FEBendedTube>().First();
                }
                else
                {
                    return null;
                }
            }
        }
        public bool IsSingleBentTube()
        {
            // For example, one straight part gives false, and two bent tubes give false because
            // the count is 2.
            return parts.Count == 1 && parts.ContainsType<FEBendedTube>();
        }
        /// <summary>
        /// Children are named from the frame name plus their 1-based position in the container,
        /// such as "-tube1", "-tube2".
        /// </summary>
        internal void UpdateNames()
        {
            XyzPoints.UpdatePointNames();
            foreach (var item in Parts)
            {
                item.Name = this.Name + "-tube" + (item.IndexOfMe() + 1).ToString();
            }
        }

        /// <summary>
        /// Yields shapes in AllParts order, so the i-th shape belongs to GetSubItemByIndex(i); a
        /// yielded shape may be null.
        /// </summary>
        public override IEnumerable<OCTopoDS_Shape> GetSubShapes()
        {
            foreach (var item in this.AllParts())
            {
                yield return item.Shape;
            }
        }

        /// <summary>
        /// Linear walk over AllParts; a negative or too large index returns null.
        /// </summary>
        public override FEItem GetSubItemByIndex(int index)
        {
            int i = 0;
            foreach (var item in AllParts())
            {
                if(i == index)
                {
                    return item;
                }
                i++;
            }
            return null;
        }
        /// <summary>
        /// A bent tube expands into all of its parts, a straight child is yielded directly, and any
        /// other child type, such as a nested frame, is skipped.
        /// </summary>
        public IEnumerable<FETubePart> AllParts()
        {
            foreach (var item in Parts)
            {
                FEBendedTube bend = item as FEBendedTube;
                if (bend != null)
                {
                    foreach (FETubePart part in bend.Parts)
                    {
                        yield return part;
                    }
                }
                else
                {
                    FETubeStraightPart straightPart = item as FETubeStraightPart;
                    if (straightPart != null)
                    {
                        yield return straightPart;
                    }
                }
            }
        }
        /// <summary>
        /// Like AllParts, but a bent tube contributes only its straight parts.
        /// </summary>
        public IEnumerable<FETubeStraightPart> AllStraightParts()
        {
            foreach (var item in Parts)
            {
                FEBendedTube bend = item as FEBendedTube;
                if (bend != null)
                {
                    foreach (FETubeStraightPart part in bend.StraightParts)
                    {
                        yield return part;
                    }
                }
                else
                {
                    FETubeStraightPart straightPart = item as FETubeStraightPart;
                    if (straightPart != null)
                    {
                        yield return straightPart;
                    }
                }
            }
        }
        /// <summary>
        /// Cached after the first call; with no FETubeBase child the cache stays null and null is
        /// returned.
        /// </summary>
        public override List<OCgp_Pnt> GetPolyPoints()
        {
            if (polyPoints == null)
            {
                var firstNode = parts.FirstOfType<FETubeBase>();
                if (firstNode != null)
                {
                    polyPoints = firstNode.GetPolyPoints();
                }

            }

            return polyPoints;
        }

        /// <summary>
        /// The profile is the first child's profile.
        /// </summary>
        public override Profile2D GetProfile()
        {
            return Parts.FirstOrDefault().GetProfile();
        }

        /// <summary>
        /// If no tool is set, caches the tool of the first bent tube; it stays null when there is
        /// none.
        /// </summary>
        public BendTool GetBendTool()
        {
            if (bendTool == null)
            {
                FEBendedTube bend = parts.FirstOfType<FEBendedTube>();
                if (bend != null)
                    bendTool = bend.BendTool;
            }
            return bendTool;
        }
        /// <summary>
        /// The tool goes into the "BendToolMember" subfolder. The "FEFrame" dictionary holds no
        /// keys here, but its presence is what LoadFromArchive checks before reading the tool.
        /// </summary>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dic = new DataDictionary();
            if (bendTool != null)
            {
                MemberSerialize.StoreToSubfolder(folder, bendTool, context, "BendToolMember");
            }
            folder.StoreDataDictionary("FEFrame", dic);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // The parts field is relinked from the children that the base class loaded.
            parts = FirstOfType<FETubeBaseParts>();
            if (folder.FileExist("FEFrame"))
            {
                var dic = folder.LoadDataDictionary("FEFrame");
                ItemSerializeContext itemContext = context as ItemSerializeContext;

                // Two stored forms are read: a tool ID resolved through the item context, or a
                // tool stored in the "BendToolMember" subfolder.
                if (dic.Contains("BendTool.ID"))
                {
                    string bendToolId = dic.GetString("BendTool.ID");
                    this.bendTool = itemContext.GetBendTool(bendToolId);
                }
                else
                {
                    this.bendTool = MemberSerialize.LoadFromSubfolder<BendTool>(folder, context, "BendToolMember");
                }
            }
            // A loaded tool is registered in the shared library, as in ChangeParts.
            if (bendTool != null)
            {
                BendToolsLibrary.Instance.Add(bendTool);
            }

        }

        /// <summary>
        /// Searches nested items too, so the result can be the first straight part inside a bent
        /// tube.
        /// </summary>
        public FETubeStraightPart GetFirstStraightPart()
        {
            return parts.ItemsOfTypeDeep<FETubeStraightPart>().FirstOrDefault();
        }
        public FEBendedTube GetFirstBendTube()
        {
            return BentTubes().FirstOrDefault();
        }
        /// <summary>
        /// Looks only at direct children; bent tubes nested deeper are not returned.
        /// </summary>
        public IEnumerable<FEBendedTube> BentTubes()
        {
            return Parts.OfType<FEBendedTube>();
        }
    }
    public static class FEFrameExtensions
    {
        /// <summary>
        /// Deep-clones each frame into a new list and keeps the input order.
        /// </summary>
        public static List<FEFrame> Clone(this IEnumerable<FEFrame> frames)
        {
            List<FEFrame> ret = new List<FEFrame>();
            foreach(var item in frames)
            {
                ret.Add(item.DeepClone());
            }
            return ret;
        }
    }
}
