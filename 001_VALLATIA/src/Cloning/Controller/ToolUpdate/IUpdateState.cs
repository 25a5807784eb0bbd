/*
 * One step of a tool update; RunAsync gives the next step or a failure.
 */
using VALLATIA.Portable.ADT.Fallible;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Cloning.Controller.ToolUpdate
{
    public interface IUpdateState
    {
        Task<Fallible<IUpdateState>> RunAsync(UpdateController controller, CancellationToken token);
    }
}
