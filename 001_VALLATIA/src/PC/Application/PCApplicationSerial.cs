using System.Threading;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Model;
using VALLATIA.SerialDomains.App;

namespace VALLATIA.PC.Application
{
    /// <summary>
	/// Concrete class for IApplicationSerial
	/// </summary>
	public sealed class PCApplicationSerial : IApplicationSerial
	{
        /// <summary>
        /// Private constructor so the shared instance below is the only one.
        /// </summary>
        private PCApplicationSerial()
        {
            
        }
	    public static readonly IApplicationSerial Instance = new PCApplicationSerial();
        #region Implementation of IApplicationSerial

	    /// <summary>
	    /// This platform always reports USB support.
	    /// </summary>
	    public bool HasUsb
	    {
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

        /// <summary>
        /// The token may be null; it is passed through unchanged.
        /// </summary>
        public IAsyncEnumerable<LazyToolInfo> EnumerateUSBConnected(CancellationToken? token)
        {
            return Enumerator.USB.Enumerate(token);
        }

	    /// <summary>
	    /// Regenerates the serial domain through the controller.
	    /// </summary>
	    public void ResetSerialSubsystem()
	    {
	        Controller.RegenSerialDomain();
	    }

	    #endregion
	}
}
