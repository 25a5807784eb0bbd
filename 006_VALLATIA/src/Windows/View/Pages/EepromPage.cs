using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.View.Controls.Eeprom;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// The EEPROM page: it starts with <see cref="EepromInitial"/> (disclaimer, search, upload).
    /// </summary>
    public sealed class EepromPage : CrossPage, IEepromPage
    {
        public EepromPage()
        {
            var initial = new EepromInitial();
            Content = initial;
            Initial = initial;
            Controller = new EepromController(Portable.App.Current, this);
        }

        public EepromController Controller { get; }

        /// <summary>
        /// Set by the controller while a later step can go back; the header shows the back button.
        /// </summary>
        public IObservableProperty<bool> CanGoBack { get; } = new ObservableProperty<bool>(false);

        public IEepromInitial Initial { get; }
    }
}
