/*
 * List view for editable controllers that creates its own MyEditableListAdapter and exposes that
 * adapter's Editable switch and Clear.
 */
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Droid.Controls.My
{
    public sealed class MyEditableListView<TM, TC> : MyListView<TM, TC>, IEditableControllerCollection<TM, View, TC> where TC
        : class, IEditableControllerForModel<TM, View>, IEditable
    {
        private readonly MyEditableListAdapter<TM, TC> adapter;

        /// <summary>
        /// The adapter given to the base is read back through Adapter and cast, so the field refers
        /// to that same instance.
        /// </summary>
        public MyEditableListView(ListView control, int layoutId, ICloningApplication application) : base(control, new MyEditableListAdapter<TM, TC>(control.Context, layoutId, application)) => adapter = Adapter as MyEditableListAdapter<TM, TC>;

        public IObservableProperty<bool> Editable => adapter.Editable;

        /// <summary>
        /// Being declared new, this Clear runs only through this type; a base-typed reference calls
        /// the base Clear instead.
        /// </summary>
        public new void Clear() => adapter.Clear();
    }
}
