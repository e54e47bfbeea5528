/*
 * Holds the ordered winding points produced by MakeWindingPoints, each pairing an unwrapped 2D
 * coordinate with its source cut point. It also holds the X/Y bounds and whether the order was
 * reversed. Windings and CutPoints are lazy views over WindingCutPoints in list order. They are
 * re-evaluated on every enumeration, so they reflect any later Reverse. First and Last return null
 * for an empty list instead of throwing.
 */
using System;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using static GALRERIO.Cad.CCUtils.OCUtils;
using static GALRERIO.Cad.CCUtils.TopoExtensions;
using static GALRERIO.Cad.CCUtils.OCIt;
using static GALRERIO.Cad.CCUtils.TopoCast;
using static System.Math;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    public class WindingCutPoint
    {
        /// <summary>
        /// The winding coordinate after seam unwrapping, so Y may fall outside a single period.
        /// </summary>
        public OCgp_Pnt2d P2d;
        public CutPoint CutPoint;
        public bool IsFlipPoint;

    }
    public class MakeWindingPointsResult
    {
        public List<WindingCutPoint> WindingCutPoints = new List<WindingCutPoint>();


        public Bounds BoundX = new Bounds();
        public Bounds BoundY = new Bounds();

        public IEnumerable<OCgp_Pnt2d> Windings
        {
            get
            {
                foreach (var wcp in WindingCutPoints)
                {
                    yield return wcp.P2d;
                }
            }
        }

        public IEnumerable<OCgp_Pnt> CutPoints
        {
            get
            {
                foreach (var wcp in WindingCutPoints)
                {
                    yield return wcp.CutPoint.Point;
                }
            }
        }

        public WindingCutPoint First
        {
            get
            {
                if (WindingCutPoints.Count == 0)
                    return null;
                else
                    return WindingCutPoints[0];
            }
        }
        public WindingCutPoint Last
        {
            get
            {
                if (WindingCutPoints.Count == 0)
                    return null;
                else
                    return WindingCutPoints[WindingCutPoints.Count - 1];
            }
        }

        /// <summary>
        /// Set when the list was reversed to order a start or end contour.
        /// </summary>
        public bool Reversed = false;
    }
}
