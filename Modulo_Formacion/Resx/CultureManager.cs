/*
 * Maps a fixed set of four Culture values to display names and culture codes, and holds the app's
 * current CultureInfo. Setting CurrentCulture also sets AppResources.Culture, so resource lookups
 * follow the chosen language. Its methods convert between enum, name, code and CultureInfo in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Formacion.Resx
{
    public class CultureManager
    {
        static Dictionary<Culture, String> cultureNames = new Dictionary<Culture, String> { { Culture.castellano, "Castellano" }, { Culture.catalan, "Catalán" }, { Culture.euskera, "Euskera" }, { Culture.gallego, "Gallego" } };
        static Dictionary<Culture, String> cultureCodes = new Dictionary<Culture, String> { { Culture.castellano, "es-ES" }, { Culture.catalan, "ca-ES" }, { Culture.euskera, "eu-ES" }, { Culture.gallego, "gl-ES" } };
        /// <summary>
        /// Starts on the culture of the first entry in cultureCodes, built in the field
        /// initializer.
        /// </summary>
        private static CultureInfo currentCulture = new CultureInfo(cultureCodes.ElementAt(0).Value);

        public static CultureInfo CurrentCulture
        {
            get { return currentCulture; }
            // Keeps AppResources in step, so any later resource lookup uses this culture.
            set
            {
                currentCulture = value;
                AppResources.Culture = currentCulture;
            }
        }

        /// <summary>
        /// For example, SetCulture(Culture.catalan) looks up "ca-ES", stores a new CultureInfo for
        /// it and returns that object.
        /// </summary>
        public static CultureInfo SetCulture(Culture language)
        {
            CurrentCulture = CultureToCultureInfo(language);
            return currentCulture;
        }

        public static String CultureToString(Culture language)
        {
            // A Culture value missing from the dictionary throws KeyNotFoundException.
            return cultureNames[language];
        }

        public static Culture ParseCultureName(String language)
        {
            // An unknown name matches nothing, so FirstOrDefault returns a default pair and its
            // Key is default(Culture), not an error.
            return cultureNames.FirstOrDefault(c => c.Value == language).Key;
        }

        public static String GetCultureCode(Culture language)
        {
            return cultureCodes[language];
        }

        public static Culture ParseCultureCode(String code)
        {
            return cultureCodes.FirstOrDefault(c => c.Value == code).Key;

        }

        public static CultureInfo CultureToCultureInfo(Culture language)
        {
            return new CultureInfo(cultureCodes[language]);
        }

        public static Culture CultureInfoToCulture(CultureInfo culture)
        {
            // CultureInfo.Name must match a stored code exactly, or the default Culture is
            // returned.
            return ParseCultureCode(culture.Name);
        }

        public static List<String> GetCultureNames()
        {
            return cultureNames.Values.ToList<String>();
        }

        public static DateTime ParseDate(string date)
        {
            // Always parses with Spanish rules, day before month, whatever the current culture is.
            return DateTime.Parse(date, new CultureInfo("es-ES"));
        }





    }
}
