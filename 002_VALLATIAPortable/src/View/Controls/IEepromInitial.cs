namespace VALLATIA.Portable.View.Controls
{
	/// <summary>
	/// The first step of the EEPROM page: a disclaimer to accept before searching or uploading.
	/// </summary>
	public interface IEepromInitial : IVisible
	{
		ICheckBox AcceptCheckBox { get; }

		IButton SearchButton { get; }

		IButton UploadButton { get; }
	}
}
