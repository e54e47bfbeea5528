using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Solsarel.Core.Mvvm
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null name tells that every property may have changed.
        /// </summary>
        protected void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// One pick among a list of items, shown by their texts. The items and the selected one are
    /// read anew on every access, so the choice always shows the current state of its source.
    /// </summary>
    public class ChoiceVm
    {
        private readonly Func<IEnumerable<object>> items;
        private readonly Func<object> selected;
        private readonly Func<object, string> text;
        private readonly Action<object> select;

        public ChoiceVm(string caption, Func<IEnumerable<object>> items, Func<object> selected,
            Func<object, string> text, Action<object> select)
        {
            Caption = caption;
            this.items = items;
            this.selected = selected;
            this.text = text;
            this.select = select;
        }

        public string Caption { get; }

        public IReadOnlyList<string> Texts => items().Select(text).ToList();

        /// <summary>
        /// -1 when nothing is selected. Setting an index out of range or the one already selected
        /// does nothing.
        /// </summary>
        public int SelectedIndex
        {
            get { return items().ToList().IndexOf(selected()); }
            set
            {
                var list = items().ToList();
                if (value >= 0 && value < list.Count && list[value] != selected())
                    select(list[value]);
            }
        }
    }
}
