using VALLATIA.Portable.Model;
using VALLATIA.Portable.View.Controls;
using System.Threading.Tasks;

namespace VALLATIA.Portable.View.Pages
{
  /// <summary>
  /// The settings page, with the device list and firmware update controls.
  /// </summary>
  public interface ISettingsPage : IPage
  {
    /// <summary>
    /// True while the page is closing.
    /// </summary>
    bool Closing { get; }

    IButton DeviceListButton { get; }

    IControl InstallFirmwareUpdatesButton { get; }

    IControl InstallSoftwareUpdatesButton { get; }

    /// <summary>
    /// Installs firmware updates for the given tools. An empty argument list is allowed by the params
    /// signature.
    /// </summary>
    Task InstallFirmwareUpdates(params ToolInfoWithConnection[] tools);

    IProgressBar UpdateProgress { get; }

    ILabel UpdateStatus { get; }

    /// <summary>
    /// Write-only; tells the page whether an update is running.
    /// </summary>
    bool Updating { set; }
  }
}
