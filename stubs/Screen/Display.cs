// Stands in for the phone's display: draws what is on screen as text, one line per visible
// element in order, and remembers where each text was drawn so a touch can find its element.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Screen
{
    /// <summary>Something drawn that a touch can find: its text and what it belongs to.</summary>
    sealed class Target
    {
        public string Text;
        public Element Element;
        public WebViewRenderer Web;
        public string Href;
    }

    /// <summary>An input drawn on screen, found by its placeholder, title or the label before it.</summary>
    sealed class Field
    {
        public View View;
        public string Name;
        public string Label;
    }

    sealed class Display
    {
        readonly List<string> lines = new List<string>();
        string lastLabel;

        public List<Target> Targets { get; } = new List<Target>();

        public List<Field> Fields { get; } = new List<Field>();

        public string Text => string.Join("\n", lines);

        /// <summary>The page on screen: the top modal page, else the detail's top page, or the side menu while it is open.</summary>
        public static Page CurrentPage()
        {
            var main = Application.Current?.MainPage;
            if (main == null) return null;
            var modals = main.Navigation.ModalStack;
            return Resolve(modals.Count > 0 ? modals[modals.Count - 1] : main);
        }

        static Page Resolve(Page page)
        {
            switch (page)
            {
                case FlyoutPage flyout: return Resolve(flyout.IsPresented ? flyout.Flyout : flyout.Detail);
                case NavigationPage navigation: return Resolve(navigation.CurrentPage);
                case TabbedPage tabbed: return Resolve(tabbed.CurrentPage);
                default: return page;
            }
        }

        /// <summary>The side menu's page, whether or not it is open (null with a modal page on top).</summary>
        public static FlyoutPage Flyout()
        {
            var main = Application.Current?.MainPage;
            if (main == null || main.Navigation.ModalStack.Count > 0) return null;
            return main as FlyoutPage;
        }

        public static Display Draw()
        {
            var display = new Display();
            var page = CurrentPage();
            if (Forms.Context is global::Android.App.Activity activity && activity.IsFinishing)
            {
                display.lines.Add("(the app is closed: its activity finished)");
                return display;
            }
            if (page == null)
            {
                display.lines.Add("(no app on screen)");
            }
            else
            {
                if (!string.IsNullOrEmpty(page.Title)) display.lines.Add("# " + page.Title);
                // A tabbed page's tabs are drawn in a row under the title; a touch on one selects it.
                if (page.Parent is TabbedPage tabs)
                {
                    display.lines.Add(string.Join("  ", tabs.Children.Select(t => "[tab " + t.Title + "]")));
                    foreach (var tab in tabs.Children) display.Target(tab.Title, tab);
                }
                // Only a content page's body is drawn; toolbar items, which Android shows in the
                // action bar, are not.
                if (page is ContentPage content && content.Content != null) display.Add(content.Content, display.lines);
            }
            foreach (var dialog in Platform.Dialogs)
            {
                var head = dialog.IsActionSheet ? "[sheet] " : "[alert] ";
                display.lines.Add(head + dialog.Title + (string.IsNullOrEmpty(dialog.Message) ? "" : ": " + dialog.Message));
                display.lines.Add("  " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")));
            }
            return display;
        }

        void Target(string text, Element element)
        {
            if (!string.IsNullOrWhiteSpace(text)) Targets.Add(new Target { Text = text.Trim(), Element = element });
        }

        void Add(Element element, List<string> output)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            switch (element)
            {
                case Label label:
                {
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (string.IsNullOrWhiteSpace(text)) return;
                    // Lines break only at newlines; unlike a phone, long text is never wrapped.
                    foreach (var line in text.Replace("\r", "").Split('\n'))
                        if (line.Trim().Length > 0) output.Add(line.Trim());
                    Target(text, label);
                    lastLabel = text.Trim();
                    return;
                }
                case Button button:
                {
                    var text = !string.IsNullOrEmpty(button.Text) ? button.Text : SourceText(button.ImageSource);
                    output.Add("[" + text + "]");
                    Target(text, button);
                    return;
                }
                case Entry entry:
                {
                    var text = entry.IsPassword ? new string('•', entry.Text?.Length ?? 0) : entry.Text;
                    output.Add("[entry" + Prefix(entry.Placeholder) + ": " + text + "]");
                    Fields.Add(new Field { View = entry, Name = entry.Placeholder, Label = lastLabel });
                    return;
                }
                case Editor editor:
                    output.Add("[editor" + Prefix(editor.Placeholder) + ": " + editor.Text + "]");
                    Fields.Add(new Field { View = editor, Name = editor.Placeholder, Label = lastLabel });
                    return;
                case Switch toggle:
                    output.Add(toggle.IsToggled ? "[switch on]" : "[switch off]");
                    return;
                case Picker picker:
                    output.Add("[picker" + Prefix(picker.Title) + ": " + picker.SelectedItem + "]");
                    Fields.Add(new Field { View = picker, Name = picker.Title, Label = lastLabel });
                    return;
                case FormsPlugin.Iconize.IconImage icon:
                    if (string.IsNullOrEmpty(icon.Icon)) return;
                    output.Add("[icon " + icon.Icon + "]");
                    Target(icon.Icon, icon);
                    return;
                case Image image:
                {
                    var source = SourceText(image.Source);
                    if (source == null) return;
                    output.Add("[image " + source + "]");
                    Target(source, image);
                    return;
                }
                case ActivityIndicator indicator:
                    if (indicator.IsRunning) output.Add("[loading]");
                    return;
                case WebView web:
                    AddWeb(web, output);
                    return;
                case StackLayout stack when stack.Orientation == StackOrientation.Horizontal:
                    AddRow(stack.Children, output);
                    return;
                case Grid grid:
                    foreach (var row in grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).GroupBy(Grid.GetRow)) AddRow(row, output);
                    return;
                case Page _:
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren) Add(child, output);
        }

        /// <summary>Views side by side share one line when each of them takes at most one.</summary>
        void AddRow(IEnumerable<View> views, List<string> output)
        {
            var parts = new List<List<string>>();
            foreach (var view in views)
            {
                var part = new List<string>();
                Add(view, part);
                parts.Add(part);
            }
            if (parts.All(p => p.Count <= 1))
            {
                var line = string.Join("  ", parts.Where(p => p.Count == 1).Select(p => p[0]));
                if (line.Length > 0) output.Add(line);
            }
            else
            {
                foreach (var part in parts) output.AddRange(part);
            }
        }

        static string Prefix(string name) => string.IsNullOrEmpty(name) ? "" : " " + name;

        static string SourceText(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return string.IsNullOrEmpty(file.File) ? null : file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case null: return null;
                default: return source.GetType().Name;
            }
        }

        static readonly HashSet<string> blocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "p", "div", "br", "hr", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "tr", "table",
            "section", "article", "header", "footer", "nav", "form", "blockquote", "pre", "dd", "dt", "dl",
        };

        /// <summary>A web view shows its URL (or nothing for bare HTML) and its document as text, links in brackets.</summary>
        void AddWeb(WebView web, List<string> output)
        {
            var renderer = WebViewRenderer.Of(web);
            if (renderer == null) return;
            output.Add("[web" + (renderer.Url != null ? " " + renderer.Url : "") + "]");
            if (renderer.IsLoading) output.Add("[loading]");
            if (string.IsNullOrEmpty(renderer.Html)) return;
            var doc = new HtmlDocument();
            doc.LoadHtml(renderer.Html);
            var text = new StringBuilder();
            WebText(doc.DocumentNode, text, renderer);
            foreach (var line in text.ToString().Split('\n'))
            {
                var trimmed = Regex.Replace(line, @"\s+", " ").Trim();
                if (trimmed.Length > 0) output.Add("  " + trimmed);
            }
        }

        void WebText(HtmlNode node, StringBuilder text, WebViewRenderer renderer)
        {
            foreach (var child in node.ChildNodes)
            {
                var name = child.Name.ToLowerInvariant();
                if (child.NodeType == HtmlNodeType.Text)
                {
                    text.Append(WebUtility.HtmlDecode(child.InnerText));
                    continue;
                }
                if (child.NodeType != HtmlNodeType.Element) continue;
                // Script is neither run nor shown, unlike Android's WebView, where Xamarin.Forms
                // enables JavaScript.
                if (name == "script" || name == "style" || name == "head" || name == "title") continue;
                if (name == "a" && child.GetAttributeValue("href", null) != null)
                {
                    var href = WebUtility.HtmlDecode(child.GetAttributeValue("href", ""));
                    var label = Regex.Replace(WebUtility.HtmlDecode(child.InnerText), @"\s+", " ").Trim();
                    if (label.Length == 0) label = href;
                    text.Append(" [" + label + "] ");
                    Targets.Add(new Target { Text = label, Web = renderer, Href = href });
                    if (label != href) Targets.Add(new Target { Text = href, Web = renderer, Href = href });
                    continue;
                }
                if (name == "img")
                {
                    var src = WebUtility.HtmlDecode(child.GetAttributeValue("src", ""));
                    text.Append("\n[image " + src + "]\n");
                    continue;
                }
                if (name == "input" || name == "button")
                {
                    var value = child.GetAttributeValue("value", child.InnerText);
                    text.Append(" [" + WebUtility.HtmlDecode(value).Trim() + "] ");
                    continue;
                }
                bool block = blocks.Contains(name);
                if (block) text.Append('\n');
                WebText(child, text, renderer);
                if (block) text.Append('\n');
                if (name == "td" || name == "th") text.Append("  ");
            }
        }
    }
}
