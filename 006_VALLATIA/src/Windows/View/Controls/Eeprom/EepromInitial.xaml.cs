/*
 * Code-behind for an EEPROM start panel. After the markup components are built, it wraps the
 * accept check box and the search and upload buttons as portable control interfaces, and it
 * exposes the control's visibility as an observable property.
 */
using System.Windows.Controls;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.Extensions;
using VALLATIA.Windows.View.Controls.Wrappers;

namespace VALLATIA.Windows.View.Controls.Eeprom
{
    /// <summary>
    /// Interaction logic for EepromInitial.xaml
    /// </summary>
    public partial class EepromInitial: UserControl, IEepromInitial
    {
        public EepromInitial()
        {
            this.InitializeComponent();
            // The wraps must come after InitializeComponent, because the named fields are null
            // until then.
            this.AcceptCheckBox = this.acceptCheckBox.Wrap();
            this.SearchButton = this.searchButton.Wrap();
            this.UploadButton = this.uploadButton.Wrap();
        }

        public ICheckBox AcceptCheckBox { get; }

        public IButton SearchButton { get; }

        public IButton UploadButton { get; }

        public IObservableProperty<bool> Visible => this.VisibleObservable();
    }
}
