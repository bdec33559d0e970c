/*
 * Builds a course detail view in code: once the XAML loads, the constructor reads an
 * InfoCursoModel and appends sections to _stack0 in a fixed order. Those sections are an image
 * header, buttons that open HTML sections in a NodoViewer page, title-and-text cards, an
 * attachment card with a download button, a price grid, and then either an enrolment status card
 * or an enrolment button. Each section is added only when its source field is filled: strings are
 * compared with "", dates with DateTime.MinValue, and the price list with null. Card2Strings
 * builds the white cards, and GetDateFormated writes dates in the culture held by CultureManager.
 * The enrolment button swaps itself for a spinner, awaits CursoModel.Inscribirse, then shows a
 * confirmation or error label, with each UI change posted through Device.BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using Modulo_Formacion.Configuration;
using Modulo_Formacion.Models;
using Modulo_Formacion.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Modulo_Formacion.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoCursoView : ContentView
    {
        /// <summary>
        /// Holds the model given to the constructor; it is assigned before the null check, so it
        /// can be null when the view shows only its XAML content.
        /// </summary>
        public Modulo_Formacion.Models.InfoCursoModel Curso;

        public InfoCursoView(Modulo_Formacion.Models.InfoCursoModel curso)
        {
            Curso = curso;
            // _frame0 and _stack0 come from the XAML, so they exist only after this call, and
            // every step below that touches them must follow it.
            InitializeComponent();

            // A null course leaves the view with only what the XAML defines, without colours,
            // sections or buttons.
            if (curso == null) return;

            Color primaryColor = Modulo_Formacion.Configuration.Style.ColorPrimario;
            Color bgColor = Modulo_Formacion.Configuration.Style.ColorFondo;

            _frame0.BackgroundColor = bgColor;
            _stack0.BackgroundColor = bgColor;
            // On iOS the frame's shadow is turned off; on other platforms it keeps whatever the
            // XAML set.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                _frame0.HasShadow = false;
            }

            // One converter is shared by the attachment and price headings, which turn the string
            // "18" into a font size.
            var fontConverter = new FontSizeConverter();
            #region  Encabezado
            // The image header is added only for a non-empty Imagen string, which becomes the
            // Image source directly.
            if (curso.Imagen != "")
            {
                var header = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(8, 4),
                    Margin = new Thickness(0, 1, 0, 4)
                };

                var imagen = new Image
                {
                    Aspect=Aspect.AspectFit,
                    Source = curso.Imagen
                };
                header.Children.Add(imagen);

                _stack0.Children.Add(header);
            }
            if(curso.Descripcion != "")
            {                    
                // Each of the four HTML fields gets its own button with the same styling, and the
                // label is padded with one space on each side.
                var descripcionButton = new Button { Text = " " + AppResources.Informacion + " ", BackgroundColor = Modulo_Formacion.Configuration.Style.ColorPrimario, TextColor = Modulo_Formacion.Configuration.Style.ColorTextoSobrePrimario, BorderColor = Modulo_Formacion.Configuration.Style.ColorPrimario, CornerRadius = 15 };
                descripcionButton.Clicked += (sender, args) =>
                {
                    // The push is posted to the main thread, and it opens a NodoViewer whose
                    // content is the field's raw HTML, wrapped in an HtmlWebViewSource.
                    Device.BeginInvokeOnMainThread(() =>
                    {                            
                        // The lambda captures curso, so the HTML is read when the button is
                        // clicked, not when it is built.
                        Navigation.PushAsync(new Modulo_Formacion.Pages.NodoViewer(new Xamarin.Forms.HtmlWebViewSource { Html = curso.Descripcion}) { Title = AppResources.Informacion });
                    });
                };
                _stack0.Children.Add(descripcionButton);
            }

            if (curso.Objetivos != "")
            {
                var objetivosButton = new Button { Text = " " + AppResources.Objetivos + " ", BackgroundColor = Modulo_Formacion.Configuration.Style.ColorPrimario, TextColor = Modulo_Formacion.Configuration.Style.ColorTextoSobrePrimario, BorderColor = Modulo_Formacion.Configuration.Style.ColorPrimario, CornerRadius = 15 };
                // Works the same way as the description button, but shows Objetivos under the
                // Objetivos title.
                objetivosButton.Clicked += (sender, args) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {                            
                        Navigation.PushAsync(new Modulo_Formacion.Pages.NodoViewer(new Xamarin.Forms.HtmlWebViewSource { Html = curso.Objetivos }) { Title = AppResources.Objetivos });
                    });
                };
                _stack0.Children.Add(objetivosButton);
            }

            if(curso.Programa != "")
            {
                var programaButton = new Button { Text = " "+AppResources.Programa+" ", BackgroundColor = Modulo_Formacion.Configuration.Style.ColorPrimario, TextColor = Modulo_Formacion.Configuration.Style.ColorTextoSobrePrimario, BorderColor = Modulo_Formacion.Configuration.Style.ColorPrimario, CornerRadius = 15 };
                // Works the same way, showing Programa.
                programaButton.Clicked += (sender, args) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {                            
                        Navigation.PushAsync(new Modulo_Formacion.Pages.NodoViewer(new Xamarin.Forms.HtmlWebViewSource { Html = curso.Programa }) { Title = AppResources.Programa});
                    });
                };
                _stack0.Children.Add(programaButton);
            }

            if(curso.Requisitos != "")
            {
                var requisitosButton = new Button { Text = " "+AppResources.Requisitos+" ", BackgroundColor = Modulo_Formacion.Configuration.Style.ColorPrimario, TextColor = Modulo_Formacion.Configuration.Style.ColorTextoSobrePrimario, BorderColor = Modulo_Formacion.Configuration.Style.ColorPrimario, CornerRadius = 15 };
                // Works the same way, showing Requisitos.
                requisitosButton.Clicked += (sender, args) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {                            
                        Navigation.PushAsync(new Modulo_Formacion.Pages.NodoViewer(new Xamarin.Forms.HtmlWebViewSource { Html = curso.Requisitos }) { Title = AppResources.Requisitos});
                    });
                };
                _stack0.Children.Add(requisitosButton);
            }



            // Cards appear in the order they are added here: title, activity type, thematic area,
            // modality, place, teaching hours, then the three dates.
            if (curso.Titulo != "")
            {
                _stack0.Children.Add(Card2Strings(AppResources.TituloCurso, curso.Titulo, FontAttributes.Bold, "18"));
            }
            if (curso.TipoActividad != "")
            {
                _stack0.Children.Add(Card2Strings(AppResources.TipoDeActividad, curso.TipoActividad, FontAttributes.Bold, "18"));
            }
            if (curso.AreaTematica != "")
            {
                _stack0.Children.Add(Card2Strings(AppResources.AreaTematica, curso.AreaTematica, FontAttributes.Bold, "18"));
            }
            if (curso.Modalidad != "")
            {
                _stack0.Children.Add(Card2Strings(AppResources.Modalidad, curso.Modalidad, FontAttributes.Bold, "18"));
            }
            if (curso.LugarCelebracion != "")
            {
                _stack0.Children.Add(Card2Strings(AppResources.LugarCelebracion, curso.LugarCelebracion, FontAttributes.Bold, "18"));
            }
            if (curso.HorasLectivas != "")
            {
                _stack0.Children.Add(Card2Strings(AppResources.HorasLectivas, curso.HorasLectivas, FontAttributes.Bold, "18"));
            }

            // DateTime.MinValue stands for no date, so that card is skipped and GetDateFormated
            // never receives it.
            if (curso.FechaInicio != DateTime.MinValue)
            {
                // GetDateFormated gives a weekday, a two-digit day, the connector, a month name,
                // the connector and a four-digit year.
                string FechaInicio = GetDateFormated(curso.FechaInicio);
                _stack0.Children.Add(Card2Strings(AppResources.FechaInicio, FechaInicio, FontAttributes.Bold, "18"));
            }

            if (curso.FechaFin != DateTime.MinValue)
            {
                string FechaFin = GetDateFormated(curso.FechaFin);
                _stack0.Children.Add(Card2Strings(AppResources.FechaFin, FechaFin, FontAttributes.Bold, "18"));
            }

            if (curso.FechaLimite != DateTime.MinValue)
            {
                string FechaLimite = GetDateFormated(curso.FechaLimite);
                _stack0.Children.Add(Card2Strings(AppResources.FechaLimite, FechaLimite, FontAttributes.Bold, "18"));
            }

            // The attachment card is built only when Adjunto holds a link; the card shows
            // AdjuntoNombre, not the link itself.
            if (curso.Adjunto != "")
            {
                var header = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(8, 4),
                    Margin = new Thickness(0, 1, 0, 4)
                };
                var titulo = new Label
                {
                    Text = AppResources.Adjunto,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = (double)fontConverter.ConvertFromInvariantString("18"),
                };
                var texto = new Label{Text = curso.AdjuntoNombre};
                // The icon button uses the Iconize "fa-download" glyph; its colours are swapped,
                // so the primary colour fills the button and the background colour draws the icon.
                var botonDescarga = new FormsPlugin.Iconize.IconButton {
                    HorizontalOptions=LayoutOptions.End,
                    Text = "fa-download",
                    BackgroundColor = primaryColor,
                    TextColor = bgColor,
                    CornerRadius = 10,
                    Command = new Command(() =>
                    {
                        // The Adjunto string is handed to the platform through Device.OpenUri; the
                        // Uri constructor throws inside the command if the string is not an
                        // absolute URI.
                        Device.OpenUri(new Uri(curso.Adjunto));
                    })
                };
                header.Children.Add(titulo);
                header.Children.Add(texto);
                header.Children.Add(botonDescarga);
                _stack0.Children.Add(header);
            }

            #region Precios

            // Only a non-null price list produces a card, and the card is shown only if at least
            // one entry survives the filters below.
            if(curso.Precios != null)
            {
                // Becomes true on the first shown price and decides at the end whether the grid
                // and its header join _stack0.
                bool VisibleList = false;
                var header = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(8, 4),
                    Margin = new Thickness(0, 1, 0, 4),
                    BackgroundColor = Color.White,
                };
                var titulo = new Label
                {
                    Text = AppResources.ListaPrecios,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = (double)fontConverter.ConvertFromInvariantString("18"),
                };
                
                var gridPrecios = new Grid();
                // Two star columns split the width evenly, with the price on the left and the
                // description on the right.
                gridPrecios.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                gridPrecios.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                header.Children.Add(titulo);

                int row = 0;
                foreach (var precio in curso.Precios)
                {
                    // An entry with an empty price is always dropped.
                    if(precio.Precio == "")
                    {
                        continue;
                    }
                    // A price of "0" is dropped only when it has no description, so "0" with a
                    // description is still shown.
                    if (precio.Precio == "0" && precio.Descripcion == "")
                    {
                        continue;
                    }
                    VisibleList = true;
                    // row counts only the shown entries, so the rows stay packed even after
                    // skipped entries.
                    gridPrecios.Children.Add(new Label { Text = precio.Precio}, 0, row);
                    gridPrecios.Children.Add(new Label { Text = precio.Descripcion }, 1, row);
                    row = row + 1;
                }
                
                // If every entry was skipped, or the list was empty, nothing is added and the
                // built header is discarded.
                if (VisibleList)
                {
                    header.Children.Add(gridPrecios);
                    _stack0.Children.Add(header);
                }
            }
            #endregion

            #endregion

            #region Estado o Inscripcion
            // Estado 0 means not enrolled and shows the button, 2 shows Inscrito and 1 shows
            // Pendiente; any other non-zero value adds nothing.
            if (curso.Estado != 0)
            {
                if (curso.Estado == 2)
                {
                    _stack0.Children.Add(Card2Strings(AppResources.Estado, AppResources.Inscrito, FontAttributes.Bold, "18"));
                }
                else if (curso.Estado == 1) { 
                    _stack0.Children.Add(Card2Strings(AppResources.Estado, AppResources.Pendiente, FontAttributes.Bold, "18"));
                }
            }
            else
            {
                //Agregar boton incribirse
                var inscribirseButton = new Button { Text = "  " + AppResources.Inscripcion + "  ", BackgroundColor = Modulo_Formacion.Configuration.Style.ColorPrimario, TextColor = Modulo_Formacion.Configuration.Style.ColorTextoSobrePrimario,
                    HorizontalOptions=LayoutOptions.EndAndExpand,Margin = new Thickness(0, 5),CornerRadius = 15 };
                // The handler is async so the UI can wait on the enrolment call without blocking.
                inscribirseButton.Clicked += async (object s, EventArgs e) => {
                    // The spinner sits at the right edge, where the button was aligned.
                    var loading = new ActivityIndicator { IsEnabled = true, IsVisible = true, IsRunning = true ,HorizontalOptions=LayoutOptions.End,
                        Color = Modulo_Formacion.Configuration.Style.ColorPrimario
                    };
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The sender is the button itself; removing it stops a second click while
                        // the request runs.
                        _stack0.Children.Remove((Button)s);
                        _stack0.Children.Add(loading);
                    });
                    // The enrolment call uses the IdC and IdPb identifiers, and its bool result
                    // picks the label shown next.
                    bool result = await Modulo_Formacion.Models.CursoModel.Inscribirse(curso.IdC, curso.IdPb);
                    // The code after the await posts its UI changes back to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The spinner always leaves before the result label arrives; because the
                        // button was removed earlier, a failure leaves only the red error label
                        // and no way to retry in this view.
                        _stack0.Children.Remove(loading);
                        if (result)
                        {
                            _stack0.Children.Add(new Label { TextColor = Color.Green, Text = AppResources.Confirmado,HorizontalTextAlignment=TextAlignment.End ,HorizontalOptions=LayoutOptions.End});
                        }
                        else
                            _stack0.Children.Add(new Label { TextColor = Color.Red, Text = AppResources.Error, HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.End });
                    });
                };
                _stack0.Children.Add(inscribirseButton);
            }
            #endregion
        }

        /// <summary>
        /// Builds one white card holding a title label and a text label, with the same padding and
        /// margins as the other sections.
        /// </summary>
        StackLayout Card2Strings(string titulo,string texto,FontAttributes title_font,string title_size)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(8, 4),
                Margin = new Thickness(0, 1, 0, 4),
                BackgroundColor = Color.White
            };

            var fontConverter = new FontSizeConverter();
            var tl = new Label
            {
                Text = titulo,
                FontAttributes = title_font                
            };
            // title_size is a FontSizeConverter string such as "18"; an empty string keeps the
            // default label size.
            if(title_size != "")
            {
                tl.FontSize = (double)fontConverter.ConvertFromInvariantString(title_size);
            }

            var tt = new Label
            {
                Text = texto
            };

            layout.Children.Add(tl);
            layout.Children.Add(tt);
            return layout;
        }

        /// <summary>
        /// Works like the text overload, but puts any given View under the title instead of a text
        /// label.
        /// </summary>
        StackLayout Card2Strings(string titulo, View view, FontAttributes title_font, string title_size)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(8, 4),
                Margin = new Thickness(0, 1, 0, 4),
                BackgroundColor = Color.White
            };

            var fontConverter = new FontSizeConverter();
            var tl = new Label
            {
                Text = titulo,
                FontAttributes = title_font
            };
            if (title_size != "")
            {
                tl.FontSize = (double)fontConverter.ConvertFromInvariantString(title_size);
            }
            layout.Children.Add(tl);
            // The given view is added as it is, so it takes this card's layout.
            layout.Children.Add(view);
            return layout;
        }

        /// <summary>
        /// Joins three culture-aware pieces with the localized connector; the spaces inside the
        /// format strings surround the connector, so the connector needs no padding.
        /// </summary>
        string GetDateFormated(DateTime dt)
        {
            string connector = AppResources.de;
            // "dd" keeps a leading zero, so day 5 becomes "05", and "dddd" and "MMMM" give full
            // names in CultureManager.CurrentCulture.
            return dt.ToString("dddd dd ",Modulo_Formacion.Resx.CultureManager.CurrentCulture)+
                        connector + dt.ToString(" MMMM ", Modulo_Formacion.Resx.CultureManager.CurrentCulture) + connector
                        + dt.ToString(" yyyy", Modulo_Formacion.Resx.CultureManager.CurrentCulture);
        }

        /// <summary>
        /// Puts a fixed CSS block in front of the given HTML and wraps the result in an
        /// HtmlWebViewSource.
        /// </summary>
        Xamarin.Forms.HtmlWebViewSource HTMLToSource(string html)
        {
            string header = "<style>body {margin-left:2%;margin-right: 2%;font-family: HelveticaNeue-Light,SanFrancisco,Arial,arial;font-size: 16px;}" +
                "p,h1,h2,h3,h4,h5,h6,a,span,label {font-family: HelveticaNeue-Light," +
                "SanFrancisco,Arial,arial; font-size: 16px;}hr {border-color: #871026}img {"+
                "display: block;margin-left: auto;margin-right: auto;max-width:99%}.adjunto {"+
                " text-align: center;"+
                "font-size: 20px;"+
                "font-weight: bold;"+
                "display: block;"+
                "color: #871026;}</style>";

            // The style block comes first, so its rules are defined before any of the content they
            // apply to.
            string content = header+html;

            return new Xamarin.Forms.HtmlWebViewSource
            {
                Html = content
            };
        }
    }
}
