// Stand-in for the school's web services (servers that can't be had here): the pictures the data
// points at (Data/imagenes.json), served on any host under /images/ as plain PNGs drawn on request.
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace WebServices
{
    static class Imagenes
    {
        static Dictionary<string, JsonObject> imagenes;

        internal static void Mapear(IEndpointRouteBuilder app)
        {
            imagenes = Datos.Lista("imagenes.json").ToDictionary(i => Datos.Texto(i, "ruta"), StringComparer.OrdinalIgnoreCase);
            app.MapGet("/images/{**ruta}", (string ruta) =>
            {
                if (!imagenes.TryGetValue("/images/" + ruta, out var imagen))
                {
                    return Results.NotFound();
                }
                string color = Datos.Texto(imagen, "color").TrimStart('#');
                int rgb = int.Parse(color, NumberStyles.HexNumber);
                return Results.Bytes(Png(int.Parse(Datos.Texto(imagen, "ancho")), int.Parse(Datos.Texto(imagen, "alto")), rgb), "image/png");
            });
        }

        /// <summary>A PNG of one colour: 8-bit RGB, no filter, zlib-compressed rows.</summary>
        static byte[] Png(int ancho, int alto, int rgb)
        {
            int fila = 1 + ancho * 3;
            var pixeles = new byte[alto * fila];
            for (int y = 0; y < alto; y++)
            {
                for (int x = 0; x < ancho; x++)
                {
                    int p = y * fila + 1 + x * 3;
                    pixeles[p] = (byte)(rgb >> 16);
                    pixeles[p + 1] = (byte)(rgb >> 8);
                    pixeles[p + 2] = (byte)rgb;
                }
            }
            var comprimido = new MemoryStream();
            using (var z = new ZLibStream(comprimido, CompressionLevel.Optimal, true))
            {
                z.Write(pixeles, 0, pixeles.Length);
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var cabecera = new List<byte>();
            cabecera.AddRange(BigEndian((uint)ancho));
            cabecera.AddRange(BigEndian((uint)alto));
            cabecera.AddRange(new byte[] { 8, 2, 0, 0, 0 });
            Trozo(png, "IHDR", cabecera.ToArray());
            Trozo(png, "IDAT", comprimido.ToArray());
            Trozo(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Trozo(Stream s, string tipo, byte[] datos)
        {
            s.Write(BigEndian((uint)datos.Length), 0, 4);
            byte[] conTipo = Encoding.ASCII.GetBytes(tipo).Concat(datos).ToArray();
            s.Write(conTipo, 0, conTipo.Length);
            s.Write(BigEndian(Crc32(conTipo)), 0, 4);
        }

        static byte[] BigEndian(uint v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        static uint Crc32(byte[] datos)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in datos)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}
