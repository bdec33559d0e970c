// Stands in for Android.Content (Mono.Android): Context, Intent and ActivityFlags. Starting an
// intent does what the device would: an intent naming an activity class launches it, any other is
// handed to the app that handles it (dialer, maps), printed as "[activity] ACTION DATA".
using System;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public abstract class Context
    {
        public const string NotificationService = "notification";

        public string PackageName => Android.Content.PM.PackageManager.Manifest.PackageName;

        public Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;

        public object GetSystemService(string name)
        {
            if (name == NotificationService) return NotificationManager.Instance;
            return null;
        }

        public virtual void StartActivity(Intent intent)
        {
            if (intent.ComponentType != null)
            {
                ActivityThread.Launch(intent);
            }
            else
            {
                Device.Print("[activity] " + intent.Action + (intent.Data != null ? " " + intent.Data : ""));
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";

        readonly Bundle extras = new Bundle();

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>An explicit intent for the given activity (or service) class.</summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        /// <summary>The class an explicit intent names.</summary>
        public Type ComponentType { get; }

        public ActivityFlags Flags { get; private set; }

        /// <summary>Null when no extra was put, as on Android.</summary>
        public Bundle Extras => extras.IsEmpty ? null : extras;

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras.PutString(name, value);
            return this;
        }
    }
}

namespace Android.Content.PM
{
    using System.IO;
    using System.Xml.Linq;

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }

        public string VersionName { get; internal set; }

        public int VersionCode { get; internal set; }
    }

    /// <summary>
    /// Knows the one installed app, from the AndroidManifest.xml next to the program (AppColegio.Droid copies its
    /// Properties/AndroidManifest.xml to the output folder).
    /// </summary>
    public class PackageManager
    {
        internal static readonly PackageManager Instance = new PackageManager();

        static PackageInfo manifest;

        internal static PackageInfo Manifest => manifest ?? (manifest = ReadManifest());

        static PackageInfo ReadManifest()
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var root = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
            return new PackageInfo
            {
                PackageName = (string)root.Attribute("package"),
                VersionName = (string)root.Attribute(android + "versionName"),
                VersionCode = int.Parse((string)root.Attribute(android + "versionCode") ?? "0"),
            };
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Manifest.PackageName)
                throw new InvalidOperationException("NameNotFoundException: " + packageName);
            return Manifest;
        }
    }
}
