/*
 * Shows a notification as a card with its date and title, and a tap on the expand icon toggles a
 * detail area below it. Expanding turns the icon, then adds the subject label and a row of
 * navigation buttons chosen from the notification's ids and message. Collapsing turns the icon
 * back and empties the area, so the details are rebuilt on every expansion. The notification
 * reaches the tap command through a field and a closure, and the expanded flag holds the toggle
 * state between taps.
 */
using Modulo_Formacion.Configuration;
using Modulo_Formacion.Models;
using Modulo_Formacion.Pages;
using System;

using Modulo_Formacion.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Formacion.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacionFrame : ContentView
    {

        /// <summary>
        /// Set only by the parameterized constructor; the parameterless one leaves it null and
        /// attaches no tap handler, so such a card never expands.
        /// </summary>
        NotificacionModel notificacion;
        /// <summary>
        /// Flipped on each tap; true while the message stack holds the subject and buttons.
        /// </summary>
        bool expanded = false;

        public NotificacionFrame()
        {
            InitializeComponent();
        }

        public NotificacionFrame(NotificacionModel notificacion)
        {
            this.notificacion = notificacion;
            // InitializeComponent must run before InitStyle and the label assignments, because it
            // creates the named elements they use.
            InitializeComponent();
            InitStyle();
            // The "g" format gives the culture's short date plus short time pattern, using the
            // culture from CultureManager rather than the thread's culture.
            _tarjeta_fecha.Text = notificacion.Fecha.ToString("g", Resx.CultureManager.CurrentCulture);
            _tarjeta_titulo.Text = notificacion.Titulo;

            TapGestureRecognizer tgr = new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    if (expanded)
                    {
                        // RotateTo is not awaited, so the stack is cleared while the icon is still
                        // turning back over 250 ms.
                        _tarjeta_expand.RotateTo(0, 250, Easing.Linear);
                        expanded = false;
                        _tarjeta_message_stack.Children.Clear();
                    }
                    else
                    {

                        // Rotating to -90 degrees marks the open state; the next tap returns it to
                        // 0.
                        _tarjeta_expand.RotateTo(-90, 250, Easing.Linear);
                        expanded = true;
                        _tarjeta_message_stack.Children.Add(new Label() { Text = notificacion.Asunto });


                        var btns = new StackLayout()
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.End,
                            Orientation = StackOrientation.Horizontal
                        };
                        // A null id counts as absent, like "". This branch wins whenever either id
                        // is present, and the info button then does not appear.
                        if (!string.IsNullOrEmpty(notificacion.IdCurso) || !string.IsNullOrEmpty(notificacion.IdPublicacion))
                        {
                            // Null ids become "", so NodoPage always gets two strings; for example
                            // IdCurso "7" with IdPublicacion null gives NodoPage("", "7"),
                            // publication id first.
                            string idc = notificacion.IdCurso == null ? "" : notificacion.IdCurso;
                            string idpb = notificacion.IdPublicacion == null ? "" : notificacion.IdPublicacion;
                            var button = new Button() { BackgroundColor = Configuration.Style.ColorPrimario, TextColor = Configuration.Style.ColorTextoSobrePrimario, Text = " " + Resx.AppResources.IrACurso + " " };
                            button.Clicked += (object s, EventArgs args) =>
                            {
                                Navigation.PushAsync(new NodoPage(idpb, idc) { Title = Resx.AppResources.Informacion });

                            };

                            btns.Children.Add(button);
                        }
                        else if (!string.IsNullOrEmpty(notificacion.IdNodo))
                        {
                            string idNodo = notificacion.IdNodo == null ? "" : notificacion.IdNodo;
                            var button = new Button() { BackgroundColor = Configuration.Style.ColorPrimario, TextColor = Configuration.Style.ColorTextoSobrePrimario, Text = " " + Resx.AppResources.MasInfo + " " };
                            button.Clicked += (object s, EventArgs args) =>
                            {
                                Navigation.PushAsync(new Modulo_Tellenex.Pages.NodoViewer(idNodo) { Title = Resx.AppResources.Informacion });
                            };

                            btns.Children.Add(button);
                        }


                        // This check is separate from the id branches, so an expanded card can
                        // show up to two buttons: one navigation button and this details button.
                        if (notificacion.Mensaje != null && notificacion.Mensaje != "")
                        {
                            var button = new Button() { BackgroundColor = Configuration.Style.ColorPrimario, TextColor = Configuration.Style.ColorTextoSobrePrimario, Text = " " + Resx.AppResources.VerDetalles + " " };
                            button.Clicked += (object s, EventArgs args) =>
                            {

                                Navigation.PushAsync(new Modulo_Formacion.Pages.NodoViewer(notificacion.Mensaje) { Title = Resx.AppResources.Notificaciones });
                            };
                            btns.Children.Add(button);
                        }

                        // The button row is added even when no button was created, placed after
                        // the subject label.
                        _tarjeta_message_stack.Children.Add(btns);

                    }
                })
                ,
                NumberOfTapsRequired = 1
            };
            // Only the expand icon receives taps; tapping elsewhere on the card does nothing.
            _tarjeta_expand.GestureRecognizers.Add(tgr);

        }
        void InitStyle()
        {
           
            _card_frame.BackgroundColor = Color.White;
            _tarjeta_expand.IconColor = Configuration.Style.ColorPrimario;

            // The shadow is turned off on iOS only; other platforms keep whatever the XAML sets.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _card_frame.HasShadow = false;
            }
        }



    }
}
