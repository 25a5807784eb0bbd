namespace VALLATIA.Portable.Messages.KeyInfo
{
  /// <summary>
  /// Antenna type for Key Sniffing.
  /// </summary>
  public enum AntennaType : byte
  {
    /// <summary>
    /// Each value is the ASCII byte of a character: '0' is 48, 'N' is 78, 'H' is 72 and '1' is 49.
    /// </summary>
    Both = (byte)'0',
    Philips = (byte)'N',
    Holden = (byte)'H',
    BothSaving = (byte)'1'
  }
}
