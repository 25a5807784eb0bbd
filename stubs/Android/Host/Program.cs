// Stand-in for an Android device's launcher: starts the app's launcher activity through Android.Host.ActivityHost.
namespace Android.Host
{
	internal static class Program
	{
		/// <summary>Exits the process at the end, as the app's own threads may still run.</summary>
		static void Main(string[] args) => System.Environment.Exit(ActivityHost.Main(args));
	}
}
