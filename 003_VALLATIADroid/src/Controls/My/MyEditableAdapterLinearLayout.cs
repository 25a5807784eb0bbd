using Android.Content;
using Android.Util;
using Android.Views;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Controls;
using VALLATIA.DroidLibrary.Controls.My;

namespace VALLATIA.Droid.Controls.My
{

    public sealed class MyEditableAdapterLinearLayout<TM, TC> : MyAdapterLinearLayout<TM, TC>, IEditableControllerCollection<TM, TC>
        where TC : class, IEditableControllerForModel<TM, View>, IEditable
    {
        private readonly MyEditableListAdapter<TM, TC> adapter;

        public MyEditableAdapterLinearLayout(AdapterLinearLayout control, int layoutId, ICloningApplication application)
            : base(control, new MyEditableListAdapter<TM, TC>(control.Context, layoutId, application)) {
            adapter = Adapter as MyEditableListAdapter<TM, TC>;
        }

        #region Implementation of IEditable

        /// <summary>Редактируемый</summary>
        public Portable.View.Reactive.IObservableProperty<bool> Editable {
            get { return adapter.Editable; }
        }

        #endregion


        public void Clear() {
            adapter.Clear();
        }
    }
}
