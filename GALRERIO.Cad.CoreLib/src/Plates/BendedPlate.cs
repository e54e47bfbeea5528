/*
 * Unfolds a bent plate into a flat layout, using a k-factor table and the plate material, and
 * keeps the outcome in UnfoldResult. UnbendPlate is the main path: it runs shell detection on the
 * original shape when none is stored, then runs UnfoldBendedPlateAlgo and records an
 * UnbendResultType. On success it copies the shells, planar faces, dimension and cutting edges
 * into the inherited Plate state, then fills missing 2D wire mappings from the bend parts. Setters
 * report changes through RaiseChanged using the EventType names. Saving writes the table id,
 * display flags and unfold result to a DataDictionary; loading restores them and re-runs
 * UnbendPlate when wire mappings are incomplete.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.KFactor;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WindMill.Archive;
using WindMill.StructStorage;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class BendedPlate : Plate
    {
        /// <summary>
        /// Assigned only through SetKTable, which also marks the plate modified.
        /// </summary>
        private KFactorTable _ktable;
        /// <summary>
        /// Null until UnbendPlate runs or a result is loaded; IsUnbended, DisplayShape, KFactorInfo
        /// and UnbendResultType all read it.
        /// </summary>
        private UnfoldBendedPlateResult _unfoldResult;
        /// <summary>
        /// When true, UnbendPlate passes KTable to the algorithm, and DisplayShape shows the
        /// unfolded shell instead of the folded shape.
        /// </summary>
        private bool _orderAsFlatPlate;
        private bool _showUnfoldedPlate;
        /// <summary>
        /// Starts true, and the machine change handlers below set it back to true without raising
        /// ShowFoldedPlate.
        /// </summary>
        private bool _showFoldedPlate = true;

        /// <summary>
        /// Event names passed to RaiseChanged, so each setter reports which setting changed.
        /// </summary>
        public static class EventType
        {
            public static string KTableChanged = "KTableChanged";
            public static string BendPlate = "BendPlate";
            public static string ShowUnfoldedPlate = "ShowUnfoldedPlate";
            public static string ShowFoldedPlate = "ShowFoldedPlate";
            public static string UnfoldResult = "UnfoldResult";
            public static string OrderAsFlatPlate = "OrderAsFlatPlate";

        }

        public BendedPlate() : base() { }

        public BendedPlate(string id)
        : base(id)
        { }




        /// <summary>
        /// The handler is detached from the shared KFactorTables instance, so later table removals
        /// no longer reach this plate. The table is then cleared through SetKTable, which raises no
        /// KTableChanged event.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            KFactorTables.Instance.OnItemRemoved -= Machine_OnItemRemoved;
            SetKTable(null);
        }

        protected override void OnMaterialChanged()
        {
            base.OnMaterialChanged();
            SetModified();
        }

        public override OCTopoDS_Shape Shape
        {
            get
            {
                return _shape;
            }
            set
            {
                // Setting the shape also replaces _orginalShape, which UnbendPlate hands to
                // ShellsDetect when no detection is stored.
                base.Shape = value;
                _orginalShape = value;
                InvalidateCache();
                SetModified();
            }
        }

        public override OCTopoDS_Shape DisplayShape
        {
            get
            {
                // UnfoldResult is tested before UnBendedShape because that getter reads
                // UnfoldResult without a null check.
                if (OrderAsFlatPlate && UnfoldResult != null && UnBendedShape != null)
                {
                    return UnBendedShape;
                }
                return Shape;
            }
        }

        public KFactorTable KTable
        {
            get
            {
                return _ktable;
            }
            set
            {
                // Assigning the current table does nothing, so no cache clear and no KTableChanged
                // event happen.
                if (value != _ktable)
                {
                    SetKTable(value);
                    InvalidateCache();
                    RaiseChanged(EventType.KTableChanged);
                }
            }
        }

        /// <summary>
        /// Changes the table without clearing the cache or raising an event; Dispose and
        /// FromDataDictionary use it, so those paths stay silent.
        /// </summary>
        private void SetKTable(KFactorTable value)
        {
            _ktable = value;
            SetModified();
        }


        public override PlateDimension PlateDimension
        {
            get { return _plateDimension; }
        }

        [GALRERIOCadBrouwsable]
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadCategory("1) Plate properties"), GALRERIOCadDisplayName("Order as flat plate")]
        public bool OrderAsFlatPlate
        {
            get { return _orderAsFlatPlate; }
            set
            {
                // Clears the preview and the item check because DisplayShape depends on this flag.
                // It does not re-run UnbendPlate, even though UnbendPlate uses the flag to decide
                // whether the table is passed in.
                if (_orderAsFlatPlate != value)
                {
                    _orderAsFlatPlate = value;
                    PreviewImage = null;
                    InvalidateItemCheckResult();
                    RaiseChanged(EventType.OrderAsFlatPlate);
                }
            }
        }

        public bool ShowUnfoldedPlate
        {
            get { return _showUnfoldedPlate; }
            set
            {
                if (_showUnfoldedPlate != value)
                {
                    _showUnfoldedPlate = value;
                    RaiseChanged(EventType.ShowUnfoldedPlate);
                }
            }
        }

        [GALRERIOCadBrouwsable]
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadCategory("2) Info"), GALRERIOCadDisplayName("K factor info")]
        public string[] KFactorInfo
        {
            get
            {
                // IsUnbended guarantees UnfoldResult is non-null before its KFactorInfo is read;
                // otherwise an empty array is returned.
                if (!IsUnbended)
                {
                    return new string[] { };
                }
                return UnfoldResult.KFactorInfo.ToArray();
            }
        }

        public bool ShowFoldedPlate
        {
            get { return _showFoldedPlate; }
            set
            {
                if (value != _showFoldedPlate)
                {
                    _showFoldedPlate = value;
                    RaiseChanged(EventType.ShowFoldedPlate);
                }
            }
        }

        [GALRERIOCadBrouwsable]
        [GALRERIOCadCadVisualAspect]
        [GALRERIOCadCategory("1) Plate properties"), GALRERIOCadDisplayName("Bending machine")]
        [System.ComponentModel.Editor(typeof(PlateBendingMachineUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string KFactorTableName
        {
            get
            {
                // This property has no setter; the Editor attribute opens
                // PlateBendingMachineUITypeEditor, whose control assigns KTable on the plates
                // directly.
                if (KTable == null)
                {
                    return "No bending machine assigned";
                }
                return KTable.TableName;
            }
        }

        public bool IsUnbended
        {
            get
            {
                // All three must hold. A result built by UnfoldBendedPlateResult.Create from a
                // failure code has a non-OK type, so it counts as not unbended.
                return UnfoldResult != null &&
                    UnfoldResult.UnbendResultype == UnbendResultType.OK &&
                    UnfoldResult.UnfoldedShellShape != null;
            }
        }

        public override DebugShapes CreateDebugShapes(string name = null)
        {
            var result = base.CreateDebugShapes(name);
            if (UnfoldResult != null)
            {
                result.AddShape("UnfoldResult.UnfoldedShellShape", UnfoldResult.UnfoldedShellShape);
            }
            return result;
        }

        public UnbendResultType UnbendResultType
        {
            get
            {
                if (UnfoldResult != null)
                {
                    return UnfoldResult.UnbendResultype;
                }
                // NotUnbend means no run has been recorded, which is distinct from every failure
                // code.
                return UnbendResultType.NotUnbend;
            }
        }

        public UnfoldBendedPlateResult UnfoldResult
        {
            get
            {
                return _unfoldResult;
            }
            set
            {
                // Raises the event on every assignment, including null, so UnbendPlate's reset to
                // null is reported before the new result.
                _unfoldResult = value;
                RaiseChanged(EventType.UnfoldResult);
            }
        }

        /// <summary>
        /// NOUnfoldedShape and UnknownFailure give the same text, and any other value, including
        /// NotUnbend and OK, returns the success text.
        /// </summary>
        public static string GetErrMessage(UnbendResultType r)
        {
            if (r == UnbendResultType.NoMaterial)
                return TR.Translate("Cannot unbend because no material for plate");

            if (r == UnbendResultType.NoMachine)
                return TR.Translate("Cannot unbend because no k factor table for plate");

            if (r == UnbendResultType.NoKFactorFound)
                return TR.Translate("Cannot unbend because not all k-factors are found");

            if (r == UnbendResultType.NOUnfoldedShape)
                return TR.Translate("Cannot not create the unfolded shape");
            
            if (r == UnbendResultType.UnknownFailure)
                return TR.Translate("Cannot not create the unfolded shape");

            return TR.Translate("Unbend succes");
        }

        /// <summary>
        /// Returns the outcome and usually also stores it in UnfoldResult. One exception: when the
        /// run completes with an outer planar face but no inner one, NOUnfoldedShape is returned
        /// and UnfoldResult stays null from the reset.
        /// </summary>
        public UnbendResultType UnbendPlate(bool useCadmanTable=false)
        {
            // Cache and result are cleared first, so a failing run leaves no result from an
            // earlier run.
            InvalidateCache();
            UnfoldResult = null;

            // A stored detection is reused across calls; detection runs on OrginalShape only when
            // none exists.
            if (this.ShellDetection == null)
            {
                this.ShellDetection = ShellsDetect.Detect(OrginalShape, false);
            }

            // The table is passed only when OrderAsFlatPlate is true, and null otherwise;
            // useCadmanTable is passed through unchanged.
            var unfoldResult = new UnfoldBendedPlateAlgo(
                ShellDetection,
                OrderAsFlatPlate ? KTable : null,
                PlateMaterial, 
                useCadmanTable
                );

            if (unfoldResult.IsDone)
            {
                // A completed run with missing k-factors is recorded and logged as NoKFactorFound
                // before the planar faces are checked.
                if (!unfoldResult.AllKFactorsFound)
                {
                    Logger.Logger.LogWarning(GetErrMessage(UnbendResultType.NoKFactorFound));
                    UnfoldResult = UnfoldBendedPlateResult.Create(UnbendResultType.NoKFactorFound);
                    return UnbendResultType.NoKFactorFound;
                }
                if (unfoldResult.OuterShell.PlanerFace == null)
                {
                    Logger.Logger.LogWarning(GetErrMessage(UnbendResultType.NOUnfoldedShape));
                    UnfoldResult = UnfoldBendedPlateResult.Create(UnbendResultType.NOUnfoldedShape);
                    return UnbendResultType.NOUnfoldedShape;
                }
                if (unfoldResult.OuterShell.PlanerFace!=null &&
                    unfoldResult.InnerShell.PlanerFace != null)
                {
                    // The result is stored first, then shells come from the detection and planar
                    // faces from the algorithm. The dimension is taken from TopPlanerFace() only
                    // after both faces from this run are assigned.
                    this.UnfoldResult = UnfoldBendedPlateResult.FromAlgo(unfoldResult, UnbendResultType.OK);                    
                    this.OuterShell = ShellDetection.ShellFeature.OuterShell.Shell;
                    this.InnerShell = ShellDetection.ShellFeature.InnerShell.Shell;
                    this.OuterPlanerFace = unfoldResult.OuterShell.PlanerFace;
                    this.InnerPlanerFace = unfoldResult.InnerShell.PlanerFace;
                    this._plateDimension = GetPlateDimension(TopPlanerFace());

                    // Open cutting edges of the outer shell are stored as one compound on the side
                    // selected by ShellIndex.
                    if (unfoldResult.OuterShell.HasCuttingEdges)
                    {
                        this.PlateSides[ShellIndex].OpenCuttings = OCIt.ToCompound(unfoldResult.OuterShell.CuttingEdges);
                    }

                    // Mappings are invalidated and then refilled from this run's bend parts, so no
                    // mapping from the old shape survives.
                    InvalidateWireMapping();
                    EnsureWiremappings(unfoldResult);
                    return UnbendResultType.OK;
                }
            }
            else
            {
                // The stored code is UnknownFailure, while the value returned below is
                // NOUnfoldedShape.
                UnfoldResult = UnfoldBendedPlateResult.Create(UnbendResultType.UnknownFailure);
            }
            return UnbendResultType.NOUnfoldedShape;
        }


        /// <summary>
        /// Side 0 is the outer shell and side 1 the inner, matching the choice of bends in
        /// EnsureWiremappings.
        /// </summary>
        public bool AllWireMappingsFound()
        {
            var outer = GetWireMappings(0);
            var inner = GetWireMappings(1);
            return outer.AllWiresFound() && inner.AllWiresFound();
        }

        /// <summary>
        /// Only mappings still lacking a Wire2D are filled. Mappings already found are kept, and
        /// those with no partner in the bends stay null.
        /// </summary>
        private void EnsureWiremappings(UnfoldBendedPlateAlgo algo, int side)
        {
            var mapping = GetWireMappings(side);
            if (!mapping.AllWiresFound())
            {
                var bends = (side == 0) ? algo.OuterShell.BendParts : algo.InnerShell.BendParts;
                foreach (WireMapping map in mapping.Mappings)
                {
                    if (map.Wire2D == null)
                    {
                        var wire2D = LookupWire2DFromBends(map.Wire3D, bends);
                        if (wire2D != null)
                        {
                            map.Wire2D = wire2D;
                        }
                    }
                }
            }
        }

        public void EnsureWiremappings(UnfoldBendedPlateAlgo algo)
        {
            EnsureWiremappings(algo, 0);
            EnsureWiremappings(algo, 1);
            var b = AllWireMappingsFound();
        }

        /// <summary>
        /// Searches every mapping of every bend in order and returns the first partner match. The
        /// cost grows with bends times mappings, and the result is null when nothing matches.
        /// </summary>
        private OCTopoDS_Wire LookupWire2DFromBends(OCTopoDS_Wire wire3D, List<BendPart> bends)
        {
            foreach (BendPart bend in bends)
            {
                foreach (WireMapping item in bend.WireMap.Mappings)
                {
                    if (wire3D.SamePartnerWire(item.Wire3D))
                    {
                        return item.Wire2D;
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Requires UnfoldResult to be set; DisplayShape checks this before reading it.
        /// </summary>
        public OCTopoDS_Shape UnBendedShape
        {
            get
            {
                return this.UnfoldResult.UnfoldedShellShape;
            }
        }

        public override void ToDataDictionary(DataDictionary dd, ShapeSet shapeSet)
        {
            // MachineID is written only when a table is assigned, so loading keeps whatever table
            // is already set when the key is absent.
            if (this.KTable != null)
            {
                dd.AddValue("MachineID", KTable.TableID);
            }
            dd.AddValue("ShowFoldedPlate", ShowFoldedPlate);
            dd.AddValue("ShowUnfoldedPlate", ShowUnfoldedPlate);
            dd.AddValue("OrderAsFlatPlate", OrderAsFlatPlate);

            // The unfold result writes its own keys and adds its shapes to shapeSet before the
            // base plate data is written.
            if (UnfoldResult != null)
            {
                UnfoldResult.AddToDataDictionary(dd, shapeSet);
            }
            base.ToDataDictionary(dd, shapeSet);
        }

        public override void FromDataDictionary(DataDictionary dd, ShapeSet shapeSet)
        {
            // Each key is read only if present, so settings with no saved key keep their current
            // values; these setters raise their change events.
            if (dd.Contains("ShowFoldedPlate"))
            {
                ShowFoldedPlate = dd.GetBoolean("ShowFoldedPlate");
            }
            if (dd.Contains("ShowUnfoldedPlate"))
            {
                ShowUnfoldedPlate = dd.GetBoolean("ShowUnfoldedPlate");
            }
            if (dd.Contains("OrderAsFlatPlate"))
            {
                OrderAsFlatPlate = dd.GetBoolean("OrderAsFlatPlate");
            }
            if (dd.Contains("MachineID"))
            {
                var tableID=dd.GetString("MachineID");
                // An id with no matching table leaves the current table in place, and SetKTable
                // raises no KTableChanged event.
                KFactorTable table=KFactorTables.Instance.FindTableByID(tableID);
                if (table != null)
                {
                    SetKTable(table);
                }
            }

            // Assigned unconditionally, so whatever FromDataDictionary returns replaces the
            // current result and raises UnfoldResult.
            UnfoldResult = UnfoldBendedPlateResult.FromDataDictionary(dd, shapeSet);

            base.FromDataDictionary(dd, shapeSet);
            // The dimension falls back first to the top planar face and then to the largest face
            // of Shape, so it is set whenever either face exists.
            if (_plateDimension == null && this.TopPlanerFace() != null)
            {
                _plateDimension = GetPlateDimensionFromInfo(new FaceInfo(TopPlanerFace()));
            }
            if (_plateDimension == null)
            {
                var si = new ShapeInfo(Shape);
                var fi = si.LargestFace;
                _plateDimension = GetPlateDimensionFromInfo(fi);
            }
            // Incomplete mappings after loading trigger a fresh UnbendPlate, with useCadmanTable
            // false, which replaces the result just loaded.
            if (!AllWireMappingsFound())
            {
                this.UnbendPlate();
            }
        }

        private void BendingMachine_ChildChanged(object sender, ModelItemEventArgs args)
        {
            var aspect = args.AspectName;

            // Only an unbended plate reacts: its cache is cleared, the folded view is forced back
            // on through the field, and KTableChanged is raised.
            if (IsUnbended)
            {
                InvalidateCache();
                _showFoldedPlate = true;
                RaiseChanged(EventType.KTableChanged);
            }
        }

        private void BendingMachine_Changed(object sender, ModelItemEventArgs args)
        {
            if (IsUnbended)
            {
                InvalidateCache();
                _showFoldedPlate = true;
                RaiseChanged(EventType.KTableChanged);
            }
        }

        private void Machine_OnItemRemoved(object sender, ModelItemEventArgs args)
        {
            if (args.Subject as KFactorTable==KTable)
            {
                // The property setter is used here, so the cache is cleared and KTableChanged is
                // raised, unlike the silent SetKTable path.
                this.KTable = null;
            }
        }
    }
}
