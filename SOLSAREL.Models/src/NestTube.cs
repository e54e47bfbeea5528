/*
 * Models one raw tube in a nesting: its raw length, the placements in the order they were added,
 * and the furthest end any placement reaches. NestGenerationMaker checks a placement with Fit
 * before calling Add. RestLength reports the unused length.
 */
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class NestTube
    {
        public IReadOnlyList<NestItem> Items
        {
            get
            {
                return items;
            }
        }

        List<NestItem> items { get; } = new List<NestItem>();

        public double NestLength { get; private set; }

        public double RawLength { get; }

        public double RestLength
        {
            get
            {
                return RawLength - NestLength;
            }
        }

        public NestTube(double rawLength)
        {
            this.RawLength = rawLength;
        }

        /// <summary>
        /// NestLength only grows: it becomes the largest Position + Length seen so far, so a
        /// placement that ends earlier leaves it unchanged.
        /// </summary>
        internal void Add(NestItem nestItem)
        {
            var nestlength = nestItem.Position + nestItem.Length;
            if(nestlength > NestLength)
            {
                NestLength = nestlength;
            }
            items.Add(nestItem);
        }

        /// <summary>
        /// Rejects negative positions and any item whose end passes RawLength. An item that ends
        /// exactly at RawLength fits.
        /// </summary>
        internal bool Fit(NestItem nestItem)
        {
            if(nestItem.Position < 0)
            {
                return false;
            }
            var pos = nestItem.Position + nestItem.Length;

            return this.RawLength >= pos;
        }

        /// <summary>
        /// Returns the most recently added item, which is not always the one furthest along;
        /// returns null when the tube is empty.
        /// </summary>
        internal NestItem LastTube
        {
            get
            {
                return items.LastOrDefault();
            }
        }
    }
}
