using System;
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Windows.View;
using VALLATIA.Windows.View.Pages;

namespace VALLATIA.Windows.Application
{
    /// <summary>
    /// Makes the desktop page of each <see cref="CloningPage"/> and shows it in the main window.
    /// </summary>
    public sealed class WindowsApplicationNavigation : CloningApplicationNavigation<WindowsApplicationUI>
    {
        public WindowsApplicationNavigation(WindowsApplicationUI ui) : base(ui)
        {
        }

        /// <summary>
        /// Runs on the UI thread (see <see cref="ApplicationNavigation{TU,TN}.NavigateToAsync"/>).
        /// </summary>
        protected override Task<IPage> ShowAsync(CloningPage page)
        {
            var view = CreatePage(page);
            ApplicationUI.EditAppTitle(TitleOf(page));
            ((MainWindow)System.Windows.Application.Current.MainWindow).ShowPage(view);
            return Task.FromResult<IPage>(view);
        }

        private static CrossPage CreatePage(CloningPage page)
        {
            switch (page)
            {
                case CloningPage.ActionChoice _: return new ActionChoicePage();
                case CloningPage.DeviceChoice choice: return new DeviceChoicePage(choice.Auto, choice.Next);
                case CloningPage.Diagnostics _: return new DiagnosticsPage();
                case CloningPage.Eeprom _: return new EepromPage();
                case CloningPage.EmailLogin _: return new EmailLoginPage();
                case CloningPage.Login _: return new LoginPage();
                case CloningPage.Main _: return new WritePage();
                case CloningPage.Market market: return new WebAppPage("market/show" + (market.Path == null ? "" : "/" + market.Path));
                case CloningPage.MissingData _: return new WebAppPage("profile");
                case CloningPage.MyProfile _: return new WebAppPage("profile");
                // On the desktop the OBD service is the STAK program; cancelling goes back to the
                // action choice, where OBD is offered.
                case CloningPage.OBD _: return new StakDownloadPage(StakApp.Name.Stak, new CloningPage.ActionChoice());
                case CloningPage.PrecodingChoice choice: return new PrecodingPageChoice(choice.AutoRemote);
                case CloningPage.PrecodingMavik _: return new WebAppPage("precoding/tree?only_mavik=true");
                case CloningPage.PrecodingMini mini: return new WritePage(mini.WriteInfo);
                case CloningPage.PrecodingTree _: return new WebAppPage("precoding/tree");
                case CloningPage.PrecodingVin _: return new PrecodingVinPage();
                case CloningPage.Registration _: return new RegistrationPage();
                case CloningPage.Settings _: return new SettingsPage();
                case CloningPage.SupportChat _: return new WebAppPage("support/chat");
                case CloningPage.Write _: return new WritePage();
                default: throw new ArgumentOutOfRangeException(nameof(page), page, "No desktop page");
            }
        }

        private static string TitleOf(CloningPage page)
        {
            switch (page)
            {
                case CloningPage.ActionChoice _: return Loc.ActionChoice_Menu;
                case CloningPage.Main _: return Loc.Read_and_write_keys;
                case CloningPage.Market _: return Loc.Market_Menu;
                case CloningPage.MyProfile _: return Loc.My_profile;
                case CloningPage.PrecodingMavik _: return Loc.Precoding_Mavik_Menu;
                case CloningPage.PrecodingVin _: return Loc.Precoding_VIN;
                // The precoding write page of the Mavik flow has the Mavik title.
                case CloningPage.PrecodingMini mini when mini.OnCancelPage is CloningPage.PrecodingMavik: return Loc.Precoding_Mavik_Menu;
                case CloningPage.PrecodingMini _:
                case CloningPage.PrecodingChoice _:
                case CloningPage.PrecodingTree _: return Loc.Precoding_Menu;
                case CloningPage.Registration _: return Loc.Registration;
                case CloningPage.Settings _: return Loc.Settings;
                case CloningPage.Write _: return Loc.Write;
                default: return Portable.App.Current.Name;
            }
        }
    }
}
