/*
 * A four-value culture enum, separate from the two-value Language.Culture.
 */
namespace AppColegio.Resx
{
    public enum Culture { castellano, catalan, euskera, gallego };
}
