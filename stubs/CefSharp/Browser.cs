// Stand-in for CefSharp's browser interfaces and input/event types (IBrowser, IBrowserHost, IFrame,
// MouseEvent, the load/console/status EventArgs, the JavaScript object repository). No page is rendered:
// scripts and input events sent to a browser go nowhere.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    [Flags]
    public enum CefEventFlags
    {
        None = 0,
        LeftMouseButton = 1 << 4,
        MiddleMouseButton = 1 << 5
    }

    public enum MouseButtonType
    {
        Left
    }

    public enum CefErrorCode
    {
        None = 0,
        Failed = -2,
        Aborted = -3,
        BlockedByResponse = -27
    }

    public struct MouseEvent
    {
        /// <summary>
        /// In this stub the coordinates and modifiers are dropped; CefSharp's MouseEvent keeps them
        /// as X, Y and Modifiers.
        /// </summary>
        public MouseEvent(int x, int y, CefEventFlags modifiers)
        {
        }
    }

    public interface IFrame
    {
        bool IsValid { get; }
        bool IsMain { get; }
        void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1);
    }

    public interface IBrowserHost
    {
        bool IsDisposed { get; }
        void SendMouseClickEvent(MouseEvent mouseEvent, MouseButtonType mouseButtonType, bool mouseUp, int clickCount);
        void SendMouseWheelEvent(int x, int y, int deltaX, int deltaY, CefEventFlags modifiers);
    }

    public interface IBrowser
    {
        int Identifier { get; }
        IBrowserHost GetHost();
        IFrame MainFrame { get; }
        void CloseBrowser(bool forceClose);
    }

    public class BindingOptions
    {
    }

    public interface ILifeSpanHandler
    {
        /// <summary>Return true to cancel the popup window.</summary>
        bool OnBeforePopup(IWebBrowser browserControl, string targetUrl);
    }

    public interface IWebBrowser
    {
        string Address { get; set; }
        void Load(string url);
        ILifeSpanHandler LifeSpanHandler { get; set; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(string failedUrl, CefErrorCode errorCode, string errorText)
        {
            FailedUrl = failedUrl;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public string FailedUrl { get; }
        public CefErrorCode ErrorCode { get; }
        public string ErrorText { get; }
    }

    public class ConsoleMessageEventArgs : EventArgs
    {
        public ConsoleMessageEventArgs(string message, string source, int line)
        {
            Message = message;
            Source = source;
            Line = line;
        }

        public string Message { get; }
        public string Source { get; }
        public int Line { get; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool canGoForward, bool canGoBack, bool isLoading)
        {
            CanGoForward = canGoForward;
            CanGoBack = canGoBack;
            IsLoading = isLoading;
            CanReload = !isLoading;
        }

        public bool CanGoForward { get; }
        public bool CanGoBack { get; }
        public bool CanReload { get; }
        public bool IsLoading { get; }
    }

    public class StatusMessageEventArgs : EventArgs
    {
        public StatusMessageEventArgs(string value) => Value = value;
        public string Value { get; }
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(string url) => Url = url;
        public string Url { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IBrowser browser, IFrame frame, string url, int httpStatusCode)
        {
            Browser = browser;
            Frame = frame;
            Url = url;
            HttpStatusCode = httpStatusCode;
        }

        public IBrowser Browser { get; }
        public IFrame Frame { get; }

        public string Url { get; }
        public int HttpStatusCode { get; }
    }

    public interface IJavascriptObjectRepository
    {
        void Register(string name, object objectToBind, bool isAsync, BindingOptions options);
        bool IsBound(string name);
        event EventHandler<Event.JavascriptBindingCompleteEventArgs> ObjectBoundInJavascript;
    }

    /// <summary>Keeps the objects registered for a page under their JavaScript names.</summary>
    public class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        /// <summary>
        /// Never raised in this stub; CefSharp raises it when a page has bound an object.
        /// </summary>
        public event EventHandler<Event.JavascriptBindingCompleteEventArgs> ObjectBoundInJavascript;

        public void Register(string name, object objectToBind, bool isAsync, BindingOptions options)
        {
            _objects[name] = objectToBind;
        }

        public bool IsBound(string name) => _objects.ContainsKey(name);
    }

    public class Frame : IFrame
    {
        public bool IsValid { get; set; } = true;
        public bool IsMain { get; set; } = true;
        /// <summary>
        /// Does nothing in this stub; CefSharp runs the code in the frame.
        /// </summary>
        public void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1) { }
    }

    public class BrowserHost : IBrowserHost
    {
        public bool IsDisposed { get; set; }

        public void SendMouseClickEvent(MouseEvent mouseEvent, MouseButtonType mouseButtonType, bool mouseUp, int clickCount) { }

        public void SendMouseWheelEvent(int x, int y, int deltaX, int deltaY, CefEventFlags modifiers) { }
    }

    public class Browser : IBrowser
    {
        private static int _nextId;
        private readonly BrowserHost _host = new BrowserHost();

        public int Identifier { get; } = ++_nextId;
        public IFrame MainFrame { get; } = new Frame();
        public IBrowserHost GetHost() => _host;
        public void CloseBrowser(bool forceClose) => _host.IsDisposed = true;
    }
}

namespace CefSharp.Event
{
    public class JavascriptBindingCompleteEventArgs : EventArgs
    {
        public JavascriptBindingCompleteEventArgs(string objectName) => ObjectName = objectName;
        public string ObjectName { get; }
    }
}
