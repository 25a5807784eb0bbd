/*
 * Finds nearby Bluetooth devices and turns those whose names yield a device type and serial into
 * tool entries that connect lazily. It also supplies the connection class that those entries open.
 * Enumerate runs discovery on a worker task, logs what was found, and streams the parsed entries
 * to the consumer until the token is cancelled. Each entry holds a deferred factory that pairs the
 * device if needed and builds a BluetoothConnection. That connection opens its serial-port service
 * link on the first read or write, and it maps I/O and socket failures to an IOError result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.PC.Enumerator
{
   public static class Bluetooth
   {
      /// <summary>
      /// Returns an async sequence, and no discovery happens until it is consumed. Having no radio,
      /// or a PlatformNotSupportedException, ends the sequence with no items instead of failing.
      /// </summary>
      public static IAsyncEnumerable<LazyToolInfo> Enumerate(CancellationToken? token = null)
      {
         return new YieldAsyncEnumerable<LazyToolInfo>(async consumer =>
         {
            try
            {
               if (!BluetoothRadio.AllRadios.Any())
               {
                  return;
               }

               var devices = await GetDevicesWithCancellationAsync(token);

               string description = string.Join(", ", devices.Select(d => $"{d.DeviceName} {d.DeviceAddress}"));
               if (description.Length == 0)
               {
                  description = "none";
               }

               Logger.D("Discovered Bluetooth devices: " + description);
               // Devices whose names do not parse into a type and serial give null and are
               // dropped. The query is lazy, so GetToolInfo runs for each device only as items are
               // yielded.
               var infos = devices.Select(device => new { device, info = GetToolInfo(device) })
                                  .Where(a => a.info != null)
                                  .Select(a => a.info);
               // TakeWhile checks the token before each item, so cancellation stops further
               // entries without an exception.
               await consumer.YieldAllAsync(infos.TakeWhile(info => !(token?.IsCancellationRequested ?? false)));
            }
            catch (PlatformNotSupportedException)
            {
            }
         });
      }

      /// <summary>
      /// Builds a device record from a stored address without running discovery, reading the
      /// address value as little-endian. It returns null when the device's name does not give a
      /// type and serial.
      /// </summary>
      public static LazyToolInfo GetBluetoothByAddress(VALLATIA.Portable.Model.Tool.BluetoothAddress address)
      {
         return GetToolInfo(new BluetoothDeviceInfo(InTheHand.Net.BluetoothAddress.CreateFromLittleEndian(address.Value)));
      }

      /// <summary>
      /// Runs blocking discovery on the thread pool and races it against the token, so whichever
      /// finishes first supplies the array. Cancellation yields an empty array, and discovery that
      /// raises PlatformNotSupportedException yields null.
      /// </summary>
      private static async Task<BluetoothDeviceInfo[]> GetDevicesWithCancellationAsync(CancellationToken? token)
      {
         Task<BluetoothDeviceInfo[]> inner = Task.Run(() =>
         {
            try
            {
               using (BluetoothClient client = new BluetoothClient())
               {
                  return client.DiscoverDevicesInRange();
               }
            }
            catch (PlatformNotSupportedException)
            {
               return null;
            }
         },
                                                      token ?? CancellationToken.None);

         var cancellation = new TaskCompletionSource<BluetoothDeviceInfo[]>();
         token?.Register(() =>
         {
            cancellation.SetResult(new BluetoothDeviceInfo[0]);
         });

         // WhenAny returns the first task to finish, and the second await unwraps its array.
         BluetoothDeviceInfo[] result =
            await await Task.WhenAny(inner, cancellation.Task);


         if (result != null)
         {
            return result;
         }

         // This is reached only when discovery reported an unsupported platform. It waits ten
         // seconds, cancellable by the token, then returns an empty array.
         await Task.Delay(10000, token ?? CancellationToken.None);

         return new BluetoothDeviceInfo[0];
      }

      /// <summary>
      /// Parses the type and serial from the device name, and either failure gives null, which
      /// Enumerate filters out. Pairing and connecting wait until the entry's connection is first
      /// requested.
      /// </summary>
      private static LazyToolInfo GetToolInfo(BluetoothDeviceInfo arg)
      {
         if (arg == null)
         {
            throw new ArgumentNullException(nameof(arg));
         }

         string name = arg.DeviceName;
         DeviceType deviceType = default(DeviceType);
         if (!Portable.Bluetooth.TryGetDeviceType(name, out deviceType))
         {
            return null;
         }

         string serial;
         if (!Portable.Bluetooth.TryGetSerial(name, out serial))
         {
            return null;
         }

         LazyAsync<CancellableFallible<IConnection>> conn = new LazyAsync<CancellableFallible<IConnection>>(
            async () =>
            {
               // Unpaired devices get a pairing request first, run on a worker task.
               if (!arg.Authenticated)
               {
                  await Task.Run(() => BluetoothSecurity.PairRequest(arg.DeviceAddress, "0000"));
               }

               return new Success<IConnection>(new BluetoothConnection(arg.DeviceAddress));
            });
         byte[] address = arg.DeviceAddress.ToByteArrayBigEndian();
         return new LazyToolInfo(ConnectionType.Bluetooth, conn, deviceType, serial, arg.Authenticated,
                                  new VALLATIA.Portable.Model.Tool.BluetoothAddress(address));
      }
   }

   internal sealed class BluetoothConnection : BufferedConnection
   {
      private readonly InTheHand.Net.BluetoothAddress address;
      private readonly BluetoothClient client = new BluetoothClient();
      /// <summary>
      /// This is set when the first open is attempted, and IsOpen reports it.
      /// </summary>
      private bool started;

      public BluetoothConnection(InTheHand.Net.BluetoothAddress address)
         : base(1)
      {
         this.address = address;
      }

      /// <summary>
      /// The port this is connected to.
      /// </summary>
      public override string Port => string.Format("{0} {1}", this.address, this.client.Connected ? "Conn" : "Disc");

      protected override bool IsOpen => this.started;

      /// <summary>
      /// Closes the connection.
      /// </summary>
      /// <returns>Success - The connection was successfully closed</returns>
      /// <returns><see cref="ErrorCode.IOError"/> - The connection could not be closed due to an IO Error</returns>
      public override CancellableFallible<Unit> Close()
      {
         try
         {
            this.client.Close();
            return Unit.Default;
         }
         catch (System.IO.IOException)
         {
            return ErrorCode.IOError;
         }
         catch (SocketException)
         {
            return ErrorCode.IOError;
         }
      }

      public override string ToString()
      {
         return "Bluetooth: " + this.Port;
      }

      protected override CancellableFallible<Unit> Open()
      {
         try
         {
            this.client.Connect(this.address, BluetoothService.SerialPort);
            return Unit.Default;
         }
         catch (System.IO.IOException)
         {
            return ErrorCode.IOError;
         }
         catch (SocketException)
         {
            return ErrorCode.IOError;
         }
      }

      protected override CancellableFallible<int> Read(byte[] buffer, int offset, int count, int timeout)
      {
         return this.WithConnection(stream => stream.Read(buffer, offset, count), timeout);
      }

      protected override CancellableFallible<Unit> Write(byte[] buffer, int offset, int count, int timeout)
      {
         return this.WithConnection(stream =>
         {
            stream.Write(buffer, offset, count);
            return Unit.Default;
         }, timeout);
      }

      /// <summary>
      /// Runs a stream operation with the per-call timeout applied to reads and writes. The first
      /// call marks the connection started, opens it with a 10000 ms limit, then re-enters itself
      /// to run the operation. The flag is set before opening, so a call after a failed open finds
      /// the client disconnected and returns IOError.
      /// </summary>
      private CancellableFallible<T> WithConnection<T>(Func<System.Net.Sockets.NetworkStream, T> func, int timeout)
      {
         try
         {
            if (!this.started)
            {
               this.started = true;
               return
                  SerialTimeoutExtensions.Timeout<Unit>(Open, 10000)
                     .SelectMany(success => this.WithConnection(func, timeout), (success, result) => result);
            }

            if (!this.client.Connected)
            {
               return ErrorCode.IOError;
            }

            var stream = this.client.GetStream();
            // Timeouts are reset on every call because each read or write may pass a different
            // value.
            stream.ReadTimeout = timeout;
            stream.WriteTimeout = timeout;
            return func(stream);
         }
         catch (System.IO.IOException)
         {
            return ErrorCode.IOError;
         }
         catch (SocketException)
         {
            return ErrorCode.IOError;
         }
      }
   }
}
