using System;
using VALLATIA.Portable.Extensions;

namespace VALLATIA.Portable.Model.Tool
{
    /// <summary>
    /// A device attached to a tool, such as the Bluetooth battery of a MINI: its model code and
    /// serial.
    /// </summary>
    public sealed class Accessory
    {
        public String? Model { get; set; }

        public String? Serial { get; set; }

        public override String ToString() => this.ToJSONString();
    }
}
