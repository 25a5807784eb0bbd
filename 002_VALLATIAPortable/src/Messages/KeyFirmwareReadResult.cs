/*
 * Key firmware read outcomes; values are explicit, so zero matches neither member.
 */
namespace VALLATIA.Portable.Messages {
	public enum KeyFirmwareReadResult {
		Ok = 1,
		UnknownVersion = 9
	}
}
