namespace SOLSAREL.Models
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class WiresMarkerMakerResult.
    /// </summary>
    public class WiresMarkerMakerResult
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WiresMarkerMakerResult" /> class.
        /// </summary>
        ///
        /// <param name="part">   The part.</param>
        /// <param name="markers">The wires.</param>
        public WiresMarkerMakerResult(FETubePart part, IEnumerable<FEMarkerWire> markers)
        {
            // Markers are copied into a list at construction, so later changes to the source do
            // not affect this result.
            this.Part = part;
            this.Markers = markers.ToList();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the part.
        /// </summary>
        ///
        /// <value>The part.</value>
        public FETubePart Part { get; }

        /// <summary>
        /// Gets the markers.
        /// </summary>
        ///
        /// <value>The wires.</value>
        public IEnumerable<FEMarkerWire> Markers { get; }

        #endregion Properties
    }
}
