using Android.Views;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages;

namespace VALLATIA.Droid.Pages
{
    /// <summary>
    /// Sends the logs to the server and updates the firmware of the preferred tool.
    /// </summary>
    public sealed class DiagnosticsFragment : CrossFragment<DiagnosticsController>
    {
        public override string Title => Activity.GetString(Resource.String.title_diagnostics);

        protected override int LayoutId => Resource.Layout.diagnostics;

        public override IServerUtilsApplication Application => App.Current;

        protected override DiagnosticsController OnPageCreate(View view)
        {
            var controller = new DiagnosticsController(App.Current, MyButton.FromId(view, Resource.Id.update), MyButton.FromId(view, Resource.Id.send));
            controller.Setup();
            return controller;
        }
    }
}
