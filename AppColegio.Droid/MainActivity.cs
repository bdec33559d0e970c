/*
 * Hosts the Xamarin.Forms app on Android and supplies Android-only actions to shared code.
 * OnCreate gathers string extras from the launching intent, such as those set when a notification
 * is tapped, or else from the saved-state bundle. It then creates the notification channel,
 * initializes Forms and its plugins, and starts App with that dictionary when it holds any
 * entries. PlatformFunctions is registered through the Dependency attribute and opens the dialer
 * or a map app from the current MainActivity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AppColegio.Controllers;
using FCMClient;
using Firebase.Iid;
using Xamarin.Auth;
using Xamarin.Forms;
using Android.Content;
using Android.Net;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(AppColegio.Droid.PlatformFunctions))]

namespace AppColegio.Droid
{
    [Activity(Label = "BELLAREX CÁCERES", Icon = "@drawable/icon", Theme = "@style/MainTheme",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Shared with FirebaseMessagingService, whose notification builder must use this same
        /// channel id.
        /// </summary>
        internal static readonly string CHANNEL_ID = "my_notification_channel";
        /// <summary>
        /// Serves as both the pending-intent request code and the notification id in
        /// FirebaseMessagingService.
        /// </summary>
        internal static readonly int NOTIFICATION_ID = 100;

        protected override void OnCreate(Bundle bundle)
        {
            // Intent extras take precedence, and the bundle is read only when the intent has none.
            // GetString returns null for non-string values, so such keys map to null.
            var dictionary = new Dictionary<string, string>();
            if (Intent.Extras != null)
            {
                foreach (var key in Intent.Extras.KeySet())
                {
                    var value = Intent.Extras.GetString(key);
                    dictionary.Add(key.ToString(), value);
                }
            }
            else if (bundle != null)
            {
                foreach (var key in bundle.KeySet())
                {
                    var value = bundle.GetString(key);
                    dictionary.Add(key.ToString(), value);
                }
            }

            // Created before Forms starts, so the channel exists before any notification is
            // posted.
            CreateNotificationChannel();

            // These must be set before base.OnCreate. InitPlugins also passes them to
            // IconControls.Init.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            
            base.OnCreate(bundle);

            Xamarin.Forms.Forms.Init(this, bundle);
            InitPlugins();

            // An empty dictionary, such as on a plain launch, selects the parameterless App
            // constructor.
            if (dictionary.Count > 0)
                LoadApplication(new App(dictionary));
            else
                LoadApplication(new App());
        }

        private void InitPlugins()
        {
            FormsPlugin.Iconize.Droid.IconControls.Init(ToolbarResource, TabLayoutResource);
            Plugin.Iconize.Iconize.With(new Plugin.Iconize.Fonts.FontAwesomeModule());
            XamForms.Controls.Droid.Calendar.Init();
            ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();
        }

        /// <summary>
        /// Returns false when Play Services is unavailable, and also closes the activity if the
        /// user can't resolve the error.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                if (!Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    Finish();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Yields null when no instance exists and "" when reading the token throws.
        /// </summary>
        public string FirebaseGetToken()
        {
            try
            {
                return FirebaseInstanceId.Instance?.Token;
            }
            catch (Exception)
            {
            }

            return "";
        }

        void CreateNotificationChannel()
        {
            // Notification channels exist only from Android 8.0 (API 26).
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }
            var channel = new Android.App.NotificationChannel(CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };
            var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

    }

    class PlatformFunctions : IPlatformFunctions
    {
        public void CallIntent(string number)
        {
            // Relies on Forms.Context being the running MainActivity.
            MainActivity main = Forms.Context as MainActivity;
            var uri = Android.Net.Uri.Parse("tel:" + number);
            var intent = new Intent(Intent.ActionDial, uri);
            main.StartActivity(intent);
        }

        public void MapIntent(string direccion, string nombre)
        {
            MainActivity main = Forms.Context as MainActivity;
            // For example, a name of "My School" and an address of "Main St 5" give
            // "geo:0,0?q=My+School+Main+St+5", which asks a map app to search for that text.
            string dir = direccion.Replace(" ", "+");
            string nam = nombre.Replace(" ", "+");
            var uri = Android.Net.Uri.Parse("geo:0,0?q=" + nam + "+" + dir);
            // Any exception from starting the map activity is ignored, so the call just does
            // nothing.
            try
            {
                var intent = new Intent(Intent.ActionView, uri);
                main.StartActivity(intent);
            }
            catch(Exception) { }
        }


    }
}
