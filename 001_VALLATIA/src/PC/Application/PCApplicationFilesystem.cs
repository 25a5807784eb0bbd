/*
 * Writes the bytes to the named file in the user's temp folder, replacing any existing file, and
 * returns the full path.
 */
using System.IO;

namespace VALLATIA.PC.Application {
	public static class PCApplicationFilesystem {
		public static string SaveTempFile(string filename, byte[] contents) {
			var path = System.IO.Path.Combine(Path.GetTempPath(), filename);
			File.WriteAllBytes(path, contents);
			return path;
		}
	}
}
