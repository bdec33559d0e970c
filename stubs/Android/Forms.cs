// Stands in for Xamarin.Forms.Forms (Xamarin.Forms.Platform.Android): Init installs the Android
// platform that Xamarin.Forms needs before any page is built: Device.PlatformServices (the main
// thread, timers, the animation ticker, named font sizes, the browser), Device.Info, the
// ISystemResourcesProvider, and the platform's handling of alerts, action sheets and web views.
using System;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The activity last passed to Init.</summary>
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized) return;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            Platform.Android.Platform.Init();
            IsInitialized = true;
        }
    }
}
