// Stand-in for FormsPlugin.Iconize.IconLabel (Xam.FormsPlugin.Iconize): a Label whose Text is an icon key such as "fa-home".
using Xamarin.Forms;

namespace FormsPlugin.Iconize
{
    /// <summary>
    /// A plain Label; its Text (an icon key like "fa-check", or any text) is shown as it is.
    /// </summary>
    public class IconLabel : Label
    {
    }
}
