// Stands in for Mono.Android: Android.Webkit. A WebView loads a page (markup given to it, or fetched over HTTP),
// reports start, progress and finish to its clients, keeps its history, and draws the page's text (the markup
// without tags), so the device can read what it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace Android.Webkit
{
    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
        string Method { get; }
        bool IsForMainFrame { get; }
        bool HasGesture { get; }
        IDictionary<string, string> RequestHeaders { get; }
    }

    public abstract class WebSettings : Java.Lang.Object
    {
        public abstract bool JavaScriptEnabled { get; set; }
        public abstract bool DomStorageEnabled { get; set; }
        public abstract bool BuiltInZoomControls { get; set; }
        public abstract bool DisplayZoomControls { get; set; }
        public abstract string UserAgentString { get; set; }
        public abstract void SetSupportZoom(bool support);
        public abstract bool SupportZoom();
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient()
        {
        }

        protected WebViewClient(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return ShouldOverrideUrlLoading(view, request.Url.ToString());
        }

        public virtual void OnReceivedError(WebView view, int errorCode, string description, string failingUrl)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient()
        {
        }

        protected WebChromeClient(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }

        public virtual void OnReceivedTitle(WebView view, string title)
        {
        }
    }

    public class WebView : AbsoluteLayout
    {
        private static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();
        private readonly List<(string Url, string Html)> history = new List<(string, string)>();
        private readonly SettingsImpl settings = new SettingsImpl();
        private WebViewClient client = new WebViewClient();
        private WebChromeClient chrome = new WebChromeClient();
        private int index = -1;
        private int loads;

        public WebView(Context context)
            : base(context)
        {
            FocusableInTouchMode = true;
            SetWillNotDraw(false);
        }

        protected WebView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public WebSettings Settings { get { return settings; } }
        public string Url { get { return index < 0 ? null : history[index].Url; } }
        public string Title { get; private set; }
        public int Progress { get; private set; } = 100;
        internal int InitialScale { get; private set; }
        public bool CanGoBack() { return index > 0; }
        public bool CanGoForward() { return index >= 0 && index < history.Count - 1; }

        /// <summary>The page's text, as it reads on the screen.</summary>
        internal string PageText { get { return index < 0 ? string.Empty : TextOf(history[index].Html); } }

        /// <summary>Height of the page in CSS pixels: its text at 16px per line, about 8px per character.</summary>
        public int ContentHeight
        {
            get
            {
                if (index < 0 || Progress < 100)
                {
                    return 0;
                }

                var density = Resources?.DisplayMetrics.Density ?? 1;
                var perLine = Math.Max(1, (int)(Width / density / 8));
                // The height is guessed from character counts here, not taken from laid-out
                // content as it is on Android.
                var lines = PageText.Split('\n').Sum(line => Math.Max(1, (line.Length + perLine - 1) / perLine));
                return lines * 16;
            }
        }

        public void SetWebViewClient(WebViewClient client) { this.client = client ?? new WebViewClient(); }
        public void SetWebChromeClient(WebChromeClient client) { chrome = client ?? new WebChromeClient(); }
        public void SetInitialScale(int scaleInPercent) { InitialScale = scaleInPercent; }

        public void LoadUrl(string url)
        {
            // about:blank is shown synchronously and without OnPageStarted, so OnPageFinished runs
            // before LoadUrl returns; Android's WebView reports page events only after loadUrl has
            // returned.
            if (url == "about:blank")
            {
                Show(url, string.Empty, true);
                return;
            }

            var load = ++loads;
            Started(url);

            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                var handler = Android.Views.View.UiHandler;
                // Any non-success HTTP status makes GetStringAsync fail, which gives
                // OnReceivedError with -2 and the fallback text; Android instead shows the
                // server's own page and reports the status through onReceivedHttpError.
                http.GetStringAsync(url).ContinueWith(task =>
                {
                    handler.Post(() =>
                    {
                        if (load != loads)
                        {
                            return;
                        }

                        if (task.IsFaulted)
                        {
                            client.OnReceivedError(this, -2, task.Exception?.GetBaseException().Message, url);
                            Show(url, "Webpage not available", true);
                        }
                        else
                        {
                            Show(url, task.Result, true);
                        }
                    });
                });
            }
            else
            {
                // Every scheme other than http and https ends in an error and an empty page here,
                // while Android's WebView also loads file: and data: URLs.
                Android.Views.View.UiHandler.Post(() =>
                {
                    if (load == loads)
                    {
                        client.OnReceivedError(this, -10, "net::ERR_UNKNOWN_URL_SCHEME", url);
                        Show(url, string.Empty, true);
                    }
                });
            }
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            // baseUrl, mimeType and encoding are ignored here, whereas Android resolves relative
            // links against baseUrl and reads data according to mimeType and encoding.
            var url = historyUrl ?? "about:blank";
            var load = ++loads;
            Started(url);
            Android.Views.View.UiHandler.Post(() =>
            {
                if (load == loads)
                {
                    Show(url, data ?? string.Empty, true);
                }
            });
        }

        public void LoadData(string data, string mimeType, string encoding)
        {
            LoadDataWithBaseURL(null, data, mimeType, encoding, null);
        }

        /// <summary>The page asks to go to url (a link was followed): the client may take it over.</summary>
        internal void FollowLink(string url)
        {
            if (!client.ShouldOverrideUrlLoading(this, new ResourceRequest(url)))
            {
                LoadUrl(url);
            }
        }

        public void GoBack()
        {
            if (CanGoBack())
            {
                index--;
                Show(history[index].Url, history[index].Html, false);
            }
        }

        public void GoForward()
        {
            if (CanGoForward())
            {
                index++;
                Show(history[index].Url, history[index].Html, false);
            }
        }

        public void Reload()
        {
            if (index >= 0)
            {
                // Reload adds a new history entry and drops any forward entries, whereas Android's
                // reload refreshes the current entry in place.
                LoadUrl(history[index].Url);
            }
        }

        public void StopLoading()
        {
            loads++;
        }

        private void Started(string url)
        {
            Progress = 10;
            client.OnPageStarted(this, url, null);
            chrome.OnProgressChanged(this, Progress);
        }

        private void Show(string url, string html, bool addToHistory)
        {
            if (addToHistory)
            {
                if (index < history.Count - 1)
                {
                    history.RemoveRange(index + 1, history.Count - index - 1);
                }

                history.Add((url, html));
                index = history.Count - 1;
            }

            var title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Title = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : url;
            chrome.OnReceivedTitle(this, Title);
            Progress = 100;
            chrome.OnProgressChanged(this, Progress);
            client.OnPageFinished(this, url);
            RequestLayout();
            Invalidate();
        }

        private static string TextOf(string html)
        {
            var text = Regex.Replace(html, "<(script|style|head)[^>]*>.*?</\\1>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, "<(br|/p|/div|/h[1-6]|/li|/tr)[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            text = WebUtility.HtmlDecode(text);
            var lines = text.Split('\n').Select(l => Regex.Replace(l, "\\s+", " ").Trim()).Where(l => l.Length > 0);
            return string.Join("\n", lines);
        }

        protected override void OnDraw(Canvas canvas)
        {
            foreach (var line in PageText.Split('\n').Where(l => l.Length > 0))
            {
                // Nothing is rendered and scripts never run, whatever JavaScriptEnabled says; each
                // text line is only passed to DrawText at the same origin.
                canvas.DrawText(line, 0, 0, new Paint());
            }
        }

        private sealed class SettingsImpl : WebSettings
        {
            private bool supportZoom = true;

            public override bool JavaScriptEnabled { get; set; }
            public override bool DomStorageEnabled { get; set; }
            public override bool BuiltInZoomControls { get; set; }
            public override bool DisplayZoomControls { get; set; } = true;
            public override string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android " + Build.VERSION.Release + "; " + Build.Model + ") AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/68.0.3440.91 Mobile Safari/537.36";
            public override void SetSupportZoom(bool support) { supportZoom = support; }
            public override bool SupportZoom() { return supportZoom; }
        }

        private sealed class ResourceRequest : Java.Lang.Object, IWebResourceRequest
        {
            public ResourceRequest(string url)
            {
                Url = Android.Net.Uri.Parse(url);
            }

            public Android.Net.Uri Url { get; }
            public string Method { get { return "GET"; } }
            public bool IsForMainFrame { get { return true; } }
            public bool HasGesture { get { return true; } }
            public IDictionary<string, string> RequestHeaders { get; } = new Dictionary<string, string>();
        }
    }
}
