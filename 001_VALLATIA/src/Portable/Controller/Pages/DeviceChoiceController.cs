/*
 * Drives a device picker page: a background refresh merges USB and Bluetooth discovery streams
 * into the page's device list, and a click or an automatic choice connects to a tool, fetches its
 * features and navigates on. PageLoadedAsync starts RefreshAsync on a worker task, and cts ends it
 * on unload or once a connection is under way. The autoskip flag lets the stored preferred device,
 * or a lone USB tool, connect without a click; many failure paths clear it. Paused, guarded by
 * pausedLock, holds discovery while a connection runs or the UI is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.Serial.Fake;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable;
using VALLATIA.Portable.Properties;
using IController = VALLATIA.Portable.View.Controls.IMutableControllerForModel<VALLATIA.Portable.Model.LazyToolInfo>;
using IConnection = VALLATIA.Portable.Serial.Connections.IConnection;

namespace VALLATIA.Portable.Controller.Pages
{
  public sealed class DeviceChoiceController<TC, TN> : SharedAbstractController<IDeviceChoicePage<TC>, TN> where TC : class, IController, IHighlightable
                                                                                                               where TN : class, INavigationPage
  {
    public delegate AsyncFlow<bool> ConnectionDelegate(LazyToolInfo tool);

    /// <summary>
    /// Makes a list row controller from a discovered tool and the callback its click should run.
    /// </summary>
    private readonly Func<LazyToolInfo, Func<Task>, TC> builder;

    /// <summary>
    /// Shared by the refresh and its sources; cancelled on unload and again when a connection
    /// starts, which ends discovery.
    /// </summary>
    private readonly CancellationTokenSource cts = new CancellationTokenSource();

    private readonly object pausedLock = new object();
    /// <summary>
    /// Page navigated to once a tool's features are loaded.
    /// </summary>
    private readonly TN next;

    /// <summary>
    /// Allows connecting without a click. Connection failures clear it, and RefreshAsync sets it
    /// back after the preferred-device attempt.
    /// </summary>
    private bool autoskip;

    public event ConnectionDelegate BeforeConnection;

    private bool paused;

    /// <summary>
    /// Awaited for at most 3 s after cancellation, so navigation does not race a still-running
    /// refresh.
    /// </summary>
    private Task refreshTask;

    public DeviceChoiceController(IApplication<TN> application, IDeviceChoicePage<TC> page, Func<LazyToolInfo, Func<Task>, TC> builder,
                                  bool autoskip, TN next)
      : base(application, page)
    {
      this.builder = builder ?? throw new ArgumentNullException(nameof(builder));
      this.autoskip = autoskip;
      this.next = next;
    }

    protected override Task PageLoadedAsync()
    {
      try
      {
        // Rows sort preferred first, then USB, then paired, then by serial.
        Page.DeviceList.Comparer = Comparer;

        refreshTask = Task.Run(async () =>
        {
          await LogExtensions.SafeCallAsync(() =>
          {
            Application.Serial.Controller.SetTool(null);
            return RefreshAsync(cts.Token);
          });
        }, cts.Token);
      }
      catch (TaskCanceledException)
      {
        Logger.D(LogTag.Serial, "Done scanning");
      }
      return Task.FromResult(0);
    }

    protected override async Task PageUnloadedAsync()
    {
      await base.PageUnloadedAsync();
      // Cancels after the base unload has finished; every discovery source and the Bluetooth
      // polling loop observe this token.
      cts.Cancel();
    }

    /// <summary>
    /// Returns the first non-zero result from the comparers in order, or 0 when all of them tie.
    /// Select is lazy, so the comparers after the first deciding one are never called.
    /// </summary>
    private static int Compare<T>(T l, T r, params Func<T, T, int>[] comparers) =>
      comparers.Select(comparer => comparer(l, r)).FirstOrDefault(pref => pref != 0);

    /// <summary>
    /// Rows that match the selector sort before rows that do not. For example, l matching and r not
    /// gives -1, and both or neither matching gives 0.
    /// </summary>
    private static Func<LazyToolInfo, LazyToolInfo, int> CompareOver(Func<LazyToolInfo, bool> selector) => (l, r) =>
    {
      if (selector(l))
      {
        if (!selector(r)) return -1;
      }
      else if (selector(r)) return 1;

      return 0;
    };

    private static bool IsUsb(LazyToolInfo lazyToolInfo)
    {
      return lazyToolInfo.ConnectionType == ConnectionType.Usb ||
             lazyToolInfo.ConnectionType == ConnectionType.UsbOtg;
    }

    // Αντιγραφή ενός try-finally με ασφαλέστερο τρόπο
    private static async Task<bool?> TryCatchFinallyAsync(Func<Task<bool?>> action,
                                                          Func<Exception, bool> @catch,
                                                          Func<Task> @finally)
    {
      ExceptionDispatchInfo ex = null;
      // Stays false when the action throws and the catch swallows it.
      bool? result = false;
      try
      {
        result = await action();
      }
      catch (Exception e)
      {
        // Capturing instead of rethrowing here lets the finally step run first, and ex.Throw later
        // keeps the original stack trace.
        ex = ExceptionDispatchInfo.Capture(e);
      }

      // Πάντα θα τρέχει το finally πριν οποιαδήποτε άλλη ενέργεια
      await @finally();

      // Πάντα θα ζητηθεί το rethrow αν δεν γίνει caught
      if (ex != null && !@catch(ex.SourceException))
        ex.Throw();

      return result;
    }

    private void BlockDiscovery()
    {
      Logger.G("prelude");
      // Sets the pause flag before telling the page, so the enumerations stop yielding while the
      // page changes.
      Paused = true;
      Page.BlockDiscovery();
    }

    private Task CheckBluetooth()
    {
      // Shows the Bluetooth message while the serial layer reports Bluetooth as disabled.
      return Application.UI.InvokeAsync(() => Page.SetBluetoothMessageBoolVisibility(Application.Serial.BluetoothDisabled));
    }

    private async Task ClickedAsync(LazyToolInfo tool)
    {
      try
      {
        // Discovery stays paused for the whole attempt and resumes only through RestoreDiscovery
        // in the catch.
        BlockDiscovery();

        if (tool.IsOld884)
        {
          await Logger.E(LogTag.Serial, ErrorCode.Custom, Loc.Install_updates);
          return;
        }

        // True means the attempt ended with navigation, a login prompt or a reported tool problem,
        // so no generic error follows. False or null falls through to the error below.
        if (await TryNavigateAsync(tool) == true)
          return;
      }
      catch (Exception e)
      {
        Logger.E(LogTag.Serial, e);
        // After an exception, discovery resumes and the generic connection error below is still
        // logged.
        RestoreDiscovery();
      }

      await Logger.E(LogTag.Serial, ErrorCode.SerialAccessDeniedOrPortOpen, "Connection error");
    }

    private int Comparer(TC t1, TC t2)
    {
      var m1 = t1.Model;
      var m2 = t2.Model;
      return Compare(m1, m2,
                     CompareOver(IsPreferred),
                     CompareOver(IsUsb),
                     CompareOver(m => m.Paired),
                     (l, r) => string.Compare(l.Serial, r.Serial, StringComparison.Ordinal));
    }

    private TC GetUsableController()
    {
      List<TC> list;
      // The list is copied under the same lock that RefreshAsync takes when it adds or updates
      // rows.
      lock (Page.DeviceList)
      {
        list = Page.DeviceList.ToList();
      }

      if (list.Count != 1)
        return null;

      var controller = list[0];
      // Only a single, non-preferred USB tool qualifies. Preferred tools are already connected by
      // RefreshAsync when they first appear.
      if (IsPreferred(controller.Model) || !IsUsb(controller.Model))
        return null;

      return controller;
    }

    private void HideLoadingControl()
    {
      Application.UI.Invoke(() => { Page.ConnectingControl.Visible.Value = false; });
    }

    private void Highlight(LazyToolInfo tool)
    {
      Application.UI.Invoke(() =>
      {
        // Highlight
        foreach (var controller in Page.DeviceList) controller.Highlighted = controller.Model == tool;
        // All rows may change, so the whole list is refreshed; Highlight(null) clears every
        // highlight.
        Page.DeviceList.NotifyDataSetChanged();
      });
    }

    private IAsyncEnumerable<LazyToolInfo> InfiniteEnumerate(Func<IAsyncEnumerable<LazyToolInfo>> source,
                                                             CancellationToken token,
                                                             params ConnectionType[] types)
    {
      // The cleaner gets NavigateIfOneUsbAsync, so each cleaning pass can auto-connect a lone USB
      // tool.
      ListCleaner<TC> cleaner = new ListCleaner<TC>(NavigateIfOneUsbAsync, token, Page, Application, types);
      // The source is labelled with its types, for example "Usb and UsbOtg", and the cleaner and
      // the Paused check are passed to InfiniteAndClean.
      return new Func<IAsyncEnumerable<LazyToolInfo>>(() => source().Named(string.Join(" and ", types)))
        .InfiniteAndClean(cleaner.CleanAsync, token, () => Paused);
    }

    private bool Paused
    {
      get
      {
        // Visibility is read outside the lock; a hidden UI counts as paused whatever the flag
        // says.
        var visible = Application.UI.IsVisible;
        lock (pausedLock)
          return paused || !visible;
      }
      set
      {
        lock (pausedLock)
          paused = value;
      }
    }

    private async Task<bool?> InnerTryNavigateAsync (LazyToolInfo lazyToolInfo)
    {
      Highlight(lazyToolInfo);

      // A null tool also ends here, after its highlight has cleared all rows.
      if (lazyToolInfo?.Connection == null)
      {
        autoskip = false;
        return false;
      }

      IConnection connection = null;
      try
      {
        ShowLoadingControl(lazyToolInfo.DeviceType, lazyToolInfo.Serial);

        // Short delay before the slow hardware read starts.
        await Task.Delay(50);
        Logger.G($"Trying connection");
        // Waits up to 30 s, or 300 s in debug builds, for the hardware serial. The awaiter check
        // below turns a lost race into a TimeoutException, which the catch handles.
        await Task.WhenAny(Task.Delay(30000 * (VersionInfo.IsDebug ? 10 : 1)), Task.Run(async () => await lazyToolInfo.HardwareSerial));
        var awaiter = lazyToolInfo.HardwareSerial.GetAwaiter();
        if (!awaiter.IsCompleted)
          throw new TimeoutException();
        if (string.IsNullOrWhiteSpace(awaiter.GetResult()))
        {
          Logger.G("Failure");
          autoskip = false;
          HideLoadingControl();
          return false;
        }

        Logger.G("Success");
        var task = OnBeforeConnection(lazyToolInfo);
        // Null and false from the BeforeConnection check are treated alike. True is returned so
        // that ClickedAsync adds no second error.
        if (await ReauthenticateOnErrorAsync(task) != true)
        {
          Logger.G("Tool not ok");
          autoskip = false;
          HideLoadingControl();
          return true;
        }

        connection = (await lazyToolInfo.Connection).OrDefault();
        if (connection == null)
          return false;

        // Bluetooth Low Energy links get a 4x device-type timeout, and other Hc devices 2x.
        if (lazyToolInfo.ConnectionType == ConnectionType.BluetoothLowEnergy)
        {
          connection.DeviceTypeTimeoutCoefficent = 4.0;
        }
        else if (lazyToolInfo.DeviceType.IsHc)
        {
          connection.DeviceTypeTimeoutCoefficent = 2.0;
        }

        // Discovery is stopped before talking to the server; the wait below lets the refresh
        // finish for up to 3 s.
        cts.Cancel();
        Logger.G("Now refreshing");
        await Task.WhenAny(Task.Delay(3000), refreshTask);
        // A missing or failing stored token sends the user to log in, and the attempt counts as
        // handled.
        return await ServerUtils.RetrieveToken(Application.Persistence).Case<string, Task<bool?>>(async (error, code) =>
        {
          await Application.ReauthenticateAsync();
          return true;
        }, async authenticationToken =>
        {
          Logger.G("Now asking features");
          var toToolInfoAsync = await lazyToolInfo.ToToolInfoAsync();
          return await toToolInfoAsync.Case((error, code) => Task.FromResult<bool?>(false), async tool =>
          {
            return await InnerTryNavigateAsync(tool, authenticationToken);
          });
        });
      }
      catch (Exception)
      {
        // Any exception clears the connection state before it is rethrown to the caller.
        autoskip = false;
        connection?.Close();
        Application.Serial.Controller.Reset();
        throw;
      }
    }

    private async Task<bool?> InnerTryNavigateAsync(ToolInfoWithConnection tool, string authenticationToken)
    {
      var result = await this.GetFeaturesDataAsync(tool);
      // Null from the features lookup is passed straight up; ClickedAsync then logs the generic
      // error.
      if (result == null)
        return null;

      Logger.G("Now navigating");
      return await result.Case(async (error, code) =>
      {
        // Every error result releases the connection and the selected tool before deciding what to
        // show.
        tool.Connection?.Close();
        Application.Serial.Controller.SetTool(null);
        autoskip = false;
        HideLoadingControl();

        // A token the server no longer takes, or none, asks for a new login.
        if (code == ErrorCode.NotLoggedIn || error == ServerUtils.EmptyToken)
        {
          await Application.ReauthenticateAsync();
          return true;
        }

        var isNotRegistered = error == Loc.CRACK_TOOL_NOT_USER_LINKED;
        var isNotFound = error == Loc.CRACK_TOOL_NOT_FOUND;
        var accessoryNotToolLinked = error == Loc.CRACK_ACCESSORY_NOT_TOOL_LINKED;
        // Only the three linking errors offer the profile page; any other error is logged and
        // returns false.
        if (!isNotRegistered && !isNotFound && !accessoryNotToolLinked)
        {
          await Logger.E(LogTag.Profile, code, error);
          return false;
        }

        string message = accessoryNotToolLinked ? Loc.Click_OK_to_connect_accessory : Loc.Click_OK_to_connect;
        if (!await Application.UI.AskAsync(message, Question.OkCancel))
          return false;

        // The tool is converted for the profile helper; a null profile page ends the attempt as a
        // failure.
        var myProfile = Application.Navigation.Helper.MyProfile(tool.ToBranolioTool(this));
        if (myProfile == null)
          return false;

        await Application.Navigation.NavigateToAsync(myProfile);
        return true;
      }, async features =>
      {
        Application.Serial.Controller.SetTool(tool);
        Application.Serial.Controller.SetFeatures(features.Features.ToArray());
        Logger.G("Got address, saving it");
        // The working device is saved as preferred, which IsPreferred and TryPreferredAsync read
        // on later refreshes.
        Application.Persistence.StorePreferredDevice(tool.Type, tool.Serial, tool.BluetoothAddress);
        await Application.Navigation.NavigateToAsync(next);
        return true;
      });
    }

    private bool IsPreferred(LazyToolInfo lazyToolInfo)
    {
      if (lazyToolInfo == null) throw new ArgumentNullException(nameof(lazyToolInfo));
      // Reads persistence on each call, including from inside the sort comparer. A match needs
      // both the device type and the serial.
      var prefer = Application.Persistence.RetrievePreferredDevice();
      return prefer != null && lazyToolInfo.DeviceType == prefer.DeviceType && lazyToolInfo.Serial == prefer.Serial;
    }

    /// <summary>
    /// Called by the list cleaner. It returns true only after it has clicked the single usable USB
    /// tool.
    /// </summary>
    private async Task<bool> NavigateIfOneUsbAsync()
    {
      if (!autoskip) return false;
      var controller = await Application.UI.InvokeAsync(GetUsableController);
      if (controller == null) return false;
      var tool = controller.Model;
      await ClickedAsync(tool);
      return true;
    }

    private async Task<CancellableFallible<bool>> OnBeforeConnection(LazyToolInfo tool)
    {
      var handler = BeforeConnection;
      // With no subscribers the check passes, through the implicit conversion from true. With
      // several subscribers, only the last one's result is used, as with any multicast delegate.
      if (handler == null)
        return true;
      return await handler(tool);
    }

    private async Task<bool?> ReauthenticateOnErrorAsync(Task<CancellableFallible<bool>> task)
    {
      if (task == null) throw new ArgumentNullException(nameof(task));

      var result = await task;
      // Null is passed up unchanged. An error yields false after either asking for a new login,
      // for an invalid or expired token, or logging it.
      if (result == null) return null;

      return await result.Case(async (error, code) =>
      {
        if (code == ErrorCode.TokenInvalidOrExpired)
          await Application.ReauthenticateAsync();
        else
          await Logger.E(LogTag.UI, code, error);
        return false;
      }, Task.FromResult);
    }

    private async Task RefreshAsync(CancellationToken token)
    {
      if (!VersionInfo.IsDebug || Application.UI.IsMobile)
        await CheckBluetooth();

      Logger.G("prelude");
      // The page is blocked first and then the pause flag is cleared, so the sources start
      // yielding.
      BlockDiscovery();
      Paused = false;

      var cancel = new TaskCompletionSource<bool>();
      // When the token is cancelled, this completes cancel, which makes the zero source below
      // yield null.
      token.Register(() => cancel.SetResult(false));

      Application.Serial.Controller.Reset();

      if (autoskip)
      {
        await TryPreferredAsync();
        // Restores the flag that a failed preferred attempt cleared, so later auto-connects stay
        // possible.
        autoskip = true;
      }

      var usb = InfiniteEnumerate(
        () => Application.Serial.EnumerateUSBConnected(token), token,
        ConnectionType.Usb, ConnectionType.UsbOtg);

      if (!VersionInfo.IsDebug || Application.UI.IsMobile)
        await CheckBluetooth();

      var bluetooth = InfiniteEnumerate(
        () => Application.Serial.EnumerateBluetoothConnected(token), token,
        ConnectionType.BluetoothClassic, ConnectionType.BluetoothLowEnergy);

      // A null yielded here stops TakeWhile, so cancelling ends the merged stream even while the
      // other sources wait.
      var zero = new YieldAsyncEnumerable<LazyToolInfo>(
        async consumer =>
        {
          await cancel.Task;
          await consumer.YieldAsync(null);
        });

      // Polls the Bluetooth state every 200 ms until cancelled, except on debug builds that are
      // not mobile.
      Task.Run(async () =>
      {
        if (VersionInfo.IsDebug && !Application.UI.IsMobile)
          return;

        while (!token.IsCancellationRequested)
        {
          await CheckBluetooth();
          await Task.Delay(200, token);
        }
      }, token);

      var enumerators = new List<IAsyncEnumerable<LazyToolInfo>> { zero };
      if (!VersionInfo.IsDebug || Application.UI.IsMobile)
        enumerators.Add(bluetooth);
      if (Application.Serial.HasUsb)
        enumerators.Add(usb);

      await AsyncEnumExtensions.Parallel(enumerators).PauseWhile(val => Paused && !token.IsCancellationRequested)
        .TakeWhile(t =>
        {
          Logger.G("Inside TakeWhile");
          return !token.IsCancellationRequested && t != null;
        })
        .ForEachAsync(async current =>
        {
          Logger.G("Inside foreach");
          // Built before it is known whether the tool is already listed; when the tool is found,
          // this controller is discarded.
          var controller = builder(current, () => ClickedAsync(current));
          Logger.G($"Before invoke {current}");
          await Application.UI.InvokeAsync(async () =>
          {
            Logger.G($"Inside invoke {current}");
            var found = false;
            lock (Page.DeviceList)
            {
              // Rows with the same serial and device type take the new model instead of adding a
              // duplicate.
              foreach (var c in Page.DeviceList)
                if (c.Model.Serial == current.Serial && c.Model.DeviceType == current.DeviceType)
                {
                  c.Model = current;
                  found = true;
                }

              if (!found)
              {
                Page.DeviceList.Add(controller);
                Page.NoDeviceControl.Visible.Value = false;
              }
            }
            // Only a newly listed preferred tool triggers the automatic click, and only while
            // autoskip is on.
            if (!found && IsPreferred(current) && autoskip)
              await ClickedAsync(current);
          });
        });
    }

    private void RestoreDiscovery()
    {
      Logger.G("prelude");
      Paused = false;
    }

    private void ShowLoadingControl(DeviceType deviceType, string serial)
    {
      Application.UI.Invoke(() =>
      {
        var s = Application.UI.CustomMiniName(deviceType);
        // The connecting label shows the device's short name and its serial.
        Page.ConnectingLabel.Text.Value = string.Format(Loc.Connecting_to__0___1_, s, serial);
        Page.ConnectingControl.Visible.Value = true;
      });
    }

    private Task<bool?> TryNavigateAsync(LazyToolInfo tool)
    {
      return TryCatchFinallyAsync(async () => await InnerTryNavigateAsync(tool),
                                  _ =>
                                  {
                                    // Hides the loading control. Returning false means not
                                    // handled, so the exception is rethrown to ClickedAsync.
                                    HideLoadingControl();
                                    return false;
                                  },
                                  () =>
                                  {
                                    // Runs after success or failure and clears every row's
                                    // highlight.
                                    Highlight(null);
                                    return Task.FromResult(0);
                                  });
    }

    private async Task TryPreferredAsync()
    {
      var device = Application.Persistence.RetrievePreferredDevice();
      try
      {
        // Only a stored preferred device with a positive address length is tried.
        if (device?.Address == null || !device.Address.Length.HasValue || device.Address.Length <= 0)
          return;

        var tool = await Application.Serial.GetBluetoothByAddress(device.Address);
        if (tool == null)
          return;
        
        // The outcome is ignored; exceptions are logged here and the refresh continues.
        await TryNavigateAsync(tool);
      }
      catch (Exception e)
      {
        Logger.E(LogTag.Serial, e);
      }
    }
  }
}
