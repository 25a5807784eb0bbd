/*
 * Antenna types whose byte values are single character codes, so raw bytes cast straight to them.
 */
namespace VALLATIA.Portable.Model.Message.KeyInfo {
	public enum AntennaType : byte {
		Both = (byte)'0',
		Philips = (byte)'N',
		Holden = (byte)'H',
		BothSaving = (byte)'1'
	}
}
