/*
 * Builds the user header for a master-detail menu from the current user's data. The constructor
 * keeps the page, loads the XAML, colours the controls, then fills them or clears them depending
 * on login state. Tapping the user image later uses the stored page to open the account screen.
 */
namespace Modulo_GalvaTor.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterHead : global::Xamarin.Forms.ContentView {

        /// <summary>
        /// The image's border, background and fill use the header colour so the picture blends into
        /// the stack behind it.
        /// </summary>
        public void InitStyle()
        {
            _img_userImg.BorderThickness = 0;
            _img_userImg.BorderColor = Modulo_GalvaTor.Configuration.Style.ColorMasterHead;
            _img_userImg.BackgroundColor = Modulo_GalvaTor.Configuration.Style.ColorMasterHead;
            _img_userImg.FillColor = Modulo_GalvaTor.Configuration.Style.ColorMasterHead;
            _stack.BackgroundColor = Modulo_GalvaTor.Configuration.Style.ColorMasterHead;
            _label_name.TextColor = Modulo_GalvaTor.Configuration.Style.ColorTextoSobrePrimario;
            _label_numColegiado.TextColor = Modulo_GalvaTor.Configuration.Style.ColorTextoSobrePrimario;
        }

        public void Init(bool loggedIn)
        {
            // If logged in but there is no current user, nothing is set and the controls keep
            // their XAML defaults.
            if (loggedIn)
            {
                if (Models.ModelUsuario.CurrentUser != null)
                {
                    // A null or empty image value falls back to the bundled "user.png".
                    if (Models.ModelUsuario.CurrentUser.Imagen == null || Models.ModelUsuario.CurrentUser.Imagen == "")
                    { _img_userImg.Source = "user.png"; }
                    else _img_userImg.Source = Models.ModelUsuario.CurrentUser.Imagen;
                    _label_name.Text        = Models.ModelUsuario.CurrentUser.Nombre;
                    _label_numColegiado.Text= Models.ModelUsuario.CurrentUser.Num_colegiado;
                    // On tap, the account page is pushed onto the detail page's navigation and the
                    // menu pane closes.
                    _img_userImg.GestureRecognizers.Add(new TapGestureRecognizer()
                    {
                        Command = new Command(() => { 
                            if(master!=null)
                            {
                                master.Detail.Navigation.PushAsync(new Pages.MiCuenta() { Title = Resx.AppResources.MisDatos });
                                master.IsPresented = false;
                            }
                        })
                    }); 
                }
            }
            else
            {
                // Logged out, the header loses its image and labels entirely.
                _stack.Children.Clear();
            }

        }
        Xamarin.Forms.MasterDetailPage master;
        public MasterHead(Xamarin.Forms.MasterDetailPage master, bool loggedIn)
        {
            this.master = master;
            // The named controls exist only after this call, so styling and filling must come
            // after it.
            InitializeComponent();
            InitStyle();
            Init(loggedIn);
        }
    }
}
