/*
 * Shows a month calendar and, under it, a card for each item dated on the selected day, with a
 * placeholder when that day has none. Items come either from the list given to the constructor or
 * from a background fetch. Each item whose date text parses is filed under its day in a
 * dictionary; the same pass colours that day on the calendar. Clicks and the first render read the
 * dictionary to rebuild the card list on the main thread. Until a fetch ends, a spinner stands
 * where the calendar will go.
 */
using Modulo_Tellenex.Configuration;
using Modulo_Tellenex.Models;
using Modulo_Tellenex.Resx;
using Modulo_Tellenex.Views;
using Modulo_Tellenex.Views.TemplatesTarjetas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using XamForms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendario : ContentPage
    {
        /// <summary>
        /// Keys are days at midnight: item dates and clicked days are both cut to the date.
        /// </summary>
        Dictionary<DateTime, List<NodoModel>> eventos;
        /// <summary>
        /// Built in code rather than XAML, and only put into _frame_calendar once the items are
        /// loaded, so the spinner shows in its place until then.
        /// </summary>
        Calendar _calendar = new Calendar()
        {
            Margin = new Thickness(-15),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start
        };

        public Calendario()
        {
            // Created before InitContent, because AddEventsToStack reads this dictionary when it
            // builds today's list.
            eventos = new Dictionary<DateTime, List<NodoModel>>();
            InitializeComponent();

            InitStyle();
            InitCalendarEvents();
            InitContent();
            // Returns at once; the fetch and the swap from spinner to calendar happen later on
            // other threads.
            LoadNodos();
        }

        /// <summary>
        /// Builds the page from a given list. LoadNodos is not called, so the calendar is put in its
        /// frame, and the spinner removed, here.
        /// </summary>
        public Calendario(List<NodoModel> nodos)
        {
            eventos = new Dictionary<DateTime, List<NodoModel>>();
            InitializeComponent();

            InitStyle();
            InitCalendarEvents();
            InitContent();

            CargarEventos(nodos);
            _upper_stack.Children.Remove(_activity_indicator);
            _frame_calendar.Content = _calendar;
            _stack.IsVisible = true;
        }

        private void InitStyle()
        {
            BackgroundColor = Configuration.Style.ColorFondo;

            // Frame shadows are turned off only on iOS; other platforms keep the XAML setting.
            if (Device.iOS == Device.RuntimePlatform)
            {
                _frame_calendar.HasShadow = false;
                _frame_contenido.HasShadow = false;
            }

            _calendar.BorderColor = Configuration.Style.CALENDAR_BORDER_COLOR;
            _calendar.BorderWidth = Configuration.Style.CALENDAR_BORDER_WIDTH;
            _calendar.BackgroundColor = Configuration.Style.CALENDAR_BACKGROUND_COLOR;
            _calendar.StartDay = Configuration.Style.CALENDAR_START_DAY;
            _calendar.TitleLeftArrowBorderColor = Configuration.Style.CALENDAR_TITLE_LEFT_ARROW_BORDER_COLOR;
            _calendar.TitleRightArrowBorderColor = Configuration.Style.CALENDAR_TITLE_RIGHT_ARROW_BORDER_COLOR;
            _calendar.TitleLeftArrowTextColor = Configuration.Style.CALENDAR_TITLE_LEFT_ARROW_TEXT_COLOR;
            _calendar.TitleRightArrowTextColor = Configuration.Style.CALENDAR_TITLE_RIGTH_ARROW_TEXT_COLOR;
            _calendar.WeekdaysTextColor = Configuration.Style.CALENDAR_WEEKSDAYS_TEXT_COLOR;
            _calendar.SelectedBorderColor = Configuration.Style.CALENDAR_SELECTED_BORDER_COLOR;

            _scroll.BackgroundColor = Configuration.Style.ColorFondo;
            _stack.BackgroundColor = Configuration.Style.ColorFondo;
            _label_fecha_actual.TextColor = Configuration.Style.ColorTexto;
        }

        private void InitContent()
        {
            // The calendar takes the current time, while the list and label use Today, the
            // midnight form that matches the dictionary keys.
            _calendar.StartDate = DateTime.Now;
            _calendar.SelectedDate = DateTime.Now;
            _label_fecha_actual.Text = DateToString(DateTime.Today);

            AddEventsToStack(DateTime.Today);
        }

        private void InitCalendarEvents()
        {
            // The clicked value is cut to its date so it can match a key; a time part would make
            // every lookup miss.
            _calendar.DateClicked += (object sender, DateTimeEventArgs args) =>
            {
                DateTime date = args.DateTime.Date;
                AddEventsToStack(date);
            };
        }

        private void AddEventsToStack(DateTime date)
        {
            // Posted to the main thread because LoadNodos calls this from a worker thread. The
            // list is cleared first, so cards from the previously shown day never remain.
            Device.BeginInvokeOnMainThread(() =>
            {
                _stack_nodos.Children.Clear();

                _label_fecha_actual.Text = DateToString(date.Date);

                // A day with no key, or with a null list, adds nothing and falls through to the
                // placeholder.
                if (eventos.ContainsKey(date))
                {
                    if (eventos[date] != null)
                    {
                        foreach (NodoModel nodo in eventos[date])
                        {
                            _stack_nodos.Children.Add(
                                new TarjetaNodo_Icon_TituloFecha(nodo)
                            );
                        }
                    }
                }

                // No card was added, so the placeholder stands in for the empty day.
                if (_stack_nodos.Children.Count < 1)
                    _stack_nodos.Children.Add(new LabelNadaParaMostrar());

            });
        }

        /// <summary>
        /// Joins the weekday name, two-digit day, month name and four-digit year with the localized
        /// AppResources.de word between the day and month and between the month and year. For the
        /// 5th of a month the day part is "05". Names follow the current culture, not
        /// AppResources.Culture.
        /// </summary>
        string DateToString(DateTime date)
        {
            string toReturn = "";

            toReturn += date.ToString("dddd");
            toReturn += ", ";
            toReturn += date.ToString("dd");
            toReturn += " " + AppResources.de + " ";
            toReturn += date.ToString("MMMM");
            toReturn += " " + AppResources.de + " ";
            toReturn += date.ToString("yyyy");

            return toReturn;
        }

        private void LoadNodos()
        {
            // Task.Run keeps the network call off the UI thread.
            Task.Run(async () =>
            {
                // Empty filters, true, and a count of 15 are passed as they stand. A failed call
                // leaves the list empty, so the calendar still shows.
                List<NodoModel> nodos = new List<NodoModel>();
                try
                {
                    nodos = await NodoModel.GetNodos("", "", "", true, Configuration.TellenexConfiguration.POST_PER_CLICK.ToString());
                }
                catch (Exception)
                {
                }

                CargarEventos(nodos);
                // The first shown day is filled again now that its items are loaded.
                AddEventsToStack(DateTime.Today);
                Device.BeginInvokeOnMainThread(() =>
                {
                    _upper_stack.Children.Remove(_activity_indicator);
                    _frame_calendar.Content = _calendar;
                    _stack.IsVisible = true;
                });
            });
        }

        /// <summary>
        /// Items whose date text is empty are skipped. A text that fails to parse throws, and so
        /// does a null one; the exception is caught, so only that item is dropped and the rest
        /// still load.
        /// </summary>
        private void CargarEventos(List<NodoModel> nodos)
        {

            foreach (NodoModel nodo in nodos)
            {
                if (nodo.FechaAgenda != "")
                {
                    try
                    {
                        // Parsed with the resource culture, so the text must follow that culture's
                        // date format. The time of day is dropped so the key matches a clicked day.
                        DateTime date = DateTime.Parse(nodo.FechaAgenda, AppResources.Culture).Date;
                        // The item is filed under its day before the marker is added, so a day is
                        // marked only when it has a list to show.
                        AgregarEvento(date, nodo);

                        // Each parsed item adds its own marker, so a day with three items gets
                        // three entries for the same date.
                        _calendar.SpecialDates.Add(new SpecialDate(date)
                        {
                            BackgroundColor = Configuration.Style.ColorPrimario,
                            TextColor = Configuration.Style.ColorTextoSobrePrimario,
                            Selectable = true
                        });

                    }
                    catch (Exception)
                    {
                    }
                }
            }

        }

        /// <summary>
        /// Adds the item to the list for its day, keeping load order, which is the order the cards
        /// appear. A key whose list is null gets a new one-item list, and a new day gets its first
        /// entry.
        /// </summary>
        private void AgregarEvento(DateTime date, NodoModel nodo)
        {
            if (eventos.ContainsKey(date))
            {
                if (eventos[date] != null)
                {
                    eventos[date].Add(nodo);
                }
                else
                {
                    eventos[date] = new List<NodoModel>() { nodo };
                }
            }
            else
            {
                eventos.Add(date, new List<NodoModel>() { nodo });
            }
        }
    }
}
