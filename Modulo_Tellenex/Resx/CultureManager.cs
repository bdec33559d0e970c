/*
 * Maps the app's Culture values to display names and culture codes, converts between those forms
 * and CultureInfo, and holds one process-wide current culture. Setting CurrentCulture, directly or
 * through SetCulture, also pushes the value into AppResources, so resource lookups follow the
 * selection. TranslateExtension reads CurrentCulture when it is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Modulo_Tellenex.Resx;
using System.Resources;

namespace Modulo_Tellenex.Resx
{
public class CultureManager
{
    static Dictionary<Culture, string> cultureNames = new Dictionary<Culture, string>()
    {
        { Culture.castellano, "Castellano" },
        { Culture.catalan, "Catalán" },
        { Culture.euskera, "Euskera" },
        { Culture.gallego, "Gallego" }
    };

    static Dictionary<Culture, string> cultureCodes = new Dictionary<Culture, string>()
     {
        { Culture.castellano, "es-ES" },
        { Culture.catalan, "ca-ES" },
        { Culture.euskera, "eu-ES" },
        { Culture.gallego, "gl-ES" }
    };

    /// <summary>
    /// Takes the first enumerated entry of cultureCodes. The field is assigned directly, so
    /// AppResources.Culture stays untouched until the setter first runs.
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

	public static string CultureToString(Culture language)
	{
		return cultureNames[language];
	}

	/// <summary>
	/// A name that is not in cultureNames matches nothing, so FirstOrDefault yields a default pair
	/// and the result is default(Culture) rather than an exception. ParseCultureCode behaves the
	/// same way.
	/// </summary>
	public static Culture ParseCultureName(string language)
	{
		return cultureNames.Where(c => c.Value == language).FirstOrDefault().Key;
    }

    public static string GetCultureCode(Culture language)
    {
        return CultureManager.cultureCodes[language];
    }

    public static Culture ParseCultureCode(string code)
    {
        return cultureCodes.Where(c => c.Value == code).FirstOrDefault().Key;
    }

    public static CultureInfo CultureToCultureInfo(Culture language)
    {
        return new CultureInfo(cultureCodes[language]);
	}

	/// <summary>
	/// Matching uses the full Name, so "ca-ES" gives catalan, but a neutral "ca" falls back to
	/// default(Culture).
	/// </summary>
	public static Culture CultureInfoToCulture(CultureInfo culture)
	{
        return ParseCultureCode(culture.Name);
	}

    public static List<string> GetCultureNames()
    {
        return cultureNames.Values.ToList<string>();

    }

    /// <summary>
    /// Parses with es-ES rules whatever CurrentCulture is, so "03/04/2020" is read day-first as 3
    /// April.
    /// </summary>
    public static DateTime ParseDate(string date)
    {
        CultureInfo provider = new CultureInfo("es-ES");
        return DateTime.Parse(date,provider);

    }



}
}
