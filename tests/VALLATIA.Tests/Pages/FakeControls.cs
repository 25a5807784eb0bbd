using System;
using System.Collections.Generic;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Tests.Pages
{
    /// <summary>
    /// A control of a page, held in memory: label, button, (hinted) text box or check box; it keeps the
    /// colours last set and raises its events when the test clicks, presses or types.
    /// </summary>
    internal sealed class FakeControl : ILabel, IButton, IHintedTextBox, ICheckBox
    {
        public event EventHandler Click;
        public event EventHandler MouseDown;
        public event EventHandler MouseUp;
        public event EventHandler Enter;
        public event EventHandler Next;

        public IObservableProperty<bool> Visible { get; } = new ObservableProperty<bool>(true);
        public IObservableProperty<bool> Enabled { get; } = new ObservableProperty<bool>(true);
        public IObservableProperty<string> Text { get; } = new ObservableProperty<string>(null);
        public IObservableProperty<bool> IsChecked { get; } = new ObservableProperty<bool>(false);
        public string Tag => null;
        public int MarginRight { set { } }
        public bool IsDefault => string.IsNullOrEmpty(Text.Value);
        public (byte a, byte r, byte g, byte b) Foreground { get; private set; }
        public (byte a, byte r, byte g, byte b) Background { get; private set; }

        public void CallClick() => Click?.Invoke(this, EventArgs.Empty);

        public void Press()
        {
            MouseDown?.Invoke(this, EventArgs.Empty);
            MouseUp?.Invoke(this, EventArgs.Empty);
            CallClick();
        }

        public void Type(string text)
        {
            Text.Value = text;
            Enter?.Invoke(this, EventArgs.Empty);
        }

        public void FocusText() { }

        public void SetForegroundColor(byte a, byte r, byte g, byte b) => Foreground = (a, r, g, b);
        public void SetBackgroundColor(byte a, byte r, byte g, byte b) => Background = (a, r, g, b);

        public IObservable<(ILabel control, T value)> ObserveOn<T>(IObservable<T> observable) =>
            observable.Select(value => ((ILabel)this, value));
    }

    internal sealed class FakeListView<T> : IListView<T>
    {
        public IObservableProperty<IReadOnlyList<T>> Items { get; } = new ObservableProperty<IReadOnlyList<T>>(new List<T>());
        public IObservableProperty<int> SelectedIndex { get; } = new ObservableProperty<int>(-1);
        public IObservableProperty<bool> Visible { get; } = new ObservableProperty<bool>(true);
        public IObservableProperty<bool> Enabled { get; } = new ObservableProperty<bool>(true);
        public int MarginRight { set { } }
    }

    /// <summary>
    /// A page that tells when it is loaded.
    /// </summary>
    internal class FakePage : IPage
    {
        public event EventHandler PageLoaded;
        public event EventHandler PageUnloaded;

        public void Load() => PageLoaded?.Invoke(this, EventArgs.Empty);
    }
}
