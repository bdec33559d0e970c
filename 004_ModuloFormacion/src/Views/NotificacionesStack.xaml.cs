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

            // Loading runs on a background task, so the constructor returns before notifications
            // arrive.
            _ = Task.Run(async () =>
            {
                var taskResult = await new NotificacionModel().GetNotificaciones();
                if (taskResult != null)
                {
                    foreach (NotificacionModel notificacion in taskResult)
                    {
                        // Children may only change on the UI thread, so each frame is added
                        // through the main thread.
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
