/*
 * Builds the dialog and makes the application's main window its owner before loading its markup.
 */
using System.Windows;

namespace VALLATIA.Windows.View.Controls {
    public partial class VCRedistAutoDependencyDialog {

        public VCRedistAutoDependencyDialog() {
            // An owned window is minimized and closed along with its owner.
            Owner = System.Windows.Application.Current.MainWindow;

            InitializeComponent();
        }

    }
}
