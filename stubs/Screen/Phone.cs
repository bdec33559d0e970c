// Stands in for the phone itself, as the tests and the launcher use it: starts the app as Android
// does, takes touch commands, waits until the app is idle and shows the screen as text.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Screen
{
    /// <summary>A command the screen could not carry out (nothing matches, no dialog to answer, ...).</summary>
    public class ScreenException : Exception
    {
        public ScreenException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The phone with the app installed. Commands: tap TEXT (TEXT#N: the N-th such text on
    /// screen), type FIELD TEXT, pick PICKER ITEM, back, menu, answer BUTTON, push key=value ...,
    /// open, quit. Values with spaces may be quoted.
    /// Xamarin.Forms keeps its state in statics, so use one Phone at a time in a process.
    /// </summary>
    public sealed class Phone
    {
        readonly object gate = new object();
        readonly List<string> log = new List<string>();

        public Phone()
        {
            Idle.Listen();
            global::Android.Device.Printed += line =>
            {
                lock (gate) log.Add(line);
            };
        }

        /// <summary>
        /// The device's lines printed since this Phone was made: "[activity] ACTION DATA",
        /// "[browser] URL", "[notification] ...", "[topic] ...", "[crash] ...".
        /// </summary>
        public IReadOnlyList<string> Log
        {
            get { lock (gate) return log.ToArray(); }
        }

        /// <summary>What is on screen now.</summary>
        public string Screen => Looper.MainLooper.Send(() => Display.Draw().Text);

        /// <summary>
        /// Starts MainActivity as the launcher does, with "key=value" extras as a tapped
        /// notification would give (none for a plain launch); returns the screen once idle.
        /// </summary>
        public string Launch(params string[] extras)
        {
            var intent = new Intent(global::Android.App.Application.Context, typeof(AppColegio.Droid.MainActivity)) { Action = Intent.ActionMain };
            foreach (var extra in extras)
            {
                int eq = extra.IndexOf('=');
                if (eq <= 0) throw new ScreenException("an extra is key=value: " + extra);
                intent.PutExtra(extra.Substring(0, eq), extra.Substring(eq + 1));
            }
            global::Android.App.Application.Context.StartActivity(intent);
            WaitIdle();
            return Screen;
        }

        /// <summary>Carries out one command, waits until the app is idle and returns the screen.</summary>
        public string Run(string command)
        {
            var words = Split(command);
            if (words.Count == 0) return Screen;
            var verb = words[0].ToLowerInvariant();
            var args = words.Skip(1).ToList();
            switch (verb)
            {
                case "tap":
                    Need(args, "tap TEXT");
                    OnMain(() => Tap(string.Join(" ", args)));
                    break;
                case "type":
                    Need(args, "type FIELD TEXT");
                    OnMain(() => Type(args));
                    break;
                case "pick":
                    Need(args, "pick PICKER ITEM");
                    OnMain(() => Pick(args));
                    break;
                case "back":
                    OnMain(() => ((Activity)Forms.Context).OnBackPressed());
                    break;
                case "menu":
                    OnMain(() =>
                    {
                        var flyout = Display.Flyout() ?? throw new ScreenException("no side menu on screen");
                        flyout.IsPresented = !flyout.IsPresented;
                    });
                    break;
                case "answer":
                    Need(args, "answer BUTTON");
                    OnMain(() => Answer(string.Join(" ", args)));
                    break;
                case "push":
                    Push(args);
                    break;
                case "open":
                    Looper.MainLooper.Send(Open);
                    break;
                case "quit":
                    break;
                default:
                    throw new ScreenException("unknown command " + verb + " (tap, type, pick, back, menu, answer, push, open, quit)");
            }
            WaitIdle();
            return Screen;
        }

        /// <summary>Waits until the screen shows the text; returns the screen, or throws TimeoutException with it.</summary>
        public string WaitFor(string text, TimeSpan timeout)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                var screen = Screen;
                if (screen.Contains(text)) return screen;
                if (clock.Elapsed > timeout) throw new TimeoutException("\"" + text + "\" did not appear on screen:\n" + screen);
                Thread.Sleep(100);
            }
        }

        /// <summary>Returns once the app is idle: nothing to run on the main thread, no HTTP request in flight, quiet for a moment.</summary>
        public void WaitIdle() => Idle.Wait();

        static void Need(List<string> args, string usage)
        {
            if (args.Count == 0) throw new ScreenException("usage: " + usage);
        }

        static void OnMain(Action action)
        {
            if (Forms.Context == null) throw new ScreenException("the app is not running");
            if (((Activity)Forms.Context).IsFinishing) throw new ScreenException("the app is closed");
            Looper.MainLooper.Send(action);
        }

        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        static bool Within(string text, string part) => text != null && text.IndexOf(part.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;

        static Xamarin.Forms.Platform.Android.Dialog TopDialog() => Platform.Dialogs.LastOrDefault();

        void Tap(string text)
        {
            var dialog = TopDialog();
            if (dialog != null)
            {
                var button = dialog.Buttons.FirstOrDefault(b => Same(b, text))
                    ?? throw new ScreenException("a dialog is showing; its buttons: " + string.Join(", ", dialog.Buttons));
                dialog.Answer(button);
                return;
            }
            var display = Display.Draw();
            IEnumerable<Target> matches = display.Targets.Where(t => Same(t.Text, text) || Same(FileName(t.Text), text))
                .Concat(display.Targets.Where(t => Within(t.Text, text)));
            // "TEXT#N" is the N-th element on screen whose text is TEXT.
            var ordinal = System.Text.RegularExpressions.Regex.Match(text, @"^(.*)#(\d+)$");
            if (ordinal.Success)
            {
                var same = display.Targets.Where(t => Same(t.Text, ordinal.Groups[1].Value) || Same(FileName(t.Text), ordinal.Groups[1].Value)).ToList();
                int n = int.Parse(ordinal.Groups[2].Value);
                if (n >= 1 && n <= same.Count) matches = new[] { same[n - 1] };
            }
            foreach (var target in matches)
            {
                if (target.Web != null)
                {
                    target.Web.Click(target.Href);
                    return;
                }
                if (Touch(target.Element)) return;
            }
            throw new ScreenException("nothing to tap at \"" + text + "\"");
        }

        static string FileName(string source)
        {
            int slash = source.LastIndexOf('/');
            return slash >= 0 ? source.Substring(slash + 1) : source;
        }

        /// <summary>The nearest tappable: a tab, or the element or an ancestor that is a button, a switch or has a tap gesture; a label's switch beside it.</summary>
        static bool Touch(Element element)
        {
            if (element is Page tab && tab.Parent is TabbedPage tabs)
            {
                tabs.CurrentPage = tab;
                return true;
            }
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement visual && !visual.IsEnabled) return false;
                if (e is Button button)
                {
                    ((IButtonController)button).SendClicked();
                    return true;
                }
                if (e is Switch toggle)
                {
                    toggle.IsToggled = !toggle.IsToggled;
                    return true;
                }
                if (e is View view)
                {
                    var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    if (taps.Count > 0)
                    {
                        foreach (var tap in taps) tap.SendTapped(view);
                        return true;
                    }
                }
                if (e == element.Parent && e is Layout<View> layout)
                {
                    var switches = layout.Children.OfType<Switch>().Where(s => s.IsVisible).ToList();
                    if (switches.Count == 1 && switches[0].IsEnabled)
                    {
                        switches[0].IsToggled = !switches[0].IsToggled;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Finds the field named by the first words (placeholder, title, or the label before it); the rest is the value.</summary>
        static (Field field, string rest) FindField(List<string> args, Func<Field, bool> kind)
        {
            var fields = Display.Draw().Fields.Where(kind).ToList();
            for (int pass = 0; pass < 2; pass++)
            {
                for (int k = 1; k <= args.Count; k++)
                {
                    var name = string.Join(" ", args.Take(k));
                    var rest = string.Join(" ", args.Skip(k));
                    var field = fields.FirstOrDefault(f => pass == 0
                        ? Same(f.Name, name) || Same(f.Label?.TrimEnd(':'), name.TrimEnd(':'))
                        : (!string.IsNullOrEmpty(f.Name) && Within(f.Name, name)) || (!string.IsNullOrEmpty(f.Label) && Within(f.Label, name)));
                    if (field != null) return (field, rest);
                }
            }
            return (null, null);
        }

        void Type(List<string> args)
        {
            if (TopDialog() != null) throw new ScreenException("a dialog is showing");
            var (field, text) = FindField(args, f => f.View is Entry || f.View is Editor);
            if (field == null) throw new ScreenException("no field \"" + args[0] + "\" on screen");
            if (!field.View.IsEnabled) throw new ScreenException("the field is disabled");
            if (field.View is Entry entry) entry.Text = text;
            else ((Editor)field.View).Text = text;
        }

        void Pick(List<string> args)
        {
            if (TopDialog() != null) throw new ScreenException("a dialog is showing");
            var (field, item) = FindField(args, f => f.View is Picker);
            Picker picker = field?.View as Picker;
            int index = picker == null ? -1 : IndexOf(picker, item);
            if (index < 0)
            {
                // With one picker on screen, the whole rest may be the item.
                var pickers = Display.Draw().Fields.Select(f => f.View).OfType<Picker>().ToList();
                if (pickers.Count == 1)
                {
                    picker = pickers[0];
                    item = string.Join(" ", args);
                    index = IndexOf(picker, item);
                }
            }
            if (picker == null) throw new ScreenException("no picker \"" + args[0] + "\" on screen");
            if (index < 0) throw new ScreenException("no item \"" + item + "\"; items: " + string.Join(", ", picker.Items));
            picker.SelectedIndex = index;
        }

        static int IndexOf(Picker picker, string item)
        {
            for (int i = 0; i < picker.Items.Count; i++)
                if (Same(picker.Items[i], item)) return i;
            return -1;
        }

        void Answer(string button)
        {
            var dialog = TopDialog() ?? throw new ScreenException("no alert or action sheet is showing");
            var match = dialog.Buttons.FirstOrDefault(b => Same(b, button))
                ?? throw new ScreenException("no button \"" + button + "\"; buttons: " + string.Join(", ", dialog.Buttons));
            dialog.Answer(match);
        }

        /// <summary>Delivers an FCM data message to the app's messaging service, on a worker thread as Firebase does.</summary>
        void Push(List<string> args)
        {
            var bundle = new Bundle();
            foreach (var arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq <= 0) throw new ScreenException("usage: push key=value ...");
                bundle.PutString(arg.Substring(0, eq), arg.Substring(eq + 1));
            }
            Task.Run(() => new FCMClient.FirebaseMessagingService().OnMessageReceived(new RemoteMessage(bundle))).GetAwaiter().GetResult();
        }

        /// <summary>Taps the newest notification: its content intent starts, and an auto-cancel notification goes away.</summary>
        void Open()
        {
            var manager = (NotificationManager)global::Android.App.Application.Context.GetSystemService(Context.NotificationService);
            var shown = manager.GetActiveNotifications().LastOrDefault() ?? throw new ScreenException("no notification to open");
            if (shown.Notification.AutoCancel) manager.Cancel(shown.Id);
            shown.Notification.ContentIntent?.Send();
        }

        /// <summary>Splits a command into words; double quotes group words and are dropped.</summary>
        static List<string> Split(string command)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var c in command ?? "")
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                    continue;
                }
                word.Append(c);
                any = true;
            }
            if (any) words.Add(word.ToString());
            return words;
        }
    }
}
