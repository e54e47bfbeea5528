/*
 * Holds a relative and an absolute FEXZYRow for an XYZ displacement; the default constructor
 * unchecks both. IsValid is true when a checked, valid relative component has a non-zero value, or
 * when any absolute component is checked and valid, whatever its value.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using log4net;
    using WindMill.Archive;

    public class FEXYZDisplacementInfo
    {
        public FEXZYRow Relative { get; private set; }
        public FEXZYRow Absolute { get; private set; }

        public FEXYZDisplacementInfo()
        {
            this.Relative = new FEXZYRow();
            this.Absolute = new FEXZYRow();

            this.Relative.UnCheck();
            this.Absolute.UnCheck();
        }

        public FEXYZDisplacementInfo(FEXZYRow relative, FEXZYRow absolute)
        {
            this.Relative = relative;
            this.Absolute = absolute;
        }

        /// <summary>
        /// For example, a relative row of all zeros with a checked, valid absolute X of 0 still
        /// gives true, since absolute entries are not compared with zero.
        /// </summary>
        public bool IsValid()
        {
            foreach (var comp in this.Relative.Items())
            {
                if (comp.IsChecked == false)
                    continue;
                if (comp.IsValid == false)
                    continue;
                if (!comp.Value.EqualValue(0))
                    return true;
            }

            foreach (var comp in this.Absolute.Items())
            {
                if (comp.IsChecked == false)
                    continue;
                if (comp.IsValid == false)
                    continue;

                return true;
            }

            return false;
        }
    }
}
