using System.Globalization;

namespace VALLATIA.Portable.Application.ServerUtils
{
    /// <summary>
    /// An application talking to the web service on its own behalf, not for a page.
    /// </summary>
    public sealed class ApplicationServerUtils : IServerUtils
    {
        public ApplicationServerUtils(IServerUtilsApplication application)
        {
            Application = application;
        }

        /// <summary>
        /// The language the web service answers and the web app shows its pages in: the two-letter
        /// ISO name of the user interface's culture.
        /// </summary>
        public static string CurrentLanguageName => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        public IServerUtilsApplication Application { get; }
    }
}
