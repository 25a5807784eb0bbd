// Stand-in for CommonMark.NET (not served): CommonMarkConverter.Convert hands on to Markdig, a CommonMark processor.
namespace CommonMark
{
    public static class CommonMarkConverter
    {
        /// <summary>
        /// Converts CommonMark text to HTML. No settings are read: null gives the defaults.
        /// </summary>
        public static string Convert(string source, object settings = null)
        {
            return Markdig.Markdown.ToHtml(source);
        }
    }
}
