/*
 * Event data carrying a single key, set when the args are created.
 */
using System;

namespace VALLATIA.Portable.View
{
    public sealed class KeyEventArgs : EventArgs
    {
        public KeyEventArgs(Model.Key.Key key)
        {
            Key = key;
        }

        public Model.Key.Key Key { get; }
    }
}
