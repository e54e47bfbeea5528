/*
 * Gives a typed view of a NestingCollection whose children are plate nestings.
 */
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class PlateCamNestings : NestingCollection
    {
        public IEnumerable<PlateCamNesting> Nestings
        {
            get
            {
                // Cast is lazy, so a child of another type throws only when the sequence is
                // enumerated.
                return Children.Cast<PlateCamNesting>();
            }
        }

        public PlateCamNestings()
        {
        }


        public PlateCamNesting ActivePlateNesting
        {
            get
            {
                // Returns null when the active nest is not a PlateCamNesting.
                return ActiveNest as PlateCamNesting;
            }
            set
            {
                ActiveNest = value;
            }
        }
    }
}
