/*
 * Holds the cutting settings of one contour: lead-in, lead-out and overcut lengths, wire, start
 * and end offsets, lead rotations, segment limits and a start point. The values are set through
 * the constructors and setters, or copied from an operation by UpdateFromOperation unless
 * OverrideOpereration is true. ResetDefaults zeroes the lengths, offsets and rotations. Match
 * compares two parameter sets field by field. LoadFromArchive and StoreToArchive persist every
 * value under one versioned key, and later-added keys are read only when present.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using System;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Derives from JD2Node, so it is archived as a node through the overrides below.
    /// </summary>
    public class ContourParameters : JD2Node
    {
        /// <summary>
        /// Versioned archive key; fields added later are read only when present.
        /// </summary>
        private static readonly string RESOURCE_ID = "ContourParameters.V2";

        #region constructor

        /// <summary>
        /// Leaves every number at zero except Deflection, every flag false and StartPointInfo null.
        /// </summary>
        public ContourParameters() { }

        /// <summary>
        /// The start point comes before the wire offset in the argument order. Rotations,
        /// MaxSegmentLength and all flags keep their defaults.
        /// </summary>
        public ContourParameters(double leadinLength, double leadOutLength, double overCutLength, StartPointInfo startPointInfo,
         double wireOffset, double startOffset, double endOffset)
        {
            LeadInLength = leadinLength;
            LeadOutLength = leadOutLength;
            OverCutLength = overCutLength;
            StartPointInfo = startPointInfo;
            WireOffset = wireOffset;
            StartOffset = startOffset;
            EndOffset = endOffset;

        }




        #endregion

        #region properties



        /// <summary>
        /// Deflection is reset to the default by the calculator before each operation update.
        /// </summary>
        public double Deflection { get; internal set; } = CalclationParameters.Default.Deflection;
        /// <summary>
        /// Held in degrees, since ContourCalculator converts it with ToRadians. It changes only
        /// through SetRotationsStartEnd, ResetDefaults or loading.
        /// </summary>
        public double RotationLeadIn { get; private set; }

        public double RotationLeadOut { get; private set; }

        public double LeadInLength { get; set; }

        public double LeadOutLength { get; set; }

        public double OverCutLength { get; set; }

        /// <summary>
        /// StartOffset and EndOffset change only through SetStartEndOffset, ResetDefaults or
        /// loading.
        /// </summary>
        public double StartOffset { get; private set; }

        public double EndOffset { get; private set; }

        /// <summary>
        /// When true, ContourCalculator flips the sign of the wire offset once more after the
        /// internal-wire flip.
        /// </summary>
        public bool WireOffsetIsReversed { get; set; }

        public double WireOffset { get; set; }

        public double MaxSegmentLength { get; private set; }

        public bool Reversed { get; set; }

        public StartPointInfo StartPointInfo { get; set; }

        /// <summary>
        /// When true, UpdateFromOperation returns at once and ContourCalculator does not look up an
        /// operation, so hand-set values survive.
        /// </summary>
        public bool OverrideOpereration { get; set; }

        public bool LeadInAtCenter { get; set; }


        #endregion

        /// <summary>
        /// Lengths and offsets compare with EqualValue, the remaining fields exactly; start point
        /// infos match when both are null or when this one matches the other.
        /// </summary>
        public bool Match(ContourParameters other)
        {
            // A null parameter set never matches, so a contour with no stored parameters is always
            // treated as changed.
            if (other == null)
                return false;
            // LeadInAtCenter is not compared, so a change to it alone does not count as a
            // mismatch.
            return LeadInLength.EqualValue(other.LeadInLength)
                && LeadOutLength.EqualValue(other.LeadOutLength)
                && OverCutLength.EqualValue(other.OverCutLength)
                && StartOffset.EqualValue(other.StartOffset)
                && EndOffset.EqualValue(other.EndOffset)
                && WireOffset.EqualValue(other.WireOffset)

                && RotationLeadIn.Equals(other.RotationLeadIn)
                && RotationLeadOut.Equals(other.RotationLeadOut)
                && Reversed.Equals(other.Reversed)
                && OverrideOpereration.Equals(other.OverrideOpereration)
                && Deflection.Equals(other.Deflection)
                && MaxSegmentLength.Equals(other.MaxSegmentLength)
                && WireOffsetIsReversed.Equals(other.WireOffsetIsReversed)
                && ((StartPointInfo == null && other.StartPointInfo == null)
                    || StartPointInfo != null && StartPointInfo.Match(other.StartPointInfo));
        }

        /// <summary>
        /// LeadInAtCenter, StartPointInfo, Deflection, WireOffsetIsReversed and OverrideOpereration
        /// are left unchanged.
        /// </summary>
        internal void ResetDefaults()
        {
            LeadInLength = 0.0;
            LeadOutLength = 0.0;
            OverCutLength = 0.0;
            WireOffset = 0.0;
            RotationLeadIn = 0.0;
            RotationLeadOut = 0.0;
            Reversed = false;
            WireOffset = 0.0;
            EndOffset = 0.0;
            StartOffset = 0.0;
            MaxSegmentLength = 0.0;
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // Without the resource all values keep their current ones.
            if (folder.FileExist(RESOURCE_ID))
            {
                var dd = folder.LoadDataDictionary(RESOURCE_ID);
                // The six base values are read without a Contains check, unlike the later keys
                // below.
                LeadInLength = dd.GetDouble("LeadInLength");
                LeadOutLength = dd.GetDouble("LeadOutLength");
                OverCutLength = dd.GetDouble("OverCutLength");
                WireOffset = dd.GetDouble("WireOffset");
                StartOffset = dd.GetDouble("StartOffset");
                EndOffset = dd.GetDouble("EndOffset");
                // Keys missing from older archives keep their current values.
                if (dd.Contains("WireOffsetIsReversed"))
                {
                    WireOffsetIsReversed = dd.GetBoolean("WireOffsetIsReversed");
                }
                if (dd.Contains("MaxSegmentLength"))
                {
                    MaxSegmentLength = dd.GetDouble("MaxSegmentLength");
                }
                if (dd.Contains("Reversed"))
                {
                    Reversed = dd.GetBoolean("Reversed");
                }
                if (dd.Contains("StartPointInfo.v1"))
                {
                    // Only the stored hint point is kept, so the StartPointInfo is rebuilt from
                    // that single point.
                    StartPointInfo = new StartPointInfo(dd.GetPoint("StartPointInfo.v1"));
                }
                if (dd.Contains("RotationLeadIn"))
                {
                    RotationLeadIn = dd.GetDouble("RotationLeadIn");
                }
                if (dd.Contains("RotationLeadOut"))
                {
                    RotationLeadOut = dd.GetDouble("RotationLeadOut");
                }
                if (dd.Contains("OverrideOpereration"))
                {
                    OverrideOpereration = dd.GetBoolean("OverrideOpereration");
                }
                if (dd.Contains("LeadInAtCenter"))
                {
                    LeadInAtCenter = dd.GetBoolean("LeadInAtCenter");
                }
                if (dd.Contains("Deflection"))
                {
                    Deflection = dd.GetDouble("Deflection");
                }
            }
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dd = new DataDictionary();
            dd.AddValue("LeadInLength", LeadInLength);
            dd.AddValue("LeadOutLength", LeadOutLength);
            dd.AddValue("OverCutLength", OverCutLength);
            dd.AddValue("WireOffset", WireOffset);
            dd.AddValue("StartOffset", StartOffset);
            dd.AddValue("EndOffset", EndOffset);
            dd.AddValue("Reversed", Reversed);
            dd.AddValue("RotationLeadIn", RotationLeadIn);
            dd.AddValue("RotationLeadOut", RotationLeadOut);
            dd.AddValue("LeadInAtCenter", LeadInAtCenter);
            dd.AddValue("OverrideOpereration", OverrideOpereration);
            dd.AddValue("Deflection", Deflection);
            dd.AddValue("MaxSegmentLength", MaxSegmentLength);
            dd.AddValue("WireOffsetIsReversed", WireOffsetIsReversed);
            // A null StartPointInfo writes no key, so on loading the property keeps its current
            // value, which is null for a new instance.
            if (StartPointInfo != null)
            {
                dd.AddPoint("StartPointInfo.v1", StartPointInfo.StartPointHint);
            }
            // Every value goes into one dictionary stored under the versioned key that
            // LoadFromArchive checks for.
            folder.StoreDataDictionary(RESOURCE_ID, dd);
        }



        #region Queries

        public void UpdateFromOperation(Operation operation)
        {
            // A null operation or an override leaves every value unchanged.
            if (operation == null || OverrideOpereration)
                return;
            // Only the lengths, Deflection, WireOffset and MaxSegmentLength are taken over.
            // Rotations, start and end offsets, Reversed, StartPointInfo and LeadInAtCenter keep
            // their own values.
            LeadInLength = operation.LeadinLength;
            LeadOutLength = operation.LeadOutLength;
            OverCutLength = operation.OvercutLength;
            Deflection = operation.Deflection;
            // The wire offset is derived by the operation's GetOffset, not copied from a stored
            // field.
            WireOffset = operation.GetOffset();
            MaxSegmentLength = operation.MaxSegmentLength;




            // Only the plasma cutting tool keeps lead-in, lead-out and overcut; for any other tool
            // type they are zero.
            if (operation.Tool.ToolType != MachineToolType.Plasma)
            {
                // For example, an operation with lead-in 3, lead-out 2 and overcut 1 on a
                // non-plasma tool gives 0, 0 and 0, while Deflection, WireOffset and
                // MaxSegmentLength are still taken from the operation.
                LeadInLength = 0.0;
                LeadOutLength = 0.0;
                OverCutLength = 0.0;
            }
        }

        /// <summary>
        /// Both angles are given in degrees, matching the stored rotation properties.
        /// </summary>
        public void SetRotationsStartEnd(double rotationStart, double rotationEnd)
        {
            this.RotationLeadIn = rotationStart;
            this.RotationLeadOut = rotationEnd;
        }

        /// <summary>
        /// The only public way to change the start and end offsets, which otherwise come from
        /// loading or ResetDefaults.
        /// </summary>
        public void SetStartEndOffset(double startOffset, double endOffset)
        {
            this.StartOffset = startOffset;
            this.EndOffset = endOffset;
        }



        #endregion




    }
}
