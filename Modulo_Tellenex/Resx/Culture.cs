/*
 * Names four cultures; castellano is value 0, the default.
 */
namespace Modulo_Tellenex.Resx
{
	public enum Culture
	{
		castellano,
		catalan,
		euskera,
		gallego
	}
}
