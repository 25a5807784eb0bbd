using System;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace VALLATIA.Windows.View.Controls.Wrappers
{
    public sealed class ListViewWrapper<TM> : ControlWrapper<ListView>, IListView<TM>
    {

        public IObservableProperty<IReadOnlyList<TM>> Items
        {
            get;
        } = new ObservableProperty<IReadOnlyList<TM>>(new List<TM>());

        public ListViewWrapper(ListView control) : base(control)
        {
            // Every new list assigned to Items is copied into the control on the dispatcher, never
            // through data binding.
            Items.ObserveOnDispatchable(this).Link(
                ((ListViewWrapper<TM> self, IReadOnlyList<TM> items) t) =>
                {
                    SetItems(t.items);
                });
            // Selection changes are read from and written to the control directly, and each
            // SelectionChanged raise notifies subscribers.
            SelectedIndex = ObservableProperty.Create<int, SelectionChangedEventHandler>(
                getter: () => Control.SelectedIndex,
                setter: index => Control.SelectedIndex = index,
                subscribe: h => Control.SelectionChanged += h,
                unsubscribe: h => Control.SelectionChanged -= h,
                convertHandler: a => (o, e) => a()
            );
        }

        // not using databinding, because it has really weird behaviours
        private void SetItems(IReadOnlyList<TM> rawItems)
        {
            // Trailing extra rows are trimmed first, so the index checks below never run past the
            // end of the list.
            while (Control.Items.Count > rawItems.Count)
            {
                Control.Items.RemoveAt(Control.Items.Count - 1);
            }
            while (Control.Items.Count < rawItems.Count)
            {
                // Appends the source entry for the current count, so after this loop both lists
                // hold the same number of rows.
                Control.Items.Add(rawItems[Control.Items.Count]);
            }
            for (int i = 0; i < rawItems.Count; i++)
            {
                // Only rows that differ are replaced, so for unchanged entries the control keeps
                // its existing items and their selection.
                if (!object.Equals(Control.Items[i], rawItems[i]))
                {
                    Control.Items.RemoveAt(i);
                    Control.Items.Insert(i, rawItems[i]);
                }
            }
        }

        public IObservableProperty<int> SelectedIndex
        {
            get;
        }
    }
}
