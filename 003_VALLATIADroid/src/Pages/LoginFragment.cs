using Android.Views;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages;

namespace VALLATIA.Droid.Pages
{
    /// <summary>
    /// The choice between logging in and registering.
    /// </summary>
    public sealed class LoginFragment : CrossFragment<LoginController>
    {
        public override string Title => App.Current.Name;

        protected override int LayoutId => Resource.Layout.login;

        public override IServerUtilsApplication Application => App.Current;

        protected override LoginController OnPageCreate(View view) =>
            new LoginController(App.Current, this, MyButton.FromId(view, Resource.Id.login), MyButton.FromId(view, Resource.Id.register));
    }
}
