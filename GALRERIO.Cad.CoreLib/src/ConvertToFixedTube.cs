using System;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Convert a straight tube to a fixed straight tube
    /// </summary>
    public class ConvertToFixedTube
    {
        /// <summary>
        /// Fuses all solids of the most complete shape into one shape, so cuts and holes already on
        /// the tube become part of the fixed shape. End points, up vector, profile, material and
        /// amount are copied as they are.
        /// </summary>
        public static FixedStraightTube Convert(StraightTube tube)
        {
            OCTopoDS_Shape shape = OCUtils.FuseShapes(OCIt.Solids(tube.MostCompleteShape));
            return new FixedStraightTube(shape, tube.UpVector, tube.Profile, tube.MaterialDescription, tube.Point(0), tube.Point(1), tube.TubeAmount);
        }
    }
}
