/*
 * Shows a tile with an icon and a caption, coloured from Configuration.Style. The argument
 * constructor fills both and turns a numeric action id into a tap handler that pushes a course
 * list or the profile page onto the current navigation stack. The parameterless constructor only
 * applies the style, leaving the text to the Icono and Texto setters.
 */
using Modulo_Formacion.Configuration;
using Modulo_Formacion.Pages;
using Modulo_Formacion.Resx;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Formacion.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeButton : ContentView
    {
        /// <summary>
        /// The setter writes straight to the icon control. The field default is copied to the
        /// control only by these setters, never by the parameterless constructor.
        /// </summary>
        public string Icono
        {
            get { return icono; }
            set { icono = value; _icon.Text = icono; }
        }

        public string Texto
        {
            get { return label; }
            set { label = value; _label.Text = label; }
        }

        /// <summary>
        /// The setter only stores the id. The tap handler is chosen once in the constructor, so
        /// changing ActionId later does not change what a tap does.
        /// </summary>
        public int ActionId
        {
            get { return action; }
            set { action = value; }
        }

        private string icono = "fa-exclamation-circle";
        private string label = "Error";
        private int action = -1;

        public HomeButton()
        {
            InitializeComponent();
            InitStyle();
        }

        public HomeButton(string icono, string label, int action)
        {
            InitializeComponent();
            InitStyle();

            this.icono = icono;
            this.label = label;
            this.action = action;

            _icon.Text = icono;
            _label.Text = label;

            // Starts as a no-op, so any id outside 1 to 4, such as the default -1, gives a tile
            // that does nothing when tapped.
            Action tapAction = () => { return; };

            switch (action)
            {
                case 1:
                    tapAction = () => { Navigation.PushAsync(new ListadoCursos(SelectorCursos.TODOS) { Title = AppResources.Cursos }); };
                    break;
                case 2:
                    tapAction = () => { Navigation.PushAsync(new ListadoCursos(SelectorCursos.MIS_CURSOS) { Title = AppResources.MisCursos }); };
                    break;
                case 3:
                    tapAction = () => { Navigation.PushAsync(new MiPerfil { Title = AppResources.Perfil }); };
                    break;
                case 4:
                    tapAction = () => { Navigation.PushAsync(new ListadoCursos(SelectorCursos.ACTIVATIE) { Title = AppResources.Activatie }); };
                    break;
                default:
                    break;
            }

            _stack.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(tapAction) });
        }

        private void InitStyle()
        {
            _frame.BackgroundColor = Configuration.Style.ColorPrimario;
            _icon.TextColor = Configuration.Style.ColorTarjeta;
            _label.TextColor = Configuration.Style.ColorTarjeta;
            // Doubles whatever size the XAML set. InitStyle runs once per constructor, so the icon
            // ends at exactly twice that size.
            _icon.FontSize *= 2;
        }

        public void InitButton()
        {
        }
    }
}
