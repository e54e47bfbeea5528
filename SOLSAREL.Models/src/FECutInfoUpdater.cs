/*
 * Re-applies stored cuts after document items change. UpdateCuts runs Apply on a fresh instance
 * and wraps doc.Children together with the changed items into an FEXYZItemUpdateResult. Apply
 * first rebuilds each frame that is named as a shape to cut and is not already in the modified
 * list, then cuts every shape to cut found among the modified items with its resolved tools. After
 * that, each tube calls ApplyCutParts and the shapes of all modified items are updated.
 * ListHelpers supplies the ID-based membership tests used throughout.
 */
using System.Collections.Generic;
using System.Linq;

using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Updates all FEFrames that are affected by cuts.
    /// And clean up all invalid cut information.
    /// </summary>
    public class FECutInfoUpdater
    {
        /// <summary>
        /// A null modifiedItems means nothing has been changed yet; a null cuts means the
        /// document's own CutInfos are used.
        /// </summary>
        public static FEXYZItemUpdateResult UpdateCuts
            (
            FEDocument doc,
            IEnumerable<FEItem> modifiedItems = null,
            FECutInfos cuts = null
            )
        {
            var updater = new FECutInfoUpdater();
            var modifiedList = updater.Apply(doc, cuts, modifiedItems);
            return new FEXYZItemUpdateResult(doc.Children, modifiedList);
        }

        private FECutInfoUpdater() 
        {

        }

        private List<FEItem> Apply
                 (
            FEDocument document,
            FECutInfos cuts,
            IEnumerable<FEItem> modifiedItems = null
            )
        {
            // ToList makes a new list, so the additions below never touch the caller's collection.
            List<FEItem> actModifiedItems = null;
            if (modifiedItems != null)
                actModifiedItems = modifiedItems.ToList();
            else
                actModifiedItems = new List<FEItem>();

            var itemsInDoc = document.Children.ToList();
            var actCutInfos = cuts;
            if (actCutInfos == null)
                actCutInfos = document.CutInfos;

            // RebuildInvolved Frames
            foreach (var item in itemsInDoc)
            {
                //Item wurde gernade modifiziert
                if (!actModifiedItems.ContainsById(item.ID))
                {
                    // Only items referenced as shapes to cut trigger a rebuild; tools are not
                    // rebuilt, and items that are not FEFrames are left as they are.
                    if (MustBeUpdated(item, actCutInfos))
                    {
                        // Nur FEFrames noch behandelt....
                        if (item is FEFrame frame)
                        {
                            // The rebuilt frame is added to the modified list but does not replace
                            // the old one in itemsInDoc, so the cut step below finds the rebuilt
                            // copy only through actModifiedItems.
                            var updFrame = FEFrameMaker.RebuildFrame(frame);
                            actModifiedItems.Add(updFrame);
                        }
                    }
                }
            }
            // now check the cuts
            foreach (var cutInfo in actCutInfos.Children)
            {
                // Shapes to cut are looked up only in the modified items, so a shape that was
                // neither changed nor rebuilt keeps its current cut.
                var shapesToMatch = FERefInfoHelpers.LookupSubItems(cutInfo.ShapesToCut, actModifiedItems);
                var toolsToApply = GetTools(actModifiedItems, itemsInDoc, cutInfo.Tools);
                FERefInfoHelpers.CutAndApply(shapesToMatch, toolsToApply);
            }

            // All cut part are modified now steps
            // 2. Update all the cut part in the moved and modified frames
            foreach (var item in actModifiedItems)
            {
                // Runs after every cut info has been applied, so each tube combines the cut parts
                // from all infos at once.
                if (item is FETubeBase tube)
                    tube.ApplyCutParts();
            }

            FERefInfoHelpers.UpdateShapes(actModifiedItems);
            return actModifiedItems;
        }

        private static void RemoveInvalidIds(FECutInfos cutInfos, IEnumerable<FEFrame> framesInDoc)
        {
            // Iterates over a copy because RemoveChild changes Children; infos left with no tools
            // and no shapes are removed.
            foreach (var cutInfo in cutInfos.Children.ToList())
            {
                if (RemoveInvalid(cutInfo, framesInDoc))
                    //CutInfo can be removed because it is empty
                    cutInfos.RemoveChild(cutInfo);
            }
        }

        /// <summary>
        /// Removes the objects  from cut info that do not exist in
        /// document.
        /// </summary>
        /// <param name="cutInfo"></param>
        /// <param name="framesInDoc"></param>
        /// <returns>True if info can be removed because it is empty</returns>
        private static bool RemoveInvalid(FECutInfo cutInfo, IEnumerable<FEFrame> framesInDoc)
        {
            // References are checked only against frames, so a reference to an existing item that
            // is not an FEFrame is removed as well. The result is true only when both lists end up
            // empty.
            foreach (var tool in cutInfo.Tools.Children.ToList())
            {
                if (!framesInDoc.ContainsById(tool.ObjectId))
                    cutInfo.Tools.RemoveChild(tool);
            }

            foreach (var shape in cutInfo.ShapesToCut.Children.ToList())
            {
                if (!framesInDoc.ContainsById(shape.ObjectId))
                    cutInfo.ShapesToCut.RemoveChild(shape);
            }
            return cutInfo.Tools.Count == 0 && cutInfo.ShapesToCut.Count == 0;
        }
 
        private static List<FEItem> GetTools
            (
            IEnumerable<FEItem> modifiedItems,
            IEnumerable<FEItem> itemsInDocument,
            FERefInfos refInfos
            )
        {
            var lst = new List<FEItem>();
            // erst nach modifiedItemsSuchen (dann ist die Tool nachgezogen!!)
            foreach (var item in refInfos.Children)
            {
                // A modified item wins over the document item with the same reference, so a tool
                // that was moved or rebuilt cuts in its new state; references found in neither
                // list are dropped.
                var foundItem = FERefInfoHelpers.LookupSubItem(item, modifiedItems);
                if (foundItem == null)
                    foundItem = FERefInfoHelpers.LookupSubItem(item, itemsInDocument);
                if (foundItem != null)
                    lst.Add(foundItem);
            }
            return lst;
        }

        private static bool MustBeUpdated(FEItem item, FECutInfos cutInfos)
        {
            foreach (var info in cutInfos.Children)
            {
                if (ContainsItem(info, item))
                    return true;
            }
            return false;
        }

        private static bool ContainsItem(FECutInfo cutInfo, FEItem item)
        {
            // Only ShapesToCut is compared, by object ID; being a tool does not make an item need
            // an update.
            foreach (var info in cutInfo.ShapesToCut.Refs)
            {
                if (info.ObjectId == item.ID)
                    return true;
            }
            return false;
        }
    }

    public static class ListHelpers
    {
        /// <summary>
        /// Both overloads compare IDs with string equality, so distinct instances sharing an ID
        /// count as contained.
        /// </summary>
        public static bool ContainsById<T>(this IEnumerable<T> items, T item) where T : JD2Node
        {
            return items.Any(i => i.ID == item.ID);
        }

        public static bool ContainsById<T>(this IEnumerable<T> items, string id) where T : JD2Node
        {
            return items.Any(i => i.ID == id);
        }
    }
}
