namespace VALLATIA.Windows.View.Controls.Wrappers {

    using JetBrains.Annotations;

    using VALLATIA.Portable.View.Controls;
    using VALLATIA.Portable.View.Reactive;

    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;

    /// <summary>
    /// Exposes a WPF ItemsControl as a list view whose items follow an observable list; the
    /// control's own Items collection is edited in place rather than replaced.
    /// </summary>
    public sealed class ItemsControlWrapper<TM> : ControlWrapper<ItemsControl>, IListView<TM> {

        public IObservableProperty<IReadOnlyList<TM>> Items = 
            new ObservableProperty<IReadOnlyList<TM>>(new List<TM>());

        [NotNull]
        public IObservableProperty<int> SelectedIndex { get; }

        public ItemsControlWrapper(ItemsControl control) : base(control) {
            Items.ObserveOnDispatchable(this).Link(t => this.SetItems(t.Item2));
            // Selection is not tracked here: it always reads -1, and writes and subscriptions are
            // ignored.
            this.SelectedIndex = ObservableProperty.Create<int>(
                () => -1,
                _ => { }, 
                eh => { }, 
                eh => { });
        }

        IObservableProperty<IReadOnlyList<TM>> IListView<TM>.Items => this.Items;

        /// <summary>
        /// Syncs the control to the given list with minimal edits: trim surplus tail entries,
        /// append missing ones, then swap any position whose item differs.
        /// </summary>
        private void SetItems(IReadOnlyList<TM> rawItems) {
            while (this.Control.Items.Count > rawItems.Count) {
                this.Control.Items.RemoveAt(this.Control.Items.Count - 1);
            }
            while (this.Control.Items.Count < rawItems.Count) {
                this.Control.Items.Add(rawItems[this.Control.Items.Count]);
            }
            // Counts already match here, so every index in rawItems is valid in the control. Equal
            // items stay in place and keep their containers.
            for (int i = 0; i < rawItems.Count; i++) {
                if (!object.Equals(this.Control.Items[i], rawItems[i])) {
                    this.Control.Items.RemoveAt(i);
                    this.Control.Items.Insert(i, rawItems[i]);
                }
            }
        }
    }
}
