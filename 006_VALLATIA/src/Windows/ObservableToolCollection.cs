/*
 * Observable list of tool entries whose extra Add overload combines a tool connection info and an
 * optional battery state into one item.
 */
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Model;
using System.Collections.ObjectModel;

namespace VALLATIA.Windows
{
    public sealed class ObservableToolCollection : ObservableCollection<ToolAndBatteryInfo>
    {
        public void Add(ToolInfoWithConnection info, BatteryState? battery) => base.Add(new ToolAndBatteryInfo(info, battery));
    }
}
