// Stand-in for the school's web services (servers that can't be had here): starts the one app that
// answers every host the modules name. Kestrel serves HTTPS on a free loopback port with the
// stand-in's certificate, and a CONNECT proxy on loopback tunnels any host to it.
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace WebServices
{
    public static class Server
    {
        static readonly object cerrojo = new object();
        static Uri proxyUri;
        static WebApplication app;
        static ProxyConnect proxy;

        /// <summary>The folder that holds the state kept in files (the mail outbox): WEBSERVICES_STATE_DIR, or a
        /// new folder of this process under the temp folder.</summary>
        public static string StateDir { get; private set; }

        /// <summary>The mail outbox: one JSON object a line, one line per mail accepted.</summary>
        public static string OutboxFile => StateDir == null ? null : Path.Combine(StateDir, "outbox.jsonl");

        /// <summary>Starts the stand-in in this process (once; later calls return the same) and returns the
        /// proxy's address, for HttpClient.DefaultProxy = new WebProxy(uri) or HTTPS_PROXY.</summary>
        public static Uri Start()
        {
            return Start(0);
        }

        internal static Uri Start(int proxyPort)
        {
            lock (cerrojo)
            {
                if (proxyUri != null)
                {
                    return proxyUri;
                }

                var certificado = Certificado.ObtenerYConfiar();

                StateDir = Environment.GetEnvironmentVariable("WEBSERVICES_STATE_DIR");
                if (string.IsNullOrWhiteSpace(StateDir))
                {
                    StateDir = Path.Combine(Path.GetTempPath(), "appcolegio-standin", "state-" + Environment.ProcessId);
                }
                Directory.CreateDirectory(StateDir);

                var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions
                {
                    ApplicationName = typeof(Server).Assembly.GetName().Name,
                    ContentRootPath = Datos.Carpeta
                });
                builder.WebHost.UseKestrelCore();
                builder.WebHost.ConfigureKestrel(k =>
                {
                    k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(certificado));
                });
                builder.Services.AddRoutingCore();
                // No console lifetime: in a test process it would take over Ctrl+C and SIGTERM.
                builder.Services.AddSingleton<IHostLifetime, SinCicloDeVida>();

                app = builder.Build();
                app.UseRouting();
                Tellenex.Mapear(app);
                GalvaTor.Mapear(app);
                Formacion.Mapear(app);
                Imagenes.Mapear(app);
                app.StartAsync().GetAwaiter().GetResult();

                var direcciones = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
                int puertoHttps = new Uri(direcciones.First()).Port;

                proxy = new ProxyConnect(puertoHttps);
                int puertoProxy = proxy.Iniciar(proxyPort);
                proxyUri = new Uri("http://127.0.0.1:" + puertoProxy);
                return proxyUri;
            }
        }

        sealed class SinCicloDeVida : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
