using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Application.Interfaces
{
  public interface IApplicationHttp : IServerUtilsApplicationHttp
  {
  }

  // ReSharper disable once InconsistentNaming
  public interface IApplicationNavigation
  {
    event EventHandler PageUnloaded;
  }

  // ReSharper disable once InconsistentNaming
  public interface IApplicationNavigation<TN> : IApplicationNavigation where TN : class
  {
    /// <summary>
    /// The current page as a stream of values.
    /// </summary>
    IObservable<TN> CurrentPage { get; }

    /// <summary>
    /// The page object shown for the current page.
    /// </summary>
    IObservable<IPage> CurrentView { get; }

    INavigationHelper<TN> Helper { get; }

    /// <summary>
    /// Navigates to the page and returns the loaded page object.
    /// </summary>
    Task<IPage> NavigateToAsync(TN page);

    /// <summary>
    /// The list of models could not be fetched: tells the user and goes back to the first page.
    /// </summary>
    Task ModelListFetchErrorAsync(string error, ErrorCode? code);
  }

  public interface IApplicationPersistence : IServerUtilsApplicationPersistence
  {
    void StoreDisclaimer(bool value);

    /// <summary>
    /// Saves the time of the firmware popup.
    /// </summary>
    void StoreFirmwarePopupTime(DateTime time);

    void StoreFirmwareUpdatesTime(DateTime value);

    void StoreFirmwareVersion(DeviceType deviceType, string version);

    /// <summary>
    /// Saves the preferred device: its type, serial and Bluetooth address.
    /// </summary>
    void StorePreferredDevice(DeviceType deviceType, string serial, BluetoothAddress address);

    void StoreUserAndPassword(string user, string password);

    void StoreStakDisclaimer(StakApp.Name app, bool value);

    void StoreStakExecName(StakApp.Name app, string value);

    void StoreStakExecUpdatesTime(StakApp.Name app, DateTime value);

    void StoreStakVersion(StakApp.Name app, string value);

    bool RetrieveDisclaimer();

    /// <summary>
    /// Null when no time has been stored.
    /// </summary>
    DateTime? RetrieveFirmwareUpdatesTime();

    string RetrieveFirmwareVersion(DeviceType deviceType);

    string RetrievePassword();

    PreferredDevice RetrievePreferredDevice();

    bool RetrieveStakDisclaimer(StakApp.Name app);

    string RetrieveStakExecName(StakApp.Name app);

    DateTime? RetrieveStakExecUpdatesTime(StakApp.Name app);

    string RetrieveStakVersion(StakApp.Name app);

    string RetrieveUser();

    /// <summary>
    /// Follows the Try pattern: false, and the token left as it was, when none is stored.
    /// </summary>
    bool TryRetrieveToken(ref string token);
  }

  public interface IApplicationSerial : IServerUtilsApplicationSerial
  {
    /// <summary>
    /// True when Bluetooth is disabled.
    /// </summary>
    bool BluetoothDisabled { get; }

    new SerialController Controller { get; }

    bool HasUsb { get; }

    /// <summary>
    /// Bluetooth tools found, produced one at a time; a null token means the enumeration is not
    /// cancellable.
    /// </summary>
    IAsyncEnumerable<LazyToolInfo> EnumerateBluetoothConnected(CancellationToken? token = null);

    /// <summary>
    /// Tools of the older kind; this overload takes no token.
    /// </summary>
    IAsyncEnumerable<LazyToolInfo> EnumerateOldConnected();

    IAsyncEnumerable<LazyToolInfo> EnumerateUSBConnected(CancellationToken? token = null);

    Task<LazyToolInfo> GetBluetoothByAddress(BluetoothAddress address);

    /// <summary>
    /// True when a tool of the older kind is connected.
    /// </summary>
    bool HasOldToolConnected();

    /// <summary>
    /// Resets the serial subsystem.
    /// </summary>
    void ResetSerialSubsystem();
  }

  public interface IApplicationUI : IServerUtilsApplicationUI
  {
    /// <summary>
    /// Write-only; null means there is no battery state to show.
    /// </summary>
    BatteryState? BatteryState { set; }

    /// <summary>
    /// Write-only: shows or hides the header's back button.
    /// </summary>
    bool BackButtonVisibility { set; }

    String CustomMiniName { get; }

    string DeviceLabel { set; }

    bool IsMobile { get; }

    bool IsVisible { get; }

    ProgressState ProgressState { set; }

    /// <summary>
    /// The width of the screen, in pixels.
    /// </summary>
    int WidthInPx { get; }

    string ChooseFile();

    void DisableIcons(bool disable);

    void DisableMenu();

    void EditAppTitle(string title);

    void EnableMenu();

    void HasChainFile();

    void HideKeyboard();

    /// <summary>
    /// Runs the function on the UI thread and returns its result.
    /// </summary>
    T Invoke<T>(Func<T> action);

    /// <summary>
    /// The asynchronous form of Invoke.
    /// </summary>
    Task<T> InvokeAsync<T>(Func<Task<T>> func);

    /// <summary>
    /// Whether another app started this one.
    /// </summary>
    bool IsLaunchedByOther();

    /// <summary>
    /// Whether the OBD page is offered; set at login and when an OBD device comes.
    /// </summary>
    IObservableProperty<bool> IsOBDEnabled();

    /// <summary>
    /// Whether the precoding pages are offered; set at login.
    /// </summary>
    IObservableProperty<bool> IsPrecodingEnabled();

    IObservableProperty<bool> IsWalletVisible();

    void OpenUrl(string url);

    /// <summary>
    /// Opens, closes (false) or switches (null) the side menu.
    /// </summary>
    void ToggleMenu(bool? open);

    /// <summary>
    /// Shows or hides a header button; a click opens the url or calls the page's callback.
    /// </summary>
    void ToggleButtonCart(bool show, string url, string jsCallback, string badge);

    void ToggleButtonCancel(bool show, string url, string jsCallback);

    void ToggleButtonHelp(bool show, string url, string jsCallback);
  }

  /// <summary>
  /// Page lookups for navigation. Members are null where there is no matching page.
  /// </summary>
  public interface INavigationHelper<TN> where TN : class
  {
    TN Eeprom { get; }

    TN FirstPage { get; }

    TN Main { get; }

    System.Collections.Generic.IEnumerable<TN> MenuPages { get; }

    TN Write { get; }

    /// <summary>
    /// Null when the page has no previous page.
    /// </summary>
    TN GetPreviousPage(TN page);

    /// <summary>
    /// The profile page for the given tool, or null.
    /// </summary>
    TN MyProfile(BranolioTool tool);
  }
}
