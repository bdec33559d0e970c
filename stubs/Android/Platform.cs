// Stands in for Xamarin.Forms.Platform.Android's Platform and its renderers, as far as the app
// needs them here: after each main-thread work item the pages on screen are made platform-enabled
// (so DisplayAlert and DisplayActionSheet go out), the side menu may open and close as on a phone,
// and web views are loaded. Alerts and action sheets wait in Dialogs for an answer by touch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;
using Looper = global::Android.OS.Looper;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>An alert or action sheet showing, waiting for one of its buttons.</summary>
    public sealed class Dialog
    {
        readonly AlertArguments alert;
        readonly ActionSheetArguments sheet;

        internal Dialog(AlertArguments alert)
        {
            this.alert = alert;
            Title = alert.Title;
            Message = alert.Message;
            var buttons = new List<string>();
            if (alert.Accept != null) buttons.Add(alert.Accept);
            if (alert.Cancel != null) buttons.Add(alert.Cancel);
            Buttons = buttons;
        }

        internal Dialog(ActionSheetArguments sheet)
        {
            this.sheet = sheet;
            Title = sheet.Title;
            var buttons = new List<string>();
            if (sheet.Buttons != null) buttons.AddRange(sheet.Buttons.Where(b => b != null));
            if (sheet.Destruction != null) buttons.Add(sheet.Destruction);
            if (sheet.Cancel != null) buttons.Add(sheet.Cancel);
            Buttons = buttons;
        }

        public string Title { get; }

        public string Message { get; }

        public bool IsActionSheet => sheet != null;

        public IReadOnlyList<string> Buttons { get; }

        /// <summary>Touches one of the buttons: an alert answers true for its accept button.</summary>
        public void Answer(string button)
        {
            if (!Buttons.Contains(button)) throw new ArgumentException("no button " + button);
            Platform.Close(this);
            if (alert != null) alert.SetResult(button == alert.Accept && alert.Accept != null);
            else sheet.SetResult(button);
        }

        /// <summary>The back key: an alert answers false, an action sheet null.</summary>
        public void Cancel()
        {
            Platform.Close(this);
            if (alert != null) alert.SetResult(false);
            else sheet.SetResult(null);
        }
    }

    public static class Platform
    {
        static readonly object subscriber = new object();
        static readonly object gate = new object();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly PropertyInfo isPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        /// <summary>The alerts and action sheets showing, the newest last.</summary>
        public static IReadOnlyList<Dialog> Dialogs
        {
            get { lock (gate) return dialogs.ToArray(); }
        }

        internal static void Init()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => Show(new Dialog(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => Show(new Dialog(args)));
            Looper.MainLooper.ItemDone += Update;
        }

        static void Show(Dialog dialog)
        {
            lock (gate) dialogs.Add(dialog);
        }

        /// <summary>A new activity's window: the dialogs of the one before are gone, unanswered.</summary>
        internal static void DismissAll()
        {
            lock (gate) dialogs.Clear();
        }

        internal static void Close(Dialog dialog)
        {
            lock (gate)
            {
                if (!dialogs.Remove(dialog)) throw new InvalidOperationException("the dialog is not showing");
            }
        }

        /// <summary>
        /// The back key: a dialog showing is cancelled, an open side menu closes, else the top page
        /// (the top modal page, or the main page) handles it.
        /// </summary>
        internal static bool SendBackButtonPressed()
        {
            Dialog top;
            lock (gate) top = dialogs.LastOrDefault();
            if (top != null)
            {
                top.Cancel();
                return true;
            }
            var main = Application.Current?.MainPage;
            if (main == null) return false;
            var modals = main.Navigation.ModalStack;
            Page root = modals.Count > 0 ? modals[modals.Count - 1] : main;
            if (root is FlyoutPage flyout && flyout.IsPresented)
            {
                flyout.IsPresented = false;
                return true;
            }
            return root.SendBackButtonPressed();
        }

        /// <summary>The drawing pass: what a renderer would do for each page in the app.</summary>
        static void Update()
        {
            var main = Application.Current?.MainPage;
            if (main == null) return;
            var pages = new List<Page>();
            Collect(main, pages);
            foreach (var modal in main.Navigation.ModalStack) Collect(modal, pages);
            foreach (var page in pages)
            {
                if (!(bool)isPlatformEnabled.GetValue(page)) isPlatformEnabled.SetValue(page, true);
                if (page is FlyoutPage flyout) ((IFlyoutPageController)flyout).CanChangeIsPresented = true;
                foreach (var webView in Views(page).OfType<WebView>()) WebViewRenderer.Attach(webView);
            }
        }

        static void Collect(Page page, List<Page> pages)
        {
            if (page == null || pages.Contains(page)) return;
            pages.Add(page);
            if (page is FlyoutPage flyout)
            {
                Collect(flyout.Flyout, pages);
                Collect(flyout.Detail, pages);
            }
            else if (page is NavigationPage navigation)
            {
                foreach (var p in navigation.Navigation.NavigationStack) Collect(p, pages);
            }
            else if (page is MultiPage<Page> multi)
            {
                foreach (var p in multi.Children) Collect(p, pages);
            }
        }

        static IEnumerable<Element> Views(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is Page) continue;
                yield return child;
                foreach (var d in Views(child)) yield return d;
            }
        }
    }
}
