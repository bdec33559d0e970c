// Stands in for the Android device itself: what the device shows outside the app (the dialer,
// the maps app, the browser, the notification shade, topic changes, crashes) is printed here as
// one line each.
using System;

namespace Android
{
    /// <summary>
    /// The device's printed lines, e.g. "[activity] android.intent.action.DIAL tel:123".
    /// </summary>
    public static class Device
    {
        /// <summary>Raised for each printed line, on the thread that printed it.</summary>
        public static event Action<string> Printed;

        public static void Print(string line)
        {
            Printed?.Invoke(line);
        }
    }
}
