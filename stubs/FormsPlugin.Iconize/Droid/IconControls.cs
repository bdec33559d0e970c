// Stand-in for FormsPlugin.Iconize.Droid.IconControls (Xam.FormsPlugin.Iconize, Android side): renderer registration.
namespace FormsPlugin.Iconize.Droid
{
    public static class IconControls
    {
        /// <summary>Called once by MainActivity; the stand-in controls need no renderers, so it does nothing.</summary>
        public static void Init(int toolbarResourceId, int tabLayoutResourceId)
        {
        }
    }
}
