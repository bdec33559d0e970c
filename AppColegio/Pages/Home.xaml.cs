/*
 * Hosts the home screens of three modules (Tellenex, Formacion, GalvaTor), rebuilding each one
 * into its own stack layout after its controller receives the current culture code. The
 * constructor builds all three modules and wires MessagingCenter handlers. These handlers turn
 * controller messages into Firebase topic changes, action sheets, phone or map intents and login
 * state. It may then show a promotional popup once. The login flags set by those handlers let
 * Reset rebuild the modules in the same login state, and the static Current exposes the most
 * recently built page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppColegio.Resx;
using AppColegio.Controllers;
using Modulo_Tellenex;
using Modulo_GalvaTor;
using Modulo_Formacion;

namespace AppColegio.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {


        /// <summary>
        /// Static, so it is shared by every Home instance. It becomes true only after a popup has
        /// actually been pushed, so a null popup leaves it false and the next Home that is built
        /// tries again.
        /// </summary>
        static bool publiHasBeenShowed = false;

        string culture_code = "es-ES";
        bool formacion_LoggedIn = false;
        bool galvaTor_LoggedIn = false;

        /// <summary>
        /// Assigned at the end of the constructor, so Current stays null until the first Home
        /// finishes building and then points to the most recent one.
        /// </summary>
        static Home current = null;
        public static Home Current
        {
            get { return current; }
        }


        public Home()
        {
            InitializeComponent();

            // Read before the Init calls below, because each of them passes culture_code to its
            // controller's SetCulture.
            culture_code = GalvaTorController.PreviousCulture();

            // On first load Tellenex starts in its public area, while Formacion and GalvaTor try to
            // log in.
            InitTellenex(false);
            InitTellenexMessaging();
            InitFormacion(true);
            InitFormacionMessaging();
            InitGalvaTor(true);
            InitGalvaTorMessaging();

            if (!publiHasBeenShowed)
            {
                // The popup is fetched off the UI thread. After a one-second delay, the push is
                // marshalled to the main thread, because navigation must run there.
                Task.Run(async () =>
                {
                    Page popup = await TellenexController.GetPubliPopUp();
                    await Task.Delay(1000);
                    if (popup != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Navigation.PushModalAsync(popup, true);
                            publiHasBeenShowed = true;
                        });
                    }
                });
            }

            current = this;
        }






        /// <summary>
        /// Tellenex is always rebuilt in its public area. The other two try to log in again only if
        /// they had logged in before.
        /// </summary>
        public void Reset()
        {
            InitTellenex(false);
            InitFormacion(formacion_LoggedIn);
            InitGalvaTor(galvaTor_LoggedIn);
        }


        public void Reset(string cultureCode)
        {
            // Stores the new code first, so the three rebuilds below pass it to each controller's
            // SetCulture.
            culture_code = cultureCode;
            InitTellenex(false);
            InitFormacion(formacion_LoggedIn);
            InitGalvaTor(galvaTor_LoggedIn);
        }






        /// <summary>
        /// SetCulture runs at once on the calling thread, while the stack rebuild is queued on the
        /// main thread. Clearing the stack first keeps exactly one module view in the container.
        /// </summary>
        internal void InitTellenex(bool privateArea)
        {
            TellenexController.SetCulture(culture_code);
            Device.BeginInvokeOnMainThread(() =>
            {
                _stack_tellenex.Children.Clear();
                _stack_tellenex.Children.Add(Modulo_Tellenex.TellenexController.GetHomeStack(privateArea));
            });

        }


        internal void InitGalvaTor(bool attempLogin)
        {
            GalvaTorController.SetCulture(culture_code);
            Device.BeginInvokeOnMainThread(() =>
            {
                _stack_galvator.Children.Clear();
                _stack_galvator.Children.Add(Modulo_GalvaTor.GalvaTorController.GetHomeStack(attempLogin));
            });

        }


        internal void InitFormacion(bool attempLogin)
        {
            FormacionController.SetCulture(culture_code);
            Device.BeginInvokeOnMainThread(() =>
            {
                _stack_formacion.Children.Clear();
                _stack_formacion.Children.Add(Modulo_Formacion.FormacionController.GetHomeStack(attempLogin));
                // Every Formacion rebuild, including those from Reset and logout, subscribes again
                // to the fixed topic "pruebas" through the platform Firebase service.
                IFirebaseServices fb = DependencyService.Get<IFirebaseServices>();
                fb.SubscribeTo("pruebas");
            });
        }



        /// <summary>
        /// MessagingCenter filters by sender type and message name, so these handlers fire only for
        /// messages sent by a TellenexController.
        /// </summary>
        internal void InitTellenexMessaging()
        {
            MessagingCenter.Subscribe<Modulo_Tellenex.TellenexController, string>(this, "FirebaseSubscribe", (sender, topic) =>
            {
                FirebaseController.Subscribe(topic);
            });
            MessagingCenter.Subscribe<Modulo_Tellenex.TellenexController, string>(this, "FirebaseUnsubscribe", (sender, topic) =>
            {
                FirebaseController.unsubscribe(topic);
            });
        }


        internal void InitGalvaTorMessaging()
        {

            // The message keys become the sheet's buttons and the values are their actions. An
            // action runs on the thread pool only when the returned text is one of the keys. For
            // example, with keys "Llamar" and "Mapa", tapping "Mapa" runs that key's value. A null
            // result, or a text that is not a key, runs nothing; the cancel label counts as such a
            // text unless a key equals it.
            MessagingCenter.Subscribe<GalvaTorController, Dictionary<string, Action>>(this, "DisplayActionSheet", async (sender, args) =>
            {
                string[] buttons = args.Keys.ToArray<string>();
                string action = await base.DisplayActionSheet("GalvaTor", AppResources.Cancelar, null, buttons);
                if (action != null && args.ContainsKey(action))
                {
                    await Task.Run(args[action]);
                }
            });

            MessagingCenter.Subscribe<GalvaTorController, string>(this, "CallIntent", (sender, tel) =>
            {
                IPlatformFunctions platformFunctions = DependencyService.Get<IPlatformFunctions>();
                platformFunctions.CallIntent(tel);
            });


            // Only the address is passed, so the place name keeps its default empty value.
            MessagingCenter.Subscribe<GalvaTorController, string>(this, "MapIntent", (sender, dir) =>
            {
                IPlatformFunctions platformFunctions = DependencyService.Get<IPlatformFunctions>();
                platformFunctions.MapIntent(dir);
            });

            // Rebuilds GalvaTor without a login attempt. galvaTor_LoggedIn is not changed here, so
            // it keeps whatever the last GalvaTorLoggedIn message set.
            MessagingCenter.Subscribe<GalvaTorController>(this, "CerrarSesion", (sender) =>
            {
                InitGalvaTor(false);
            });

            // Counts as logged in only when both "user" and "pass" are present and non-empty; a
            // missing key counts as "". On success Tellenex switches to its private area, and on
            // failure GalvaTor is rebuilt without a login attempt.
            MessagingCenter.Subscribe<GalvaTorController, Dictionary<string, string>>(this, "GalvaTorLoggedIn", (sender, args) =>
            {
                string user = args.ContainsKey("user") ? args["user"] : "";
                string pass = args.ContainsKey("pass") ? args["pass"] : "";
                galvaTor_LoggedIn = user != "" && pass != "";
                Device.BeginInvokeOnMainThread(() =>
                {
                    InitTellenex(galvaTor_LoggedIn);
                    if (!galvaTor_LoggedIn)
                    {
                        InitGalvaTor(galvaTor_LoggedIn);
                    }
                });
            });

            // Same forwarding as the Tellenex handlers. MessagingCenter keys on sender type, so
            // each controller needs its own subscription.
            MessagingCenter.Subscribe<GalvaTorController, string>(this, "FirebaseSubscribe", (sender, topic) =>
            {
                FirebaseController.Subscribe(topic);
            });

            MessagingCenter.Subscribe<GalvaTorController, string>(this, "FirebaseUnsubscribe", (sender, topic) =>
            {
                FirebaseController.unsubscribe(topic);
            });

        }


        internal void InitFormacionMessaging()
        {

            // The payload is ignored, so any such message sets the flag, and later Reset calls
            // rebuild Formacion with a login attempt.
            MessagingCenter.Subscribe<FormacionController, Dictionary<string, string>>(this, "FormacionLoggedIn", (sender, args) =>
            {
                formacion_LoggedIn = true;
            });

            // Works like the GalvaTor action-sheet handler, with "Formación" as the title.
            MessagingCenter.Subscribe<FormacionController, Dictionary<string, Action>>(this, "DisplayActionSheet", async (sender, args) =>
            {
                string[] buttons = args.Keys.ToArray<string>();
                string action = await base.DisplayActionSheet("Formación", AppResources.Cancelar, null, buttons);
                if (action!=null && args.ContainsKey(action))
                {
                    await Task.Run(args[action]);
                }
            });

            // Rebuilds Formacion without a login attempt, and formacion_LoggedIn keeps its value.
            MessagingCenter.Subscribe<FormacionController>(this, "CerrarSesion", (sender) =>
            {
                InitFormacion(false);
            });

            MessagingCenter.Subscribe<FormacionController, string>(this, "FirebaseSubscribe", (sender, topic) =>
            {
                FirebaseController.Subscribe(topic);
            });

            MessagingCenter.Subscribe<FormacionController, string>(this, "FirebaseUnsubscribe", (sender, topic) =>
            {
                FirebaseController.unsubscribe(topic);
            });

        }


    }
}
