/*
 * A model container whose child items all have type FETubePart; it adds only a constructor that
 * calls the base.
 */
using BELTETRA.OCDotNet;
using SOLSAREL.AppFrameWork;
using WindMill.Archive;
using GALRERIO.Cad.CoreLib;

namespace SOLSAREL.Models
{
    public class FEBendedTubeParts : JD2ModelSameChildType<FETubePart>
    {
        public FEBendedTubeParts() : base() { }
    }
}
