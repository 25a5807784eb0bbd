namespace VALLATIA.Droid.Controller
{
	/// <summary>
	/// Marks a model whose state never changes once made: a change makes a new one.
	/// </summary>
	interface IImmutable
	{
	}
}
