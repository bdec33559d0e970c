/*
 * Builds a settings page where the user picks a language from the configured culture names, sees
 * build and version numbers from a platform service, and gets settings sections supplied by the
 * Tellenex, Formacion and GalvaTor controllers. Picking a language passes the culture code to the
 * resource manager and to each module controller. The app is then either rebuilt from a new Master
 * page or only the current Home page is reset.
 */
using System;
using System.Linq;
using Modulo_Tellenex;
using Modulo_Formacion;
using Modulo_GalvaTor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppColegio.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        public Settings()
        {
            InitializeComponent();
            InitStyle();
            Init();
        }

        private void InitStyle()
        {
            Content.BackgroundColor = Configuration.Style.ColorTarjeta;
        }

        private void Init()
        {
            var page = this;
            _label_Idima.Text = Resx.AppResources.Idioma;
            // Finds the display name of the culture previously stored by GalvaTor, so the picker
            // opens on that language.
            var startingCultureName = Configuration.Language.cultureNames[Configuration.Language.CultureFromCode(Modulo_GalvaTor.GalvaTorController.PreviousCulture())];
            var foundCurrent = false;

            // The index i follows the dictionary's value order, the same order in which items are
            // added, so SelectedIndex lands on the matching name.
            for (var i = 0; i < Configuration.Language.cultureNames.Values.Count; i++)
            {
                var name = Configuration.Language.cultureNames.Values.ElementAt(i);
                _picker_idioma.Items.Add(name);
                if (name == startingCultureName)
                {
                    _picker_idioma.SelectedIndex = i;
                    foundCurrent = true;
                }
            }
            // If no name matches the stored culture, the first entry is selected.
            if (!foundCurrent)
            {
                _picker_idioma.SelectedIndex = 0;
            }

            // The handler is attached only after the initial selection, so setting SelectedIndex
            // above does not trigger a culture change.
            _picker_idioma.SelectedIndexChanged += async (sender, args) =>
            {
                var cultureName = _picker_idioma.SelectedItem.ToString();
                // Maps the chosen display name back to its culture code, the reverse of the
                // startup lookup.
                var cultureCode = Configuration.Language.cultureCodes[Configuration.Language.CultureFromName(cultureName)];
                Resx.CultureManager.SetCulture(Resx.CultureManager.ParseCultureCode(cultureCode));
                FormacionController.SetCulture(cultureCode);
                GalvaTorController.SetCulture(cultureCode);
                TellenexController.SetCulture(cultureCode);

                // Answering yes replaces MainPage with a new Master; otherwise only the current
                // Home, if there is one, is reset to the new code.
                if(await DisplayAlert("Reiniciar", "¿Desea reiniciar ahora la aplicación? Algunos textos no cambiarán hasta el reinicio", "Si", "No"))
                {
                    Application.Current.MainPage = new Master();
                }
                else
                {
                    Home.Current?.Reset(cultureCode);
                }
            };

            Mi_version_label.Text = "Nº de versión";
            Mi_version_label_resultado.Text = DependencyService.Get<IAppVersionAndBuild>().GetBuildNumber();

            Nombre_version_label.Text = "Nombre de versión";
            Nombre_version_label_resultado.Text = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();

            // Tellenex's section is always appended; the other modules' sections only with a
            // logged-in user.
            _stack.Children.Add(TellenexController.GetSettingsStack());

            if (FormacionController.IsLoggedIn())
            {
                _stack.Children.Add(FormacionController.GetSettingsStack(page));
            }

            if (GalvaTorController.IsLoggedIn())
            {
                _stack.Children.Add(Modulo_GalvaTor.GalvaTorController.GetSettingsStack(page));
            }
        }
    }
}
