/*
 * Builds a page that passes its VIN grid, text box, write button and string list view, each
 * through Wrap(), to an OBDController in the Precoding scenario.
 */
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Windows.View.Controls;
using VALLATIA.Windows.View.Controls.Wrappers;
using System.Windows.Controls;
using System.Windows.Markup;
using VALLATIA.Portable;

namespace VALLATIA.Windows.View.Pages {
    public sealed partial class PrecodingVinPage : CrossPage {
        public PrecodingVinPage() {
            InitializeComponent();
            // All other constructor slots get null, and the page keeps no field holding this
            // controller.
            new OBDController(OBDController.Scenario.Precoding, Portable.App.Current, this, null, null, null, null, vinGrid.Wrap(), vinBox.Wrap(), vinWriteButton.Wrap(), null, vinListView.Wrap<string>(), null, null, null, null, null);
        }
    }
}
