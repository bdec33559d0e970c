// Stands in for Xamarin.Forms.Platform.Android.WebViewRenderer and the Android WebView under it:
// a URL source raises Navigating (Cancel stops the load), is fetched over HTTP following redirects
// (each redirect raises Navigating too), then raises Navigated; an HTML source is shown as it is.
// Cookies are kept across web views, as Android's CookieManager does. The document is kept for
// the screen to show.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class WebViewRenderer
    {
        /// <summary>The base URL Android uses for HTML loaded without one; it raises no events.</summary>
        public const string AssetBaseUrl = "file:///android_asset/";

        static readonly ConditionalWeakTable<WebView, WebViewRenderer> renderers = new ConditionalWeakTable<WebView, WebViewRenderer>();
        static readonly Lazy<HttpClient> http = new Lazy<HttpClient>(() => new HttpClient(new SocketsHttpHandler
        {
            AllowAutoRedirect = false,
            UseCookies = true,
            CookieContainer = new CookieContainer(),
        }));

        readonly List<Entry> history = new List<Entry>();
        int generation;

        WebViewRenderer(WebView element)
        {
            Element = element;
        }

        public WebView Element { get; }

        /// <summary>The page's URL, or the base URL of HTML loaded without a URL (null if none).</summary>
        public string Url { get; private set; }

        /// <summary>The document showing (the fetched body, or the HTML source).</summary>
        public string Html { get; private set; }

        /// <summary>True while a page is being fetched.</summary>
        public bool IsLoading { get; private set; }

        IWebViewController Controller => Element;

        /// <summary>The renderer of a web view on screen, or null.</summary>
        public static WebViewRenderer Of(WebView webView)
        {
            return renderers.TryGetValue(webView, out var renderer) ? renderer : null;
        }

        internal static void Attach(WebView webView)
        {
            if (renderers.TryGetValue(webView, out _)) return;
            var renderer = new WebViewRenderer(webView);
            renderers.Add(webView, renderer);
            webView.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName) renderer.LoadSource();
            };
            webView.GoBackRequested += (s, e) => renderer.GoBack();
            webView.ReloadRequested += (s, e) => renderer.LoadSource();
            renderer.LoadSource();
        }

        void LoadSource()
        {
            switch (Element.Source)
            {
                case UrlWebViewSource url:
                    LoadUrl(url.Url);
                    break;
                case HtmlWebViewSource html:
                    LoadHtml(html.Html, html.BaseUrl);
                    break;
            }
        }

        void LoadUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return;
            if (SendNavigatingCanceled(url, WebNavigationEvent.NewPage)) return;
            Fetch(url, WebNavigationEvent.NewPage, true);
        }

        void LoadHtml(string html, string baseUrl)
        {
            generation++;
            IsLoading = false;
            var url = baseUrl ?? AssetBaseUrl;
            if (url != AssetBaseUrl && SendNavigatingCanceled(url, WebNavigationEvent.NewPage)) return;
            Show(new Entry { Url = url == AssetBaseUrl ? null : url, Html = html ?? "", Source = Element.Source }, WebNavigationEvent.NewPage, true);
        }

        /// <summary>A touch on a link: Navigating is raised, and the page loads unless cancelled.</summary>
        public void Click(string href)
        {
            var baseUri = new Uri(Url ?? AssetBaseUrl);
            var url = Uri.TryCreate(baseUri, href, out var absolute) ? absolute.ToString() : href;
            if (SendNavigatingCanceled(url, WebNavigationEvent.NewPage)) return;
            Fetch(url, WebNavigationEvent.NewPage, true);
        }

        void GoBack()
        {
            if (history.Count < 2) return;
            var previous = history[history.Count - 2];
            if (previous.Url != null && SendNavigatingCanceled(previous.Url, WebNavigationEvent.Back)) return;
            history.RemoveAt(history.Count - 1);
            generation++;
            IsLoading = false;
            Show(previous, WebNavigationEvent.Back, false);
        }

        bool SendNavigatingCanceled(string url, WebNavigationEvent navigationEvent)
        {
            var args = new WebNavigatingEventArgs(navigationEvent, new UrlWebViewSource { Url = url }, url);
            Controller.SendNavigating(args);
            return args.Cancel;
        }

        /// <summary>Runs on the main thread; the awaits resume there, so the events are raised there.</summary>
        async void Fetch(string url, WebNavigationEvent navigationEvent, bool addToHistory)
        {
            int mine = ++generation;
            IsLoading = true;
            var result = WebNavigationResult.Success;
            string body;
            try
            {
                while (true)
                {
                    using (var response = await http.Value.GetAsync(url))
                    {
                        if (mine != generation) return;
                        var location = response.Headers.Location;
                        if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && location != null)
                        {
                            var next = new Uri(new Uri(url), location).ToString();
                            if (SendNavigatingCanceled(next, WebNavigationEvent.NewPage))
                            {
                                IsLoading = false;
                                return;
                            }
                            url = next;
                            continue;
                        }
                        body = await response.Content.ReadAsStringAsync();
                        if (mine != generation) return;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                if (mine != generation) return;
                result = WebNavigationResult.Failure;
                body = "Webpage not available: " + url + " (" + e.Message + ")";
            }
            IsLoading = false;
            Show(new Entry { Url = url, Html = body, Source = new UrlWebViewSource { Url = url } }, navigationEvent, addToHistory, result);
        }

        void Show(Entry entry, WebNavigationEvent navigationEvent, bool addToHistory, WebNavigationResult result = WebNavigationResult.Success)
        {
            Url = entry.Url;
            Html = entry.Html;
            if (addToHistory) history.Add(entry);
            Controller.CanGoBack = history.Count > 1;
            Controller.CanGoForward = false;
            if (entry.Url != null)
                Controller.SendNavigated(new WebNavigatedEventArgs(navigationEvent, entry.Source, entry.Url, result));
        }

        sealed class Entry
        {
            public string Url;
            public string Html;
            public WebViewSource Source;
        }
    }
}
