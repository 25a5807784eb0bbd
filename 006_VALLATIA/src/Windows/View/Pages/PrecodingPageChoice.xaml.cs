/*
 * Builds a page that passes its three buttons, each through Wrap(), to a PrecodingChoiceController
 * created with the current app, the page and the autoRemote flag.
 */
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Windows.View.Controls;
using VALLATIA.Windows.View.Controls.Wrappers;
using System.Windows.Controls;
using System.Windows.Markup;
using Button = System.Windows.Controls.Button;

namespace VALLATIA.Windows.View.Pages {
    public sealed partial class PrecodingPageChoice : CrossPage {
        public PrecodingChoiceController Controller { get; }

        public PrecodingPageChoice(bool autoRemote) {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the named button fields from the
            // XAML.
            Controller = new PrecodingChoiceController(Portable.App.Current, this, precodingButton.Wrap(), precodingMiniButton.Wrap(), precodingVinButton.Wrap(), autoRemote);
        }
    }
}
