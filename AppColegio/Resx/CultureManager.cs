using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AppColegio.Resx
{
    public class CultureManager
    {
        static Dictionary<Culture, String> cultureCodes = new Dictionary<Culture, String> { { Culture.castellano, "es-ES" }, { Culture.catalan, "ca-ES" }, { Culture.euskera, "eu-ES" }, { Culture.gallego, "gl-ES" } };

        /// <summary>
        /// Sets the culture that AppResources looks its strings up in.
        /// </summary>
        public static CultureInfo SetCulture(Culture language)
        {
            AppResources.Culture = new CultureInfo(cultureCodes[language]);
            return AppResources.Culture;
        }

        /// <summary>
        /// An unknown code gives default(Culture), the enum's zero value.
        /// </summary>
        public static Culture ParseCultureCode(String code)
        {
            return cultureCodes.FirstOrDefault(c => c.Value == code).Key;
        }
    }
}
