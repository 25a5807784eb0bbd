using System;
using System.Threading.Tasks;
using Android.App;
using VALLATIA.Droid.Pages;
using VALLATIA.DroidLibrary;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Droid.Application
{
    /// <summary>
    /// Makes the fragment of each <see cref="CloningPage"/> and shows it in the activity's content
    /// frame, in place of the one shown.
    /// </summary>
    public sealed class AndroidApplicationNavigation<TActivity> : CloningApplicationNavigation<AndroidApplicationUI<TActivity>>
        where TActivity : AndroidMainActivity<TActivity, CloningPage>
    {
        public AndroidApplicationNavigation(AndroidApplicationUI<TActivity> ui) : base(ui)
        {
        }

        /// <summary>
        /// Runs on the UI thread (see <see cref="ApplicationNavigation{TU,TN}.NavigateToAsync"/>);
        /// the fragment has its view once this returns.
        /// </summary>
        protected override Task<IPage> ShowAsync(CloningPage page)
        {
            var fragment = CreateFragment(page);
            var manager = ApplicationUI.Activity.FragmentManager;
            manager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
            manager.ExecutePendingTransactions();
            return Task.FromResult<IPage>((IPage)fragment);
        }

        private static Fragment CreateFragment(CloningPage page)
        {
            switch (page)
            {
                case CloningPage.ActionChoice _: return new ActionChoiceFragment(null);
                case CloningPage.DeviceChoice choice: return new DeviceChoiceFragment(choice.Auto, choice.Next);
                case CloningPage.Diagnostics _: return new DiagnosticsFragment();
                case CloningPage.Eeprom _: return new EepromFragment();
                case CloningPage.EmailLogin _: return new EmailLoginFragment();
                case CloningPage.Login _: return new LoginFragment();
                case CloningPage.Main _: return new KeyFragment(Resource.String.title_main);
                case CloningPage.Market _: return new MarketFragment();
                case CloningPage.MissingData _: return new MissingDataFragment();
                case CloningPage.MyProfile profile: return new MyProfileFragment(profile.Tool);
                // The OBD page is the VIN page: its controller is the OBD controller.
                case CloningPage.OBD _: return new PrecodingVinFragment();
                case CloningPage.PrecodingChoice choice: return new PrecodingChoiceFragment(choice.AutoRemote);
                case CloningPage.PrecodingMavik _: return new PrecodingMavikFragment();
                case CloningPage.PrecodingMini mini: return new PrecodingMiniFragment(mini.WriteInfo, mini.OnCancelPage);
                case CloningPage.PrecodingTree _: return new PrecodingTreeFragment();
                case CloningPage.PrecodingVin _: return new PrecodingVinFragment();
                case CloningPage.Registration _: return new RegistrationFragment();
                case CloningPage.Settings _: return new SettingsFragment();
                case CloningPage.SupportChat _: return new SupportChatFragment();
                case CloningPage.Write _: return new KeyFragment(Resource.String.title_write);
                default: throw new ArgumentOutOfRangeException(nameof(page), page, "No Android page");
            }
        }
    }
}
