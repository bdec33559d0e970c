// Stand-in for the school's web services (servers that can't be had here): a CONNECT proxy on
// loopback. Whatever host a client asks for, the tunnel goes to the stand-in's HTTPS port, so no
// URL in the app changes.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WebServices
{
    sealed class ProxyConnect
    {
        readonly int puertoDestino;
        TcpListener escucha;

        internal ProxyConnect(int puertoDestino)
        {
            this.puertoDestino = puertoDestino;
        }

        /// <summary>Listens on 127.0.0.1:puerto (0 for a free one) and returns the port.</summary>
        internal int Iniciar(int puerto)
        {
            escucha = new TcpListener(IPAddress.Loopback, puerto);
            escucha.Start();
            _ = Task.Run(Aceptar);
            return ((IPEndPoint)escucha.LocalEndpoint).Port;
        }

        async Task Aceptar()
        {
            while (true)
            {
                TcpClient cliente = await escucha.AcceptTcpClientAsync();
                _ = Task.Run(() => Atender(cliente));
            }
        }

        async Task Atender(TcpClient cliente)
        {
            using (cliente)
            {
                try
                {
                    NetworkStream deCliente = cliente.GetStream();
                    string cabecera = await LeerCabecera(deCliente);
                    string[] primera = (cabecera ?? "").Split("\r\n")[0].Split(' ');
                    if (primera.Length < 3 || primera[0] != "CONNECT")
                    {
                        await Escribir(deCliente, "HTTP/1.1 405 Method Not Allowed\r\nAllow: CONNECT\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        return;
                    }

                    using (var servidor = new TcpClient())
                    {
                        await servidor.ConnectAsync(IPAddress.Loopback, puertoDestino);
                        await Escribir(deCliente, "HTTP/1.1 200 Connection established\r\n\r\n");
                        NetworkStream deServidor = servidor.GetStream();
                        await Task.WhenAll(
                            Copiar(deCliente, deServidor, servidor.Client, cliente, servidor),
                            Copiar(deServidor, deCliente, cliente.Client, cliente, servidor));
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>Copies one way; at the end it closes the sending side of the other end, and on an
        /// error it closes both connections so the other way ends too.</summary>
        static async Task Copiar(Stream origen, Stream destino, Socket socketDestino, TcpClient a, TcpClient b)
        {
            try
            {
                await origen.CopyToAsync(destino);
                socketDestino.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
                a.Close();
                b.Close();
            }
        }

        /// <summary>Reads the request line and headers byte by byte, so nothing after them is taken
        /// from the stream.</summary>
        static async Task<string> LeerCabecera(Stream s)
        {
            var bytes = new List<byte>();
            var uno = new byte[1];
            while (bytes.Count < 16384)
            {
                if (await s.ReadAsync(uno, 0, 1) == 0)
                {
                    return null;
                }
                bytes.Add(uno[0]);
                int n = bytes.Count;
                if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
                {
                    return Encoding.ASCII.GetString(bytes.ToArray());
                }
            }
            return null;
        }

        static Task Escribir(Stream s, string texto)
        {
            byte[] b = Encoding.ASCII.GetBytes(texto);
            return s.WriteAsync(b, 0, b.Length);
        }
    }
}
