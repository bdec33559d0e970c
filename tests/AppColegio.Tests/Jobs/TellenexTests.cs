/*
 * Exercises the Tellenex module's listings and pages through the Phone harness, mostly from the
 * buttons on its home card, whose private buttons show only after signing in on GalvaTor. OnPage
 * reads the page on screen on the main thread. The tests use it to inspect a web view's HTML and
 * to push pages that the card does not offer. Push settings are checked against the account saved
 * under this module's service, which Guardado reads as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Modulo_Tellenex.Models;
using Modulo_Tellenex.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace AppColegio.Tests.Jobs
{
    // Tellenex (Modulo_Tellenex): the home card, listings, folders, node viewer, calendar and push settings.
    public class TellenexTests : JobTest
    {
        /// <summary>
        /// These six buttons stay hidden until a GalvaTor sign-in; together with the three public
        /// ones they make the card's nine.
        /// </summary>
        static readonly string[] privados = { "Bolsa de Trabajo", "Circulares", "Normativa", "Agenda", "Software", "Descargas" };

        /// <summary>Reads the page on screen (the detail's top page) on the main thread.</summary>
        static T OnPage<T>(Func<Page, T> read) =>
            Looper.MainLooper.Send(() => read(((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).CurrentPage));

        [Fact]
        public void HomeCard_ShowsPublicButtons_ThenAllNineAfterGalvaTorSignIn()
        {
            var home = Start();
            Assert.Contains("Novedades", home);
            Assert.Contains("Consultas", home);
            Assert.Contains("Enlaces", home);
            // Assert.All checks each private label on its own, so a failure names the button that
            // showed.
            Assert.All(privados, b => Assert.DoesNotContain(b, home));

            SignInToGalvaTor();
            // Phone.Screen is read after SignInToGalvaTor has already waited for the buttons.
            Assert.All(privados, b => Assert.Contains(b, Phone.Screen));
        }

        [Fact]
        public void CategoryListing_ShowsDateTitleCards_AndNadaParaMostrarWhenEmpty()
        {
            Start();
            // Offline, the listing shows the empty message instead of an error.
            Assert.Contains("No hay Nada para mostrar aqui", Offline(() => Run("tap Enlaces")));
            // Going back and tapping again with the network up loads the list.
            Run("back", "tap Enlaces");
            var listado = WaitFor("Calendario escolar oficial");
            // Each card shows the day, month name and year on separate lines before its title,
            // with the later item first.
            Assert.Contains("# Enlaces\n03\nseptiembre\n2026\nPlataforma de tareas en línea\n01\nseptiembre\n2026\nCalendario escolar oficial", listado);

            Run("back");
            SignInToGalvaTor();
            Run("tap Software");
            // An empty answer with the network up shows the same empty message.
            Assert.Contains("No hay Nada para mostrar aqui", WaitFor("Nada para mostrar"));
        }

        [Fact]
        public void SearchListing_Novedades_ShowsTheNodesFound()
        {
            Start();
            Run("tap Novedades");
            var listado = WaitFor("Jornada de puertas abiertas");
            Assert.Contains("Abierto el plazo de inscripción", listado);
            Assert.Contains("Festival de invierno: ensayo general", listado);
            Assert.Contains("Nuevo horario de la biblioteca", listado);
            // Nodes that the search does not return must be absent from the list.
            Assert.DoesNotContain("liga escolar", listado);
        }

        [Fact]
        public void Folders_ListSubfoldersFirst_AndASubfolderOpensDeeper()
        {
            Start();
            Run("tap Consultas");
            // Subfolders show before the category's own items.
            Assert.Contains("# Consultas\nfa-folder  Matrícula\nfa-folder  Becas y ayudas\n01\nseptiembre\n2026\nHorario de atención de la secretaría", WaitFor("Horario de atención"));

            Run("tap Matrícula");
            // A subfolder also lists its own subfolders first.
            Assert.Contains("# Matrícula\nfa-folder  Plazos y documentación\n15\njunio\n2026\n¿Cómo se formaliza la matrícula?", WaitFor("formaliza"));
        }

        [Fact]
        public void NodeViewer_ShowsCleanedHtml_AndHttpLinksAndUrlNodesOpenTheBrowser()
        {
            Start();
            Run("tap Novedades");
            WaitFor("Nuevo horario");
            Run("tap Nuevo horario de la biblioteca");
            WaitFor("Recuerda devolver los libros");
            // The HTML is read from the WebView's renderer rather than from the screen text, so
            // the check sees exactly what the page was given.
            var html = OnPage(page => WebViewRenderer.Of((WebView)((ContentPage)page).Content).Html);
            Assert.Contains("A partir del lunes la biblioteca abrirá", html);
            // Scripts, inline styles, event handlers, javascript: links, srcdoc and data:text/html
            // must all be gone from the shown HTML.
            Assert.DoesNotContain("<script", html);
            Assert.DoesNotContain("style=", html);
            Assert.DoesNotContain("onclick", html);
            Assert.DoesNotContain("javascript:", html);
            Assert.DoesNotContain("srcdoc", html);
            Assert.DoesNotContain("data:text/html", html);

            Run("tap Página de la biblioteca");
            // A link inside the HTML opens the external browser.
            Assert.Contains("[browser] https://www.colegio.example/biblioteca", Phone.Log);

            Run("back", "back", "tap Enlaces");
            WaitFor("Calendario escolar oficial");
            Run("tap Calendario escolar oficial");
            // A node that is only an address opens the browser instead of the viewer.
            Assert.Contains("[browser] https://www.colegio.example/calendario-escolar", Phone.Log);
        }

        [Fact]
        public void AgendaListing_ShowsTheAgendaItemsInDateOrder()
        {
            Start();
            SignInToGalvaTor();
            Run("tap Agenda");
            var listado = WaitFor("Vuelta a las clases");
            Assert.Contains("# Agenda", listado);
            // Order is checked by position on screen, with the earlier item first in both pairs.
            Assert.True(listado.IndexOf("Excursión de otoño") < listado.IndexOf("Jornada de puertas abiertas"));
            Assert.True(listado.IndexOf("Entrega de boletines") < listado.IndexOf("Vuelta a las clases"));
            // Only agenda items are listed, so a news node must be absent.
            Assert.DoesNotContain("Nuevo horario de la biblioteca", listado);
        }

        [Fact]
        public void Calendar_FromHomeButtonMode2_ListsTheTappedDaysItems()
        {
            Start();
            // A HomeButton for agenda with PagePlantilla 2 is placed on a new page, and tapping it
            // opens the calendar.
            OnPage(page => page.Navigation.PushAsync(new ContentPage { Content = new Modulo_Tellenex.Views.HomeButton { Buscar = "agenda", PagePlantilla = 2 } }));
            WaitFor("Agenda");
            // With the network down the calendar still opens, with no items.
            Assert.Contains("No hay Nada para mostrar aqui", Offline(() => Run("tap Agenda")));
            Run("back", "tap Agenda");
            // With the network up, the calendar loads, and its [>] button marks it as open.
            WaitFor("[>]");
            // The calendar opens on this month; the data's agenda days are in December 2026.
            int meses = (2026 - DateTime.Today.Year) * 12 + 12 - DateTime.Today.Month;
            for (int i = 0; i < Math.Abs(meses); i++)
                Run(meses > 0 ? "tap >" : "tap <");

            // Tapping a day lists that day's items under the calendar.
            var dia = Run("tap 18");
            Assert.Contains("Festival de invierno: ensayo general", dia);
            Assert.Contains("Concierto de villancicos del coro escolar", dia);

            // A day with no items shows the empty message and drops the items of the day tapped
            // before.
            var vacio = Run("tap 14");
            Assert.Contains("No hay Nada para mostrar aqui", vacio);
            Assert.DoesNotContain("Festival de invierno", vacio);
        }

        [Fact]
        public void Calendar_FromAList_OpensOnTodaysItems()
        {
            Start();
            // FechaAgenda is today's date as dd/MM/yyyy plus a time, so the item falls on the day
            // the calendar opens on.
            var claustro = new NodoModel { Titulo = "Reunión de claustro", FechaAgenda = DateTime.Today.ToString("dd/MM/yyyy") + " 17:30" };
            OnPage(page => page.Navigation.PushAsync(new Calendario(new List<NodoModel> { claustro })));
            // The item shows as soon as the calendar opens, without tapping a day.
            Assert.Contains("Reunión de claustro", WaitFor("[>]"));
        }

        [Fact]
        public void PushSettings_SaveEachSwitch_AndTopicsFollow()
        {
            Start();
            Run("menu", "tap Ajustes");
            // Turning Novedades off unsubscribes the noticias topic and saves Push_Noticias as
            // False.
            Run("tap Novedades");
            Assert.Contains("[topic] unsubscribe noticias", Phone.Log);
            Assert.Equal("False", Guardado("Push_Noticias"));

            // Turning push off saves Push as False and hides the per-kind switches.
            var ajustes = Run("tap Recibir Push");
            Assert.Equal("False", Guardado("Push"));
            Assert.DoesNotContain("Recibir de", ajustes);

            // Push on again, then Novedades on again, so the last log entry must be the
            // resubscription.
            Run("tap Recibir Push", "tap Novedades");
            Assert.Equal("True", Guardado("Push_Noticias"));
            Assert.Equal("[topic] subscribe noticias", Phone.Log.Last());

            // Opened with push off, the kinds show their saved choices once push is turned on.
            Run("tap Recibir Push", "menu", "tap Inicio", "menu", "tap Ajustes");
            Assert.Contains("Novedades  [switch on]\nCirculares  [switch on]\nBolsa de Trabajo  [switch on]", Run("tap Recibir Push"));
        }

        /// <summary>
        /// Push settings are kept as string properties of an account named configuration under the
        /// module's service.
        /// </summary>
        static string Guardado(string clave) => Stored("com.calvetix.tellenex", "configuration").Properties[clave];
    }
}
