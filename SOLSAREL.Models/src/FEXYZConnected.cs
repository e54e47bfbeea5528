/*
 * Finds the frames in allFrames that share something with at least one given frame, as judged
 * pairwise by FEXYZShared.HaveShared. The given frames themselves and repeats are left out,
 * matching by reference or by ID. Only direct neighbours are found: frames added to the result are
 * not searched in turn.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;
    using SOLSAREL.AppFrameWork;
    using log4net;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class FEXYZConnected
    {
        /// <summary>
        /// Result list, filled by the constructor and returned by Connected.
        /// </summary>
        private List<FEFrame> connected;
        private List<FEFrame> frames;

        public static List<FEFrame> Connected(IEnumerable<FEFrame> frames, IEnumerable<FEFrame> allFrames)
        {
            var result = new FEXYZConnected(frames, allFrames);
            return result.connected;
        }

        private FEXYZConnected(IEnumerable<FEFrame> theFrames, IEnumerable<FEFrame> allFrames)
        {
            this.frames = new List<FEFrame>(theFrames);
            this.connected = new List<FEFrame>();

            foreach (var frame in this.frames)
            {
                foreach (var other in allFrames)
                {
                    if (frame == other)
                        continue;

                    // Skips input frames and frames already found, so each result frame appears
                    // once.
                    if (this.Contains(other))
                        continue;

                    var shared = new FEXYZShared(new List<FEFrame>() { frame, other });
                    if (shared.HaveShared())
                    {
                        this.AddFrame(other);
                    }
                }
            }
        }

        private void AddFrame(FEFrame frame)
        {
            if (Contains(frame))
                return;

            this.connected.Add(frame);
        }

        private bool Contains(FEFrame frame)
        {
            if (Contains(frame, this.frames))
                return true;

            if (Contains(frame, this.connected))
                return true;

            return false;
        }

        /// <summary>
        /// A frame counts as contained when the list holds the same object or any frame with an
        /// equal ID.
        /// </summary>
        private static bool Contains(FEFrame frame, List<FEFrame> frames)
        {
            if (frames.Contains(frame))
                return true;

            foreach (var other in frames)
            {
                if (other.ID == frame.ID)
                    return true;
            }

            return false;
        }
    }
}
