/*
 * Byte-sized modes numbered 0 to 4, with Query set apart at 255.
 */
namespace VALLATIA.Portable.Messages.Bluetooth
{
  public enum BluetoothMode : byte
  {
    Off = 0,
    Classic = 1,
    LowEnergy = 2,
    Switching = 3,
    Unknown = 4,
    Query = 255,
  }
}
