/*
 * An FEItem that also keeps its wire in a separately typed field next to the inherited Shape. When
 * built from a wire, that wire also becomes the Shape; the copy constructor gives the new marker
 * its own copy of the wire, and TransForm moves Shape and wire together. Archiving stores the wire
 * through the context's ShapeSet in its own "FEMarkerWire" dictionary, after the base class has
 * stored its settings.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using SOLSAREL.AppFrameWork;
    using WindMill.Archive;

    /// <summary>
    /// Class FEMarkerWire.
    /// </summary>
    /// <seealso cref="FEItem" />
    public class FEMarkerWire : FEItem
    {
        #region Fields

        private OCTopoDS_Wire wire;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the wire.
        /// </summary>
        /// <value>The wire.</value>
        public OCTopoDS_Wire Wire => this.wire;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FEMarkerWire" /> class.
        /// </summary>
        /// <param name="orginal">The orginal.</param>
        public FEMarkerWire(FEMarkerWire orginal)
            : base(orginal)
        {
            // The base copy shares the original shape, while the wire gets its own copy, so after
            // copying Shape and Wire no longer refer to the same object.
            var copywire = orginal.wire.CopyShape(false);
            this.wire = copywire.AsWire();
        }

        public FEMarkerWire()
        {
            // Markers made by this or the wire constructor can be deleted by the user; the copy
            // constructor leaves the flag at its default.
            CanDeleteByUser = true;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="FEMarkerWire" /> class.
        /// </summary>
        /// <param name="wire">The wire.</param>
        public FEMarkerWire(OCTopoDS_Wire wire)
        {
            CanDeleteByUser = true;
            this.wire = wire;
            this.Shape = this.wire;
        }

        #endregion Constructors

        #region Methods

        /// <inheritdoc/>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            var fcontext = context as ItemSerializeContext;
            // Expects the "FEMarkerWire" entry written by StoreToArchive; the stored index maps
            // back through the same ShapeSet as the base shape.
            var ar = folder.LoadDataDictionary("FEMarkerWire");
            this.wire = fcontext.ShapeSet[ar.GetInt32("wire")].AsWire();
        }

        /// <inheritdoc/>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var fcontext = context as ItemSerializeContext;
            var ar = new DataDictionary();
            ar.AddValue("wire", fcontext.ShapeSet.Add(this.wire));
            folder.StoreDataDictionary("FEMarkerWire", ar);
        }

        /// <inheritdoc/>
        public override void TransForm(OCgp_Trsf tr)
        {
            base.TransForm(tr);
            // The base call moves only Shape; the wire field has to be moved here too so it stays
            // aligned with it.
            this.wire = this.wire.Transformed(tr);
        }

        #endregion Methods
    }
}
