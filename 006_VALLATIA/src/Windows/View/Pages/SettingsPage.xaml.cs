using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Windows.View.Controls;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// The settings: the way to the tool list and the progress of a firmware update.
    /// </summary>
    public sealed partial class SettingsPage : CrossPage, ISettingsPage
    {
        private readonly SettingsController controller;

        public SettingsPage()
        {
            InitializeComponent();
            DeviceListButton = deviceList.Wrap();
            UpdateStatus = updateStatus.Wrap();
            UpdateProgress = updateProgress.Wrap();
            DeviceListButton.Click += LogExtensions.SafeWrapAsync(() => Portable.App.Current.Navigation.NavigateToAsync(new CloningPage.DeviceChoice(false)));
            controller = new SettingsController(Portable.App.Current, this);
        }

        /// <summary>
        /// The page is never reported as closing.
        /// </summary>
        public bool Closing => false;

        public IButton DeviceListButton { get; }

        /// <summary>
        /// Updates are installed through <see cref="InstallFirmwareUpdates"/>; the page has no
        /// buttons of its own for them.
        /// </summary>
        public IControl InstallFirmwareUpdatesButton => null;

        public IControl InstallSoftwareUpdatesButton => null;

        public IProgressBar UpdateProgress { get; }

        public ILabel UpdateStatus { get; }

        public bool Updating
        {
            set { }
        }

        public Task InstallFirmwareUpdates(params ToolInfoWithConnection[] tools) => controller.InstallFirmwareUpdatesAsync(tools);
    }
}
