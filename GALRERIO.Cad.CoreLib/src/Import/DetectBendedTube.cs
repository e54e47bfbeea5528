/*
 * Puts detected tube parts into a connected chain and then orients each part so that every P2
 * meets the P1 of the next part. BendedTubeDetectOrder first builds the chain greedily from the
 * unordered list, using ConnectionEnd to find which ends of two parts coincide within a tolerance.
 * Correct then walks the chain in order and reverses parts whose touching ends are not
 * end-to-start. Finally it turns the whole chain around if it starts with a bend and ends with a
 * straight. BendedTubeDetectionResult holds the resulting parts and can build debug shapes for
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;


namespace GALRERIO.Cad.CoreLib.Import
{

    public static class BendedTubeDetectCorrectOrientation
    {

        /// <summary>
        /// Ordnet die Parts so, dass die Reihenfolge stimmt
        /// </summary>
        public static List<BendedTubeDetection.TubePart> OrderParts(List<BendedTubeDetection.TubePart> orginalParts)
        {
            // The constructor does all the chaining. Parts that never touch either end of the
            // growing chain are left out, so the list returned can be shorter than the input.
            var detectOrder = new BendedTubeDetectOrder(orginalParts);
            // Correct reverses parts in place and may reverse the list itself, so it has to run on
            // the already chained order.
            Correct(detectOrder.NewParts);
            return detectOrder.NewParts;
        }

        /// <summary>
        /// Die Parts werden orientiert. Diese Reihenfolge wird so verändert, damit
        /// jeder P2 eines Parts am P1 des naechsten Parts liegt. 
        /// </summary>
        private static void Correct(List<BendedTubeDetection.TubePart> parts)
        {
            // firstPart holds the part from the previous iteration, not the head; part1 is set
            // once to the head of the list.
            BendedTubeDetection.TubePart firstPart = null;
            BendedTubeDetection.TubePart part1 = null;
            BendedTubeDetection.TubePart lastPart;

            foreach (var part in parts)
            {
                if(firstPart != null)
                {
                    // On the second iteration firstPart and part1 are both the head, so the flag
                    // is true and the head may still be flipped. From then on it is false, and
                    // only the following part is adjusted.
                    ConnectParts(firstPart, part, part1 == firstPart);
                }
                if (part1 == null)
                {
                    part1 = part;
                }
                firstPart = part;
            }
            // For an empty list both values are null, the type tests fail and nothing changes.
            var head = parts.FirstOrDefault();
            lastPart = parts.LastOrDefault();
            //wird im Ring bearbeitet, waehrend die die Geometrie ein normales Rohr ist.
            //ring soll immer rechtsherum bearbeitet werden.
            //Reihenfolge wird geändert damit die Bearbeitung korrekt ist.
            if (head is BendedTubeDetection.TubeBendPart && lastPart is BendedTubeDetection.TubeStraightPart)
            {
                // Both the parts and the list order are reversed, so the P2-to-P1 links still
                // hold. For example, [Bend, Straight, Bend, Straight] becomes [Straight, Bend,
                // Straight, Bend].
                foreach (var part in parts)
                {
                    part.Reverse();
                }
                parts.Reverse();
            }
        }

        /// <summary>
        /// Jeder einzelne Part wird durchlaufen. Sollte ein nächster Part sein P1 nicht
        /// am P2 des ersten Parts liegen, so wird dieser gedreht.
        /// </summary>
        private static void ConnectParts(
            BendedTubeDetection.TubePart part1, 
            BendedTubeDetection.TubePart part2, 
            bool part1IsFirst)
        {
            // A null result means the two parts share no end within the tolerance, and both are
            // then left as they are.
            var conectionEnd = ConnectionEnd.GetConected(part1, part2);
            if(conectionEnd != null)
            {
                // Only the head can be flipped here. Every later part1 was already turned so that
                // its P1 meets its predecessor, and flipping it again would break that link.
                if(conectionEnd.IndexPart1 != ConnectionEnd.EndIndex)
                {
                    if (part1IsFirst)
                    {
                        part1.Reverse();
                    }
                }
                // After this step part2 touches part1 with its P1, so its free P2 is ready for the
                // next pair.
                if (conectionEnd.IndexPart2 != ConnectionEnd.StartIndex)
                {
                    part2.Reverse();
                }
            }
        }


        /// <summary>
        /// Hilfsklasse für die Iterative Anordnung der Tubeparts
        /// </summary>
        private class BendedTubeDetectOrder
        {
            public bool IsDone { get; }
            public List<BendedTubeDetection.TubePart> NewParts { get; } = new List<BendedTubeDetection.TubePart>();
            private List<BendedTubeDetection.TubePart> orginalParts;

            public BendedTubeDetectOrder(List<BendedTubeDetection.TubePart> parts)
            {
                // The list is copied so that removing placed parts does not change the caller's
                // list.
                orginalParts = parts.ToList();
                var foundPart = true;
                // Each pass places at most one part and then starts again. The loop ends after the
                // first full pass that places nothing.
                while (foundPart)
                {
                    foundPart = false;
                    foreach (var part in orginalParts)
                    {
                        if (AddPart(part))
                        {
                            // The break is needed because removing from a list while a foreach
                            // runs over it throws an InvalidOperationException.
                            orginalParts.Remove(part);
                            foundPart = true;
                            break;
                        }
                    }
                }
                // True only if every input part was placed in the chain.
                IsDone = parts.Count == NewParts.Count;

            }

            private bool AddPart(BendedTubeDetection.TubePart part)
            {
                if (NewParts.Count == 0)
                {
                    NewParts.Add(part);
                    return true;
                }
                // The chain end is tried before the chain start. While the chain holds a single
                // part, both are the same part, so the new part is appended.
                if (ConnectionEnd.GetConected(NewParts.Last(), part) != null)
                {
                    NewParts.Add(part);
                    return true;
                }
                if (ConnectionEnd.GetConected(NewParts.First(), part) != null)
                {
                    // A part that matches the chain start goes to the front, so the chain can grow
                    // in both directions.
                    NewParts.Insert(0, part);
                    return true;
                }
                return false;
            }


        }

        private class ConnectionEnd
        {
            /// <summary>
            /// Index 0 stands for a part's P1 and index 1 for its P2.
            /// </summary>
            public static int StartIndex = 0;
            public static int EndIndex = 1;
            public int IndexPart1;
            public int IndexPart2;

            public static ConnectionEnd GetConected(BendedTubeDetection.TubePart a, BendedTubeDetection.TubePart b)
            {
                // An absolute distance in model units, used by every point comparison below.
                var confusion = 0.001;
                // The pairs are tested in the order P1-P1, P1-P2, P2-P1, P2-P2, and the first
                // match wins. If more than one pair of ends coincides, the earlier pair in this
                // order is reported.
                if (a.P1.EqualPoint(b.P1, confusion))
                {
                    return new ConnectionEnd() { IndexPart1 = 0, IndexPart2 = 0 };
                }
                else if (a.P1.EqualPoint(b.P2, confusion))
                {
                    return new ConnectionEnd() { IndexPart1 = 0, IndexPart2 = 1 };
                }
                else if (a.P2.EqualPoint(b.P1, confusion))
                {
                    return new ConnectionEnd() { IndexPart1 = 1, IndexPart2 = 0 };
                }
                else if (a.P2.EqualPoint(b.P2, confusion))
                {
                    return new ConnectionEnd() { IndexPart1 = 1, IndexPart2 = 1 };
                }
                return null;
            }
        }
    }




    /// <summary>
    /// Carries the ordered tube parts and the profile information under the detection name
    /// "BendedTube".
    /// </summary>
    public class BendedTubeDetectionResult : DetectionResult
    {
        public DetectedProfileInfo ProfileInformation;
        public List<BendedTubeDetection.TubePart> Parts = new List<BendedTubeDetection.TubePart>();

        public BendedTubeDetectionResult() : base("BendedTube") { }


        /// <summary>
        /// Erstellt einen DebugShape
        /// </summary>
        public static DebugShapes MakeDebugShapes(Profile2D profileInfo, List<BendedTubeDetection.TubePart> parts)
        {
            var debug = new DebugShapes("BendedTubeDetection");
            var debugProfile = debug.AddSubShape("profile");
            debugProfile.AddShape("InnerWire", profileInfo.InnerContour.Wire);
            debugProfile.AddShape("OuterWire", profileInfo.OuterContour.Wire);
            foreach (var part in parts)
            {
                // IndexOf gives a 1-based position, so the first part is labelled "Part1".
                var position = parts.IndexOf(part)+1;
                var partShapes = debug.AddSubShape("Part" + position + " " + part.ToString());
                partShapes.AddShape("Shape", part.Shape);
                partShapes.AddPoint("P1", part.P1, 5, System.Drawing.Color.Red);
                partShapes.AddPoint("P2", part.P2, 5, System.Drawing.Color.Blue);
                // Bend parts show their centre axis and their radius with three decimals. Any
                // other part is treated as a straight part and shows its UpDir axis at P1.
                if (part is BendedTubeDetection.TubeBendPart)
                {
                    var bend = part as BendedTubeDetection.TubeBendPart;
                    partShapes.AddAxis3("AxisOnCenter", OCGP.To3D(bend.AxisOnCenter), 50);
                    partShapes.Addlabel(bend.AxisOnCenter.Location(), bend.Radius.ToString("F3"), 5);
                }
                else
                {
                    var straight = part as BendedTubeDetection.TubeStraightPart;
                    partShapes.AddAxis("UpDir", new OCgp_Ax1(straight.P1, straight.UpDir), 40);
                }
            }
            return debug;
        }
    }
}
