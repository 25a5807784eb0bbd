namespace VALLATIA.Portable.Model
{
    /// <summary>
    /// A tool and its battery state; a null battery state is unknown.
    /// </summary>
    public sealed class ToolAndBatteryInfo
    {
        public ToolAndBatteryInfo(ToolInfoWithConnection tool, BatteryState? battery)
        {
            Tool = tool;
            Battery = battery;
        }

        public ToolInfoWithConnection Tool { get; }

        public BatteryState? Battery { get; }
    }
}
