// Stand-in for the Awesomium WebView (see WebCore.cs): holds source, size and flags; a load or resize
// completes on the next WebCore.Update(); Render() gives a blank buffer of the current size.
using System;

namespace Awesomium.Core
{
    public class ResizeEventArgs : EventArgs { }

    public class LoginRequestEventArgs : EventArgs
    {
        public bool IsProxy { get; }
        public bool Cancel { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class WebView
    {
        private Uri _source;
        private int _width;
        private int _height;
        private bool _loadPending;
        private bool _resizePending;

        internal WebView(int width, int height)
        {
            _width = Math.Max(1, width);
            _height = Math.Max(1, height);
            IsLive = true;
            FlushAlpha = true;
        }

        public event EventHandler LoadCompleted;
        public event EventHandler<ResizeEventArgs> ResizeComplete;
        /// <summary>Never raised here: the stand-in loads nothing that asks for a login.</summary>
        public event EventHandler<LoginRequestEventArgs> LoginRequest;

        public Uri Source
        {
            get => _source;
            set
            {
                CheckLive();
                _source = value;
                _loadPending = value != null;
            }
        }

        public bool IsLoadingPage => _loadPending;
        public bool IsLive { get; private set; }
        public bool IsResizing => _resizePending;
        public bool FlushAlpha { get; set; }
        public bool IsTransparent { get; set; }
        public bool SelfUpdate { get; set; }

        public void Stop()
        {
            _loadPending = false;
        }

        public void Close()
        {
            if (!IsLive) return;
            IsLive = false;
            _loadPending = false;
            _resizePending = false;
            WebCore.Remove(this);
        }

        /// <summary>Starts a resize; returns false when the view is closed or the size is not valid.</summary>
        public bool Resize(int width, int height)
        {
            if (!IsLive || width <= 0 || height <= 0)
                return false;
            _width = width;
            _height = height;
            _resizePending = true;
            return true;
        }

        public RenderBuffer Render()
        {
            CheckLive();
            // Pixels are BGRA; a transparent view keeps the page's (empty) alpha unless FlushAlpha.
            bool clear = IsTransparent && !FlushAlpha;
            return new RenderBuffer(_width, _height, clear ? (byte)0 : (byte)255);
        }

        public void ExecuteJavascript(string script)
        {
            CheckLive();
        }

        /// <summary>There is no script engine: the result is always undefined.</summary>
        public JSValue ExecuteJavascriptWithResult(string script, int timeoutMs = 0)
        {
            CheckLive();
            return new JSValue();
        }

        internal void Update()
        {
            if (!IsLive) return;
            if (_resizePending)
            {
                _resizePending = false;
                ResizeComplete?.Invoke(this, new ResizeEventArgs());
            }
            if (_loadPending)
            {
                _loadPending = false;
                LoadCompleted?.Invoke(this, EventArgs.Empty);
            }
        }

        private void CheckLive()
        {
            if (!IsLive)
                throw new InvalidOperationException("The WebView is closed");
        }
    }
}
