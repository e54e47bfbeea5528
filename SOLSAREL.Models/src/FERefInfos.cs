namespace SOLSAREL.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using SOLSAREL.AppFrameWork;

    /// <summary>
    /// Class FERefInfos.
    /// </summary>
    /// <seealso cref="FERefInfo" />
    public class FERefInfos : JD2ModelSameChildType<FERefInfo>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FERefInfos" /> class.
        /// </summary>
        public FERefInfos()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the references.
        /// </summary>
        ///
        /// <value>The references.</value>
        public IEnumerable<FERefInfo> Refs => this.Children;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds to of the given items.
        /// </summary>
        ///
        /// <param name="objectId"> Identifier for the object.</param>
        /// <param name="partIndex">Zero-based index of the part.</param>
        public void Add(string objectId, int partIndex)
        {
            this.AddChild(new FERefInfo(objectId, partIndex));
        }

        /// <summary>
        /// Query if 'objectId' contains object.
        /// </summary>
        ///
        /// <param name="objectId"> Identifier for the object.</param>
        ///
        /// <returns>True if object contains, false if not.</returns>
        public bool ContainsObject(string objectId)
        {
            // True if any reference points at the object, for any part index.
            return this.Children.Any(c => c.ObjectId == objectId);
        }

        #endregion Methods
    }
}
