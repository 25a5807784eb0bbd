/*
 * Base for controller states: each keeps an IServerUtils controller and implements RunFlow, which
 * returns an AsyncFlow of IState.
 */
using VALLATIA.Portable.Application.ServerUtils;

namespace VALLATIA.Portable.Controller
{
    public abstract class State<TC> : IState where TC : IServerUtils
    {
        protected TC Controller { get; }
        protected State(TC controller)
        {
            Controller = controller;
        }
        public abstract AsyncFlow<IState> RunFlow();
    }
}
