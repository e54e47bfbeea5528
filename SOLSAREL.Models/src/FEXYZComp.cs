/*
 * Holds one numeric coordinate component together with a checked flag, and uses NaN to mark the
 * value as invalid. The setters raise change notification only when the value differs, with
 * doubles compared through EqualValue. The value and flag are written to and read from an archive
 * dictionary named after the class.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class FEXYZComp : JD2Node
    {
        private bool isChecked;
        private double value;

        public FEXYZComp()
        {
        }

        public FEXYZComp(FEXYZComp org) : base(org)
        {
            value = org.value;
            isChecked = org.isChecked;
        }

        public FEXYZComp(double value, bool isChecked)
        {
            this.value = value;
            this.isChecked = isChecked;
        }

        public FEXYZComp(double value) : this(value, false) { }

        public void MakeInvalid()
        {
            // NaN is the marker that IsValid tests, and it goes through the setter so the change
            // is raised.
            Value = double.NaN;
        }

        public bool IsValid => !double.IsNaN(value);

        public bool IsChecked
        {
            get => isChecked;
            set => SetAndRaiseIfChanged(value, ref isChecked, null, nameof(IsChecked));
        }

        public double Value
        {
            get => value;
            set => SetAndRaiseIfChanged(value, ref this.value, CompareDouble, nameof(Value));
        }

        internal FEXYZComp Clone()
        {
            return new FEXYZComp(this);
        }

        protected static bool CompareDouble(double v1, double v2)
        {
            return v1.EqualValue(v2);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            // call underlying base method first.
            base.LoadFromArchive(folder, context);

            DataDictionary dic = folder.LoadDataDictionary(nameof(FEXYZComp));

            // Keys come from nameof on the fields, so renaming a field changes its archive key.
            // Loading assigns the fields directly and raises no change notification.
            isChecked = dic.GetBoolean(nameof(isChecked));
            value = dic.GetDouble(nameof(value));
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            DataDictionary dic = new DataDictionary();

            dic.AddValue(nameof(isChecked), isChecked);
            dic.AddValue(nameof(value), value);

            folder.StoreDataDictionary(nameof(FEXYZComp), dic);
        }
    }
}
