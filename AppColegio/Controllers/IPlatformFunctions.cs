/*
 * Platform hooks for starting a phone call or opening a map location.
 */
namespace AppColegio.Controllers
{
    public interface IPlatformFunctions
    {
        void CallIntent(string number);
        void MapIntent(string direccion, string nombre="");
    }
}
