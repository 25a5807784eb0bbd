/*
 * Adapts OldNumberPicker to INumberPicker, relaying the control's ValueChanged through a list of
 * handlers kept here. One lambda attached in the constructor calls each listener in subscription
 * order.
 */
using System;
using System.Collections.Generic;

using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Droid.Controls.My
{
    internal sealed class MyNumberPicker : MyView<OldNumberPicker>, INumberPicker
    {
        private readonly List<EventHandler> valueChangedListeners = new List<EventHandler>();

        /// <summary>
        /// The control's sender and arguments are passed unchanged to every listener.
        /// </summary>
        public MyNumberPicker(OldNumberPicker control) : base(control) =>
            Control.ValueChanged += (sender, e) =>
            {
                foreach (var listener in valueChangedListeners)
                    listener(sender, e);
            };

        public new event EventHandler ValueChanged
        {
            add => valueChangedListeners.Add(value);
            // RemoveAll drops every registration of the handler, so a handler added twice is
            // removed completely by one unsubscribe.
            remove => valueChangedListeners.RemoveAll(v => v == value);
        }

        /// <summary>
        /// MaxValue and MinValue are write-only; only Value can be read back.
        /// </summary>
        public int MaxValue { set => Control.MaxValue = value; }
        public int MinValue { set => Control.MinValue = value; }
        public int Value { get => Control.Value; set => Control.Value = value; }
    }
}
