using System.Collections.Generic;
using AppColegio.Pages;
using Modulo_Formacion;
using Xamarin.Forms;

namespace AppColegio
{
    /// <summary>
    /// Shows the side menu with Home. Started from a tapped notification, it then opens what the
    /// push points at, as NotificacionFrame's buttons do.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            MainPage = new Master();
        }

        public App(Dictionary<string, string> data) : this()
        {
            OpenPush(data);
        }

        async void OpenPush(Dictionary<string, string> data)
        {
            // Extras that are not strings arrive with a null value, which counts as missing.
            string Get(string key) => data.ContainsKey(key) && data[key] != null ? data[key] : "";

            if (Get("node") != "")
            {
                await Master.CurrentNavigation.PushAsync(await Modulo_Tellenex.TellenexController.GetNodePage(Get("node")));
            }
            else if (Get("idC") != "" || Get("idP") != "")
            {
                // The course needs Formación's session: on a cold start it opens once the auto
                // sign-in has one.
                void OpenCourse() => Master.CurrentNavigation.PushAsync(new Modulo_Formacion.Pages.NodoPage(Get("idP"), Get("idC")));
                if (FormacionController.IsLoggedIn())
                {
                    OpenCourse();
                }
                else
                {
                    MessagingCenter.Subscribe<FormacionController, Dictionary<string, string>>(this, "FormacionLoggedIn", (sender, args) =>
                    {
                        MessagingCenter.Unsubscribe<FormacionController, Dictionary<string, string>>(this, "FormacionLoggedIn");
                        Device.BeginInvokeOnMainThread(OpenCourse);
                    });
                }
            }
            else if (Get("idN") != "")
            {
                await Master.CurrentNavigation.PushAsync(new Modulo_Tellenex.Pages.NodoViewer(Get("idN")));
            }
        }
    }
}
