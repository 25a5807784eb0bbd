namespace VALLATIA.Windows.View.Controls.Wrappers {
    using VALLATIA.Portable.View.Controls;
    using VALLATIA.Portable.View.Reactive;
    using VALLATIA.Windows.Extensions;

    using System;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Base for all wrappers: exposes visibility, enabled state, mouse events and the dispatcher of
    /// one WPF element.
    /// </summary>
    public abstract class FrameworkElementWrapper<T> : IControl, IDispatchable 
    where T : FrameworkElement  {

        public IObservableProperty<bool> Enabled { get; }

        protected FrameworkElementWrapper(T control) {
            this.Control = control;
            this.Visible = control.VisibleObservable();
            this.Enabled = control.EnabledObservable();

            // Click is raised on every preview mouse-up, so any button release over the element,
            // including children, counts as a click.
            this.Control.PreviewMouseUp += (sender, e) => this.Click?.Invoke(sender, e);
            this.Control.PreviewMouseUp += (sender, e) => this.MouseUp?.Invoke(sender, e);
            this.Control.PreviewMouseDown += (sender, e) => this.MouseDown?.Invoke(sender, e);
        }

        /// <summary>
        /// Write-only; only the right margin changes, the other sides are kept.
        /// </summary>
        public int MarginRight {
            set {
                var margin = this.Control.Margin;
                margin.Right = value;
                this.Control.Margin = margin;
            }
        }

        public IObservableProperty<bool> Visible { get; }

        public Dispatcher Dispatcher => this.Control.Dispatcher;

        protected T Control { get; }

        public void CallClick() {
            this.Click?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Click;

        public event EventHandler MouseDown;

        public event EventHandler MouseUp;
    }
}
