/*
 * An import item for a shape in which no feature was found. It holds the raw OCTopoDS_Shape and
 * returns it unchanged from GetShape. On save and load, it records the shape as an index into the
 * shape set held by the serialize context.
 */
using BELTETRA.OCDotNet;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class UnknownShape : ImportItem
    {
        public UnknownShape()
        {
            ItemType = "Unknown Shape";
            ErrorMessage = "No feature detected";
        }
        /// <summary>
        /// Chains to the parameterless constructor, so ItemType and ErrorMessage are set before
        /// Shape is assigned.
        /// </summary>
        public UnknownShape(OCTopoDS_Shape shape) : this()
        {
            Shape = shape;
        }

        public override OCTopoDS_Shape GetShape()
        {
            return Shape;
        }

        private static string STORAGE_ID = "UnknownShape";
        /// <summary>
        /// The context must be an ItemSerializeContext. The shape itself is not written here; only
        /// the integer that ShapeSet.Add returns is stored, under the key "Shape".
        /// </summary>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            var data = new DataDictionary();

            var itemSerializeData = context as ItemSerializeContext;

            data.AddValue("Shape", itemSerializeData.ShapeSet.Add(Shape));

            folder.StoreDataDictionary(STORAGE_ID, data);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);

            // A folder with no "UnknownShape" entry leaves Shape as the constructor and the base
            // load left it. Otherwise, the stored index only resolves if the context's ShapeSet
            // holds the shapes at the positions they had when they were stored.
            if(folder.FileExist(STORAGE_ID))
            {
                var itemSerializeData = context as ItemSerializeContext;

                var data = folder.LoadDataDictionary(STORAGE_ID);

                Shape = itemSerializeData.ShapeSet[data.GetInt32("Shape")];
            }
        }
    }
}
