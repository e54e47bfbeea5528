using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    /// <summary>
    /// One raw tube with the tube parts nested on it, each a TubeCamItemNestRef child. The tube
    /// runs along TubeDirection from TubeOrigin; the tool comes along ToolDirection. Part
    /// positions are measured from the X origin, which lies Offset behind the raw tube's start
    /// (the chuck), so the raw tube runs from -Offset to RawLength - Offset.
    /// </summary>
    public class TubeCamNestTube : CamNesting
    {
        public static OCgp_Pnt TubeOrigin => OCgp.Origin();
        public static OCgp_Dir TubeDirection => OCgp.DX();
        public static OCgp_Dir ToolDirection => OCgp.DZ();
        public static OCgp_Dir NormalDirection => OCgp.DY();
        public static OCgp_Ax1 TubeAxis => new OCgp_Ax1(TubeOrigin, TubeDirection);
        public static OCgp_Ax1 ToolAxis => new OCgp_Ax1(TubeOrigin, ToolDirection);

        /// <summary>
        /// The nest tube's frame: main direction along the tube, X direction the normal, Y
        /// direction the tool direction.
        /// </summary>
        public static OCgp_Ax2 Axis => new OCgp_Ax2(TubeOrigin, TubeDirection, NormalDirection);

        private double rawLength;

        public double RawLength
        {
            get => rawLength;
            set => SetAndRaiseIfChanged(value, ref rawLength);
        }

        /// <summary>
        /// Distance from the raw tube's start to the X origin.
        /// </summary>
        public double Offset { get; private set; }

        /// <summary>
        /// Space before the first part.
        /// </summary>
        public double FrontSpacing { get; private set; }

        /// <summary>
        /// Space between two parts.
        /// </summary>
        public double Spacing { get; private set; }

        /// <summary>
        /// Set on the two parts of a split nest tube; kept out of the children, which are all part
        /// references.
        /// </summary>
        public SplitTubeInfo SplitInfo { get; set; }

        public IEnumerable<TubeCamItemNestRef> Tubes => Children.Cast<TubeCamItemNestRef>();

        public TubeCamNestTube()
        {
            Name = "Nest Tube";
        }

        /// <summary>
        /// The parts come positioned from the start of the nest; they are moved behind the front
        /// space and the X origin is placed as DefaultNestParams says.
        /// </summary>
        public TubeCamNestTube(List<TubeCamItemNestRef> items, double rawLength, double frontSpace, double spacing) : this()
        {
            this.rawLength = rawLength;
            FrontSpacing = frontSpace;
            Spacing = spacing;
            foreach (var item in items)
            {
                item.ShiftPosition(frontSpace);
            }
            AddChilds(items);
            ChangeOffset(DefaultNestParams.AxisPlacement, 0.0);
        }

        public new TubeCamItemNestRef GetFirstById(string id)
        {
            return base.GetFirstById(id) as TubeCamItemNestRef;
        }

        public bool IsSPlitTube()
        {
            return SplitInfo != null;
        }

        public SplitPart SplitPart => SplitInfo != null ? SplitInfo.SplitPart : SplitPart.Part1;

        /// <summary>
        /// Used length of the raw tube: from its start to the end of the last part; 0 without parts.
        /// </summary>
        public double Length => Count == 0 ? 0.0 : Tubes.Max(t => t.Position + t.Length) + Offset;

        /// <summary>
        /// From the start of the first part to the end of the last.
        /// </summary>
        public double GetNestLength()
        {
            if (Count == 0)
                return 0.0;
            return Tubes.Max(t => t.Position + t.Length) - Tubes.Min(t => t.Position);
        }

        /// <summary>
        /// Where the raw tube (and the chuck at its start) lies along the tube direction.
        /// </summary>
        public double GetDisplacement()
        {
            return -Offset;
        }

        public bool FitTubes()
        {
            return Length <= RawLength + OCPrecision.Confusion();
        }

        /// <summary>
        /// The part lying at the location; between parts the nearest one; null without parts.
        /// </summary>
        public TubeCamItemNestRef LookupTube(double location)
        {
            TubeCamItemNestRef nearest = null;
            double nearestDistance = double.MaxValue;
            foreach (var tube in Tubes)
            {
                double distance = 0.0;
                if (location < tube.Position)
                    distance = tube.Position - location;
                else if (location > tube.Position + tube.Length)
                    distance = location - tube.Position - tube.Length;
                if (distance < nearestDistance)
                {
                    nearest = tube;
                    nearestDistance = distance;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Moves the parts so the first lies frontSpacing behind the raw tube's start and each gap
        /// grows by the change of the middle spacing; parts keep their relative fit otherwise.
        /// </summary>
        public void ChangeSpacing(double frontSpacing, double midSpacing)
        {
            var sorted = Tubes.OrderBy(t => t.Position).ToList();
            if (sorted.Count > 0)
            {
                var frontDelta = frontSpacing - (sorted[0].Position + Offset);
                var midDelta = midSpacing - Spacing;
                for (int i = 0; i < sorted.Count; i++)
                {
                    sorted[i].ShiftPosition(frontDelta + i * midDelta);
                }
            }
            FrontSpacing = frontSpacing;
            Spacing = midSpacing;
            RaiseChanged(nameof(ChangeSpacing));
        }

        /// <summary>
        /// Puts the X origin at the chuck (the raw tube's start), at the raw tube's end, or
        /// manually at x from the raw tube's start; the parts move with the frame.
        /// </summary>
        public void ChangeOffset(AxisPlacement placement, double x)
        {
            double newOffset = x;
            if (placement == AxisPlacement.Start)
                newOffset = 0.0;
            else if (placement == AxisPlacement.End)
                newOffset = RawLength;
            var delta = newOffset - Offset;
            foreach (var tube in Tubes)
            {
                tube.ShiftPosition(-delta);
            }
            Offset = newOffset;
            RaiseChanged(nameof(Offset));
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dd = new DataDictionary();
            dd.AddValue(nameof(RawLength), RawLength);
            dd.AddValue(nameof(Offset), Offset);
            dd.AddValue(nameof(FrontSpacing), FrontSpacing);
            dd.AddValue(nameof(Spacing), Spacing);
            folder.StoreDataDictionary(nameof(TubeCamNestTube), dd);
            folder.StoreToSubfolder(SplitInfo, context, nameof(SplitInfo));
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            if (folder.FileExist(nameof(TubeCamNestTube)))
            {
                var dd = folder.LoadDataDictionary(nameof(TubeCamNestTube));
                rawLength = dd.GetDouble(nameof(RawLength));
                Offset = dd.GetDouble(nameof(Offset));
                FrontSpacing = dd.GetDouble(nameof(FrontSpacing));
                Spacing = dd.GetDouble(nameof(Spacing));
            }
            SplitInfo = folder.LoadFromSubfolder<SplitTubeInfo>(context, nameof(SplitInfo));
        }
    }
}
