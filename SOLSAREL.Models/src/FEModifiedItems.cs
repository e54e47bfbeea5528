namespace SOLSAREL.Models
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class FEModifiedItems.
    /// </summary>
    public class FEModifiedItems
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FEModifiedItems" /> class.
        /// </summary>
        ///
        /// <param name="orginal">  The orginal.</param>
        /// <param name="modified"> The modified.</param>
        public FEModifiedItems(FEItem orginal, IEnumerable<FEItem> modified)
        {
            // The modified items are copied into a list so later changes to the source sequence do
            // not affect this result.
            this.Orginal = orginal;
            this.Modified = modified.ToList();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the modified.
        /// </summary>
        ///
        /// <value>The modified.</value>
        public IEnumerable<FEItem> Modified { get; }

        /// <summary>
        /// Gets the orginal.
        /// </summary>
        ///
        /// <value>The orginal.</value>
        public FEItem Orginal { get; }

        #endregion Properties
    }
}
