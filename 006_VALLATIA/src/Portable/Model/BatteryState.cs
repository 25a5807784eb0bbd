namespace VALLATIA.Portable.Model
{
    /// <summary>
    /// The charge of the tool's battery, one byte in the HB reply.
    /// </summary>
    public enum BatteryState : byte
    {
        Empty = 0,
        Low = 1,
        Half = 2,
        Full = 3,
        Charging = 4
    }
}
