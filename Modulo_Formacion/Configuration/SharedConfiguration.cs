/*
 * Keeps app-wide settings in a lazily created shared instance and converts them to and from JSON
 * through Json.NET.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Modulo_Formacion.Configuration
{
    class SharedConfiguration
    {
        bool enablePushNotifications = true;
        bool loggedIn;

        static SharedConfiguration current;
        internal static SharedConfiguration Current {
            get {
                // Creates the instance on first read; a null assigned through the setter is
                // replaced by a fresh default on the next read.
                current = current ?? new SharedConfiguration();
                return current;
            }
            set {
                current = value;
            }                
        }

        public SharedConfiguration()
        {
        }

        public String ToJson()
        {
            return JObject.FromObject(this).ToString();
        }

        public void LoadFromJson(String json)
        {
            // Parses into a temporary instance and copies only the push setting, so LoggedIn in
            // the JSON is ignored; invalid JSON throws.
            var config = Newtonsoft.Json.Linq.JObject.Parse(json).ToObject<SharedConfiguration>();
            this.enablePushNotifications = config.EnablePushNotifications;
        }

        public bool EnablePushNotifications
        {
            get { return enablePushNotifications; }
            set { enablePushNotifications = value; }
        }

        public bool LoggedIn
        {
            get { return loggedIn; }
            set { loggedIn = value; }
        }
    }
}
