// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts a
// Xamarin.Forms Application; it starts the application and hands it the back key.
using global::Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// A null application is accepted here and leaves OnStart nothing to start; the
        /// Xamarin.Forms activity throws ArgumentNullException instead.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Platform.DismissAll();
            Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started && application != null)
            {
                started = true;
                application.SendStart();
            }
        }

        public override void OnBackPressed()
        {
            if (application?.MainPage != null && Platform.SendBackButtonPressed()) return;
            base.OnBackPressed();
        }
    }
}
