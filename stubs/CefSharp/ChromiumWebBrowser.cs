// Stand-in for the CefSharp WinForms browser control (a renderer, Windows-only). It renders nothing. Once its
// window handle exists it reports itself initialised; Load sends the navigation through the RequestHandler's
// OnBeforeBrowse as the real browser does and, when not cancelled, raises FrameLoadEnd (after LoadError for a
// missing local file); EvaluateScriptAsync runs no script but keeps every script it is handed, in order, so a
// run can read what the program sent to the page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private sealed class Frame : IFrame
        {
            public Frame(string url) { Url = url; }
            public bool IsMain => true;
            public string Url { get; }
        }

        private sealed class Request : IRequest
        {
            public Request(string url) { Url = url; }
            public string Url { get; }
        }

        private readonly List<string> mScripts = new List<string>();
        private string mPendingAddress;

        public ChromiumWebBrowser(string address, IRequestContext requestContext = null)
        {
            mPendingAddress = address;
        }

        public string Address { get; private set; }
        public bool IsBrowserInitialized { get; private set; }
        public IBrowserSettings BrowserSettings { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public event EventHandler<IsBrowserInitializedChangedEventArgs> IsBrowserInitializedChanged;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        /// <summary>The scripts handed to EvaluateScriptAsync so far, oldest first.</summary>
        public IList<string> EvaluatedScripts
        {
            get { lock (mScripts) return mScripts.ToArray(); }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (IsBrowserInitialized) return;
            // The real browser reports its creation later, from its own thread; here it comes after the
            // message loop has finished creating the window.
            BeginInvoke((Action)(() =>
            {
                IsBrowserInitialized = true;
                IsBrowserInitializedChanged?.Invoke(this, new IsBrowserInitializedChangedEventArgs(true));
                if (!string.IsNullOrEmpty(mPendingAddress)) Load(mPendingAddress);
            }));
        }

        public void Load(string url)
        {
            if (!IsBrowserInitialized)
            {
                mPendingAddress = url;
                return;
            }
            var frame = new Frame(url);
            if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, null, frame, new Request(url), false, false))
            {
                return;
            }
            Address = url;
            BeginInvoke((Action)(() =>
            {
                bool missing = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsFile && !System.IO.File.Exists(uri.LocalPath);
                if (missing) LoadError?.Invoke(this, new LoadErrorEventArgs(frame, "ERR_FILE_NOT_FOUND", url));
                FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(frame, url, missing ? 0 : 200));
            }));
        }

        /// <summary>Keeps the script; nothing runs it, so the response carries no result.</summary>
        public Task<JavascriptResponse> EvaluateScriptAsync(string script, TimeSpan? timeout = null)
        {
            lock (mScripts) mScripts.Add(script);
            return Task.FromResult(new JavascriptResponse { Success = true });
        }
    }
}
