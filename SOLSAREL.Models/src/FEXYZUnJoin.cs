/*
 * Splits every given frame into separate frames, one built per part by
 * FEFrameMaker.MakeFrameBaseTube; NewFrames holds these in input order and OldFrames holds the
 * frames they came from.
 */
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Temp class to Unjoin 2018-08-07
    /// </summary>
    public class FEXYZUnJoin
    {
        public IEnumerable<FEFrame> OldFrames => oldFrames;
        public IEnumerable<FEFrame> NewFrames => newFrames;
        private List<FEFrame> oldFrames = new List<FEFrame>();
        private List<FEFrame> newFrames = new List<FEFrame>();


        public FEXYZUnJoin(IEnumerable<FEFrame> frames)
        {
            foreach (var frame in frames)
            {
                foreach (var part in frame.Parts)
                {
                    FEFrame frame3 = FEFrameMaker.MakeFrameBaseTube(part);
                    newFrames.Add(frame3);
                }
                oldFrames.Add(frame);
            }
        }
    }
}
