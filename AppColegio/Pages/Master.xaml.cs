/*
 * Builds the app's master-detail shell, with a navigation page around Home as the detail and a
 * menu page as the master, and publishes itself and the detail's navigation stack through static
 * fields so HideMaster can close the menu from elsewhere.
 */
using AppColegio.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppColegio.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Master : MasterDetailPage
    {
        public static INavigation CurrentNavigation;
        public INavigation DetailNavigation;
        public static Master CurrentMaster;

        public Master()
        {
            InitializeComponent();

            CurrentMaster = this;

            Detail = new NavigationPage(new Home { Title = AppResources.TituloApp });
            CurrentNavigation = Detail.Navigation;
            DetailNavigation = Detail.Navigation;

            var mf = new MasterMaster() { Title = "HOME" };
            if (Device.RuntimePlatform == Device.iOS)
                mf.Icon = "hamburger.png";
            Master = mf;
            CurrentMaster = this;

        }

        /// <summary>
        /// Works only after a Master has been constructed, because it reads the static
        /// CurrentMaster.
        /// </summary>
        public static void HideMaster()
        {
            CurrentMaster.IsPresented = false;
        }


    }
}
