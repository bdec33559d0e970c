// Stands in for Xamarin.Forms.Platform.Android's platform services (AndroidPlatformServices,
// AndroidTicker, the Android DeviceInfo and ResourcesProvider): what Xamarin.Forms asks of the
// device. Device.OpenUri prints "[browser] URL", as the browser would receive it.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Looper = global::Android.OS.Looper;

namespace Xamarin.Forms.Platform.Android
{
    sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Fixed at Light in this stub, unlike Android, which follows the device's dark theme
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        /// <summary>All loaded assemblies, so DependencyService finds [assembly: Dependency] in the head.</summary>
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var sb = new StringBuilder();
                foreach (var b in bytes) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>Android's sizes in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AndroidIsolatedStorageFile();

        public void OpenUriAction(Uri uri)
        {
            // Only prints here, unlike Android, which starts an activity with a view intent for
            // the URI.
            global::Android.Device.Print("[browser] " + uri);
        }

        /// <summary>Calls back on the main thread after each interval while the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                Looper.MainLooper.Post(() =>
                {
                    if (callback()) StartTimer(interval, callback);
                });
            }, null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            global::Android.Device.Print("[activity] quit");
        }

        /// <summary>A rough size from the text, as no view is drawn here.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double width = 40, height = 40;
            if (view is Label label) { width = (label.Text?.Length ?? 0) * 8; height = 20; }
            else if (view is Button button) { width = (button.Text?.Length ?? 0) * 8 + 32; height = 48; }
            else if (view is Entry || view is Editor || view is Picker) { width = 200; height = 48; }
            if (!double.IsInfinity(widthConstraint)) width = Math.Min(width, widthConstraint);
            return new SizeRequest(new Size(width, height));
        }
    }

    /// <summary>The app's own storage (the image cache lives there).</summary>
    sealed class AndroidIsolatedStorageFile : IIsolatedStorageFile
    {
        readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();

        public Task CreateDirectoryAsync(string path)
        {
            store.CreateDirectory(path);
            return Task.FromResult(true);
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(store.DirectoryExists(path));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(store.FileExists(path));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(store.GetLastWriteTime(path));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            => Task.FromResult<Stream>(store.OpenFile(path, mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            => Task.FromResult<Stream>(store.OpenFile(path, mode, access, share));
    }

    /// <summary>The animation clock: a signal on the main thread every 16 ms while animations run.</summary>
    sealed class AndroidTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>A 1080x1920 phone at 3x.</summary>
    sealed class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The same sizes on any device in this stub, unlike Android, which reads the display's
        /// metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    sealed class ResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary in this stub, unlike Android, which fills the Device.Styles keys
        /// such as TitleStyle and BodyStyle from the platform's text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
