namespace VALLATIA.Portable.Serial.Connections
{
  /// <summary>
  /// The values are fixed explicitly; Usb is 0 and is also the default of an unset field.
  /// </summary>
  public enum ConnectionType
  {
    /// <summary>
    /// An RS232 MicroUSB interface connection, not OTG. The standard connection mode.
    /// </summary>
    Usb = 0,

    /// <summary>
    /// An RS232 MicroUSB On-The-Go interface connection.
    /// </summary>
    UsbOtg = 1,

    /// <summary>
    /// A Bluetooth Low Energy HM-10 (BLE112) connection.
    /// </summary>
    BluetoothLowEnergy = 2,

    /// <summary>
    /// A Bluetooth HM-07 (BC6) connection.
    /// </summary>
    BluetoothClassic = 3,

    /// <summary>
    /// The Bluetooth serial port profile: the classic connection.
    /// </summary>
    Bluetooth = BluetoothClassic
  }
}
