/*
 * Seven log levels numbered 0 to 6; Logger.G writes at Silly.
 */
namespace VALLATIA.Portable.Log
{
	public enum LogLevel
	{
		Raw,
		Debug,
		Verbose,
		Info,
		Warning,
		Error,
		Silly,
	}
}
