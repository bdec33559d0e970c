// Stand-in for Plugin.Iconize.Fonts.FontAwesomeModule (Xam.Plugin.Iconize.FontAwesome): the Font Awesome icon module.
namespace Plugin.Iconize.Fonts
{
    public class FontAwesomeModule : IIconModule
    {
    }
}
