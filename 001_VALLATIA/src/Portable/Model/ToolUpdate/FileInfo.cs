/*
 * Pairs a file name with that file's raw bytes in a holder whose values are set once through the
 * constructor.
 */
namespace VALLATIA.Portable.Model.ToolUpdate {
    public sealed class FileInfo {
        public FileInfo(string filename, byte[] contents) {
            Filename = filename;
            Contents = contents;
        }

        public byte[] Contents { get; }

        public string Filename { get; }
    }
}
