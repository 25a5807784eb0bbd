using VALLATIA.Portable.Application;

namespace VALLATIA.Portable
{
    /// <summary>
    /// The running application, set by the front end when it starts.
    /// </summary>
    public static class App
    {
        public static ICloningApplication Current { get; set; }
    }
}
