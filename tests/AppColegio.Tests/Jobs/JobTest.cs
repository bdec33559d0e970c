using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using Screen;
using Xamarin.Auth;
using Xunit;

namespace AppColegio.Tests.Jobs
{
    /// <summary>
    /// The app as a person starts it: the web-service stand-in in this process, an empty account
    /// store, the app's static state as a new process has it, and MainActivity launched on the
    /// screen and touch stand-in.
    /// </summary>
    public abstract class JobTest : IDisposable
    {
        static readonly Uri proxy = StartWebServices();
        static List<(FieldInfo Field, object Value)> firstStatics;

        /// <summary>Runs as this assembly loads, before any test has touched the app's statics.</summary>
        [ModuleInitializer]
        internal static void ReadFirstStatics() => firstStatics = ReadStatics();

        protected readonly Phone Phone = new Phone();
        readonly string store = Path.Combine(Path.GetTempPath(), "AppColegio.Tests." + Guid.NewGuid().ToString("N"));

        protected JobTest()
        {
            Directory.CreateDirectory(store);
            Environment.SetEnvironmentVariable("XAMARIN_AUTH_STORE_DIR", store);
            // A new device: no topic subscribed yet.
            var topics = typeof(Firebase.Messaging.FirebaseMessaging).GetField("topics", BindingFlags.NonPublic | BindingFlags.Instance);
            ((ISet<string>)topics.GetValue(Firebase.Messaging.FirebaseMessaging.Instance)).Clear();
        }

        /// <summary>
        /// Launches the app in what stands for a new process (the app's statics as they first
        /// were); the publicity pop-up counts as already shown unless asked for.
        /// </summary>
        protected string Start(bool publicity = false, params string[] extras)
        {
            foreach (var (field, value) in firstStatics)
                field.SetValue(null, value);
            typeof(Pages.Home).GetField("publiHasBeenShowed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, !publicity);
            return Phone.Launch(extras);
        }

        protected string WaitFor(string text) => Phone.WaitFor(text, TimeSpan.FromSeconds(20));

        /// <summary>Signs in on GalvaTor's card as the member in the data; returns the screen once the card and Tellenex's private buttons show.</summary>
        protected string SignInToGalvaTor()
        {
            Run("tap Conectar#1", "type Usuario colegiado", "type Contraseña colegiado123", "tap Login");
            WaitFor("Descargas");
            return WaitFor("Económico");
        }

        /// <summary>Taps through the steps and returns the last screen.</summary>
        protected string Run(params string[] commands) => commands.Aggregate("", (screen, command) => Phone.Run(command));

        /// <summary>Runs the steps with the network down (every request refused), then brings it back.</summary>
        protected T Offline<T>(Func<T> steps)
        {
            var proxy = HttpClient.DefaultProxy;
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
            try
            {
                return steps();
            }
            finally
            {
                HttpClient.DefaultProxy = proxy;
            }
        }

        /// <summary>The account stored for the user in the service, or null.</summary>
        protected static Account Stored(string service, string user) =>
            AccountStore.Create().FindAccountsForService(service).FirstOrDefault(a => a.Username == user);

        /// <summary>
        /// A start whose auto sign-in fails, with the network down and then with the account
        /// stored without its password, shows the module's Conectar and leaves no old token stored.
        /// </summary>
        protected void AssertFailedAutoSignInShowsConectar(string module, string service, string user)
        {
            Assert.Contains(module + "\n[Conectar]", Offline(() => Start()));
            Assert.Equal("", Stored(service, user).Properties["Token"]);

            var sinClave = Stored(service, user);
            sinClave.Properties.Remove("Password");
            AccountStore.Create().Save(sinClave, service);
            Assert.Contains(module + "\n[Conectar]", Start());
        }

        static Uri StartWebServices()
        {
            var uri = WebServices.Server.Start();
            HttpClient.DefaultProxy = new WebProxy(uri);
            return uri;
        }

        static List<(FieldInfo, object)> ReadStatics()
        {
            var assemblies = new[] { typeof(App), typeof(Modulo_Tellenex.TellenexController), typeof(Modulo_Formacion.FormacionController), typeof(Modulo_GalvaTor.GalvaTorController) }.Select(t => t.Assembly);
            return assemblies.SelectMany(a => a.GetTypes())
                .Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .Select(f => (f, f.GetValue(null)))
                .ToList();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XAMARIN_AUTH_STORE_DIR", null);
            Directory.Delete(store, true);
        }
    }
}
