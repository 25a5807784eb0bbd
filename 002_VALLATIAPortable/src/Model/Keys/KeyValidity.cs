/*
 * Key check results stored as bytes; InvalidCommand takes 255, the byte maximum.
 */
namespace VALLATIA.Portable.Model.Keys
{
	public enum KeyValidity : byte
	{
		Valid = 1,
		MissingKey = 2,
		InvalidOrIncompleteSniffData = 3,
		InvalidKey = 4,
		WrongIde = 5,
		TexasPlusMutualAuth = 6,
		InvalidCommand = 255
	}
}
