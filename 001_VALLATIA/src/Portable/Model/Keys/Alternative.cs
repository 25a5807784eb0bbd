using System;

namespace VALLATIA.Portable.Model.Keys
{
    /// <summary>
    /// A key kind named either by its firmware or by its transponder.
    /// </summary>
    public sealed class Alternative
    {
        private readonly Firmware? firmware;
        private readonly Transponder transponder;

        public Alternative(Firmware firmware)
        {
            this.firmware = firmware;
        }

        public Alternative(Transponder transponder)
        {
            this.transponder = transponder;
        }

        public T Case<T>(Func<Firmware, T> onFirmware, Func<Transponder, T> onTransponder) =>
            firmware != null ? onFirmware(firmware.Value) : onTransponder(transponder);
    }
}
