namespace SOLSAREL.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using BELTETRA.OCDotNet;
    using SOLSAREL.AppFrameWork;

    /// <summary>
    /// Class FEMarkerWires.
    /// </summary>
    /// <seealso cref="FEMarkerWire" />
    public class FEMarkerWires : JD2ModelSameChildType<FEMarkerWire>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FEMarkerWires" /> class.
        /// </summary>
        public FEMarkerWires()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Alls the wires.
        /// </summary>
        /// <returns>IEnumerable&lt;OCTopoDS_Wire&gt;.</returns>
        public IEnumerable<OCTopoDS_Wire> AllWires()
        {
            // Yields one wire per marker, lazily, so later changes to the children show up.
            return this.Children.Select(a => a.Wire);
        }

        /// <summary>
        /// Transforms the specified tr.
        /// </summary>
        /// <param name="tr">The tr.</param>
        internal void TransForm(OCgp_Trsf tr)
        {
            // Transforms each marker in place, both its shape and its wire.
            foreach (var item in this.Children)
            {
                item.TransForm(tr);
            }
        }

        #endregion Methods
    }
}
