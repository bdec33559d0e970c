/*
 * Fills a stack with one frame per notification. The notifications are fetched on a background
 * task, so the constructor returns without waiting for them, and each frame is added on the main
 * thread.
 */
using System.Threading.Tasks;
using Modulo_Formacion.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Formacion.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacionesStack : ContentView
    {
        public NotificacionesStack()
        {
            InitializeComponent();

            _ = Task.Run(async () =>
            {
                var notificaciones = await new NotificacionModel().GetNotificaciones();
                // A null result leaves the stack empty.
                if (notificaciones != null)
                {
                    foreach (NotificacionModel notificacion in notificaciones)
                    {
                        // Children of the stack are changed only on the main thread, so each add
                        // is sent there one at a time.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _stack.Children.Add(new NotificacionFrame(notificacion));
                        });
                    }
                }
                return;
            });
        }
    }
}
