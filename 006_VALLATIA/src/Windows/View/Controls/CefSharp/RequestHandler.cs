using CefSharp;

namespace VALLATIA.Windows.View.Controls.CefSharp
{
    /// <summary>
    /// The request handler of a browser, made with the address the browser starts at.
    /// </summary>
    public class RequestHandler : IRequestHandler
    {
        public RequestHandler(string startUrl)
        {
            StartUrl = startUrl;
        }

        public string StartUrl { get; }
    }
}
