/*
 * Carries two read-only references, the point set before a change and the one after it, set once
 * in the constructor.
 */
using SOLSAREL.Models;

namespace SOLSAREL.FrameEditor
{
    public class PointsChangedEventArgs
    {
        public PointsChangedEventArgs(FEXYZPoints oldPoints, FEXYZPoints newPoints)
        {
            OldPoints = oldPoints;
            NewPoints = newPoints;
        }

        public FEXYZPoints OldPoints { get; }
        public FEXYZPoints NewPoints { get; }
    }
}
