// Stand-in for FormsPlugin.Iconize.IconButton (Xam.FormsPlugin.Iconize): a Button whose Text is an icon key such as "fa-download".
using Xamarin.Forms;

namespace FormsPlugin.Iconize
{
    /// <summary>
    /// A plain Button; its Text (an icon key like "fa-location-arrow") is shown as it is.
    /// </summary>
    public class IconButton : Button
    {
    }
}
