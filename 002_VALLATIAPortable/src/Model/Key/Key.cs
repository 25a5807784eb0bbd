using VALLATIA.Portable.Model.Message.KeyInfo;

namespace VALLATIA.Portable.Model.Key
{
	/// <summary>
	/// A key read on the tool.
	/// </summary>
	public sealed class Key
	{
		public Key(H1 h1)
		{
			H1 = h1;
		}

		public H1 H1 { get; }

		public override string ToString() => $"Key({H1})";
	}
}
