/*
 * Stores helper dimensions and enforces lower limits as each value is set: slot width at least
 * 0.5, length at least 1, overlap at least half the width plus 1. The defaults are width 6, length
 * 8, slot 3 and overlap 5.
 */
namespace GALRERIO.Cad.CoreLib.PosHelpers
{
    public class PosHelperSize
    {
        private double _length;
        private double _slotWidth;
        private double _overlapLength;

        public PosHelperSize() : this(6.0, 8.0, 3.0, 5.0)
        {
        }

        public PosHelperSize(double width, double length, double slotWidth, double overlapLength)
        {
            // Width is assigned first because the overlap limit reads it.
            this.Width = width;
            this.Length = length;
            this.SlotWidth = slotWidth;
            this.OverlapLength = overlapLength;
        }

        public double OverlapLength
        {
            get => 
                this._overlapLength;
            set
            {
                this._overlapLength = value;
                // The limit uses Width as it is at assignment time, and later Width changes do not
                // re-apply it. With width 6 the minimum is 4, so 5 stays and 2 becomes 4.
                if (this._overlapLength < (0.5 * this.Width + 1.0))
                {
                    this._overlapLength = 0.5 * this.Width + 1.0;
                }
            }
        }

        /// <summary>
        /// Goes through the constructor, so the limits run again; on values that already meet them
        /// they change nothing.
        /// </summary>
        public PosHelperSize Clone() => 
            new PosHelperSize(this.Width, this.Length, this.SlotWidth, this.OverlapLength);

        public double SlotWidth
        {
            get => 
                this._slotWidth;
            set
            {
                this._slotWidth = value;
                if (this._slotWidth < 0.5)
                {
                    this._slotWidth = 0.5;
                }
            }
        }

        public double Width { get; set; }

        public double Length
        {
            get => 
                this._length;
            set
            {
                this._length = value;
                if (this._length < 1.0)
                {
                    this._length = 1.0;
                }
            }
        }
    }
}
