using System;

namespace VALLATIA.Portable.Model.Tool
{
    /// <summary>
    /// The address of a tool reached over Bluetooth; the default value holds no address.
    /// </summary>
    public struct BluetoothAddress
    {
        public BluetoothAddress(byte[] value)
        {
            Value = value;
        }

        public byte[] Value { get; }

        /// <summary>
        /// Null when there is no address.
        /// </summary>
        public int? Length => Value?.Length;

        public override string ToString() => Value == null ? "" : BitConverter.ToString(Value);
    }
}
