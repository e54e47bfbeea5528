/*
 * Represents one placement of a TubeCamItem along a tube: rotation, flip flag, position from the
 * tube start, and a Clipper polygon built by ClippPathMaker for those values. SetPostion keeps the
 * polygon in step with Position by shifting it along X. Overlap between two placements is a
 * Clipper intersection of their polygons. Copy gives a placement with its own point list that
 * shares the same TubeCamItem.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class NestItem
    {
        public double Length
        {
            get
            {
                return Item.Length;
            }
        }

        internal List<IntPoint> Polygon { get;private set; }
        public TubeCamItem Item { get; private set; }
        public bool IsFlipped { get; private set; }



        /// <summary>
        /// In radians, 0 means rotation from origin
        /// </summary>
        public double RotationRad { get; private set; }
        /// <summary>
        /// Position of the item from the tube start 
        /// </summary>
        public double Position { get; private set; }

        /// <summary>
        /// Accepts a polygon that is already built, so Copy can skip ClippPathMaker.
        /// </summary>
        NestItem(
            List<IntPoint> polygon,
            TubeCamItem item,
            bool isFlipped = false, 
            double rotationRad = 0, 
            double position = 0)
        {
            Init(polygon, item, isFlipped, rotationRad, position);
        }

        public NestItem(
            TubeCamItem item, 
            bool isFlipped = false, 
            double rotationRad = 0, 
            double position = 0)
        {
            var polygon = ClippPathMaker.MakePolygon(item, isFlipped, rotationRad, position);
            Init(polygon, item, isFlipped, rotationRad, position);
        }

        private void Init(
            List<IntPoint> polygon, 
            TubeCamItem item,
            bool isFlipped, 
            double rotationRad, 
            double position)
        {
            this.Item = item;
            this.IsFlipped = isFlipped;
            this.RotationRad = rotationRad;
            this.Position = position;
            this.Polygon = polygon;
        }

        /// <summary>
        /// Returns the overlapping regions, or null instead of an empty list when the polygons
        /// don't overlap.
        /// </summary>
        public List<List<IntPoint>> Intersect(NestItem other)
        {
            var intersect = ClipperConvert.IntersectionClosedPaths(Polygon, other.Polygon);
            if(intersect.Count == 0)
            {
                return null;
            }
            return intersect;

        }

        /// <summary>
        /// Shifts the polygon only by the change in position along X. For example, moving from 100
        /// to 130 shifts every point by +30 world units. Rotation and flip are not applied again.
        /// </summary>
        internal void SetPostion(double postion)
        {
            var oldPosition = Position;
            var delta = postion - oldPosition;
            Polygon.Move(delta, 0);
            this.Position = postion;
        }

        internal NestItem Copy()
        {
            // Polygon.ToList gives the copy its own list, so moving the copy leaves this polygon
            // untouched.
            return new NestItem(Polygon.ToList(), Item, IsFlipped, RotationRad, Position);
        }

    }
}
