// Stand-in for the CefSharp browser (a renderer, Windows-only): the plain settings, request, download,
// menu and script types the program's browser form uses. No page is rendered.
using System;

namespace CefSharp
{
    public enum CefState { Default, Enabled, Disabled }

    /// <summary>
    /// Only two settings are declared here; the settings interface and class in CefSharp carry many
    /// more browser options.
    /// </summary>
    public interface IBrowserSettings
    {
        CefState FileAccessFromFileUrls { get; set; }
        CefState WebSecurity { get; set; }
    }

    public class BrowserSettings : IBrowserSettings
    {
        public CefState FileAccessFromFileUrls { get; set; }
        public CefState WebSecurity { get; set; }
    }

    public static class Cef
    {
        /// <summary>Nothing was started, so there is nothing to shut down.</summary>
        public static void Shutdown()
        {
        }
    }

    /// <summary>
    /// Only these four modifier flags exist in this stub, while CefSharp's flags also cover mouse
    /// buttons and further key states.
    /// </summary>
    [Flags]
    public enum CefEventFlags { None = 0, CapsLockOn = 1, ShiftDown = 2, ControlDown = 4, AltDown = 8 }

    /// <summary>
    /// Only NotFound is defined here; CefSharp's enum also names the built-in menu commands, such
    /// as Back, Copy and Paste.
    /// </summary>
    public enum CefMenuCommand { NotFound = -1 }

    public enum KeyType { RawKeyDown, KeyDown, KeyUp, Char }

    public enum WindowOpenDisposition { Unknown, CurrentTab, SingletonTab, NewForegroundTab, NewBackgroundTab, NewPopup, NewWindow }

    public interface IRequestContext { }
    public interface IBrowser { }
    public interface IPopupFeatures { }
    public interface IWindowInfo { }
    public interface IContextMenuParams { }
    public interface IRunContextMenuCallback { }
    public interface IDownloadItemCallback { }

    public interface IFrame
    {
        bool IsMain { get; }
        string Url { get; }
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public interface IMenuModel
    {
        bool Clear();
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    /// <summary>The answer to EvaluateScriptAsync; the stand-in runs no script, so Result stays null.</summary>
    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public class IsBrowserInitializedChangedEventArgs : EventArgs
    {
        public IsBrowserInitializedChangedEventArgs(bool isBrowserInitialized) { IsBrowserInitialized = isBrowserInitialized; }
        public bool IsBrowserInitialized { get; }
    }

    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string title) { Title = title; }
        public string Title { get; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(IFrame frame, string errorText, string failedUrl) { Frame = frame; ErrorText = errorText; FailedUrl = failedUrl; }
        public IFrame Frame { get; }
        public string ErrorText { get; }
        public string FailedUrl { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame, string url, int httpStatusCode) { Frame = frame; Url = url; HttpStatusCode = httpStatusCode; }
        public IFrame Frame { get; }
        public string Url { get; }
        public int HttpStatusCode { get; }
    }
}
