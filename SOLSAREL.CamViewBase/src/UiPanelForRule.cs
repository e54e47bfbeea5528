using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using System.Windows.Forms;

namespace SOLSAREL.CamViewBase
{
    /// <summary>
    /// Panel for the UI of a single rule
    /// </summary>
    internal class UiPanelForRule : Panel
    {
        public CamRule Rule { get; }

        /// <summary>
        /// Distance before entity, only  if HasDistance is true
        /// </summary>
        public UnitTextBox DistanceBefore { get; }

        /// <summary>
        /// Distance after entity, only  if HasDistance is true
        /// </summary>
        public UnitTextBox DistanceAfter { get; }

        /// <summary>
        /// Shapes smaller than xxx are affected
        /// </summary>
        public UnitTextBox SmallerThan { get; }

        /// <summary>
        /// Feed rate in percent
        /// </summary>
        public UnitTextBox Feedrate { get; }

        /// <summary>
        /// Fields are added in display order: size limit, distance before, feed rate, distance
        /// after.
        /// </summary>
        public UiPanelForRule(CamRule rule, IJD2AppContext context)
        {
            Rule = rule;

            Width = 300;
            Height = 400;
            Dock = DockStyle.Fill;

            UiVBuilder vBuilder = new UiVBuilder(this, context.Images, 5 * 1, 5);

            if (rule is CamRuleSmall small)
            {
                SmallerThan = vBuilder.AddUnitLengthBox("Smaller than", null, 5);
                SmallerThan.Value = small.SmallerThen;
            }

            if (HasDistance())
            {
                DistanceBefore = vBuilder.AddUnitLengthBox("Distance before", null, 5);
                DistanceBefore.Value = rule.DistanceBefore;
            }

            // Zero is passed here where the length boxes pass 5; the box shows a plain number
            // without units.
            Feedrate = vBuilder.AddUnitLengthBox("Feed rate [%]", null, 0);
            Feedrate.HasUnits = false;
            // The rule stores a factor, shown as a percent: 0.5 shows as 50.
            Feedrate.Value = rule.FeedRateFactor * 100;

            if (HasDistance())
            {
                DistanceAfter = vBuilder.AddUnitLengthBox("Distance after", null, 5);
                DistanceAfter.Value = rule.DistanceAfter;
            }
        }

        /// <summary>
        /// Rules of type CamRuleForPath have no before/after distances; all others have them.
        /// </summary>
        public bool HasDistance()
        {
            return !(Rule is CamRuleForPath);
        }
    }
}
