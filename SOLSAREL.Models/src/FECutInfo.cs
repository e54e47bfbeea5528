using SOLSAREL.AppFrameWork;
using System.Linq;
using WindMill.Archive;
using WindMill.StructStorage;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Contains Frame Explorer cut informations.
    /// Contains the list of tools to cut the list of objects.
    /// </summary>
    public class FECutInfo : JD2Node
    {
        /// <summary>
        /// Tools must be child 0 and ShapesToCut child 1, because LoadFromArchive restores both
        /// properties by these indexes.
        /// </summary>
        public static FECutInfo New()
        {
            var instance = new FECutInfo();
            instance.Tools = instance.AddChild(new FERefInfos());
            instance.ShapesToCut = instance.AddChild(new FERefInfos());
            return instance;
        }

        /// <summary>
        /// The objects that cut.
        /// </summary>
        public FERefInfos Tools { get; private set; }

        /// <summary>
        /// All object we want to cut with from the tools.
        /// </summary>
        public FERefInfos ShapesToCut { get; private set; }

        public void AddTool(string frameId, int partIndex)

        {
            Tools.AddChild(new FERefInfo(frameId, partIndex));
        }

        public void AddShapeToCut(string frameId, int partIndex)
        {
            ShapesToCut.AddChild(new FERefInfo(frameId, partIndex));
        }

        #region override
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // This relies on the child order set in New. If a child is missing or has another
            // type, the property ends up null.
            Tools = GetByIndex(0) as FERefInfos;
            ShapesToCut = GetByIndex(1) as FERefInfos;
        }
        #endregion
    }
}
