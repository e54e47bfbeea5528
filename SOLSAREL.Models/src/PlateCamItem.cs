/*
 * Models one sheet part for cutting: the flat plate shape, a stored thickness and contour
 * children, saved to the archive as an index into the shared shape set. Each constructor and each
 * load creates a new 2D surface coordinate calculator, which the base class gets through
 * GetSurfaceCalculator. The geometry helpers sort the plate's wires so that the first one is used
 * as the outer boundary. They also extrude the plate by the parent model's material thickness and
 * cache an XYZ box built from the segmented outer wire.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.WindingMaking;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class _PlateContoursItems : JD2ModelSameChildType<ContourItem> { }
    public class PlateCamItem : CamItem
    {
        private SurfaceCoordCalculator2D surfaceCalculator;
        public OCTopoDS_Shape PlateShape { get; private set; }
        public double Thickness { get; private set; }

        /// <summary>
        /// Filled on the first GetBounds call and returned unchanged after that.
        /// </summary>
        private BoundsXYZ bounds;

        public PlateCamItem()
        {
            surfaceCalculator = new SurfaceCoordCalculator2D();
        }

        /// <summary>
        /// The same shape is set as both PlateShape and the base Shape; thickness defaults to 0.
        /// </summary>
        public PlateCamItem(string name, OCTopoDS_Shape shape, List<ContourItem> contours, double thickness = 0)
        {
            surfaceCalculator = new SurfaceCoordCalculator2D();
            this.Name = name;
            this.PlateShape = shape;
            this.Thickness = thickness;
            this.Shape = shape;
            Contours.AddChilds(contours);
        }

        protected override ISurfaceCoordCalculator GetSurfaceCalculator()
        {
            return this.surfaceCalculator;
        }
        /// <summary>
        /// Reads the ancestor model's material, not this item's Thickness. Returns 0 when there is
        /// no CamModelBase ancestor or no material.
        /// </summary>
        public double GetModelThickness()
        {
            var camModel = AncestorOfType<CamModelBase>();
            if (camModel != null)
            {
                if (camModel.Material != null)
                    return camModel.Material.ThicknessMM;
            }
            return 0;

        }
        /// <summary>
        /// Extrudes along -Z, so the plate's own face stays on top; a zero thickness returns
        /// PlateShape itself.
        /// </summary>
        public OCTopoDS_Shape GetThickShape()
        {
            var res = PlateShape;
            var thickness = GetModelThickness();
            if (!thickness.IsZero())
            {
                res = new OCBRepPrimAPI_MakePrism(PlateShape, new OCgp_Vec(0, 0, -thickness)).Shape();
            }
            return res;
        }
        /// <summary>
        /// The context must be an ItemSerializeContext. An archive without a Thickness key leaves
        /// Thickness as it was, and Shape falls back to PlateShape if the base load left it null.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            var itemContext = context as ItemSerializeContext;
            var dict = folder.LoadDataDictionary("PlateCamItem");
            PlateShape = itemContext.ShapeSet[dict.GetInt32("Face")];
            if (dict.Contains("Thickness"))
                Thickness = dict.GetDouble("Thickness");

            this.surfaceCalculator = new SurfaceCoordCalculator2D();
            if (Shape == null)
                Shape = PlateShape;
        }
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var itemContext = context as ItemSerializeContext;

            var dict = new DataDictionary();         
            // ShapeSet.Add returns the index that LoadFromArchive reads back under the Face key.
            dict.AddValue("Face", itemContext.ShapeSet.Add(PlateShape));
            dict.AddValue("Thickness", Thickness);

            folder.StoreDataDictionary("PlateCamItem", dict);
        }

        /// <summary>
        /// Returns null when the plate has no wires.
        /// </summary>
        public OCTopoDS_Wire GetOuterWire()
        {
            return GetSortedWires().FirstOrDefault();
        }

        public List<OCTopoDS_Wire> GetSortedWires()
        {
            return OCUtils.SortWiresByMass(PlateShape.Wires().ToList());
        }

        public BoundsXYZ GetBounds()
        {
            if(bounds == null)
            {
                // Throws when the plate has no wires, because First is used.
                var outer = GetSortedWires().First();
                var segParam = new SegmentationParameters(0.5, true, 0.0, 1);

                var pList = WindingMaker.GetSegementatedWire(outer, segParam).ToList();

                bounds = new BoundsXYZ(pList);
            }
            return bounds;
        }
    }
}
