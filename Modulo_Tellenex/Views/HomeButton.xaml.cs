/*
 * Shows a tappable tile with a category's name and icon, and on tap pushes a page chosen by
 * PagePlantilla onto the navigation stack. Every setter except Privado's stores its value and then
 * re-runs InitButton, so the tile is rebuilt after each property assignment. No tap handler is
 * attached until PagePlantilla is 0, 1 or 2. Negative values give only the label and icon. Colors
 * and the icon size are applied once, in the constructor, from Configuration.Style.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeButton : ContentView
	{
		/// <summary>
		/// Only stored and returned; unlike the other properties, setting it does not rebuild the
		/// button.
		/// </summary>
		private bool privado = false;

		public bool Privado {
			get {
				return this.privado;
			}
			set {
				this.privado = value;
			}
		}

        /// <summary>
        /// An empty string means no category. InitButton checks it before Buscar, so a non-empty
        /// Categoria decides the label, the icon and the tap target.
        /// </summary>
        private string categoria = "";
		public string Categoria {
			get {
				return this.categoria;
			}
            set {
                this.categoria = value;
                this.InitButton();
            }
		}

		/// <summary>
		/// Used only while Categoria is empty. The value "agenda" selects an agenda listing with a
		/// fixed title in templates 0 and 1.
		/// </summary>
		private string buscar = "";
		public string Buscar {
			get {
				return this.buscar;
			}
            set {
                this.buscar = value;
                this.InitButton();
            }
		}

		/// <summary>
		/// Passed to Templates.GetTemplate when tapped. In template 0 with a category, a negative
		/// value leaves the button with no tap handler.
		/// </summary>
		private int templateId = -1;
		public int TemplateID {
			get {
				return this.templateId;
			}
            set {
                this.templateId = value;
                this.InitButton();
            }
		}

        /// <summary>
        /// Selects what a tap opens: 0 a node list, 1 a folder list, 2 a calendar. Below 0,
        /// InitButton stops after setting the text.
        /// </summary>
        private int pagePlantilla = -1;
        public int PagePlantilla
        {
            get
            {
                return this.pagePlantilla;
            }
            set
            {
                this.pagePlantilla = value;
                this.InitButton();
            }
        }

        /// <summary>
        /// Stored and returned; its setter re-runs InitButton like the others.
        /// </summary>
        private string canal = "";
        public string Canal
        {
            get
            {
                return this.canal;
            }
            set
            {
                this.canal = value;
                this.InitButton();
            }
        }

		public HomeButton ()
		{
			InitializeComponent ();
            // InitializeComponent must run first, because InitStyle writes to the named XAML
            // elements that it creates.
            InitStyle();
		}

        private void InitStyle()
        {
            this._frame.BackgroundColor = Configuration.Style.ColorPrimario;
            this._icon.TextColor = Configuration.Style.ColorTarjeta;
            this._label.TextColor = Configuration.Style.ColorTarjeta;
            // Doubled here; since InitStyle runs only from the constructor, the size is doubled
            // once.
            this._icon.FontSize *= 2;
        }

		/// <summary>
		/// Every branch that adds a tap handler first clears _stack's gesture recognizers, so
		/// repeated calls from the setters replace the handler rather than stacking extra taps.
		/// </summary>
		public void InitButton() {
			// If both strings are empty, the label and icon keep their previous text.
			if (this.categoria != "") {
                _label.Text = Configuration.Categorias.GetNombre(this.categoria);
                this._icon.Text = Configuration.Categorias.GetIcon(this.categoria);
			} else if (this.buscar != "") {
                _label.Text = Configuration.Categorias.GetNombre(this.buscar);
                this._icon.Text = Configuration.Categorias.GetIcon(this.buscar);
			}
            if (pagePlantilla < 0)
            {
                return;
            }
            switch (pagePlantilla)
            {
                case 0:
                    if (categoria != "")
                    {
                        // Cleared before the template check, so with TemplateID below 0 no handler
                        // remains and taps do nothing.
                        this._stack.GestureRecognizers.Clear();
                        if (this.templateId >= 0)
                        {
                            this._stack.GestureRecognizers.Add(new TapGestureRecognizer
                            {
                                Command = new Command(() =>
                                {
                                    // The lambda reads categoria and templateId at tap time, not
                                    // when the handler is built.
                                    var page = new Pages.ListadoNodos(this.categoria, Templates.GetTemplate(this.templateId));
                                    page.Title = Configuration.Categorias.GetNombre(this.categoria);
                                    Navigation.PushAsync(page);
                                })
                            });
                        }
                    }
                    else if (buscar != "")
                    {
                        // For "agenda" the list is opened with "novedades" and a fixed "Agenda"
                        // title instead of a name lookup.
                        if(buscar == "agenda")
                        {
                            this._stack.GestureRecognizers.Clear();
                            this._stack.GestureRecognizers.Add(new TapGestureRecognizer
                            {
                                Command = new Command(() =>
                                {
                                    var page = new Pages.ListadoNodos(Templates.GetTemplate(this.templateId), "novedades");
                                    page.Title = "Agenda";
                                    Navigation.PushAsync(page);
                                })
                            });
                            break;
                        }
                        else
                        {
                            this._stack.GestureRecognizers.Clear();
                            this._stack.GestureRecognizers.Add(new TapGestureRecognizer
                            {
                                Command = new Command(() =>
                                {
                                    var page = new Pages.ListadoNodos(Templates.GetTemplate(this.templateId),this.buscar);
                                    page.Title = Configuration.Categorias.GetNombre(this.buscar);
                                    Navigation.PushAsync(page);
                                })
                            });
                        }
                    }
                    break;
                case 1:
                    if (categoria != "")
                    {
                        this._stack.GestureRecognizers.Clear();
                        // Stays -1 when Categoria is not an integer: "12" gives 12, but "news"
                        // throws, and -1 is passed to ListFolder.
                        int cat = -1;
                        try {
                            cat = int.Parse(this.categoria);
                        }
                        catch (Exception)
                        {

                        }
                        this._stack.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(() =>
                            {
                                // cat is captured when InitButton runs, unlike the fields the
                                // other lambdas read at tap time.
                                var page = new Pages.ListFolder(cat);
                                page.Title = Configuration.Categorias.GetNombre(this.categoria);
                                Navigation.PushAsync(page);
                            })
                        });
                    } else if (buscar != "") {
                        if (buscar == "agenda") {
                            this._stack.GestureRecognizers.Clear();
                            this._stack.GestureRecognizers.Add(new TapGestureRecognizer {
                                Command = new Command(() => {
                                    // Unlike template 0, this agenda listing is opened with
                                    // "agenda" itself.
                                    var page = new Pages.ListadoNodos(Templates.GetTemplate(this.templateId), "agenda");
                                    page.Title = "Agenda";
                                    Navigation.PushAsync(page);
                                })
                            });
                            break;
                        }
                    }
                    break;
                case 2:
                    this._stack.GestureRecognizers.Clear();
                    this._stack.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            var page = new Pages.Calendario();
                            // The title comes from Categoria whatever Buscar holds.
                            page.Title = Configuration.Categorias.GetNombre(this.categoria);
                            Navigation.PushAsync(page);
                        })
                    });
                    break;
                // Values above 2 set the text but attach no handler.
                default:
                    break;
            }
		}
	}
}
