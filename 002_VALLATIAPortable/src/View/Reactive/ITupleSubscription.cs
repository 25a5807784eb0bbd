/*
 * Declares a disposable subscription with observer-style callbacks, where OnNext takes no value.
 */
using System;
namespace VALLATIA.Portable.View.Reactive
{
    internal interface ITupleSubscription : IDisposable
    {
        void OnNext();
        void OnError(Exception error);
        void OnCompleted();
    }
}
