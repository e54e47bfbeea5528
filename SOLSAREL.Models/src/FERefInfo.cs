namespace SOLSAREL.Models
{
    using SOLSAREL.AppFrameWork;
    using SOLSAREL.ModelBase;
    using WindMill.Archive;

    /// <summary>
    /// Class FERefInfo.
    /// </summary>
    /// <seealso cref="SOLSAREL.AppFrameWork.JD2Node" />
    public class FERefInfo : JD2Node
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FERefInfo" /> class.
        /// </summary>
        public FERefInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FERefInfo" /> class.
        /// </summary>
        ///
        /// <param name="objectId">  Identifier for the object.</param>
        /// <param name="partIndex"> Zero-based index of the part.</param>
        public FERefInfo(string objectId, int partIndex)
        {
            this.ObjectId = objectId;
            this.PartIndex = partIndex;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the index of the part.
        /// </summary>
        ///
        /// <value>The index of the part.</value>
        public int PartIndex { get; private set; }

        /// <summary>
        /// Gets the identifier of the object.
        /// </summary>
        ///
        /// <value>The identifier of the object.</value>
        public string ObjectId { get; private set; }

        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            var file = folder.LoadDataDictionary("FERefInfo");
            this.ObjectId = file.GetString("FrameId");
            this.PartIndex = file.GetInt32("PartIndex");
        }

        /// <inheritdoc/>
        public override void ResolveReferences(JD2ChangedIds ids)
        {
            base.ResolveReferences(ids);
            if (ids.HasNewId(this.ObjectId))
            {
                this.ObjectId = ids.GetNewId(this.ObjectId);
            }
        }

        /// <inheritdoc/>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            // Stores its own data before calling the base, the opposite order from
            // LoadFromArchive; the two do not depend on each other.
            var file = new DataDictionary();
            file.AddValue("FrameId", this.ObjectId);
            file.AddValue("PartIndex", this.PartIndex);

            folder.StoreDataDictionary("FERefInfo", file);
            base.StoreToArchive(folder, context);
        }

        #endregion Methods
    }
}
