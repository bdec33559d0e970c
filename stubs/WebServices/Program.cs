// Stand-in for the school's web services (servers that can't be had here): the program's entry
// point. It starts the stand-in, prints "proxy http://127.0.0.1:PORT" and runs until killed.
// Usage: WebServices [--proxy-port N]
namespace WebServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int puerto = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--proxy-port" && i + 1 < args.Length && int.TryParse(args[i + 1], out int p))
                {
                    puerto = p;
                    i++;
                }
                else
                {
                    Console.Error.WriteLine("uso: WebServices [--proxy-port N]");
                    return 2;
                }
            }

            Uri proxy = Server.Start(puerto);
            Console.Out.WriteLine("proxy http://127.0.0.1:" + proxy.Port);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
