/*
 * Wraps a GridDescription in a node so it can be stored and loaded with the archive under the
 * "GridData" entry, and uses the node's name as its text form.
 */
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using Newtonsoft.Json;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class FEGridData : JD2Node
    {
        public GridDescription GridDescription { get; } = new GridDescription();

        public FEGridData() : base() { }
        public override string ToString()
        {
            return this.Name;
        }
        /// <summary>
        /// Replaces the default GridDescription created by the property initializer with the given
        /// one.
        /// </summary>
        public FEGridData(GridDescription gridDescription)
        {
            this.GridDescription = gridDescription;
        }
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // When the archive has no "GridData" entry, the default GridDescription stays as it
            // is.
            if (!folder.FileExist("GridData")) return;
            this.GridDescription.LoadFromArchive(folder, "GridData");
            
        }
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            this.GridDescription.StoreToArchive(folder, "GridData");
        }
    }
}
