using HtmlAgilityPack;
using Modulo_Tellenex.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NodoViewer : ContentPage
    {
        /// <summary>
        /// Content is only set by Init, so a page built this way shows nothing.
        /// </summary>
        public NodoViewer()
        {
            InitializeComponent();
            BackgroundColor = Modulo_Tellenex.Configuration.Style.ColorFondo;
        }

        public NodoViewer(NodoModel post)
        {
            InitializeComponent();
            Init(post);
            BackgroundColor = Modulo_Tellenex.Configuration.Style.ColorFondo;
        }

        /// <summary>
        /// Fetches the node off the UI thread, then calls Init on the main thread because Init
        /// replaces Content. If no node is returned, the page stays empty. This constructor does
        /// not set BackgroundColor.
        /// </summary>
        public NodoViewer(string nodeId)
        {
            InitializeComponent();
            Task.Run(async () =>
            {
                NodoModel post = await NodoModel.GetNodo(nodeId);
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (post != null)
                    {
                        Init(post);
                    }
                });
            });
        }

        /// <summary>
        /// Builds the page from the node's HTML. Before display it removes script elements, style
        /// and srcdoc attributes, attributes whose name starts with "on", attribute values that
        /// begin with javascript: or vbscript:, and data: addresses outside images.
        /// </summary>
        void Init(NodoModel post)
        {
            HtmlWebViewSource source = post.ToHTML();
            WebView _webView;

            var doc = new HtmlDocument();
            doc.LoadHtml(source.Html);

            // ToList takes a snapshot, so removing nodes inside the loop does not change the
            // sequence being walked. Children of a removed script are still visited, but only in
            // the detached node.
            foreach (var node in doc.DocumentNode.Descendants().ToList())
            {
                if (string.Equals(node.Name, "script", StringComparison.OrdinalIgnoreCase))
                {
                    node.Remove();
                    continue;
                }

                // The attribute list is copied for the same reason, because attributes are removed
                // while iterating.
                foreach (var attrib in node.Attributes.ToList())
                {
                    // Removing every inline style lets the stylesheet that ToHTML prepends control
                    // fonts and layout. The "on" test matches any attribute starting with those
                    // two letters, not only event handlers.
                    if (string.Equals(attrib.Name, "style", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(attrib.Name, "script", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(attrib.Name, "srcdoc", StringComparison.OrdinalIgnoreCase)
                        || attrib.Name.StartsWith("on", StringComparison.OrdinalIgnoreCase)
                        || IsScriptUrl(attrib.Value, node.Name))
                    {
                        attrib.Remove();
                    }
                }
            }

            // The edited document is written back here; without this the WebView would show the
            // HTML as ToHTML produced it.
            source.Html = doc.DocumentNode.OuterHtml;

            Content = _webView = new WebView
            {
                Source = source,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Any URL starting with "http" (https too) opens in the system browser and is
            // cancelled in the WebView. Other schemes navigate inside the page.
            _webView.Navigating += (object s, WebNavigatingEventArgs e) =>
            {
                if (e.Url.StartsWith("http"))
                {
                    Device.OpenUri(new Uri(e.Url));
                    e.Cancel = true;
                }
            };
        }

        /// <summary>
        /// Entities are decoded and whitespace and control characters dropped before the prefix
        /// test, so "java script:" with a tab or newline inside still counts. A data: address can
        /// hold a whole document, so it counts too, except as an image's source.
        /// </summary>
        private static bool IsScriptUrl(string value, string nodeName)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            string v = new string(HtmlEntity.DeEntitize(value).Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c)).ToArray());
            return v.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)
                || v.StartsWith("vbscript:", StringComparison.OrdinalIgnoreCase)
                || (v.StartsWith("data:", StringComparison.OrdinalIgnoreCase) && !string.Equals(nodeName, "img", StringComparison.OrdinalIgnoreCase));
        }
    }
}
