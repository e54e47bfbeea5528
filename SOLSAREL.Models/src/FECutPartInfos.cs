using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    /// <summary>
    /// List of cut parts information
    /// </summary>
    public class FECutPartInfos : JD2ModelSameChildType<FECutPartInfo>
    {
        public FECutPartInfos()
        {
        }
    }

    /// <summary>
    /// Cut parts information
    /// </summary>
    public class FECutPartInfo : JD2Node
    {

        #region Properties

        /// <summary>
        /// Shape after cut
        /// </summary>
        public OCTopoDS_Shape CutShape { get; private set; }
        /// <summary>
        /// List of paths
        /// </summary>
        public List<string> Paths { get; private set; }

        #endregion

        #region Constructor 

        public FECutPartInfo()
        {
        }

        /// <summary>
        /// The paths are copied into a new list, so later changes to the caller's sequence have no
        /// effect.
        /// </summary>
        public FECutPartInfo(OCTopoDS_Shape shape, IEnumerable<string> paths)
        {
            CutShape = shape;
            Paths = paths.ToList();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Stores information in an Archieve folder 
        /// </summary>
        /// <param name="folder">Archieve folder where information are stored</param>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            // The context must be an ItemSerializeContext; the shape is stored as an index into
            // its shared ShapeSet, not inline.
            var ctx = context as ItemSerializeContext;

            var dict = new DataDictionary();
            dict.AddValue("CutShape", ctx.ShapeSet.Add(this.CutShape));
            // The dictionary key names must match the ones LoadFromArchive reads back.
            dict.AddValue("Paths", Paths);
            
            // Store my information in the archieve
            folder.StoreDataDictionary("FECutPartInfo", dict);
        }

        /// <summary>
        /// Load my information from an archieve
        /// </summary>
        /// <param name="folder">Archive to load from</param>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            // Call the base class
            base.LoadFromArchive(folder, context);
            var ctx = context as ItemSerializeContext;
            // Load my information from the archieve
            var dict = folder.LoadDataDictionary("FECutPartInfo");
            // The shape is looked up by the index saved in StoreToArchive, so the ShapeSet must be
            // loaded before this item.
            this.CutShape = ctx.ShapeSet[dict.GetInt32("CutShape")];
            Paths = dict.GetValue<List<string>>("Paths");
        }

      
        #endregion
    }
}
