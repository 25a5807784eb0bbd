using VALLATIA.Portable.Model;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using System.Threading.Tasks;

namespace VALLATIA.Cloning.View.Pages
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

    IControl InstallUpdatesButton { get; }

    /// <summary>
    /// Installs updates for the given tools. An empty argument list is allowed by the params
    /// signature.
    /// </summary>
    Task InstallUpdates(params ToolInfo[] tools);

    IProgressBar UpdateProgress { get; }

    ILabel UpdateStatus { get; }

    /// <summary>
    /// Write-only; tells the page whether an update is running.
    /// </summary>
    bool Updating { set; }
  }
}
