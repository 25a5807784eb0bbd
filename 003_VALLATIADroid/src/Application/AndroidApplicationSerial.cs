using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Hardware.Usb;
using VALLATIA.DroidLibrary.Serial;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Droid.Application
{
    /// <summary>
    /// The tools of the app: those on USB, through the ports of <see cref="AndroidSerialController"/>.
    /// The app has no Bluetooth and no tools found by their disk.
    /// </summary>
    public sealed class AndroidApplicationSerial : IApplicationSerial
    {
        public AndroidApplicationSerial(IApplicationNavigation<CloningPage> navigation, IApplicationUI ui)
        {
            Controller = new SerialController<CloningPage>(navigation, this, ui);
        }

        public bool BluetoothDisabled => true;

        public SerialController Controller { get; }

        IServerUtilsApplicationSerialController IServerUtilsApplicationSerial.Controller => Controller;

        public bool HasUsb => true;

        public IAsyncEnumerable<LazyToolInfo> EnumerateBluetoothConnected(CancellationToken? token = null) => Enumerable.Empty<LazyToolInfo>().ToAsyncEnumerable();

        public IAsyncEnumerable<LazyToolInfo> EnumerateOldConnected() => Enumerable.Empty<LazyToolInfo>().ToAsyncEnumerable();

        /// <summary>
        /// The attached tools the user allowed, each asked for its identity on its port; one that
        /// does not answer is left out.
        /// </summary>
        public IAsyncEnumerable<LazyToolInfo> EnumerateUSBConnected(CancellationToken? token = null) => new YieldAsyncEnumerable<LazyToolInfo>(async consumer =>
        {
            var manager = (UsbManager)Android.App.Application.Context.GetSystemService(Context.UsbService);
            foreach (var device in manager.DeviceList.Values.Where(d => AndroidSerialController.Is884(d) && manager.HasPermission(d)))
            {
                var tool = await LazyToolInfo.CreateAsync(ConnectionType.Usb, await AndroidSerialController.GetPortAsync(device), null);
                if (tool != null)
                    await consumer.YieldAsync(tool);
            }
        });

        public Task<LazyToolInfo> GetBluetoothByAddress(BluetoothAddress address) => Task.FromResult<LazyToolInfo>(null);

        public bool HasOldToolConnected() => false;

        /// <summary>
        /// The ports are the system's: nothing to make again.
        /// </summary>
        public void ResetSerialSubsystem()
        {
        }
    }
}
