using System;

namespace VALLATIA.Portable.Serial.Connections
{
    /// <summary>
    /// The tool models: the 884 and the 884 Mini, each also as HC, which cracks keys on the tool
    /// itself. The default value is no model.
    /// </summary>
    public struct DeviceType : IEquatable<DeviceType>
    {
        public static readonly DeviceType BI884 = new DeviceType("BI884", "BI884", false, false);
        public static readonly DeviceType BI884HC = new DeviceType("BI884-HC", "BI884 HC", false, true);
        public static readonly DeviceType BI884Mini = new DeviceType("BI884-MINI", "BI884 Mini", true, false);
        public static readonly DeviceType BI884MiniHC = new DeviceType("BI884-MINI-HC", "BI884 Mini HC", true, true);

        private static readonly DeviceType[] All = { BI884, BI884HC, BI884Mini, BI884MiniHC };

        private readonly string serverString;
        private readonly string name;

        private DeviceType(string serverString, string name, bool isMini, bool isHc)
        {
            this.serverString = serverString;
            this.name = name;
            IsMini = isMini;
            IsHc = isHc;
        }

        public bool IsMini { get; }

        public bool IsHc { get; }

        public bool IsCrackLocal => IsHc;

        /// <summary>
        /// The model as the server names it; null for the default value.
        /// </summary>
        public string ToServerString() => serverString;

        /// <summary>
        /// Null when the string names no model.
        /// </summary>
        public static DeviceType? FromServerString(string serverString)
        {
            foreach (var type in All)
                if (type.serverString == serverString)
                    return type;
            return null;
        }

        /// <summary>
        /// The name shown to the user; the Minis' names hold "884 Mini".
        /// </summary>
        public string ToLocalizedString() => name ?? "";

        public bool Equals(DeviceType other) => serverString == other.serverString;

        public override bool Equals(object obj) => obj is DeviceType other && Equals(other);

        public override int GetHashCode() => serverString?.GetHashCode() ?? 0;

        public static bool operator ==(DeviceType left, DeviceType right) => left.Equals(right);

        public static bool operator !=(DeviceType left, DeviceType right) => !left.Equals(right);

        public override string ToString() => serverString ?? "?";
    }
}
