using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Controls;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.Application;
using VALLATIA.Windows.View.Controls;
using VALLATIA.Windows.View.Pages;
using App = VALLATIA.Shared.App;
using UIColor = VALLATIA.Portable.Model.UI.Color;

namespace VALLATIA.Windows.View
{
    /// <summary>
    /// The frame of the desktop app: the header, the side menu and the content area in which the
    /// navigation shows the pages. It shows the state that <see cref="WindowsApplicationUI"/> keeps.
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        private readonly App app = App.Current;
        private readonly MenuController<CloningPage, ILabel> menuController;
        private CloningPage currentPage;

        public MainWindow()
        {
            InitializeComponent();
            WPFLogging.MainWindow = this;

            var ui = app.UI;
            Bind(ui.Title, text => title.Text = Title = text);
            Bind(ui.Device, text => deviceLabel.Text = text);
            Bind(ui.Battery, state => battery.Text = state?.ToString() ?? "");
            Bind(ui.BackVisible, visible => backButton.Visibility = ToVisibility(visible));
            Bind(ui.Progress, state => progress.Visibility = ToVisibility(state == ProgressState.Indeterminate));
            Bind(ui.MenuEnabled, enabled =>
            {
                if (enabled) menuButton.Show();
                else
                {
                    menuButton.Hide();
                    ui.ToggleMenu(false);
                }
            });
            Bind(ui.MenuOpen, open =>
            {
                menu.Visibility = ToVisibility(open);
                if (!open) menuButton.ResetStatus();
            });
            Bind(ui.Chained, chained => myProfileLabel.Visibility = logoutLabel.Visibility = ToVisibility(!chained));
            Bind(ui.Cart, action =>
            {
                cartButton.Visibility = ToVisibility(action != null);
                cartButton.Content = "Cart" + (string.IsNullOrWhiteSpace(action?.Badge) ? "" : $" ({action.Badge})");
            });
            Bind(ui.Cancel, action => cancelButton.Visibility = ToVisibility(action != null));
            Bind(ui.Help, action => helpButton.Visibility = ToVisibility(action != null));

            var main = mainLabel.Wrap();
            var deviceChoice = deviceChoiceLabel.Wrap();
            var write = writeLabel.Wrap();
            var eeprom = eepromLabel.Wrap();
            var precoding = precodingLabel.Wrap();
            var mavik = mavikLabel.Wrap();
            var obd = obdLabel.Wrap();
            var market = marketLabel.Wrap();
            var myProfile = myProfileLabel.Wrap();
            var diagnostics = diagnosticsLabel.Wrap();
            var settings = settingsLabel.Wrap();
            var logout = logoutLabel.Wrap();
            ILabel LabelForPage(CloningPage page)
            {
                switch (page)
                {
                    case CloningPage.Main _: return main;
                    case CloningPage.DeviceChoice _: return deviceChoice;
                    case CloningPage.Write _: return write;
                    case CloningPage.Eeprom _: return eeprom;
                    case CloningPage.PrecodingChoice _:
                    case CloningPage.PrecodingMini _:
                    case CloningPage.PrecodingVin _:
                    case CloningPage.PrecodingTree _: return precoding;
                    case CloningPage.PrecodingMavik _: return mavik;
                    case CloningPage.OBD _: return obd;
                    case CloningPage.Market _: return market;
                    case CloningPage.MissingData _:
                    case CloningPage.MyProfile _: return myProfile;
                    case CloningPage.Diagnostics _: return diagnostics;
                    case CloningPage.Settings _: return settings;
                    case CloningPage.EmailLogin _: return logout;
                    default: return null;
                }
            }
            var colors = new ColorData
            {
                Text = ColorOf("MenuText"),
                Background = ColorOf("MenuBackground"),
                ActiveText = ColorOf("MenuActiveText"),
                ActiveBackground = ColorOf("MenuActiveBackground"),
                SelectedText = ColorOf("MenuSelectedText"),
                SelectedBackground = ColorOf("MenuSelectedBackground")
            };
            menuController = MenuController.Create<CloningPage, ILabel>(app, LabelForPage, colors, write, precoding, eeprom, null, obd);
            // The helper's menu pages leave these pages out: their labels open them here.
            foreach (var (label, page) in new (ILabel, CloningPage)[] {
                (market, new CloningPage.Market()), (mavik, new CloningPage.PrecodingMavik()),
                (precoding, new CloningPage.PrecodingTree()), (obd, new CloningPage.OBD()) })
                label.Click += LogExtensions.SafeWrapAsync(() => app.Navigation.NavigateToAsync(page));

            app.Navigation.CurrentPage.Link(page =>
            {
                if (page == null) return;
                currentPage = page;
                menuController.Navigated(page);
                ui.ToggleMenu(false);
            });
        }

        /// <summary>
        /// Shows the page in the content area; called by the navigation on the UI thread.
        /// </summary>
        public void ShowPage(CrossPage page) => content.Content = page;

        private static Visibility ToVisibility(bool visible) => visible ? Visibility.Visible : Visibility.Collapsed;

        private UIColor ColorOf(string key)
        {
            var color = ((SolidColorBrush)FindResource(key)).Color;
            return new UIColor { A = color.A, R = color.R, G = color.G, B = color.B };
        }

        /// <summary>
        /// Each value of the source is shown on the UI thread, whichever thread sets it.
        /// </summary>
        private void Bind<T>(IObservable<T> source, Action<T> show) => source.Link(value => Dispatcher.InvokeAsync(() => show(value)));

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await app.Navigation.NavigateToAsync(app.Navigation.Helper.FirstPage);
        }

        private void MenuButton_MouseUp(object sender, MouseButtonEventArgs e) => app.UI.ToggleMenu(null);

        /// <summary>
        /// Goes to the page before the current one; from the login pages, to the login choice.
        /// </summary>
        private async void BackButton_Click(object sender, RoutedEventArgs e)
        {
            await app.Navigation.NavigateToAsync(app.Navigation.Helper.GetPreviousPage(currentPage) ?? new CloningPage.Login());
        }

        private void HeaderButton_Click(object sender, RoutedEventArgs e)
        {
            var action = sender == cartButton ? app.UI.Cart.Value : sender == cancelButton ? app.UI.Cancel.Value : app.UI.Help.Value;
            if (action != null && content.Content is WebAppPage page) page.Run(action);
        }
    }
}
