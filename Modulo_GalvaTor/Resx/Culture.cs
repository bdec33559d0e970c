/*
 * Four language choices; declaration order sets each underlying value, from zero.
 */
namespace Modulo_GalvaTor.Resx
{
    public enum Culture { castellano, catalan, euskera, gallego }
}
