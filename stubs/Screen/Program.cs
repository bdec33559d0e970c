// Stands in for the phone's launcher and display: starts the app (MainActivity) as Android does,
// with the arguments as "key=value" extras, prints the screen, then reads commands from standard
// input and prints the screen after each. The device's own lines ("[activity] ...") are printed
// as they happen.
using System;

namespace Screen
{
    public static class Program
    {
        static readonly object console = new object();

        public static int Main(string[] args)
        {
            global::Android.Device.Printed += line =>
            {
                lock (console) Console.WriteLine(line);
            };
            var phone = new Phone();
            Show(phone.Launch(args));
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                command = command.Trim();
                if (command.Length == 0) continue;
                if (Console.IsInputRedirected)
                {
                    lock (console) Console.WriteLine("> " + command);
                }
                if (command == "quit") break;
                try
                {
                    Show(phone.Run(command));
                }
                catch (ScreenException e)
                {
                    lock (console) Console.WriteLine("! " + e.Message);
                }
            }
            return 0;
        }

        static void Show(string screen)
        {
            lock (console)
            {
                Console.WriteLine("---------------- screen ----------------");
                Console.WriteLine(screen);
                Console.WriteLine("----------------------------------------");
            }
        }
    }
}
