/*
 * View models for the plasma technology selection. Each wraps one consumable controller. The
 * material and consumable view models expose lists of choices that read the controller's items and
 * current selection and write picks back through its Select methods. The cut setting view model
 * instead exposes text lines for the cut setting the current selection leads to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reactive.Linq;
using Solsarel.Core.Mvvm;

namespace Solsarel.Tech.Plasma.Gui.Selection
{
    /// <summary>
    /// Choices and text lines over a consumable controller. Every change of the controller is
    /// passed on, on the main thread scheduler, as a change of all properties.
    /// </summary>
    public abstract class SelectionVmBase : ViewModelBase
    {
        protected SelectionVmBase(PlasmaTechSelectionVmCommonServices services, IPlasmaConsumableController controller)
        {
            Services = services;
            Controller = controller;
            // A single notification with a null name is enough, because every ChoiceVm and Lines
            // reads the controller again on each access.
            Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    h => controller.PropertyChanged += h, h => controller.PropertyChanged -= h)
                .ObserveOn(services.Schedulers.MainThread)
                .Subscribe(_ => RaisePropertyChanged(null));
        }

        protected PlasmaTechSelectionVmCommonServices Services { get; }
        protected IPlasmaConsumableController Controller { get; }

        /// <summary>
        /// Empty by default. Derived constructors set it after the base constructor has already
        /// subscribed to the controller.
        /// </summary>
        public IReadOnlyList<ChoiceVm> Choices { get; protected set; } = new ChoiceVm[0];

        /// <summary>
        /// Only CutSettingSelectionVm overrides this. The other view models show no lines.
        /// </summary>
        public virtual IReadOnlyList<string> Lines => new string[0];

        protected ChoiceVm Choice<T>(string caption, Func<IEnumerable<T>> items, Func<T> selected,
            Func<T, string> text, Action<T> select) where T : class
        {
            // Only the caption is translated, once, when the choice is made. Item texts are shown
            // as the text delegate returns them.
            return Services.Factory.CreateChoice(Services.Translator.Translate(caption), items, selected, text, select);
        }
    }

    public class MaterialSelectionVm : SelectionVmBase
    {
        public MaterialSelectionVm(PlasmaTechSelectionVmCommonServices services, IPlasmaConsumableController controller)
            : base(services, controller)
        {
            // The order of the array sets the order of the rows in SelectionView. The controller's
            // Select methods are passed as method groups and serve as the select actions.
            Choices = new[]
            {
                Choice("Material", () => controller.Materials, () => controller.Selection.ActiveMaterial, m => m.Name, controller.SelectMaterial),
                Choice("Thickness", () => controller.Thicknesses, () => controller.Selection.ActiveThickness, t => t.FriendlyName, controller.SelectThickness),
            };
        }
    }

    public class ConsumableSelectionVm : SelectionVmBase
    {
        public ConsumableSelectionVm(PlasmaTechSelectionVmCommonServices services, IPlasmaConsumableController controller)
            : base(services, controller)
        {
            var s = controller;
            // Five choices in a fixed order. Each is read through the controller at every access,
            // so a change of process can change the consumable, gas and quality lists shown.
            Choices = new[]
            {
                Choice("Process", () => s.Processes, () => s.Selection.ActiveProcess, p => p.Name, s.SelectProcess),
                Choice("Consumables", () => s.ConsumableGroups, () => s.Selection.ActiveConsumableGroup, g => g.Name, s.SelectConsumableGroup),
                Choice("Plasma gas", () => s.PlasmaGases, () => s.Selection.ActivePlasmaGas, g => g.Name, s.SelectPlasmaGas),
                Choice("Shield gas", () => s.ShieldGases, () => s.Selection.ActiveShieldGas, g => g.Name, s.SelectShieldGas),
                Choice("Quality", () => s.Qualities, () => s.Selection.ActiveQuality, q => q.Name, s.SelectQuality),
            };
        }
    }

    /// <summary>
    /// Shows the cut setting that the selection leads to, in the technology's linear unit.
    /// </summary>
    public class CutSettingSelectionVm : SelectionVmBase
    {
        public CutSettingSelectionVm(PlasmaTechSelectionVmCommonServices services, IPlasmaConsumableController controller)
            : base(services, controller)
        {
        }

        public override IReadOnlyList<string> Lines
        {
            get
            {
                var state = Controller.Selection;
                var cut = state.ActiveCutSetting;
                // When the selection matches no row of the chart, this single line replaces the
                // three values.
                if (cut == null)
                    return new[] { Services.Translator.Translate("No cut setting for this selection") };
                // The values are shown as stored, in the selection's active linear unit. The cut
                // feed gets "/min" added.
                var unit = state.ActiveLinearUnits.Abbreviation;
                // The culture decides the decimal separator of the numbers.
                CultureInfo c = Services.Translator.Culture;
                // The format 0.### keeps at most three decimals and drops trailing zeros. For
                // example, a cut height of 0.1 in shows as "Cut height: 0.1 in", and 0.12345 as
                // "0.123 in".
                return new[]
                {
                    string.Format(c, "{0}: {1:0.###} {2}/min", Services.Translator.Translate("Cut feed"), cut.CutFeed, unit),
                    string.Format(c, "{0}: {1:0.###} {2}", Services.Translator.Translate("Cut height"), cut.CutHeight, unit),
                    string.Format(c, "{0}: {1:0.###} {2}", Services.Translator.Translate("Kerf"), cut.Kerf, unit),
                };
            }
        }
    }
}
