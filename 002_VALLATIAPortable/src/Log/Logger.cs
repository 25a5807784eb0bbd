using System;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Log
{
    /// <summary>
    /// Returning Task lets the raiser await every handler instead of firing and forgetting.
    /// </summary>
    public delegate Task AsyncEventHandler<in T>(object sender, T args) where T : EventArgs;

    /// <summary>
    /// The handler returns an exception, so it can replace or pass on the one reported.
    /// </summary>
    public delegate Exception ExceptionEventHandler(object sender, ExceptionEventArgs args);
}
