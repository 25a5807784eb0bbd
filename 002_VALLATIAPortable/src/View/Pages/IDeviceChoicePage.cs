using VALLATIA.Portable.Model;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Portable.View.Pages
{
	/// <summary>
	/// The page listing the tools found, one controller a tool.
	/// </summary>
	public interface IDeviceChoicePage<TC> : IPage where TC : IControllerForModel<LazyToolInfo>
	{
		IControllerCollection<LazyToolInfo, TC> DeviceList { get; }
		IControl ConnectingControl { get; }
		ILabel ConnectingLabel { get; }
		IControl NoDeviceControl { get; }
		/// <summary>
		/// Stops the user choosing while a tool is being connected.
		/// </summary>
		void BlockDiscovery();
		void SetBluetoothMessageBoolVisibility(bool visible);
	}
}
