using System.Linq;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Windows.View.Controls;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// The choice of cloning, precoding or OBD; each is offered only when it can be used.
    /// </summary>
    public sealed partial class ActionChoicePage : CrossPage
    {
        public ActionChoicePage()
        {
            InitializeComponent();
            var app = Portable.App.Current;
            var cloningButton = cloning.Wrap();
            var precodingButton = precoding.Wrap();
            var obdButton = obd.Wrap();
            bool toolConnected = !string.IsNullOrWhiteSpace(app.Serial.Controller.ToolInfo?.Serial);
            bool precodingEnabled = app.Serial.Controller.Features?.Any("PRECODING".Contains) == true;
            bool obdEnabled = app.UI.IsOBDEnabled().Value;
            cloningButton.Visible.Value = toolConnected;
            precodingButton.Visible.Value = precodingEnabled;
            obdButton.Visible.Value = obdEnabled;
            Controller = new ActionChoiceController(app, this, cloningButton, precodingButton, obdButton, toolConnected, precodingEnabled, obdEnabled, null);
        }

        public ActionChoiceController Controller { get; }
    }
}
