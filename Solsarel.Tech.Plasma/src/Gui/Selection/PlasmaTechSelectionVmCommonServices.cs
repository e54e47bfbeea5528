/*
 * Bundles the shared services of the selection view models and supplies the factory that turns
 * typed item lists into untyped ChoiceVm objects.
 */
using System;
using System.Collections.Generic;
using Solsarel.Core.Factory;
using Solsarel.Core.Mvvm;
using Solsarel.Core.Reactive;
using Solsarel.Core.Translation;
using Solsarel.Core.Units;

namespace Solsarel.Tech.Plasma.Gui.Selection
{
    /// <summary>
    /// What every selection view model needs besides its controller.
    /// </summary>
    public class PlasmaTechSelectionVmCommonServices
    {
        public PlasmaTechSelectionVmCommonServices(ISchedulerProvider schedulers, ITranslator translator,
            IUnitDetailProvider unitDetailProvider, IChoiceVmFactory factory)
        {
            Schedulers = schedulers;
            Translator = translator;
            UnitDetailProvider = unitDetailProvider;
            Factory = factory;
        }

        public ISchedulerProvider Schedulers { get; }
        public ITranslator Translator { get; }
        public IUnitDetailProvider UnitDetailProvider { get; }
        public IChoiceVmFactory Factory { get; }
    }

    public class PlasmaTechSelectionVmFactory : IChoiceVmFactory
    {
        public ChoiceVm CreateChoice<T>(string caption, Func<IEnumerable<T>> items, Func<T> selected,
            Func<T, string> text, Action<T> select) where T : class
        {
            // items() is passed on as it is, because IEnumerable<T> converts to
            // IEnumerable<object> only for reference types, which the class constraint ensures.
            // The casts back to T hold because ChoiceVm hands text and select only values taken
            // from items(). Each call reads its source again, so the choice follows later changes.
            return new ChoiceVm(caption, () => items(), () => selected(), o => text((T)o), o => select((T)o));
        }
    }
}
