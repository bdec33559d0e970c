/*
 * Four culture values, numbered castellano 0 through gallego 3 in declared order.
 */
namespace Modulo_Formacion.Resx
{
    public enum Culture
    {
        castellano,
        catalan,
        euskera,
        gallego
        
    }
}
