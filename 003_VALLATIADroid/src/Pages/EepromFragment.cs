using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Droid.Pages
{
    /// <summary>
    /// The EEPROM page: it starts with the disclaimer to accept before searching or uploading.
    /// </summary>
    public sealed class EepromFragment : CrossFragment<EepromController>, IEepromPage
    {
        public override string Title => Activity.GetString(Resource.String.title_eeprom);

        protected override int LayoutId => Resource.Layout.eeprom;

        public override IServerUtilsApplication Application => App.Current;

        /// <summary>
        /// Android has its own back key: the page shows no back button.
        /// </summary>
        public IObservableProperty<bool> CanGoBack { get; } = new ObservableProperty<bool>(false);

        public IEepromInitial Initial { get; private set; }

        protected override EepromController OnPageCreate(View view)
        {
            Initial = new EepromInitial(view.FindViewById<LinearLayout>(Resource.Id.eeprom_initial));
            return new EepromController(App.Current, this);
        }

        private sealed class EepromInitial : MyView<LinearLayout>, IEepromInitial
        {
            public EepromInitial(LinearLayout view) : base(view)
            {
                AcceptCheckBox = new MyCheckBox(view.FindViewById<CheckBox>(Resource.Id.accept));
                SearchButton = MyButton.FromId(view, Resource.Id.search);
                UploadButton = MyButton.FromId(view, Resource.Id.upload);
            }

            public ICheckBox AcceptCheckBox { get; }

            public IButton SearchButton { get; }

            public IButton UploadButton { get; }
        }
    }
}
