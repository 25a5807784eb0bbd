namespace VALLATIA.Portable.Controller
{
    /// <summary>
    /// One state of a flow; running it yields the next state, or null when the flow is over.
    /// </summary>
    public interface IState
    {
        AsyncFlow<IState> RunFlow();
    }
}
