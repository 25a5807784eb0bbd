/*
 * Contracts through which portable code reaches the platform: an application splits into HTTP,
 * persistence, serial and UI services, and the generic form adds navigation over pages named by
 * values of TN.
 */
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.View.Pages;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Application
{
  /// <summary>
  /// The answer pairs AskAsync can offer; YesNo is its default.
  /// </summary>
  public enum Question
  {
    YesNo,
    OkCancel,
    RetryAbort
  }

  /// <summary>
  /// Interface for the platform-specific class that provides information about the native
  /// UI toolkit.
  /// </summary>
  public interface IApplication
  {
    IApplicationHttp Http { get; }

    string Name { get; }

    IApplicationPersistence Persistence { get; }

    IApplicationSerial Serial { get; }

    IApplicationUI UI { get; }
  }

  /// <summary>
  /// Because TN is a struct, TN? in the helper is a nullable value type that can be null.
  /// </summary>
  public interface IApplication<TN> : IApplication where TN : struct
  {
    IApplicationNavigation<TN> Navigation { get; }
  }

  public interface IApplicationHttp
  {
    Client GetClient();
  }

  // ReSharper disable once InconsistentNaming
  public interface IApplicationNavigation
  {
    event EventHandler PageUnloaded;
  }

  // ReSharper disable once InconsistentNaming
  public interface IApplicationNavigation<TN> : IApplicationNavigation where TN : struct
  {
    /// <summary>
    /// CurrentPage is an IObservable, so subscribers are pushed each page value rather than reading
    /// it.
    /// </summary>
    IObservable<TN> CurrentPage { get; }

    INavigationHelper<TN> Helper { get; }

    Task<IPage> NavigateToAsync(TN page);
  }

  public interface IApplicationPersistence
  {
    void StoreCache(string key, string value);

    void StoreDisclaimer(bool value);

    void StoreFirmwarePopupTime(DateTime time);

    void StoreFirmwareUpdatesTime(DateTime value);

    void StoreFirmwareVersion(DeviceType deviceType, string version);

    void StorePreferredDevice(DeviceType deviceType, string serial, BluetoothAddress address);

    void StoreToken(string token);

    /// <summary>
    /// User and password are stored together but read back separately, through RetrieveUser and
    /// RetrievePassword.
    /// </summary>
    void StoreUserAndPassword(string user, string password);

    /// <summary>
    /// Follows the usual Try pattern: the bool says whether a value was found for the key.
    /// </summary>
    bool TryRetrieveCache(string key, out string value);

    bool RetrieveDisclaimer();

    DateTime? RetrieveFirmwareUpdatesTime();

    string RetrieveFirmwareVersion(DeviceType deviceType);

    string RetrievePassword();

    PreferredDevice RetrievePreferredDevice();

    string RetrieveSerial();

    /// <summary>
    /// The only getter wrapped in Fallible, so callers handle a failure case instead of a plain
    /// string.
    /// </summary>
    Fallible<string> RetrieveToken();

    string RetrieveUser();
  }

  public interface IApplicationSerial
  {
    bool BluetoothDisabled { get; }

    SerialController Controller { get; }
    bool HasUsb { get; }

    /// <summary>
    /// Bluetooth and USB enumeration take an optional, nullable cancellation token; enumerating old
    /// connections takes none.
    /// </summary>
    IAsyncEnumerable<LazyToolInfo> EnumerateBluetoothConnected(CancellationToken? token = null);

    IAsyncEnumerable<LazyToolInfo> EnumerateOldConnected();

    IAsyncEnumerable<LazyToolInfo> EnumerateUSBConnected(CancellationToken? token = null);

    Task<LazyToolInfo> GetBluetoothByAddress(BluetoothAddress address);

    bool HasOldToolConnected();

    void ResetSerialSubsystem();
  }

  public interface IApplicationUI
  {
    /// <summary>
    /// BatteryState, DeviceLabel and ProgressState are write-only; BatteryState also accepts null.
    /// </summary>
    BatteryState? BatteryState { set; }

    String CustomMiniName { get; }

    string DeviceLabel { set; }

    bool IsMobile { get; }

    bool IsVisible { get; }

    ProgressState ProgressState { set; }

    /// <summary>
    /// Completes with a bool answer; question picks which pair of answers is offered.
    /// </summary>
    Task<bool> AskAsync(string query, Question question = Question.YesNo);

    string ChooseFile();

    void DisableMenu();

    void EnableMenu();

    void HasChainFile();

    void HideKeyboard();

    T Invoke<T>(Func<T> action);

    Task<T> InvokeAsync<T>(Func<Task<T>> func);

    Task MessageAsync(string message);

    void OpenUrl(string url);
  }

  /// <summary>
  /// FirstPage and Main always give a page, while Eeprom, Write, GetPreviousPage and MyProfile
  /// return TN?, which may be null.
  /// </summary>
  public interface INavigationHelper<TN> where TN : struct
  {
    TN? Eeprom { get; }

    TN FirstPage { get; }

    TN Main { get; }

    System.Collections.Generic.IEnumerable<TN> MenuPages { get; }

    TN? Write { get; }

    TN? GetPreviousPage(TN page);

    TN? MyProfile(BranolioTool tool);
  }
}
