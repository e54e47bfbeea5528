/*
 * Extension methods that resolve FERefInfo references to items and cut items with tool shapes. A
 * reference resolves by finding the item whose ID equals ObjectId and asking it for the sub-item
 * at PartIndex; references that resolve to nothing are dropped. Cutting first merges every tool
 * into one compound, turning bare faces into reversed solids, and then cuts each item, keeping
 * only the largest resulting solid. The reconstructToolTube flag decides whether tube parts are
 * rebuilt from their profile before serving as tools.
 */
namespace SOLSAREL.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;

    /// <summary>
    /// Class FERefInfoHelpers.
    /// </summary>
    public static class FERefInfoHelpers
    {
        #region Fields

        /// <summary>
        /// While false, MakeCutShape uses each tool's own Shape instead of rebuilding tube parts
        /// from their profile.
        /// </summary>
        private static bool reconstructToolTube;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Looks up the sub items referenced by the given references.
        /// </summary>
        ///
        /// <param name="partRefs"> The part references.</param>
        /// <param name="items">    The items.</param>
        ///
        /// <returns>List&lt;FEItem&gt;.</returns>
        public static List<FEItem> LookupSubItems(this FERefInfos partRefs, IEnumerable<FEItem> items)
        {
            var result = new List<FEItem>();
            foreach (var info in partRefs.Refs)
            {
                var subItem = LookupSubItem(info, items);
                if (subItem != null)
                {
                    result.Add(subItem);
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up the sub item referenced by the given reference.
        /// </summary>
        ///
        /// <param name="info">  The reference.</param>
        /// <param name="items"> The items.</param>
        ///
        /// <returns>The referenced <see cref="FEItem" />, or null.</returns>
        public static FEItem LookupSubItem(this FERefInfo info, IEnumerable<FEItem> items)
        {
            // Takes the first item with that ID; an unknown ID gives null rather than an error.
            var item = items.FirstOrDefault(f => f.ID == info.ObjectId);
            if (item == null)
            {
                return null;
            }
            return item.GetSubItemByIndex(info.PartIndex);
        }

        #region 二维管材切割工具移动适配

        /// <summary>
        /// Collects each parent that IsAncestor reports for at least one part, once per ID; for
        /// example two cut parts under the same tube yield that tube a single time.
        /// </summary>
        public static List<FEItem> CollectParentItems(this IEnumerable<FEItem> partsToCut, IEnumerable<FEItem> parents)
        {
            var item = new Dictionary<string, FEItem>();
            foreach (var cutPart in partsToCut)
            {
                foreach (var parent in parents)
                {
                    if (cutPart.IsAncestor(parent))
                    {
                        if (!item.ContainsKey(parent.ID))
                        {
                            item.Add(parent.ID, parent);
                        }
                    }
                }
            }
            return item.Values.ToList();
        }

        public static List<T> CollectParentItems<T>(this IEnumerable<FEItem> partsToCut)
        where T : FEItem
        {
            var item = new Dictionary<string, T>();
            foreach (var part in partsToCut)
            {
                // Each part needs an ancestor of type T, because its ID is read right away.
                var parent = part.AncestorOfType<T>();
                if (!item.ContainsKey(parent.ID))
                {
                    item.Add(parent.ID, parent);
                }
            }
            return item.Values.ToList();
        }

        #endregion 二维管材切割工具移动适配

        /// <summary>
        /// Cuts the and apply.
        /// </summary>
        ///
        /// <param name="partsToCut"> The parts to cut.</param>
        /// <param name="tools">      The tools.</param>
        public static void CutAndApply(this IEnumerable<FEItem> partsToCut, IEnumerable<FEItem> tools)
        {
            // All tools are merged into one compound first, so each item is cut once against every
            // tool together.
            var toolsShape = tools.MakeCompoundShape();
            partsToCut.CutAndApply(toolsShape);
        }

        /// <summary>
        /// Cuts the and apply.
        /// </summary>
        ///
        /// <param name="itemsToCut"> The items to cut.</param>
        /// <param name="toolsShape"> The tools shape.</param>
        public static void CutAndApply(this IEnumerable<FEItem> itemsToCut, OCTopoDS_Compound toolsShape)
        {
            foreach (var item in itemsToCut)
            {
                item.CutAndApplyShape(toolsShape);
            }
        }

        /// <summary>
        /// Cuts the and apply shape.
        /// </summary>
        ///
        /// <param name="item">       The item.</param>
        /// <param name="toolsShape"> The tools shape.</param>
        public static void CutAndApplyShape(this FEItem item, OCTopoDS_Shape toolsShape)
        {
            // The cut result is reduced to its largest solid; if there is none, the item keeps its
            // old shape and no event is raised.
            var resShape = FEXYZCut.Cut(item.Shape, toolsShape);
            resShape = OCUtils.GetLargestSolid(resShape);
            if (resShape != null)
            {
                item.Shape = resShape;
            }
        }

        /// <summary>
        /// Updates the shapes of the items and makes them visible.
        /// </summary>
        ///
        /// <param name="items"> The items.</param>
        public static void UpdateShapes(this IEnumerable<FEItem> items)
        {
            foreach (var item in items)
            {
                // With FEItem's empty UpdateShape, plain items only become visible; subclasses
                // supply any rebuild.
                item.UpdateShape(false);
                item.Visible = true;
            }
        }

        /// <summary>
        /// Arrange the shapes as Compound.
        /// </summary>
        ///
        /// <param name="toolItems">  The topo ds shape.</param>
        ///
        /// <returns><see cref="OCTopoDS_Compound" />.</returns>
        public static OCTopoDS_Compound MakeCompoundShape(this IEnumerable<FEItem> toolItems)
        {
            var compound = OCCBuilder.MakeCompound();
            foreach (var tool in toolItems)
            {
                // Tools without a shape are left out of the compound.
                if (tool.Shape != null)
                {
                    var shp = MakeCutShape(tool);
                    // A face tool is wrapped in a shell and then a solid, built from the tool's
                    // own Shape, and that solid is reversed before being added.
                    if (shp.ShapeType() == OCTopAbs_ShapeEnum.TopAbs_FACE)
                    {
                        var face = tool.Shape.AsFace();
                        var shell = OCCBuilder.MakeShell();
                        OCCBuilder.Add(shell, face);
                        var solid = OCCBuilder.MakeSolid();
                        OCCBuilder.Add(solid, shell);
                        shp = solid;
                        shp.Reverse();
                    }
                    OCCBuilder.Add(compound, shp);
                }
            }
            return compound;
        }

        /// <summary>
        /// Builds a tube part's volume from its profile, using the inner contour when outer is
        /// false and one exists, otherwise the outer one. Bends revolve the contour wire around the
        /// bend's centre axis by its angle; any other part is extruded along its start axis for the
        /// part's length.
        /// </summary>
        private static OCTopoDS_Shape MakeFace(FETubePart part, bool outer)
        {
            var profile = part.GetProfile();
            var contour = profile.OuterContour;
            if (!outer && profile.InnerContour != null)
            {
                contour = profile.InnerContour;
            }
            if (part.IsBend)
            {
                var axis = part.GetAxis(0);
                var wire = contour.GetWireAt(axis.Location(), axis.Direction(), axis.YDirection());
                var angle = part.AsBend.GetAngle();
                var nextAxis = part.AsBend.AxisOnCenter;
                var revol = new OCBRepPrimAPI_MakeRevol(wire, nextAxis.Axis(), angle, true);
                return revol.Shape();
            }
            var straightaxis = part.GetAxis(0);
            return OCUtils.MakePrism(contour.GetWireAt(straightaxis.Location(), straightaxis.Direction(), straightaxis.YDirection()),straightaxis.Direction(),0,part.GetLength());
               
        }

        /// <summary>
        /// Makes the shape used to cut with the given tool item.
        /// </summary>
        ///
        /// <param name="feItem">  The tool item.</param>
        ///
        /// <returns><see cref="OCTopoDS_Shape" />.</returns>
        private static OCTopoDS_Shape MakeCutShape(FEItem feItem)
        {
            // Non-tube tools, and every tool while reconstructToolTube is false, are used
            // unchanged.
            var tubePart = feItem as FETubePart;
            if (tubePart == null || !reconstructToolTube)
            {
                return feItem.Shape;
            }
            // Only the outer contour is used here, unlike MakeFace, which can pick the inner one.
            var contour = tubePart.GetProfile().OuterContour;
            if (tubePart.IsBend)
            {
                var axis = tubePart.GetAxis(0);
                var face = contour.GetFaceAt(axis.Location(), axis.Direction(), tubePart.UpDir);
                var angle = tubePart.AsBend.GetAngle();
                var nextAxis = tubePart.AsBend.AxisOnCenter;
                var revol = new OCBRepPrimAPI_MakeRevol(face, nextAxis.Axis(), angle, true);
                return revol.Shape();
            }
            if (tubePart.IsStraight)
            {
                var straight = tubePart.AsStraight;
                // A straight part is extruded from one extreme point towards the other along its
                // direction; for example, extremes 500 apart give a prism 500 long.
                var extreme = BoundBoxStraightPart.Extreme(straight);
                var axis = straight.GetDir();
                var axis0 = tubePart.GetAxis(0);
                var preLength = extreme.Point1.Distance(extreme.Point2);
                return OCUtils.MakePrism(contour.GetFaceAt(extreme.Point1, axis, tubePart.UpDir), axis, 0, preLength);
            }
            // Tube parts that are neither bent nor straight fall back to their own shape.
            return feItem.Shape;
        }

        #endregion Methods
    }
}
