/*
 * Derives per-bend data for one FEBendedTube: tilt angles, a 0-based bend order and bend
 * distances, after which the tube is marked calculated. The calculator keeps its own copy of the
 * bend order in OrderedBendParts. MoveUp and MoveDown swap neighbours in that list and then
 * recompute tilt angles and renumber, so BendOrder matches list position after each move. Tilt
 * angles come from a walk over the tube's parts in geometric order, carrying an up direction that
 * each connection part rotates.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;
    using SOLSAREL.AppFrameWork;
    using System.Collections.Generic;
    using System.Linq;

    public class BendedTubeCalculator
    {
        /// <summary>
        /// The tube whose parts and bend parameters every method reads and writes; it is set once
        /// in the constructor.
        /// </summary>
        private FEBendedTube bendedTube;
        private List<FETubeBendPart> orderedBendParts = new List<FETubeBendPart>();

        public BendedTubeCalculator(FEBendedTube bendedTube)
        {
            this.bendedTube = bendedTube;
            // Copying into a new list means reordering here changes only the calculator's order,
            // not the sequence OrderedBends returned.
            orderedBendParts = new List<FETubeBendPart>(bendedTube.OrderedBends());
        }

        public List<FETubeBendPart> OrderedBendParts { get => orderedBendParts; }

        /// <summary>
        /// Yields the bend parts in the tube's part order, skipping all other parts; this is
        /// geometric order, unlike OrderedBendParts.
        /// </summary>
        IEnumerable<FETubeBendPart> Bends
        {
            get
            {
                foreach (FETubePart part in bendedTube.Parts)
                {
                    if (part.IsBend)
                        yield return part.AsBend;
                }
            }
        }

        public FEBendedTube BendedTube { get => bendedTube; }

        public void CalculateBendDistance()
        {
            BendedTube.CalculateBendDistance(0.0);
        }

        public void UpdateBendOrder()
        {
            // Writes each bend's position in OrderedBendParts as its BendOrder, starting at 0: for
            // [B, A, C], B gets 0, A gets 1 and C gets 2.
            int bendOrder = 0;
            foreach (var bend in OrderedBendParts)
            {
                bend.BendParameters.BendOrder = bendOrder;
                bendOrder++;
            }
        }

        public void ComputeTiltAngles()
        {
            // The reference up direction is the first straight part's UpDir. When there is no
            // straight part, or it has none, the direction of the first bend's center axis is used
            // instead.
            OCgp_Dir upDir = null;
            FETubeStraightPart straight = BendedTube.StraightParts.FirstOrDefault();
            if (straight != null)
                upDir = straight.UpDir;
            if (upDir == null)
            {
                var firstBend = BendedTube.BendParts.FirstOrDefault();
                if (firstBend != null)
                    upDir = firstBend.AxisOnCenter.Direction();
            }


            // Parts are visited in tube order, not bend order, so each bend's tilt is measured
            // against the up direction as rotated by all connection parts before it.
            foreach (FETubePart part in BendedTube.Parts)
            {
                if (part.IsConnectionPart)
                {
                    FEConnectionPart cPart = part.AsConnection;
                    var ax = cPart.AxisOnCenter;

                    if (part.IsBend)
                    {
                        BendParameters bendPar = part.AsBend.BendParameters;

                        bendPar.TiltAngle = 0;
                        // The tilt is the signed angle from the carried up direction to the
                        // reversed X direction of the bend's center axis, signed about its
                        // reversed Y direction.
                        bendPar.TiltAngle = upDir.AngleWithRef(ax.XDirection().Reversed(), ax.YDirection().Reversed());
                    }
                    // Every connection part, bend or not, turns the up direction about its own
                    // axis by its angle, so the next part sees the frame left after this one.
                    double angle = cPart.GetAngle();
                    upDir = upDir.Rotated(ax.Axis(), angle);
                }
            }
        }

        internal double TotalLength()
        {
            // Other parts count with their length and connection parts with their unbent length;
            // e.g. straights of 100 and 50 around a bend unbent to 30 give 180.
            double len = 0;
            foreach (var item in BendedTube.Parts)
            {
                double itemLen = item.GetLength();
                if (item.IsConnectionPart)
                    itemLen = item.AsConnection.GetUnbentLength();
                len += itemLen;
            }
            return len;
        }

        internal bool MoveDown(FETubeBendPart bend)
        {
            bool result = false;
            // Moving down swaps the bend with its successor: in [A, B, C], MoveDown(A) finds index
            // 0, removes A and inserts it at 1, giving [B, A, C]. The last bend returns false and
            // nothing changes.
            int bendIndex = OrderedBendParts.IndexOf(bend);
            if (bendIndex < OrderedBendParts.Count - 1)
            {
                bendIndex++;
                OrderedBendParts.Remove(bend);
                OrderedBendParts.Insert(bendIndex, bend);
                // After the swap, tilt angles are recomputed and BendOrder is renumbered so the
                // stored parameters match the new list.
                ComputeTiltAngles();
                UpdateBendOrder();
                result = true;
            }
            return result;
        }

        internal bool MoveUp(FETubeBendPart bend)
        {
            bool result = false;
            // Mirror of MoveDown: in [A, B, C], MoveUp(C) yields [A, C, B]. The first bend returns
            // false.
            int bendIndex = OrderedBendParts.IndexOf(bend);
            if (bendIndex > 0)
            {
                bendIndex--;
                OrderedBendParts.Remove(bend);
                OrderedBendParts.Insert(bendIndex, bend);
                ComputeTiltAngles();
                UpdateBendOrder();
                result = true;
            }
            return result;
        }

        public void Calculate()
        {
            // Tilt angles and bend order are set before bend distances are computed, and
            // IsCalculated is set only after all three steps.
            ComputeTiltAngles();
            UpdateBendOrder();
            CalculateBendDistance();
            bendedTube.IsCalculated = true;
        }

        FETubeBendPart FirstBend()
        {
            // First() throws InvalidOperationException when the tube has no bends.
            return Bends.First();
        }
    }
}
