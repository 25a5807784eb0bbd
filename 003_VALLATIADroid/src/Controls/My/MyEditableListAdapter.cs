/*
 * List adapter for controllers that can be edited and deleted, adding an adapter-wide Editable
 * switch and confirmed deletion. Setting Editable pushes the value to every controller in Items
 * and refreshes the list. OnAdd subscribes each controller's Delete and Updated events, and both
 * Clear and a confirmed deletion unsubscribe them, so removed controllers stop reaching the
 * adapter. Binding results map to null, false or true, with failures reported through the
 * application's navigation.
 */
using System;
using System.Threading.Tasks;

using Android.Content;
using Android.Widget;
using Android.Views;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.Model.UI;

namespace VALLATIA.Droid.Controls.My
{
    internal sealed class MyEditableListAdapter<TM, TC> : MyListAdapter<TM, TC> where TC
        : class, IEditableControllerForModel<TM, View>, IEditable
    {
        public IObservableProperty<bool> Editable { get; } = new ObservableProperty<bool>(false);

        private readonly ICloningApplication application;

        public MyEditableListAdapter(Context context, int layoutId, ICloningApplication application) : base(context, layoutId)
        {
            this.application = application;

            // Only controllers already in Items receive the value; OnAdd does not set Editable, so
            // controllers added later keep their own state until the switch changes again.
            Editable.Link(value =>
            {
                foreach (var controller in Items)
                    controller.Editable.Value = value;

                NotifyDataSetChanged();
            });
        }

        public override void Clear()
        {
            // Handlers are detached before base.Clear empties Items, since afterwards the
            // controllers can no longer be enumerated.
            foreach (var controller in Items)
            {
                controller.Delete -= Delete;
                controller.Updated -= Update;
            }
            base.Clear();
        }

        /// <summary>
        /// Cancelled yields null, Failed shows the fetch error then yields false, Success yields
        /// true; any other subtype throws.
        /// </summary>
        protected override async Task<bool?> CheckBindingAsync(CancellableFallible<Unit> bound)
        {
            switch (bound)
            {
                case Cancelled<Unit> _:
                    return null;
                case Failed<Unit> failed:
                    await application.Navigation.ModelListFetchErrorAsync(failed.Error, failed.Code);
                    return false;
                case Success<Unit> _:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(bound), bound, "Unexpected");
            }
        }

        protected override void OnAdd(TC value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));

            value.Delete += Delete;
            value.Updated += Update;
        }

        /// <summary>
        /// The event signature is synchronous, so the async deletion is wrapped with
        /// LogExtensions.SafeWrapAsync and invoked with the same sender and arguments.
        /// </summary>
        private void Delete(object sender, EventArgs e) => LogExtensions.SafeWrapAsync(() => DeleteAsync(sender)).Invoke(sender, e);

        private async Task DeleteAsync(object sender)
        {
            if (sender is TC controller)
            {
                var result=await App.Current.UI.AskAsync(Loc.The_product_will_be_deleted, Question.YesNo);
                // Only an explicit yes deletes; false or null leaves the item and its
                // subscriptions in place.
                if (result == true)
                {
                    Items.Remove(controller);
                    controller.Delete -= Delete;
                    controller.Updated -= Update;

                    NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Any controller update refreshes the whole list rather than one row.
        /// </summary>
        private void Update(object sender, EventArgs e) => NotifyDataSetChanged();
    }
}
