/*
 * Exercises the GalvaTor module through the Phone harness: the member signs in on its card, then
 * the tests check the side-menu profile, portal pages opened through a redirect token, the contact
 * mail sent through the web services, the account settings and signing out. Most tests sign in
 * with JobTest's SignInToGalvaTor. The form test signs in by hand and uses TapAndCatch to see the
 * short-lived confirmation. Stored reads the account saved under this module's service, which
 * holds the token checked by the portal test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xunit;

namespace AppColegio.Tests.Jobs
{
    // GalvaTor (Modulo_GalvaTor): sign in, auto sign-in, portal pages, Mis datos, El Colegio, Contacto's mail,
    // settings and sign out.
    public class GalvaTorTests : JobTest
    {
        /// <summary>
        /// Expected text of the signed-in card: the title and its options icon, then each button's
        /// icon name on one line and its label on the next.
        /// </summary>
        const string Card = "GalvaTor  fa-ellipsis-v\nfa-home\nInicio\nfa-eur\nEconómico";

        /// <summary>Taps and returns the screen that shows the text before the app moves on.</summary>
        string TapAndCatch(string command, string text)
        {
            // The command runs on a pool thread so WaitFor can catch the text while the command is
            // still running.
            var tap = Task.Run(() => Phone.Run(command));
            var screen = WaitFor(text);
            // Waiting for the task afterwards rethrows any failure from the tap and keeps the next
            // command from overlapping it.
            tap.Wait();
            return screen;
        }

        static Account Stored(string user) => Stored("com.calvetix.galvatorcc", user);

        [Fact]
        public void SignIn_ChecksTheForm_ThenOpensCardMenuTellenexAndTopic()
        {
            Start();
            // Conectar#1 is the first Conectar on the home page, the one on this module's card.
            Run("tap Conectar#1");
            Assert.Contains("Error en el formulario", Run("tap Login"));
            Run("type Usuario colegiado", "type Contraseña mala");
            // This credentials error is worded differently from Formación's.
            Assert.Contains("El usuario y/o la contraseña no son correctos", Run("tap Login"));

            Run("type Contraseña colegiado123");
            // Sesión iniciada shows with a check icon before the app moves on, so it is caught
            // during the tap.
            Assert.Contains("fa-check", TapAndCatch("tap Login", "Sesión iniciada"));
            var home = WaitFor("Económico");
            Assert.Contains(Card, home);
            Assert.Contains("Descargas", home);
            // Signing in also subscribes the member's own topic.
            Assert.Contains("[topic] subscribe colegiado_1234", Phone.Log);

            var menu = Run("menu");
            // The side menu's header shows the member's photo, name and number, one per line.
            Assert.Contains("[image https://colegio.example/images/colegiados/1234.png]\nMarta Ejemplo Ruiz\n1234", menu);
            Assert.Contains("fa-user  Mis datos", menu);
        }

        [Fact]
        public void AutoSignIn_AtStartWithTheLastAccount()
        {
            Start();
            SignInToGalvaTor();
            // The second Start keeps this test's account store, so the card comes back signed in.
            Assert.Contains(Card, Start());
            // The two failing auto sign-ins, one offline and one without the password, must both
            // show Conectar.
            AssertFailedAutoSignInShowsConectar("GalvaTor", "com.calvetix.galvatorcc", "colegiado");
        }

        [Fact]
        public void PortalPages_OpenTheRedirectAddressWithAFreshToken()
        {
            Start();
            SignInToGalvaTor();
            // This token was stored at sign-in and is compared below with the one in the page's
            // address.
            var token = Stored("colegiado").Properties["Token"];
            var inicio = Run("tap Inicio");
            Assert.Contains("Portal del colegiado", inicio);
            // The page shows a web view of the redirect address, and the token is captured from
            // it; if there is no match, Assert.True reports the whole screen.
            var fresh = Regex.Match(inicio, @"\[web https://colegio\.example/application/redireccion\?token=(\w+)&url=login/home\]");
            Assert.True(fresh.Success, inicio);
            // The address's token differs from the stored one, so the page got a new token instead
            // of reusing it.
            Assert.NotEqual(token, fresh.Groups[1].Value);

            Run("back");
            var economico = Run("tap Económico");
            // Only the url part of the address is fixed here; the token can be any run of word
            // characters.
            Assert.Matches(@"\[web https://colegio\.example/application/redireccion\?token=\w+&url=economico/historico\]", economico);
            Assert.Contains("Histórico económico", economico);
        }

        [Fact]
        public void MisDatos_FromTheSideMenuAndFromThePhoto()
        {
            Start();
            SignInToGalvaTor();
            var datos = Run("menu", "tap Mis datos");
            Assert.Contains("# Mis datos", datos);
            Assert.Contains("Marta Ejemplo Ruiz\nNúmero de colegiado\n1234\nEmail\nmarta.ejemplo@correo.example", datos);

            Run("back");
            // Tapping the photo in the side menu opens the member's data too.
            Assert.Contains("Situación colegial\nEjerciente", Run("menu", "tap 1234.png"));
        }

        [Fact]
        public void ElColegio_ShowsItsTwoTabs()
        {
            Start();
            // El Colegio opens without signing in, and its page has two tabs.
            var colegio = Run("menu", "tap El Colegio");
            Assert.Contains("[tab El Colegio]  [tab Sede]", colegio);
            Assert.Contains("Asesoría jurídica y laboral", colegio);
            Assert.Contains("Calle del Ejemplo 10", Run("tap Sede"));
        }

        [Fact]
        public void Contacto_ShowsTheOffices_AndSendsMailThroughTheWebService()
        {
            Start();
            SignInToGalvaTor();
            var contacto = Run("menu", "tap Contacto");
            Assert.Contains("Calle Mayor 1, 10001 Cáceres", contacto);
            // The phone numbers are paired with a dash, two per line.
            Assert.Contains("927000001 - 927000002\n927000003 - 927000004", contacto);
            Assert.Contains("Lunes a viernes de 9:00 a 14:00\nMartes y jueves de 16:00 a 19:00", contacto);
            Assert.Contains("Plaza Mayor 2, 10600 Plasencia", contacto);

            // A unique body lets this message's line be found in the outbox among lines written by
            // other tests in the run.
            var body = "Consulta " + Guid.NewGuid().ToString("N");
            Run("tap fa-envelope", "type Email yo@correo.example", "type Mensaje " + body);
            // The fa-check confirmation shows before the app moves on, so it is caught during the
            // tap; the page then returns to Contacto.
            TapAndCatch("tap Enviar", "fa-check");
            Assert.Contains("# Contacto", WaitFor("Dónde estamos"));
            // Single fails unless exactly one outbox line contains the body.
            var sent = File.ReadAllLines(WebServices.Server.OutboxFile).Single(line => line.Contains(body));
            // The sent JSON carries the signed-in member's name and number along with the typed
            // email.
            Assert.Contains("\"nombrecol\":\"Marta Ejemplo Ruiz\",\"codcol\":\"1234\",\"email\":\"yo@correo.example\"", sent);

            Run("tap fa-envelope");
            // A second form sent without typing anything shows Error next to Cancelar.
            Assert.Contains("[Cancelar]  Error", Run("tap Enviar"));
        }

        [Fact]
        public void Settings_AutoSignInAndPush_AreKeptOnTheAccount()
        {
            Start();
            SignInToGalvaTor();
            var ajustes = Run("menu", "tap Ajustes");
            // The settings section's title is spelled galvaTor, with a lower-case g.
            Assert.Contains("galvaTor\nIniciar automáticamente  [switch on]\nNotificaciones push  [switch on]", ajustes);
            // Leaving Ajustes and opening it again checks that the switches were kept and not just
            // flipped on screen.
            Run("tap Iniciar automáticamente", "tap Notificaciones push", "menu", "tap Inicio");
            Assert.Contains("Iniciar automáticamente  [switch off]\nNotificaciones push  [switch off]", Run("menu", "tap Ajustes"));

            // With auto sign-in off, the next start shows Conectar.
            Assert.Contains("GalvaTor\n[Conectar]", Start());
        }

        [Fact]
        public void Settings_ForgetAccount_AfterItsConfirmation()
        {
            Start();
            SignInToGalvaTor();
            Run("menu", "tap Ajustes");
            // The confirmation names the account; this module's text writes Estás with an accent.
            Assert.Contains("[alert] Eliminar cuenta: ¿Estás seguro? \"colegiado\"", Run("tap Olvidar cuenta"));
            Run("answer Cancelar");
            Assert.NotNull(Stored("colegiado"));

            Run("tap Olvidar cuenta", "answer Aceptar");
            Assert.Null(Stored("colegiado"));
            // Once the account is forgotten, the module's section no longer shows in Ajustes.
            Assert.DoesNotContain("galvaTor", Run("menu", "tap Ajustes"));
            Assert.Contains("[entry Usuario: ]\n[entry Contraseña: ]", Run("menu", "tap Inicio", "tap Conectar#1"));
        }

        [Fact]
        public void SignOut_FromTheOptionsSheet()
        {
            Start();
            SignInToGalvaTor();
            Assert.Contains("[sheet] GalvaTor\n  [Cerrar sesión] [Cancelar]", Run("tap fa-ellipsis-v"));
            var home = Run("answer Cerrar sesión");
            Assert.Contains("GalvaTor\n[Conectar]", home);
            // Signing out hides the private Descargas button but keeps the public Novedades.
            Assert.DoesNotContain("Descargas", home);
            Assert.Contains("Novedades", home);
        }
    }
}
