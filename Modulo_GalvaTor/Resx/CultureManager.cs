/*
 * Translates between the Culture enum, its four culture codes and CultureInfo, and holds the
 * module's current culture. Setting it through CurrentCulture or SetCulture also sets
 * AppResources.Culture, so resource lookups follow it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Modulo_GalvaTor.Resx
{
    public class CultureManager
    {
        static Dictionary<Culture, String> cultureCodes = new Dictionary<Culture, String> { { Culture.castellano, "es-ES" }, { Culture.catalan, "ca-ES" }, { Culture.euskera, "eu-ES" }, { Culture.gallego, "gl-ES" } };
        /// <summary>
        /// Starts as es-ES, the first mapped entry, but this initializer leaves
        /// AppResources.Culture untouched until CurrentCulture is first set.
        /// </summary>
        private static CultureInfo currentCulture = new CultureInfo(cultureCodes.ElementAt(0).Value);

        public static CultureInfo CurrentCulture
        {
            get { return currentCulture; }
            set
            {
                currentCulture = value;
                AppResources.Culture = currentCulture;
            }
        }

        public static CultureInfo SetCulture(Culture language)
        {
            CurrentCulture = CultureToCultureInfo(language);
            return currentCulture;
        }

        public static String GetCultureCode(Culture language)
        {
            // Throws KeyNotFoundException for a Culture value outside the four mapped.
            return cultureCodes[language];
        }

        /// <summary>
        /// An unknown code gives default(Culture), the enum's zero value.
        /// </summary>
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
            // Compares Name exactly, so a neutral culture such as "ca" gives default(Culture), not
            // catalan.
            return ParseCultureCode(culture.Name);
        }
    }
}
