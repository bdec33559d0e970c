// Stand-in for the school's web services (servers that can't be had here): the one self-signed
// certificate that covers every host name the modules call. It is made once, kept as a pfx (and a
// PEM copy for other tools) in LocalApplicationData/appcolegio-standin, reused across starts, and
// made trusted by adding it to the current user's root store, which .NET also consults on Linux.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace WebServices
{
    static class Certificado
    {
        internal static readonly string[] Hosts =
        {
            "www.colegio.example", "colegio.example", "www.portal.example", "portal.example",
            "formacion.portal.example", "formacion.example", "profiles.example", "training.example",
            "courses.example", "www.cursos.example", "galvator.braronex.example", "localhost"
        };

        const string Sujeto = "CN=AppColegio stand-in web services";

        internal static string Carpeta
        {
            get
            {
                string baseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(baseDir))
                {
                    baseDir = Path.GetTempPath();
                }
                return Path.Combine(baseDir, "appcolegio-standin");
            }
        }

        internal static X509Certificate2 ObtenerYConfiar()
        {
            Directory.CreateDirectory(Carpeta);
            string pfx = Path.Combine(Carpeta, "webservices.pfx");
            X509Certificate2 cert;
            // Several processes may start at once: one makes the certificate, the others wait and reuse it.
            using (Cerrojo(Path.Combine(Carpeta, "webservices.lock")))
            {
                cert = Cargar(pfx);
                if (cert == null || !Sirve(cert))
                {
                    using (var nuevo = Crear())
                    {
                        File.WriteAllBytes(pfx, nuevo.Export(X509ContentType.Pfx));
                        File.WriteAllText(Path.Combine(Carpeta, "webservices.crt"), nuevo.ExportCertificatePem() + "\n");
                    }
                    cert = Cargar(pfx);
                }
                Confiar(cert);
            }
            return cert;
        }

        static X509Certificate2 Cargar(string pfx)
        {
            try
            {
                return File.Exists(pfx) ? X509CertificateLoader.LoadPkcs12FromFile(pfx, null) : null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        static bool Sirve(X509Certificate2 cert)
        {
            return cert.HasPrivateKey
                && cert.NotBefore <= DateTime.Now
                && cert.NotAfter > DateTime.Now.AddDays(30)
                && Hosts.All(h => cert.MatchesHostname(h));
        }

        static X509Certificate2 Crear()
        {
            using (var rsa = RSA.Create(2048))
            {
                var req = new CertificateRequest(Sujeto, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var san = new SubjectAlternativeNameBuilder();
                foreach (string h in Hosts)
                {
                    san.AddDnsName(h);
                }
                san.AddIpAddress(IPAddress.Loopback);
                req.CertificateExtensions.Add(san.Build());
                req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
                req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
                req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
                return req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
            }
        }

        /// <summary>Adds the certificate (without its key) to CurrentUser\Root unless it is there, and drops
        /// earlier certificates of the stand-in.</summary>
        static void Confiar(X509Certificate2 cert)
        {
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                bool esta = false;
                foreach (var c in store.Certificates)
                {
                    if (c.Thumbprint == cert.Thumbprint)
                    {
                        esta = true;
                    }
                    else if (c.Subject == cert.Subject)
                    {
                        store.Remove(c);
                    }
                }
                if (!esta)
                {
                    store.Add(X509CertificateLoader.LoadCertificate(cert.RawData));
                }
            }
        }

        static FileStream Cerrojo(string ruta)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    return new FileStream(ruta, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (i < 300)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
