/*
 * Abstract base for tools that apply a transformation to the selected frame items, optionally as
 * several chained copies. Subclasses supply the transformation, whether to copy or move, and when
 * the data is valid. Each selection change redraws a green ghost preview of every copy. Apply
 * first checks the license. It then clones the selected items that belong to the document,
 * transforms them NrOfCopies times in a chain and hands the result to FrameUpdater. NrOfCopies
 * resets to 1 on every activation.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using VelviZa.FrameEditor.Tools;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using System.Collections.Generic;
using System.Linq;
using static VelviZa.FrameEditor.Tools.FEToolBase;

namespace SOLSAREL.FrameEditor
{
    internal abstract class FEToolTransformBase : FETool
    {
        /// <summary>
        /// Number of transformed sets to produce, each one built from the previous set. Values
        /// below 1 still give one set, because the first set is always made.
        /// </summary>
        protected int NrOfCopies { get; set; } = 1;

        public FEToolTransformBase(IViewToolContext context) : base(context) { }

        #region Mouse handling

        public override void OnMouseListenerActivate()
        {
            NrOfCopies = 1;
            base.OnMouseListenerActivate();
        }        
        #endregion

        protected abstract bool MakeCopy();
        protected abstract OCgp_Trsf GetTransformation();
        protected abstract bool HasValidData();

        /// <summary>
        /// When not copying, the originals are registered as old items of the update. Only selected
        /// FEItems for which Document.IsChild holds are used.
        /// </summary>
        protected void Apply()
        {
            if (!LicensedFeatures.AllowMutiTube)
            {
                LicenseUpgradeForm.Dialog("Transformation of tubes");
                return;
            }
            if (HasValidData())
            {
                // The undoCommand built here is not used by this method;
                // FrameUpdater.UpdateDocument receives the update instead.
                var items = SelectionMgr.ItemsOfType<FEItem>().Where(Document.IsChild).ToList();
                BatchCommand undoCommand = new BatchCommand(TR.Translate("Transform frames"));
                var update = MakeUpdate(items);   

                if (!MakeCopy())
                {                    
                    update.AddOldItems(items);                                        
                }
                FrameUpdater.UpdateDocument(Document, update);
                
            }

        }

        /// <summary>
        /// Builds the change as an explicit batch undo command. It removes the originals when not
        /// copying, adds the transformed items, and runs the command between Document.BeginUpdate
        /// and EndUpdate.
        /// </summary>
        protected void _Apply()
        {
            if (!LicensedFeatures.AllowMutiTube)
            {
                LicenseUpgradeForm.Dialog("Transformation of tubes");
                return;
            }
            if (HasValidData())
            {
                var items = SelectionMgr.ItemsOfType<FEItem>().Where(Document.IsChild).ToList();
                BatchCommand undoCommand = new BatchCommand(TR.Translate("Transform frames"));
                var update = MakeUpdate(items);                
                
                if (!MakeCopy())
                {                    
                    undoCommand.AddCommand(RemoveCommand.Batch(items));
                }
                undoCommand.AddCommand(AddCommand.Batch(Document, MakeNewAndTransform(items), "Add items"));
                Document.BeginUpdate();
                CommandManager.ExecuteCommand(undoCommand, false);
                Document.EndUpdate();
            }
        }

        private FEXYZItemUpdateResult MakeUpdate(List<FEItem> items)
        {
            FEXYZItemUpdateResult result = new FEXYZItemUpdateResult(MakeNewAndTransform(items));                        
            return result;
        }

        /// <summary>
        /// Each set is produced from the previous one, so the transformations compound. Example:
        /// with NrOfCopies 3, transformation T and item A, the result holds A·T, A·T², A·T³ in that
        /// order.
        /// </summary>
        private List<FEItem> MakeNewAndTransform(List<FEItem> items)
        {
            List<FEItem> result = new List<FEItem>();
            var newItems = MakeNewItems(items);
            result.AddRange(newItems);
            for (int i = 1; i < NrOfCopies; ++i)
            {
                newItems = MakeNewItems(newItems);
                result.AddRange(newItems);
            }
            return result;
        }

        private List<FEItem> MakeNewItems(List<FEItem> items)
        {
            List<FEItem> newItems = null;
            // Both branches transform the returned clones rather than the passed items; only the
            // copy branch uses DeepCloneItemsNewId.
            if (MakeCopy())
            {
                newItems = items.DeepCloneItemsNewId().Cast<FEItem>().ToList();
            }
            else
            {
                newItems = items.DeepCloneItems().Cast<FEItem>().ToList();
            }
            // GetTransformation is called once per set and applied to every item of that set.
            OCgp_Trsf transForm = GetTransformation();
            foreach (FEItem feItem in newItems)
            {
                feItem.TransForm(transForm);
            }
            return newItems;
        }
        
        protected bool HasSelectedItems()
        {
            return SelectionMgr.HasItemsOfType<FEItem>();
        }

        protected override void OnSelectionManagerChanged()
        {                  
            base.OnSelectionManagerChanged();
            UpdateShapes();
        }

        /// <summary>
        /// Uses all selected FEItems, without the Document.IsChild filter that Apply uses. All
        /// copies are gathered into one green compound, and the preview is drawn only when
        /// HasValidData holds.
        /// </summary>
        protected virtual void UpdateShapes()
        {
            VisualNode vn = GhostVisuals;
            vn.Clear();
            if (HasValidData())
            {
                List<FEItem> items = SelectionMgr.ItemsOfType<FEItem>().ToList();
                OCTopLoc_Location transformation = new OCTopLoc_Location(GetTransformation());

                OCTopoDS_Compound shape = OCCBuilder.MakeCompound();
                OCTopoDS_Shape newShapePoint = null;
                var color = ASPECT_RING_BLACK2;
                foreach (var item in items)
                {
                    OCTopLoc_Location location = transformation;
                    newShapePoint = item.Shape.Located(transformation);
                    // Vertex items are also drawn as rings, so a lone point stays visible in the
                    // preview.
                    if (TopoCast.IsVertex(newShapePoint))
                    {
                        vn.AddVertex(TopoCast.AsVertex(newShapePoint), color);
                    }
                    OCCBuilder.Add(shape, newShapePoint);

                    // Each further copy multiplies the location by the transformation once more.
                    // With NrOfCopies 3 the copies are located at T, T² and T³, matching
                    // MakeNewAndTransform.
                    for (int i = 1; i < NrOfCopies; ++i)
                    {
                        location = location.Multiplied(transformation);
                        newShapePoint = newShapePoint.Located(location);
                        OCCBuilder.Add(shape, newShapePoint);
                        if (TopoCast.IsVertex(newShapePoint))
                        {
                            vn.AddVertex(TopoCast.AsVertex(newShapePoint), color);
                        }
                    }
                }
                vn.AddShape(shape, System.Drawing.Color.Green, 0.9);
                vn.Show();
            }

        }
        /// <summary>
        /// Looked up by name, so the same node is reused and cleared between updates.
        /// </summary>
        protected VisualNode GhostVisuals => GetOrCreateVisuals("GhostVisuals");
    }
}
