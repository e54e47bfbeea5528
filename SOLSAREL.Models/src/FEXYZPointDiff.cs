/*
 * Describes how one XYZ point changed between an old and a new state; at least one of them must be
 * given. A missing old point marks it new, a missing new point marks it removed, and when both
 * exist IsSame requires an equal position and the same connection type.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using System;

    public class FEXYZPointDiff
    {
        public FEXYZPointDiff(FEXYZPoint oldPoint, FEXYZPoint newPoint)
        {
            this.OldPoint = oldPoint;
            this.NewPoint = newPoint;

            if (this.OldPoint == null && this.NewPoint == null)
            {
                throw new Exception("Invalid points");
            }

            IsRemoved = this.NewPoint == null;
            IsNew = this.OldPoint == null;
            IsSame = false;
            if (!IsRemoved && !IsNew)
            {
                IsSame =
                    this.OldPoint.GetPoint().EqualPoint(this.NewPoint.GetPoint())
                    && this.OldPoint.ConnectionType == this.NewPoint.ConnectionType;
            }
        }

        /// <summary>
        /// Two diffs are equal only when both hold the very same old and new point objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as FEXYZPointDiff;
            if (other == null)
                return false;

            return ReferenceEquals(other.OldPoint, this.OldPoint)
                && ReferenceEquals(other.NewPoint, this.NewPoint);
        }

        /// <summary>
        /// The constant hash keeps hashing consistent with Equals for every pair, at the cost of
        /// all diffs sharing one bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public FEXYZPoint OldPoint { get; }
        public FEXYZPoint NewPoint { get; }

        public bool IsSame { get; }
        public bool IsNew { get; }
        public bool IsRemoved { get; }

        /// <summary>
        /// True only when both points exist and differ in position or connection type.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                if (IsNew)
                    return false;
                if (IsRemoved)
                    return false;

                return !IsSame;
            }
        }
    }
}
