/*
 * Holds one candidate nesting: the items it was built from, and the NestTube list that
 * NestGenerationMaker fills. IsOtherBetter ranks two candidates by tube count first, then by the
 * total rest length summed over all their tubes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class NestGeneration
    {
        public NestGeneration(IEnumerable<NestItem> orginalItems)
        {
            OrginalItems = orginalItems.ToList();
        }

        public IReadOnlyList<NestItem> OrginalItems
        {
            get;
        }


        public IList<NestTube> NestItems { get; }  = new List<NestTube>();

        /// <summary>
        /// Fewer tubes wins outright. With equal tube counts, the other wins only if its summed
        /// RestLength is strictly greater, so an exact tie keeps this one.
        /// </summary>
        internal bool IsOtherBetter(NestGeneration other)
        {
            if(other.NestItems.Count < this.NestItems.Count)
            {
                return true;
            }
            else if (other.NestItems.Count > this.NestItems.Count)
            {
                return false;
            }
            var thisRestLenth = GetTotalRestLength();
            var otherRestLenth = other.GetTotalRestLength();
            if (otherRestLenth > thisRestLenth)
            {
                return true;
            }
            return false;
        }

        private double GetTotalRestLength()
        {
            double totalRestLength = 0;
            foreach(var nest in NestItems)
            {
                totalRestLength += nest.RestLength;
            }
            return totalRestLength;
        }
    }
}
