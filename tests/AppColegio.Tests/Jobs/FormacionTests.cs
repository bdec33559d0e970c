/*
 * Exercises the Formación module through the Phone harness by signing in on its card as one user,
 * then checking listings, course detail, enrolment, Perfil, notifications, settings and topics
 * through the screen text and the account store. The helpers are shared by the tests. SignIn fills
 * the form and waits for a button that shows only after sign-in, Stored reads the account saved
 * under the module's service, Dots reads enrolment dot colours straight from the page, and Expand
 * turns a notification title into the index of its arrow. Every test starts with Start and then
 * SignIn, except the one that checks the form itself.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.OS;
using FormsPlugin.Iconize;
using Modulo_Formacion.Views;
using Xamarin.Auth;
using Xamarin.Forms;
using Xunit;

namespace AppColegio.Tests.Jobs
{
    // Formación (Modulo_Formacion): sign in, auto sign-in, listings, course detail and enrolment, Perfil,
    // notifications, settings, sign out, topics, and a push that opens a course.
    // The web services keep enrolments for the whole run: only course 203 gets enrolled here.
    public class FormacionTests : JobTest
    {
        /// <summary>
        /// Expected text of the signed-in card: the title and its options icon joined by two
        /// spaces, then each button's icon name on one line and its label on the next.
        /// </summary>
        const string Card = "Formación  fa-ellipsis-v\nfa-book\nCursos\nfa-graduation-cap\nMis cursos\nfa-user\nPerfil\nfa-book\nActivatie";

        string SignIn()
        {
            // Conectar#2 is the second Conectar on the home page, the one on this module's card.
            Run("tap Conectar#2", "type Usuario alumna", "type Contraseña alumna123", "tap Login");
            // WaitFor polls up to JobTest's 20-second limit for Activatie, a button the card shows
            // only once signed in.
            return WaitFor("Activatie");
        }

        /// <summary>
        /// The module's accounts are saved under its own service name; the result is null when the
        /// user has no saved account.
        /// </summary>
        static Account Stored(string user) => Stored("com.calvetix.tellenexformacion", user);

        /// <summary>The colours of the enrolment dots of the listing on screen, hidden ones left out.</summary>
        static Color[] Dots() => Looper.MainLooper.Send(() =>
        {
            // The flyout's Detail is a NavigationPage, so its CurrentPage is the listing on
            // screen; the casts throw if any other layout is showing.
            var page = ((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).CurrentPage;
            // Only NodoTarjeta children of _stackNodos count, and each contributes its
            // _tarjeta_status icon; Looper.MainLooper.Send runs the read on the main thread and
            // returns its result.
            return ((StackLayout)page.FindByName("_stackNodos")).Children.OfType<NodoTarjeta>()
                .Select(c => (IconImage)c.FindByName("_tarjeta_status")).Where(i => i.IsVisible).Select(i => i.IconColor).ToArray();
        });

        /// <summary>Taps the arrow of the notification with this title.</summary>
        string Expand(string title)
        {
            // The screen is read once so the title's position and the arrow count come from the
            // same snapshot.
            var screen = Phone.Screen;
            // Counts the [icon fa-angle-left] marks before the title: two arrows earlier mean this
            // notification's arrow is the third, so fa-angle-left#3 is tapped. If the title is
            // missing, IndexOf gives -1 and Substring throws.
            int before = Regex.Matches(screen.Substring(0, screen.IndexOf(title)), Regex.Escape("[icon fa-angle-left]")).Count;
            return Run("tap fa-angle-left#" + (before + 1));
        }

        [Fact]
        public void SignIn_ChecksTheForm_ThenShowsTheCard()
        {
            Start();
            Run("tap Conectar#2");
            // Pressing Login with both fields empty must show the form error.
            Assert.Contains("Error en el formulario", Run("tap Login"));
            Run("type Usuario alumna", "type Contraseña mala");
            // A wrong password gets a credentials error worded differently from the form error.
            Assert.Contains("El usuario y/o contraseña son incorrectos", Run("tap Login"));

            // Only the password is retyped before retrying, and the user field keeps what was
            // typed earlier.
            Run("type Contraseña alumna123", "tap Login");
            Assert.Contains(Card, WaitFor("Activatie"));
        }

        [Fact]
        public void AutoSignIn_AtStartWithTheLastAccount_UntilTurnedOffInAjustes()
        {
            Start();
            SignIn();
            // The second Start restores the statics as a new process would but keeps this test's
            // store directory, so the card must come back signed in from the saved account.
            Assert.Contains(Card, Start());

            var ajustes = Run("menu", "tap Ajustes");
            // Both switches are on right after sign-in.
            Assert.Contains("Formación\nIniciar automáticamente  [switch on]\nPush notificaciones  [switch on]", ajustes);
            Run("tap Iniciar automáticamente", "tap Push notificaciones");
            // Turning Push notificaciones off is saved on the account as the string False.
            Assert.Equal("False", Stored("alumna").Properties["Push"]);
            // With auto sign-in off, the next start shows Conectar instead of the card.
            Assert.Contains("Formación\n[Conectar]", Start());
        }

        [Fact]
        public void AutoSignIn_Failing_ShowsConectarAndClearsTheStoredToken()
        {
            Start();
            SignIn();
            // The shared check runs two failing starts: an offline one, which must blank the
            // stored token, then one with the password removed from the saved account.
            AssertFailedAutoSignInShowsConectar("Formación", "com.calvetix.tellenexformacion", "alumna");
        }

        [Fact]
        public void Listings_CursosAndMisCursosShowTheEnrolment_ActivatieOpensTheBrowser()
        {
            Start();
            SignIn();
            // An enrolment mark shows as an fa-circle after a title; a course without one ends at
            // its title, and appending a newline lets that match also succeed at the very end of
            // the screen.
            var cursos = Run("tap Cursos");
            Assert.Contains("Primeros auxilios en el entorno escolar  [icon fa-circle]", cursos);
            Assert.Contains("Competencia digital docente: nivel B1  [icon fa-circle]", cursos);
            Assert.Contains("[image icon.png]  Inglés para docentes (B2)\n", cursos + "\n");
            // A tap on a card's image opens its course once.
            Run("tap icon.png");
            Assert.Contains("# Cursos", Run("back"));

            var mis = Run("back", "tap Mis cursos");
            Assert.Contains("# Mis cursos", mis);
            // Mis cursos lists only the user's courses, so the Inglés course must not appear.
            Assert.DoesNotContain("Inglés", mis);
            // Dots leaves hidden dots out, so Take(2) takes the first two dots actually shown, and
            // their colours must come in this order.
            Assert.Equal(new[] { Color.FromHex("00cc66"), Color.FromHex("ffcc66") }, Dots().Take(2));

            // Activatie shows its own items, and tapping one opens the external browser rather
            // than a page in the app, as the log line shows.
            Assert.Contains("# Activatie\n[image icon.png]  Oratoria para docentes", Run("back", "tap Activatie"));
            Run("tap Gamificación en el aula");
            Assert.Contains("[browser] https://www.cursos.example/web/curso.php?id=A-501", Phone.Log);

            // Offline makes every request fail, so the listing must show Error under its heading
            // instead of cards.
            Assert.Contains("# Cursos\nError", Offline(() => Run("back", "tap Cursos")));
        }

        [Fact]
        public void CourseDetail_ShowsFieldsAndPrices_OpensItsHtml_AndEnrols()
        {
            Start();
            SignIn();
            var detalle = Run("tap Cursos", "tap Primeros auxilios en el entorno escolar");
            // The tab headers and the first field are matched as one block, so their order is
            // checked as well.
            Assert.Contains("[ Información ]\n[ Objetivos ]\n[ Programa ]\n[ Requisitos ]\nTítulo del curso\nPrimeros auxilios en el entorno escolar", detalle);
            Assert.Contains("Modalidad\nPresencial\nLugar de celebración\nSede del colegio, aula 2\nHoras lectivas\n20", detalle);
            // Start and end dates are shown in Spanish long form with the weekday first.
            Assert.Contains("Fecha inicio\nlunes 11 de enero de 2027\nFecha fin\nviernes 29 de enero de 2027", detalle);
            // Each price line shows the amount and who pays it; this course's Estado reads
            // Inscrito.
            Assert.Contains("Lista de precios\n30  Colegiados\n60  No colegiados\nEstado\nInscrito", detalle);
            // Programa switches the tab and shows the course programme.
            Assert.Contains("Atragantamiento.", Run("tap Programa"));

            var taller = Run("back", "back", "tap Educación emocional en el aula");
            // This course ends with the Inscripción button under its single price.
            Assert.Contains("15  Inscripción general\n[  Inscripción  ]", taller);
            // After the tap, the page must end with Confirmado where the button was.
            Assert.EndsWith("Inscripción general\nConfirmado", Run("tap Inscripción"));
            // Once enrolled, the course shows in Mis cursos.
            Assert.Contains("Educación emocional en el aula", Run("back", "back", "tap Mis cursos"));
            // The same detail opened offline shows Error under its first tab.
            Assert.Contains("# Información\nError", Offline(() => Run("tap Educación emocional en el aula")));
        }

        [Fact]
        public void Perfil_ShowsTheUsersData()
        {
            Start();
            SignIn();
            // Each profile field shows its label on one line and its value on the next.
            var perfil = Run("tap Perfil");
            Assert.Contains("[image https://profiles.example/images/user.png]\nNombre\nLucía Ejemplo Gómez", perfil);
            Assert.Contains("Email\nlucia.ejemplo@correo.example\nTeléfono\n600 000 111", perfil);
            Assert.Contains("Población\nVillaejemplo\nProvincia\nBadajoz", perfil);
        }

        [Fact]
        public void Notifications_ExpandAndOpenTheCourseTheNodeAndTheMessage()
        {
            Start();
            SignIn();
            var lista = Run("menu", "tap Notificaciones");
            // Each notification shows its title with its timestamp on the next line.
            Assert.Contains("Plazas disponibles: Educación emocional en el aula\n12/12/2026 10:15", lista);
            // Recordatorio de pago must not be listed.
            Assert.DoesNotContain("Recordatorio de pago", lista);

            // An expanded notification shows its message and an action button; the three
            // notifications checked here give Ir a curso, Más información and Ver Detalles.
            Assert.Contains("Quedan plazas libres en el taller de educación emocional.\n[ Ir a curso ]", Expand("Plazas disponibles"));
            Assert.Contains("Título del curso\nEducación emocional en el aula", Run("tap Ir a curso"));

            Run("back");
            // Expand runs after back, so Phone.Screen holds the list again when the arrow is
            // counted.
            Expand("Nueva circular publicada");
            Assert.Contains("Circular 12/2026: salida al museo de ciencias", Run("tap Más información"));

            Run("back");
            Assert.Contains("Tu opinión nos ayuda a mejorar.\n[ Ver Detalles ]", Expand("Cuestionario de satisfacción"));
            Assert.Contains("respondas al cuestionario de satisfacción", Run("tap Ver Detalles"));
        }

        [Fact]
        public void Settings_ForgetAccount_AfterItsConfirmation()
        {
            Start();
            SignIn();
            Run("menu", "tap Ajustes");
            // The confirmation names the account that is about to be forgotten.
            Assert.Contains("[alert] Eliminar cuenta: ¿Estas seguro? \"alumna\"", Run("tap Olvidar cuenta"));
            Run("answer Cancelar");
            // Cancelar must leave the saved account in place.
            Assert.NotNull(Stored("alumna"));

            Run("tap Olvidar cuenta", "answer Aceptar");
            // Aceptar removes the account from the store.
            Assert.Null(Stored("alumna"));
            // With no saved account, the module's switches no longer show in Ajustes.
            Assert.DoesNotContain("Iniciar automáticamente", Run("menu", "tap Ajustes"));
            // The sign-in form then opens with both fields empty.
            Assert.Contains("[entry Usuario: ]\n[entry Contraseña: ]", Run("menu", "tap Inicio", "tap Conectar#2"));
        }

        [Fact]
        public void SignOut_FromTheOptionsSheet()
        {
            Start();
            SignIn();
            // The options icon opens a sheet titled with the module's name that offers its two
            // actions.
            Assert.Contains("[sheet] Formación\n  [Cerrar sesión] [Cancelar]", Run("tap fa-ellipsis-v"));
            var home = Run("answer Cerrar sesión");
            Assert.Contains("Formación\n[Conectar]", home);
            Assert.DoesNotContain("Activatie", home);
        }

        [Fact]
        public void Topics_AfterSignIn_GeneralUserSchoolAndEachCourse()
        {
            Start();
            SignIn();
            // Each entry is cut after the 18-character "[topic] subscribe " prefix, and entries
            // before general are skipped so the topics subscribed at app start drop out.
            var subscribed = Phone.Log.Where(l => l.StartsWith("[topic] subscribe ")).Select(l => l.Substring(18))
                .SkipWhile(t => t != "general").ToList();
            // The order is checked as well: general, then the user's topic, the school's and one
            // per course; Take(5) ignores any later entries.
            Assert.Equal(new[] { "general", "usuario_7", "colegio_3", "curso_201", "curso_202" }, subscribed.Take(5));
        }

        [Fact]
        public void OpenFromNotification_WithIdC_OpensTheCourse()
        {
            Start();
            SignIn();
            // Starting again after sign-in gives the launch extra a module that signs back in from
            // the saved account; idC carries the course id.
            Start(false, "idC=201");
            // Waiting for Inscrito lets the course detail finish loading before its title is
            // checked.
            Assert.Contains("Título del curso\nPrimeros auxilios en el entorno escolar", WaitFor("Inscrito"));
        }
    }
}
