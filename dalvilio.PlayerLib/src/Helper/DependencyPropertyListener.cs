using System;
using System.Windows;
using System.Windows.Data;

namespace dalvilio.PlayerLib.Helper
{
    /// <summary>
    /// Raises Changed whenever the given property of the source changes (through a one-way binding
    /// onto a private property).
    /// </summary>
    public sealed class DependencyPropertyListener : DependencyObject, IDisposable
    {
        /// <summary>
        /// Registered privately: the property exists only as a binding target so that
        /// OnProxyChanged fires on every change of the source value.
        /// </summary>
        private static readonly DependencyProperty ProxyProperty = DependencyProperty.Register(
            "Proxy", typeof(object), typeof(DependencyPropertyListener), new PropertyMetadata(null, OnProxyChanged));

        private readonly Action<DependencyPropertyChangedEventArgs> _changedCallback;

        public event EventHandler<DependencyPropertyChangedEventArgs> Changed;

        public DependencyPropertyListener(DependencyObject source, DependencyProperty property,
            Action<DependencyPropertyChangedEventArgs> changedCallback)
        {
            _changedCallback = changedCallback;
            var binding = new Binding
            {
                Source = source,
                Path = new PropertyPath(property),
                Mode = BindingMode.OneWay
            };
            // SetBinding pushes the current source value at once, so OnProxyChanged can fire
            // inside the constructor with an old value of null. _changedCallback is assigned first
            // for that; Changed has no handlers yet and misses it.
            BindingOperations.SetBinding(this, ProxyProperty, binding);
        }

        private static void OnProxyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listener = (DependencyPropertyListener) d;
            // The callback always runs before the Changed handlers.
            listener._changedCallback?.Invoke(e);
            listener.Changed?.Invoke(listener, e);
        }

        public void Dispose()
        {
            // Clearing the binding returns Proxy to its default null, which can raise one last
            // change with a new value of null.
            BindingOperations.ClearBinding(this, ProxyProperty);
        }
    }
}
