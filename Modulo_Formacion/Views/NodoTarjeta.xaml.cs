/*
 * Builds a white card for one course node that shows its title and image. The constructor that
 * takes a command also makes taps on the text and the image run that command, and colours the
 * status icon by the node's state.
 */
using Modulo_Formacion.Models;
using Modulo_Formacion.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Formacion.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NodoTarjeta : ContentView
    {
        private CursoModel nodo;
        private Page parent;

        public NodoTarjeta()
        {
            // Init reads nodo, so nodo must be set before Init runs; this form gets an empty
            // CursoModel, no tap handling and a status icon left as the XAML defines it.
            nodo = new CursoModel();
            InitializeComponent();
            Init();
        }
        public NodoTarjeta(CursoModel nodo, Command nodeClicked)
        {
            parent = (Page)Parent;
            this.nodo = nodo;
            InitializeComponent();

            Init();

            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            // The same recognizer is added to both the description stack and the image, so a
            // single tap on either one runs nodeClicked.
            tapGestureRecognizer.Command = nodeClicked;
            tapGestureRecognizer.NumberOfTapsRequired = 1;

            _stack_description.GestureRecognizers.Add(tapGestureRecognizer);       
            _tarjeta_imagen.GestureRecognizers.Add(tapGestureRecognizer);
            // Estado 1 gives an amber icon and 2 a green one; any other value, such as 0, hides
            // the icon.
            switch (nodo.Estado)
            {
                case 1:
                    _tarjeta_status.IconColor = Color.FromHex("ffcc66");
                    break;
                case 2:
                    _tarjeta_status.IconColor = Color.FromHex("00cc66");
                    break;
                default:
                    _tarjeta_status.IsVisible = false;
                    break;
        }
        }

        public void Init()
        {
            _tarjeta_titulo.Text = nodo.Titulo;
            _tarjeta_imagen.Source = nodo.Imagen;
            _stack_tarjeta.BackgroundColor = Color.White;
            _card_frame.BackgroundColor = Color.White;

            // On iOS the frame's shadow is switched off; other platforms keep the HasShadow value
            // set in the XAML.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _card_frame.HasShadow = false;
            }
        }
    }
}
