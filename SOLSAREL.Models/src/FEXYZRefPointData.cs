/*
 * Stores reference-point settings: a flag that chooses between relative and absolute mode, a value
 * for each mode, and the fromEnd and onBend flags. As a tree node it copies itself through its
 * copy constructor. All five fields round-trip through an archive dictionary named after the
 * class.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using System;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class FEXYZRefPointData : JD2Node
    {
        private bool isRelative;
        private double relativeValue;
        private double absoluteValue;
        private bool fromEnd;
        private bool onBend;

        public FEXYZRefPointData(FEXYZRefPointData orginal) : base(orginal)
        {
            isRelative = orginal.isRelative;
            relativeValue = orginal.relativeValue;
            absoluteValue = orginal.absoluteValue;
            fromEnd = orginal.fromEnd;
            OnBend = orginal.OnBend;
        }

        /// <summary>
        /// Defaults to relative mode with a relative value of 0.5 and an absolute value of 0.
        /// </summary>
        public FEXYZRefPointData() : this(true, 0.5)
        {
        }

        /// <summary>
        /// Only the value for the chosen mode is set; the other stays 0, for example (false, 3.0)
        /// gives absolute 3.0 and relative 0.
        /// </summary>
        public FEXYZRefPointData(bool isRelative, double value)
        {
            this.isRelative = isRelative;

            if (isRelative)
            {
                relativeValue = value;
            }
            else
            {
                absoluteValue = value;
            }
        }

        public bool IsRelative { get => isRelative; set => isRelative = value; }
        public double RelativeValue { get => relativeValue; set => relativeValue = value; }
        public double AbsoluteValue { get => absoluteValue; set => absoluteValue = value; }
        public bool FromEnd { get => fromEnd; set => fromEnd = value; }
        public bool OnBend { get => onBend; set => onBend = value; }

        public FEXYZRefPointData Clone()
        {
            return new FEXYZRefPointData(this);
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            DataDictionary dic = new DataDictionary();

            dic.AddValue(nameof(isRelative), isRelative);
            dic.AddValue(nameof(relativeValue), relativeValue);
            dic.AddValue(nameof(absoluteValue), absoluteValue);
            dic.AddValue(nameof(fromEnd), fromEnd);
            dic.AddValue(nameof(onBend), onBend);

            folder.StoreDataDictionary(nameof(FEXYZRefPointData), dic);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            Clear();
            base.LoadFromArchive(folder, context);

            DataDictionary dic = folder.LoadDataDictionary(nameof(FEXYZRefPointData));

            // The first three keys are required. fromEnd and onBend are optional, and when either
            // is missing from the archive the field keeps its current value.
            isRelative = dic.GetBoolean(nameof(isRelative));
            relativeValue = dic.GetDouble(nameof(relativeValue));
            absoluteValue = dic.GetDouble(nameof(absoluteValue));

            if (dic.Contains(nameof(fromEnd)))
            {
                fromEnd = dic.GetBoolean(nameof(fromEnd));
            }

            if (dic.Contains(nameof(onBend)))
            {
                onBend = dic.GetBoolean(nameof(onBend));
            }
        }
    }
}
