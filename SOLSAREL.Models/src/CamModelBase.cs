/*
 * Base model for a CAM job. It owns a layer collection, an operation collection and a
 * contour-source collection as children, and it tracks a material and an active item, raising a
 * named change event for each. Work on items, such as contour updates, selection, start-point
 * resets and counts, is spread over CamItems(). Derived classes must override CamItems(), along
 * with Nestings() and HasCamItems(), because the base versions throw. Layers connect contours to
 * operations by layer ID: a contour gets the first operation registered for its layer. Bulk
 * changes are wrapped in BeginUpdate/EndUpdate.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.PlasmaTech;
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;


namespace SOLSAREL.Models
{
    #region CamModelBase

    public class CamModelBase : JD2Model
    {
        /// <summary>
        /// Event names passed to RaiseChanged. Material and ActiveItem are raised by this class;
        /// MachineFilename is not raised anywhere in it.
        /// </summary>
        public static class EventTypes
        {
            public static readonly String Material = "Material";
            public static readonly String MachineFilename = "MachineFilename";
            public static readonly String ActiveItem = "ActiveItem";
        }

        #region variables

        public Layers Layers { get; private set; }

        public Operations Operations { get; private set; }

        public ContourSources ContourSources { get; private set; }

        /// <summary>
        /// Protected so derived classes can assign it directly. LoadFromArchive writes this field
        /// rather than the property, so restoring a material raises no Material event.
        /// </summary>
        protected JD2Material material;
        private CamItem activeItem;

        public string LastSaveBaseName { get; set; }
        public string LastSaveFileName { get; set; }
        public string LastSaveFolder { get; set; }

        #endregion variables

        #region constructor

        /// <summary>
        /// Chains to the parameterless constructor, so the three child collections exist before the
        /// material is assigned.
        /// </summary>
        public CamModelBase(JD2Material material) : this()
        {
            this.material = material;
        }

        public bool ReverseContours { get; set; } = true;

        /// <summary>
        /// Evaluated once per instance from the global machine defaults: when the default
        /// ReverseContours is true, the order is FromHighToLow, otherwise FromLowToHigh. The
        /// instance ReverseContours property above does not affect it.
        /// </summary>
        public ContourOrderMethod ContourOrder { get; set; } = MachineDefaultParams.Instance.ReverseContours ? ContourOrderMethod.FromHighToLow : ContourOrderMethod.FromLowToHigh;

        public CamModelBase()
        {
            // AddChild returns the child it added, and that object is kept in the property.
            // LoadFromArchive later replaces these references with the loaded children.
            Layers = AddChild(new Layers());
            Operations = AddChild(new Operations());
            ContourSources = AddChild(new ContourSources());
        }

        /// <summary>
        /// Setzt das aktive CAM Item. 
        /// 
        /// Soll normalerweise nur vom UI gesetzt werden.
        /// </summary>
        public CamItem ActiveItem
        {
            get => GetActiveItem();
            set
            {
                // Only a different value raises ActiveItem, so assigning the same item again is
                // silent.
                if (value != activeItem)
                {
                    activeItem = value;
                    RaiseChanged(EventTypes.ActiveItem);
                }
            }
        }

        /// <summary>
        /// Resolves the active item lazily. An item whose Parent is null counts as detached and is
        /// dropped. When nothing is active, the first entry of CamItems() is taken and ActiveItem
        /// is raised, so reading the property can fire an event. On the base class CamItems()
        /// throws, so this path only works in derived models.
        /// </summary>
        private CamItem GetActiveItem()
        {
            if (activeItem != null && activeItem.Parent == null)
            {
                activeItem = null;
            }
            if (activeItem == null)
            {
                activeItem = CamItems().FirstOrDefault();
                if (activeItem != null)
                {
                    RaiseChanged(EventTypes.ActiveItem);
                }
            }

            return activeItem;
        }

        public IEnumerable<Operation> EnabledOperations()
        {
            return Operations.EnabledOperations();
        }

        public void InvalidatePlasmaData()
        {
            // Guarded because First() below would throw on an empty operation list.
            if (Operations.Count > 0)
            {
                BeginUpdate();
                foreach (var op in this.Operations.Children)
                {
                    // Clears the plasma data on every operation's tool inside one update bracket,
                    // so the values must be produced again before use.
                    op.Tool.PlasmaData = null;
                }
                EndUpdate();

                // After clearing, the first operation is passed to Activate; this runs only when
                // at least one operation exists.
                Activate(this.Operations.Children.First());
            }
        }

        public JD2Material Material
        {
            get => material; set
            {
                if (value != material)
                {
                    material = value;
                    RaiseChanged(EventTypes.Material);
                }
            }
        }

        #endregion constructor


        public String GetMachineFileName()
        {
            // The name comes from the global machine defaults, not from any state of this model.
            return MachineDefaultParams.Instance.ResolveMachineFile();
        }

        public bool HasEnabledOperations()
        {
            return Operations.Children.Any(o => o.Enabled);
        }


        public bool HasOperations => Operations.Count > 0;


        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // After the base load, the child references are looked up again among the loaded
            // children. Layers and Operations become null if the archive has none. Only
            // ContourSources is recreated when it is missing.
            Layers = FirstOfType<Layers>();
            Operations = FirstOfType<Operations>();
            ContourSources = FirstOfType<ContourSources>();
            if (ContourSources == null)
            {
                ContourSources = AddChild(new ContourSources());
            }
            // The material is replaced only when the archive has a CamModelBase entry holding a
            // PlasmaMaterial key; otherwise the current field value is kept.
            if (folder.FileExist("CamModelBase"))
            {
                var dd = folder.LoadDataDictionary("CamModelBase");
                if (dd.Contains("PlasmaMaterial"))
                {
                    material = PlasmaSerialize.GetMaterial(dd, "PlasmaMaterial");
                }
            }
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            // The CamModelBase entry is written even without a material, as an empty dictionary,
            // so loading finds the entry but no PlasmaMaterial key.
            var dd = new DataDictionary();
            if (this.Material != null)
            {
                PlasmaSerialize.AddMaterial(dd, "PlasmaMaterial", Material);
            }
            folder.StoreDataDictionary("CamModelBase", dd);
        }



        #region abstract members
        public virtual bool HasGeometricThickness()
        {
            return false;
        }

        /// <summary>
        /// The base implementation throws; every nesting-related query below depends on an
        /// override.
        /// </summary>
        public virtual NestingCollection Nestings()
        {
            throw new Exception("Must be override by derived class");
        }

        public virtual IEnumerable<CamItem> CamItems()
        {
            throw new Exception("Must be override by derived class");
        }

        public virtual bool HasCamItems()
        {
            throw new Exception("Must be override by derived class");
        }

        public virtual double GetGeometricThickness()
        {
            return 0.0;
        }


        #endregion

        #region actions


        /// <summary>
        /// Passes the model's Layers and Operations to each item, so contour parameters are
        /// resolved against the operation bound to each contour's layer.
        /// </summary>
        public virtual void UpdateContours()
        {
            BeginUpdate();
            foreach (var item in CamItems())
            {
                item.UpdateContours(Layers, Operations);
            }
            EndUpdate();
        }

        /// <summary>
        /// Resets start points only on the active item, but the following UpdateContours recomputes
        /// the contours of every item.
        /// </summary>
        public void ResetStartPointForActiveTube()
        {
            if (ActiveItem != null)
            {
                ActiveItem.ResetStartPoints();
                UpdateContours();
            }
        }

        /// <summary>
        /// Start points are reset on the selected contours across all items first; the single
        /// UpdateContours call afterwards then rebuilds the paths.
        /// </summary>
        public void ResetStartPointForSelectedContours()
        {
            foreach (var contour in GetSelectedContours())
            {
                contour.ResetStartPoint();
            }
            UpdateContours();
        }

        /// <summary>
        /// Sets PostResult to null on every nesting; nothing happens when there are no nestings.
        /// </summary>
        public void InvalidateGCode()
        {
            var nestings = this.Nestings();
            if (nestings.Count > 0)
            {
                BeginUpdate();
                foreach (var n in nestings.Children)
                {
                    n.PostResult = null;
                }
                EndUpdate();
            }
        }

        #endregion actions

        #region queries



        public void ResetStartPoints()
        {
            foreach (var camItem in CamItems())
            {
                camItem.ResetStartPoints();
            }
            UpdateContours();
        }

        /// <summary>
        /// Returns true when there are no items, and false as soon as one item has zero contours.
        /// </summary>
        public bool AllItemsHaveContours()
        {
            foreach (var camItem in CamItems())
            {
                if (camItem.Contours.Count == 0)
                    return false;
            }
            return true;
        }

        public int GetContoursCount()
        {
            int count = 0;
            foreach (var camItem in CamItems())
            {
                count += camItem.Contours.Count;
            }
            return count;
        }

        public int GetSelectedContoursCount()
        {
            int count = 0;
            foreach (var camItem in CamItems())
            {
                count += camItem.GetSelectedContoursCount();
            }
            return count;
        }

        public void InvertContourSelection()
        {
            BeginUpdate();
            foreach (var camItem in CamItems())
            {
                camItem.InvertContourSelection();
            }
            EndUpdate();
        }

        public void UnselectAllContours()
        {
            BeginUpdate();
            foreach (var camItem in CamItems())
            {
                camItem.UnselectAllContours();
            }
            EndUpdate();
        }

        public List<ContourItem> GetSelectedContours()
        {
            List<ContourItem> selected = new List<ContourItem>();
            foreach (var camItem in CamItems())
            {
                selected.AddRange(camItem.SelectedContours());
            }
            return selected;
        }

        /// <summary>
        /// Adds to the selection and never deselects. An unknown layerId changes nothing. A contour
        /// matches when its LayerID resolves to the same Layer object, so contours whose ID is not
        /// found in Layers are skipped.
        /// </summary>
        public void SelectContoursByLayerId(String layerId)
        {
            var layer = Layers.GetFirstById(layerId);
            if (layer != null)
            {
                foreach (var camItem in CamItems())
                {
                    foreach (var contour in camItem.Contours.Children)
                    {
                        var itemLayer = this.Layers.GetFirstById(contour.LayerID);
                        if (layer == itemLayer)
                        {
                            contour.Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only reassigns LayerID. No contour update is triggered here and the layer is not added
        /// to Layers, so paths keep their old parameters until UpdateContours runs.
        /// </summary>
        public void MoveContoursToLayer(IEnumerable<ContourItem> contours, Layer layer)
        {
            foreach (var contourItem in contours)
            {
                contourItem.LayerID = layer.ID;
            }
        }

        /// <summary>
        /// Creates any layer referenced by a contour but missing from Layers. It passes null as the
        /// second argument, unlike EnsureLayersExist, which uses the one-argument overload.
        /// </summary>
        protected void EnsureLayers(IEnumerable<CamItem> camItems)
        {
            foreach (var item in camItems)
            {
                foreach (var contour in item.Contours.Children)
                {
                    Layers.GetOrCreateLayerById(contour.LayerID, null);
                }
            }
        }

        /// <summary>
        /// Keeps the operation order of Operations. An operation is skipped when its LayerID
        /// matches no layer or when the item has no contours in that layer.
        /// </summary>
        public List<Operation> GetOperationsForItem(CamItem item)
        {
            List<Operation> ops = new List<Operation>();
            foreach (var op in this.Operations.Children)
            {
                var opLayer = Layers.GetFirstById(op.LayerID);
                if (opLayer != null && item.HasContoursInLayer(opLayer.ID))
                {
                    ops.Add(op);
                }
            }
            return ops;
        }

        public void EnsureAllLayersExist()
        {
            foreach (var item in CamItems())
            {
                EnsureLayersExist(item);
            }
        }

        public void EnsureLayersExist(CamItem item)
        {
            foreach (var contour in item.Contours.Children)
            {
                Layers.GetOrCreateLayerById(contour.LayerID);
            }
        }

        /// <summary>
        /// Returns null when the contour's layer is unknown or has no operation. If several
        /// operations share a layer, the first returned by ByLayer wins.
        /// </summary>
        public Operation GetOperationForContour(ContourItem contour)
        {
            Operation operation = null;
            var layer = Layers.GetFirstById(contour.LayerID);
            if (layer != null)
            {
                operation = Operations.ByLayer(layer.ID).FirstOrDefault();
            }
            return operation;
        }

        /// <summary>
        /// Lazy iterator that compares LayerID strings directly, without resolving them through
        /// Layers, so contours on unregistered IDs still match.
        /// </summary>
        public IEnumerable<ContourItem> GetContoursForLayer(Layer layer)
        {
            foreach (var item in CamItems())
            {
                foreach (var contourItem in item.Contours.Children)
                {
                    if (contourItem.LayerID == layer.ID)
                        yield return contourItem;
                }
            }
        }


        #endregion queries

        #region Nestings

        public bool AllHaveGCode()
        {
            return Nestings().AllHaveGCode();
        }

        /// <summary>
        /// Sums the per-nesting use counts; for example, two nestings using the item 2 and 3 times
        /// give 5.
        /// </summary>
        public int GetNumberOfUses(CamItem item)
        {
            var nestings = Nestings();
            int count = 0;
            foreach (var n in nestings.Children)
            {
                count += n.GetNumberOfUses(item);
            }
            return count;
        }

        public bool IsUsedInNesting(IEnumerable<CamItem> items)
        {
            return Nestings().Children.Any(nest => nest.UseAny(items));
        }

        public bool IsUsedInNesting(CamItem item)
        {
            return Nestings().Children.Any(nest => nest.UseCamItem(item));
        }

        #endregion

    }
    #endregion CamModelBase
}
