using System;

namespace VALLATIA.Portable.Model.Message.Led
{
	/// <summary>
	/// Sets the LEDs: an action byte, then the LEDs it applies to (or a <see cref="LedsState"/>);
	/// answered with HL.
	/// </summary>
	public sealed class PL : Message, IRoundtripMessage<HL>
	{
		[Flags]
		public enum Led : byte
		{
			None = 0,
			One = 1,
			Two = 2,
			Three = 4,
			Four = 8
		}

		public enum LedAction : byte
		{
			/// <summary>These LEDs on, the others off.</summary>
			Set = (byte)'S',

			/// <summary>These LEDs on, the others as they were.</summary>
			On = (byte)'O',

			Blink = (byte)'B',

			/// <summary>One of the <see cref="LedsState"/> patterns.</summary>
			State = (byte)'T'
		}

		public PL(byte[] payload) : base(MessageType.PL, payload)
		{
		}

		public static PL CreatePL(Led leds, LedAction action) => new PL(new[] { (byte)action, (byte)leds });

		public static PL CreatePL(LedsState state) => new PL(new[] { (byte)LedAction.State, (byte)state });
	}

	/// <summary>
	/// The outcome of setting the LEDs.
	/// </summary>
	public sealed class HL : ResultMessage
	{
		public static readonly HL Success = new HL(new byte[] { 1 });

		public HL(byte[] payload) : base(MessageType.HL, payload)
		{
		}
	}
}
