using System.Threading;

namespace VALLATIA.Portable.Application.ServerUtils
{
    /// <summary>
    /// A caller of the web service whose requests end when its token is cancelled.
    /// </summary>
    public interface IHasCancellationToken
    {
        CancellationToken CancellationToken { get; }
    }
}
