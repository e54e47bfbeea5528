using System;
using System.Collections.Generic;
using Solsarel.Core.Mvvm;

namespace Solsarel.Core.Factory
{
    /// <summary>
    /// Makes the choice view models of typed item lists.
    /// </summary>
    public interface IChoiceVmFactory
    {
        ChoiceVm CreateChoice<T>(string caption, Func<IEnumerable<T>> items, Func<T> selected,
            Func<T, string> text, Action<T> select) where T : class;
    }
}
