using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls.Wrappers
{
    /// <summary>
    /// The rows of a products grid in a panel: each change lays out one row panel per controller
    /// and binds the controller to it. The controllers follow the editable state; a row's delete
    /// asks first, then removes the row.
    /// </summary>
    internal sealed class ProductRowsWrapper<TM, TC> : FrameworkElementWrapper<Panel>, IEditableControllerCollection<TM, TC>
        where TC : class, IEditableControllerForModel<TM, Panel>
    {
        private readonly List<TC> controllers = new List<TC>();
        private Comparison<TC> comparer;

        public ProductRowsWrapper(Panel control) : base(control)
        {
            Editable.Link(editable =>
            {
                foreach (var controller in controllers)
                    controller.Editable.Value = editable;
                NotifyDataSetChanged();
            });
        }

        public IObservableProperty<bool> Editable { get; } = new ObservableProperty<bool>(false);

        public int Count => controllers.Count;

        public Comparison<TC> Comparer
        {
            set
            {
                comparer = value;
                NotifyDataSetChanged();
            }
        }

        public void Add(TC controller)
        {
            controller.Editable.Value = Editable.Value;
            controller.Delete += Delete;
            controller.Updated += Updated;
            controllers.Add(controller);
        }

        public void Clear() => RemoveAll(controllers.ToList());

        public void RemoveAll(IEnumerable<TC> toRemove)
        {
            foreach (var controller in toRemove.ToList())
            {
                controller.Delete -= Delete;
                controller.Updated -= Updated;
                controllers.Remove(controller);
            }
        }

        public void NotifyDataSetChanged() => Control.Dispatcher.Invoke(() =>
        {
            if (comparer != null)
                controllers.Sort(comparer);
            Control.Children.Clear();
            foreach (var controller in controllers)
            {
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                Control.Children.Add(row);
                LogExtensions.SafeCallAsync(() => BindAsync(controller, row));
            }
        });

        public IEnumerator<TC> GetEnumerator() => controllers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static async Task BindAsync(TC controller, Panel row)
        {
            if (await controller.BindAsync(row) is Failed<Unit> failed)
                await Portable.App.Current.Navigation.ModelListFetchErrorAsync(failed.Error, failed.Code);
        }

        private void Delete(object sender, EventArgs e) => LogExtensions.SafeCallAsync(async () =>
        {
            if (sender is TC controller && await Portable.App.Current.UI.AskAsync(Loc.The_product_will_be_deleted, Question.YesNo))
            {
                RemoveAll(new[] { controller });
                NotifyDataSetChanged();
            }
        });

        private void Updated(object sender, EventArgs e) => NotifyDataSetChanged();
    }
}
