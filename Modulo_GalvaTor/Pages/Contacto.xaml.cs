/*
 * Builds a contact page that shows details for a main location and for a second office whose
 * controls carry the _P suffix. The constructor fills the XAML-created controls in a fixed order:
 * colours from Configuration.Style, then texts from the AppResources strings, then click handlers.
 * The handlers open the EnviarMail page modally or pass an address or phone resource string to a
 * new GalvaTorController. The page has no state of its own beyond these controls.
 */
using FormsPlugin.Iconize;
using Modulo_GalvaTor.Configuration;
using Modulo_GalvaTor.Resx;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_GalvaTor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Contacto : ContentPage
    {
        public Contacto()
        {
            // The named controls are created here, so it must run before the Init methods, which
            // would otherwise touch null fields.
            InitializeComponent();
            InitStyle();
            InitText();
            InitButtons();
        }

        private void InitStyle()
        {
            _scroll.BackgroundColor = Modulo_GalvaTor.Configuration.Style.ColorFondo;
            // Only iOS loses the frame shadow; other platforms keep whatever the XAML sets.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _frame.HasShadow = false;
            }
            _frame.BackgroundColor = Modulo_GalvaTor.Configuration.Style.ColorTarjeta;
            _button_mail.BackgroundColor = Modulo_GalvaTor.Configuration.Style.ColorPrimario;
            _button_maps.BackgroundColor = Modulo_GalvaTor.Configuration.Style.ColorPrimario;
            _button_phone.BackgroundColor = Modulo_GalvaTor.Configuration.Style.ColorPrimario;
            _button_mail.TextColor = Modulo_GalvaTor.Configuration.Style.ColorTextoSobrePrimario;
            _button_maps.TextColor= Modulo_GalvaTor.Configuration.Style.ColorTextoSobrePrimario;
            _button_phone.TextColor = Modulo_GalvaTor.Configuration.Style.ColorTextoSobrePrimario;
            // The second office has no mail button, so only its phone and map buttons get the
            // primary colours.
            _button_phone_P.BackgroundColor = Modulo_GalvaTor.Configuration.Style.ColorPrimario;
            _button_maps_P.BackgroundColor = Modulo_GalvaTor.Configuration.Style.ColorPrimario;
            _button_maps_P.TextColor = Modulo_GalvaTor.Configuration.Style.ColorTextoSobrePrimario;
            _button_phone_P.TextColor = Modulo_GalvaTor.Configuration.Style.ColorTextoSobrePrimario;
        }

        private void InitText()
        {
            this._label_direccion.Text = AppResources.var_Direccion;
            this._label_direccion_titulo.Text = AppResources.Direccion;
            this._label_dondeestamos.Text = AppResources.DondeEstamos;
            this._label_fax.Text = AppResources.var_Fax;
            this._label_fax_titulo.Text = AppResources.Fax;
            this._label_horario.Text = AppResources.var_Horario;
            this._label_horario2.Text = AppResources.var_Horario2;
            this._label_horario_titulo.Text = Resx.AppResources.Horario;
            this._label_mail.Text = AppResources.var_Email;
            this._label_mail_titulo.Text = AppResources.Email;
            // Each phone label joins two resource numbers as "first - second", e.g. var_tfn "A"
            // and var_tfn2 "B" give "A - B".
            this._label_tfn.Text = AppResources.var_tfn + " - " + AppResources.var_tfn2;
            this._label_tfn2.Text = AppResources.var_tfn3 + " - " + AppResources.var_tfn4;
            this._label_tfn_titulo.Text = Resx.AppResources.TfnContacto;
            this._label_DelePlasencia.Text = AppResources.DelegacionPlasencia;
            this._label_direccion_P.Text = AppResources.var_DireccionPlasencia;
            // The second office reuses the main office's title strings; only the values come from
            // its own resources.
            this._label_direccion_titulo_P.Text = AppResources.Direccion;
            this._label_fax_P.Text = AppResources.var_FaxPlasencia;
            this._label_fax_titulo_P.Text = AppResources.Fax;
            this._label_horario_P.Text = AppResources.var_HorarioPlasencia;
            this._label_horario_titulo_P.Text = Resx.AppResources.Horario;
            this._label_tfn_P.Text = AppResources.var_tfnPlasencia;
            this._label_tfn_titulo_P.Text = Resx.AppResources.TfnContacto;
        }

        private void InitButtons()
        {
            // Handlers are attached once per page instance; the mail button shows a new EnviarMail
            // page modally each time.
            _button_mail.Clicked += (object sender, EventArgs args) => Navigation.PushModalAsync(new EnviarMail());
            _button_maps.Clicked += (object sender, EventArgs args) => new GalvaTorController().MapIntent(AppResources.var_Direccion);
            // Only var_tfn is passed to CallIntent, although the label also shows the other three
            // numbers.
            _button_phone.Clicked += (object sender, EventArgs args) => new GalvaTorController().CallIntent(AppResources.var_tfn);
            // The second office's map and phone buttons use its own address and phone resources,
            // with a new controller per click.
            _button_maps_P.Clicked += (object sender, EventArgs args) => new GalvaTorController().MapIntent(AppResources.var_DireccionPlasencia);
            _button_phone_P.Clicked += (object sender, EventArgs args) => new GalvaTorController().CallIntent(AppResources.var_tfnPlasencia); 

        }
    }
}
