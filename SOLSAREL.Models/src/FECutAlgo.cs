using System;
using System.Collections.Generic;
using System.Linq;

using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Performs a cut.
    /// </summary>
    public class FECutAlgo 
    {
        public IEnumerable<FEItem> ModifiedItems
        {
            get
            {
                return modifiedItems;
            }
        }

        public bool IsDone { get; private set; }


        /// <summary>
        /// Any exception is swallowed and IsDone is set to false. ModifiedItems then holds whatever
        /// DoCut had assigned before the failure.
        /// </summary>
        public FECutAlgo(FECutInfo cutInfo, FEDocument document)
        {
            try
            {
                DoCut(cutInfo, document);
                IsDone = true;
            }
            catch (Exception)
            {
                IsDone = false;
            }
        }

        private List<FEItem> modifiedItems = new List<FEItem>();

        private void DoCut(FECutInfo cutInfo, FEDocument document)
        {
            var itemsInDoc = document.Children.ToList();

            // Lookup FEItems that have to be cut combine them with all parent FEFrames
            var itemsToCut =
                FERefInfoHelpers.LookupSubItems(cutInfo.ShapesToCut, itemsInDoc);
            // The targets are combined with their parent frames, so whole frames are cloned, not
            // single parts.
            modifiedItems =
                FERefInfoHelpers.CollectParentItems(itemsToCut, itemsInDoc);

            // Clone items so that they can be cuted
            // and profiles can be updated when this items
            // are moved around 
            foreach (var item in modifiedItems)
            {
                // The originals are taken out of the local list and replaced by clones. Cutting
                // then changes only the clones, not the document items.
                itemsInDoc.Remove(item);
            }
            // Tools are later looked up in document.Children, so they are the original items, not
            // these clones.
            modifiedItems = CloneExtensions.DeepCloneItems(modifiedItems).Cast<FEItem>().ToList();
            foreach (var item in modifiedItems)
            {
                item.Visible = true;
                //Add copy
                itemsInDoc.Add(item);
            }


            // Lookup shapes again (now the modified items are intersting)
            itemsToCut =
                FERefInfoHelpers.LookupSubItems(cutInfo.ShapesToCut, itemsInDoc);

            // Lookup the tools
            var tools = FERefInfoHelpers.LookupSubItems(cutInfo.Tools, document.Children);

            //Do the cuts
            FERefInfoHelpers.CutAndApply(itemsToCut, tools);

            //Update shapes (onyl on modified)
            FERefInfoHelpers.UpdateShapes(modifiedItems);
        }
    }
}
