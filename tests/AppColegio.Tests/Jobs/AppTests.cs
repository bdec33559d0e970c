/*
 * Drives the whole app from launch through the Phone harness inherited from JobTest, asserting on
 * the text each screen returns and on Phone.Log, where notifications, topic subscriptions and
 * started activities are recorded. Every test calls Start first, which restores the app's statics
 * and launches it, then feeds commands to Run or WaitFor and checks the text they return.
 */
using System.Linq;
using Xunit;

namespace AppColegio.Tests.Jobs
{
    // The shared app (AppColegio) on the Android head (AppColegio.Droid): start, push, topics, side menu, Ajustes, dial and map.
    public class AppTests : JobTest
    {
        [Fact]
        public void Start_ShowsPublicityOnce_ThenHomeCardsAndSideMenu()
        {
            // publicity: true makes Start mark the pop-up as not yet shown, so this launch shows
            // it, and WaitFor blocks until its text appears.
            Start(publicity: true);
            WaitFor("Mercadillo solidario");
            // Closing the pop-up with its fa-times icon must leave the three home cards on screen
            // and none of the pop-up text.
            var home = Run("tap fa-times");
            Assert.Contains("Gabinete Técnico", home);
            Assert.Contains("GalvaTor", home);
            Assert.Contains("Formación", home);
            Assert.DoesNotContain("Mercadillo", home);

            // menu opens the side menu, whose entries are then checked as plain text of the
            // returned screen.
            var menu = Run("menu");
            Assert.Contains("Inicio", menu);
            Assert.Contains("Notificaciones", menu);
            Assert.Contains("Ajustes", menu);
        }

        /// <summary>
        /// Each row pairs a launch extra, as a notification would carry it, with the title of the
        /// page it must open; both the node= and idN= keys are covered.
        /// </summary>
        [Theory]
        [InlineData("node=1002", "Festival de invierno")]
        [InlineData("idN=1003", "Nuevo horario de la biblioteca")]
        public void OpenFromNotification_OpensWhatThePushPointsAt(string extra, string title)
        {
            // Start hands the extra to Phone.Launch as an app opened from a notification, with the
            // pop-up kept off so it cannot cover the page.
            Start(false, extra);
            Assert.Contains(title, WaitFor(title));
        }

        [Fact]
        public void PushMessage_BecomesNotification_WhoseTapOpensTheNode()
        {
            Start();
            // push delivers a message whose key=value pairs become its data, title and body; the
            // logged notification must keep node=1002 so that its tap can use it.
            Run("push node=1002 Title=Aviso Body=Ensayo");
            Assert.Contains(Phone.Log, line => line.StartsWith("[notification] Aviso: Ensayo") && line.Contains("node=1002"));

            // open taps the latest notification shown.
            Run("open");
            WaitFor("Festival de invierno");

            // A second message before the first is tapped: the tap opens the second.
            Run("push node=1002 Title=Aviso Body=Ensayo", "push idN=1003 Title=Horario Body=Biblioteca", "open");
            WaitFor("Nuevo horario de la biblioteca");
        }

        [Fact]
        public void TopicSubscriptions_ReachFirebaseMessaging()
        {
            // Phone is created for each test, so these log entries can only come from this launch.
            Start();
            foreach (var topic in new[] { "noticias", "mensajes", "pruebas" })
                Assert.Contains("[topic] subscribe " + topic, Phone.Log);
        }

        [Fact]
        public void Ajustes_ShowsVersion_AndAsksToRestartOnLanguageChange()
        {
            Start();
            // The version code and name are each matched with the line breaks around them, so a
            // label is checked together with its value.
            var ajustes = Run("menu", "tap Ajustes");
            Assert.Contains("Nº de versión\n1\n", ajustes);
            Assert.Contains("Nombre de versión\n1.0\n", ajustes);

            // pick chooses a language in the picker, and a prompt offering to restart must follow.
            Assert.Contains("Reiniciar", Run("pick Euskera"));
            // Answering No keeps Ajustes on screen with the picker showing the new choice.
            Assert.Contains("[picker: Euskera]", Run("answer No"));
            // With nobody signed in, the modules' cards are rebuilt in the chosen language.
            Assert.Equal("eu-ES", Modulo_GalvaTor.GalvaTorController.GetCultureCode());
            Assert.Equal("eu-ES", Modulo_Formacion.FormacionController.GetCultureCode());

            // Switching back and answering Si restarts to the home page, so no picker is left on
            // screen.
            Run("pick Castellano");
            var restarted = Run("answer Si");
            Assert.Contains("Gabinete Técnico", restarted);
            Assert.DoesNotContain("[picker", restarted);
        }

        [Fact]
        public void SideMenu_InicioReturnsHome()
        {
            Start();
            // Reaching Ajustes is confirmed by its picker before Inicio is tapped.
            Assert.Contains("[picker", Run("menu", "tap Ajustes"));
            Assert.Contains("Gabinete Técnico", Run("menu", "tap Inicio"));
        }

        [Fact]
        public void Contacto_DialsAndOpensTheMap()
        {
            Start();
            // The #n suffix selects the nth match of a label or icon that shows more than once;
            // here #1 selects the first office's phone and map icons.
            Run("menu", "tap Contacto", "tap fa-phone#1", "tap fa-location-arrow#1");
            Assert.Contains("[activity] android.intent.action.DIAL tel:927000001", Phone.Log);
            // The map intent is matched by its prefix and by the address in its query, where
            // spaces are encoded as +, rather than by the whole log line.
            Assert.Contains(Phone.Log, line => line.StartsWith("[activity] android.intent.action.VIEW geo:0,0?q=") && line.Contains("Calle+Mayor+1"));
        }
    }
}
