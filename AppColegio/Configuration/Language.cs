/*
 * Maps each supported culture (castellano, euskera) to a display name and a culture code, and
 * turns either text back into the enum by scanning the matching dictionary in order. Both lookups
 * fall back to castellano when nothing matches, including on null.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using AppColegio.Resx;

namespace AppColegio.Configuration
{
    class Language
    {
        internal const bool LANGUAGE_SELECTOR = true;

        public enum Culture { castellano, euskera };

        internal static Dictionary<Culture,string> cultureNames = new Dictionary<Culture, string>
        {
            { Culture.castellano, "Castellano" },
            { Culture.euskera, "Euskera" },
        };

        internal static Dictionary<Culture, string> cultureCodes = new Dictionary<Culture, string>
        {
            { Culture.castellano, "es-ES" },
            { Culture.euskera, "eu-ES" },
        };

        internal static Culture CultureFromName(string name)
        {
            foreach (KeyValuePair<Culture, string> cultureInfo in cultureNames)
            {
                if (cultureInfo.Value == name)
                {
                    return cultureInfo.Key;
                }
            }
            return Culture.castellano;
        }

        /// <summary>
        /// Matching is exact and case-sensitive: for example, "eu-ES" gives euskera, while "eu" or
        /// "EU-ES" matches nothing and gives castellano.
        /// </summary>
        internal static Culture CultureFromCode(string code)
        {
            foreach (KeyValuePair<Culture, string> cultureInfo in cultureCodes)
            {
                if (cultureInfo.Value == code)
                {
                    return cultureInfo.Key;
                }
            }
            return Culture.castellano;
        }


    }
}
