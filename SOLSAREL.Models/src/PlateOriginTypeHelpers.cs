/*
 * Maps a plate origin choice to a 2D point on a dimX by dimY rectangle whose corner is at (0,0).
 */
using System;

using BELTETRA.OCDotNet;
using SOLSAREL.AppFrameWork;
using SharpNest;

namespace SOLSAREL.Models
{
    public static class PlateOriginTypeHelpers
    {
        /// <summary>
        /// Manual returns the given origin unchanged. Type1 to Type8 go up the left side from
        /// (0,0), across the top, down the right side and back along the bottom, stopping at
        /// corners and edge midpoints. Type9 is the centre. For example, dimX 100 and dimY 50 with
        /// Type4 give (50, 50). Any other value throws.
        /// </summary>
        public static OCgp_Pnt2d GetLocation(this PlateOriginType type, OCgp_Pnt2d origin, double dimX, double dimY)
        {
            switch (type)
            {
                case PlateOriginType.Manual:
                    return origin;
                case PlateOriginType.Type1:
                    return new OCgp_Pnt2d(0, 0);
                case PlateOriginType.Type2:
                    return new OCgp_Pnt2d(0, 0.5 * dimY);
                case PlateOriginType.Type3:
                    return new OCgp_Pnt2d(0, dimY);
                case PlateOriginType.Type4:
                    return new OCgp_Pnt2d(0.5 * dimX, dimY);
                case PlateOriginType.Type5:
                    return new OCgp_Pnt2d(dimX, dimY);
                case PlateOriginType.Type6:
                    return new OCgp_Pnt2d(dimX, 0.5 * dimY);
                case PlateOriginType.Type7:
                    return new OCgp_Pnt2d(dimX, 0);
                case PlateOriginType.Type8:
                    return new OCgp_Pnt2d(0.5 * dimX, 0);
                case PlateOriginType.Type9:
                    return new OCgp_Pnt2d(0.5 * dimX, 0.5 * dimY);
                default:
                    throw new Exception("Invalid PlateOriginType");
            }
        }
    }
}
