/*
 * ChannelDimensions groups the measurements of a channel cross-section, such as width, height,
 * wall and flange sizes, flange slope, corner radii and Cx, as plain settable properties with no
 * checks, and WireFromChannelDimension.Make takes one such set.
 */
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class ChannelDimensions
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double WallThickness { get; set; }
        public double FlangeWidth { get; set; }
        public double SmallCornerRadius { get; set; }
        public double FlangeSlope { get; set; }
        public double LargeRadius { get; set; }
        public double Cx { get; set; }
        public ChannelDimensions()
        {
        }
    }

    public static class WireFromChannelDimension
    {
        public static OCTopoDS_Wire Make(ChannelDimensions dimensions)
        {
            return null;
        }
    }
}
