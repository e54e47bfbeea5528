/*
 * Wraps a Plate as an import item, taking its name and shape from the plate. It stores and loads
 * the plate through the context's shape set, after the ImportItem data.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Plates;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class PlateItem : ImportItem
    {
        public Plate Plate { get; private set; }

        /// <summary>
        /// The plate constructor chains here, so every PlateItem has the type "Plate".
        /// </summary>
        public PlateItem()
        {
            ItemType = "Plate";
        }

        public PlateItem(Plate plate) : this()
        {
            Plate = plate;
            Name = Plate.Name;
            Shape = Plate.Shape;
        }

        public override OCTopoDS_Shape GetShape()
        {
            return Plate.Shape;
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            ItemSerializeContext itemContext = context as ItemSerializeContext;
            // Requires an ItemSerializeContext, whose ShapeSet holds the plate's shapes; a null
            // Plate writes nothing.
            folder.StorePlateToArchive(Plate, itemContext.ShapeSet);

        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            ItemSerializeContext itemContext = context as ItemSerializeContext;
            Plate = folder.LoadPlateFromArchive(itemContext.ShapeSet);
            // Shape is restored only when a plate was found, so a missing Plate folder leaves the
            // base Shape as loaded.
            if (Plate != null)
            {
                Shape = Plate.Shape;

            }
        }
    }
}
