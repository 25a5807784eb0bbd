using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Windows.View.Controls;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// Sends the logs to the server and updates the firmware of the preferred tool.
    /// </summary>
    public sealed partial class DiagnosticsPage : CrossPage
    {
        public DiagnosticsPage()
        {
            InitializeComponent();
            Controller = new DiagnosticsController(Portable.App.Current, update.Wrap(), send.Wrap());
            Controller.Setup();
        }

        public DiagnosticsController Controller { get; }
    }
}
