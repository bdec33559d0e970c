/*
 * A modal page where the user enters an email address and a message, sends them together with the
 * current user's name and number, and sees the result. The constructor builds the XAML views, then
 * styles them, sets their texts and wires their handlers. Send replaces the contents of
 * _stack_button_send with a spinner and runs SendMail on a background task. It then returns to the
 * main thread to show either a check icon, closing the page 1.2 seconds later, or an error label.
 * Cancel and the close icon pop the modal page at once.
 */
using System;
using System.Threading.Tasks;
using FormsPlugin.Iconize;
using Modulo_GalvaTor.Configuration;
using Modulo_GalvaTor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_GalvaTor.Pages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class EnviarMail : ContentPage
	{
		public EnviarMail ()
		{
			// Must run first, because the Init methods below use the named views that it creates.
			InitializeComponent ();
			InitStyle ();
			InitText ();
			InitFunctionality ();
		}


		void InitStyle ()
		{
			// Pressing return in the address entry moves the cursor to the message editor.
			_entry_correo.Completed += (sender, e) =>
			{
				_editor_mensaje.Focus ();
			};

			_button_enviar.BackgroundColor = Configuration.Style.ColorBlue;
			_button_enviar.TextColor = Configuration.Style.ColorTextoSobrePrimario;

			_button_cancelar.BackgroundColor = Configuration.Style.ColorBlue;
			_button_cancelar.TextColor = Configuration.Style.ColorTextoSobrePrimario;
		}

		void InitText ()
		{
			_label_correo.Text = Resx.AppResources.Email + ":";
			_label_mensaje.Text = Resx.AppResources.Mensaje + ":";

			_button_enviar.Text = Resx.AppResources.Enviar;
			_button_cancelar.Text = Resx.AppResources.Cancelar;
		}

		void InitFunctionality ()
		{
			_exit_button.GestureRecognizers.Add (new TapGestureRecognizer
			{
				Command = new Command (() =>
				{
					Navigation.PopModalAsync ();
				})
			});

			_button_cancelar.Clicked += (sender, args) => 
			{
				Navigation.PopModalAsync ();
			};

			_button_enviar.Clicked += (sender, args) => 
			{
				var _emailModel = new Email ();
				_emailModel.CorreoUsuario = _entry_correo.Text;
				_emailModel.Mensaje = _editor_mensaje.Text;
				// With no current user, the name and number stay null instead of throwing.
				_emailModel.UsuarioNombre = ModelUsuario.CurrentUser?.Nombre;
				_emailModel.UsuarioNumColegiado = ModelUsuario.CurrentUser?.Num_colegiado;

				// The stack's contents are swapped for a spinner until SendMail's result arrives.
				_stack_button_send.Children.Clear ();
				_stack_button_send.Children.Add (new ActivityIndicator()
				{
					IsEnabled = true,
					IsRunning = true,
					IsVisible = true,
					Color = Configuration.Style.ColorBlue
				});

				// Runs off the UI thread, so the send doesn't block the spinner; every view
				// change inside must go back through BeginInvokeOnMainThread.
				Task.Run (async () => 
				{
					bool sended = await _emailModel.SendMail ();

					Device.BeginInvokeOnMainThread(() => 
					{
						_stack_button_send.Children.Clear ();
						// On failure the stack shows only the error label, and the page stays
						// open.
						if (sended) 
						{
							_stack_button_send.Children.Add (new IconLabel()
															{ 
																VerticalTextAlignment = TextAlignment.Center,
																Text ="fa-check", 
																FontSize = 32, 
																TextColor = Configuration.Style.ColorOk 
															});

							Task.Run (async () => 
							{
								// Keeps the check icon visible for 1.2 seconds before the page
								// closes.
								await Task.Delay (1200);

								Device.BeginInvokeOnMainThread(() => 
								{
									try 
									{
										// The user may already have closed the page with Cancel or
										// the close icon during the wait; it is popped only while
										// it is still the top modal page.
										if (Navigation.ModalStack.Count > 0 && Navigation.ModalStack[Navigation.ModalStack.Count - 1] == this)
											Navigation.PopModalAsync ();
									} 
									catch (Exception) 
									{
									}
								});
							});
						}
						else
						{
							_stack_button_send.Children.Add (new Label()
							{
								Text = Resx.AppResources.Error,
								TextColor = Configuration.Style.ColorWrong
							});
						}
					});
				});
			};
		}
	}
}
