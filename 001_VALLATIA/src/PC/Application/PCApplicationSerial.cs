/*
 * Adapts the PC to the portable serial interface: it builds a SerialController over itself and
 * hands tool discovery to enumerators for Bluetooth, USB and older tools. Each enumeration call
 * only forwards to its enumerator, which also handles any cancellation token. The Bluetooth
 * address lookup is pushed onto the thread pool so callers can await it.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net.Bluetooth;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using SerialDomain = VALLATIA.PC.SerialDomains.App.Controller;

namespace VALLATIA.PC.Application
{
    /// <summary>
	/// Concrete class for IApplicationSerial
	/// </summary>
	public sealed class PCApplicationSerial<TN> : IApplicationSerial where TN : class
	{
        /// <summary>
        /// The serial controller is made here, over this serial layer.
        /// </summary>
        public PCApplicationSerial(IApplicationNavigation<TN> navigation, IApplicationUI ui)
        {
            // Passing this from inside the constructor gives the controller a layer whose
            // Controller property stays null until this assignment completes.
            Controller = new SerialController<TN>(navigation, this, ui);
        }

        #region Implementation of IApplicationSerial

        public SerialController Controller { get; }

        /// <summary>
        /// The explicit implementation gives the server-utils interface the same controller
        /// instance, with no second field.
        /// </summary>
        IServerUtilsApplicationSerialController IServerUtilsApplicationSerial.Controller => Controller;

        /// <summary>
        /// Off when the PC has no Bluetooth radio.
        /// </summary>
        public bool BluetoothDisabled => !BluetoothRadio.AllRadios.Any();

        public IAsyncEnumerable<LazyToolInfo> EnumerateBluetoothConnected(CancellationToken? token)
        {
            return Enumerator.Bluetooth.Enumerate(token);
        }

        /// <summary>
        /// Null when the device's name names no tool.
        /// </summary>
        public Task<LazyToolInfo> GetBluetoothByAddress(BluetoothAddress address)
        {
            // Task.Run keeps the blocking lookup off the caller's thread, and the task faults if
            // the lookup throws.
            return Task.Run(() => Enumerator.Bluetooth.GetBluetoothByAddress(address));
        }

	    public bool HasUsb
	    {
	        // Always reported as present, while Bluetooth availability depends on finding a radio.
	        get { return true; }
	    }

        public bool HasOldToolConnected()
	    {
	        return Enumerator.Old.AttachedInquirer();
	    }

	    public IAsyncEnumerable<LazyToolInfo> EnumerateOldConnected()
	    {
           return Enumerator.Old.Enumerate();
	    }

        public IAsyncEnumerable<LazyToolInfo> EnumerateUSBConnected(CancellationToken? token)
        {
            return Enumerator.USB.Enumerate(token);
        }

	    public void ResetSerialSubsystem()
	    {
	        SerialDomain.RegenSerialDomain();
	    }

	    #endregion
	}
}
