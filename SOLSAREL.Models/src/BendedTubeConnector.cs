/*
 * Orders a loose set of tube parts into one connected chain, or returns null when that is not
 * possible. Connect keeps offering the remaining parts to a connector instance, which grows its
 * Items list at the front or back whenever a part is reported connected to the current first or
 * last item. Each accepted part is removed from the pool. The loop stops when a full pass accepts
 * nothing, and the result counts only if every input part ended up in the chain.
 */
namespace SOLSAREL.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class BendedTubeConnector
    {
        public static List<FETubePart> Connect(List<FETubePart> pts)
        {
            // An empty input yields null rather than an empty chain.
            if (pts.Count == 0)
                return null;
            List<FETubePart> chainParts = new List<FETubePart>(pts);
            BendedTubeConnector connector = new BendedTubeConnector();
            bool repeat = true;
            // Each pass restarts from the front of the pool and accepts at most one part. E.g.
            // with A–B and B–C connected, input [A, C, B] gives [A], then B in front as [B, A],
            // then C in front as [C, B, A].
            while (repeat)
            {
                repeat = false;
                FETubePart testee = null;
                foreach (var tube in chainParts)
                {
                    if (connector.AddItem(tube))
                    {
                        testee = tube;
                        break;
                    }
                }

                if (testee != null)
                {
                    chainParts.Remove(testee);
                    repeat = true;
                }
            }
            // Any part that could not join either end makes the whole result null.
            if (pts.Count != connector.Items.Count)
                return null;
            return connector.Items;
        }

        /// <summary>
        /// The chain built so far, from one end to the other; new parts go only to its front or
        /// back.
        /// </summary>
        List<FETubePart> Items = new List<FETubePart>();

        public BendedTubeConnector()
        {
        }

        public bool AddItem(FETubePart tube)
        {
            CanAddTube can = this.CanAdd(tube);
            if (can != CanAddTube.No)
            {
                // Start inserts at index 0, End appends.
                if (can == CanAddTube.End)
                    Items.Add(tube);
                else
                    Items.Insert(0, tube);
                return true;
            }
            return false;
        }

        public enum CanAddTube
        {
            No, Start, End
        }

        public CanAddTube CanAdd(FETubePart tube)
        {
            if (tube == null)
                return CanAddTube.No;
            // A part already in the chain is refused, so a duplicate in the input leaves the count
            // short and Connect returns null.
            if (Items.Contains(tube))
                return CanAddTube.No;
            // The first part goes in as Start. In a one-item chain the front is tested before the
            // back, so a part connected to it also joins as Start.
            if (Items.Count == 0)
                return CanAddTube.Start;
            var item = Items.First();
            if (AreConnected(tube, item))
                return CanAddTube.Start;
            item = Items.Last();
            if (AreConnected(tube, item))
                return CanAddTube.End;
            return CanAddTube.No;
        }

        private bool AreConnected(FETubePart a, FETubePart b)
        {
            return FETubePart.AreConnected(a, b);
        }

        private bool SameProfile(FETubePart a, FETubePart b)
        {
            return a.Profile.ID == b.Profile.ID;
        }
    }
}
