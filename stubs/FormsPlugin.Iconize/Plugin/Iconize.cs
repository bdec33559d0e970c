// Stand-in for Plugin.Iconize.Iconize and IIconModule (Xam.Plugin.Iconize): icon font registration.
namespace Plugin.Iconize
{
    /// <summary>An icon font that can be registered with <see cref="Iconize.With"/>.</summary>
    public interface IIconModule
    {
    }

    public static class Iconize
    {
        /// <summary>Called once by MainActivity; icon keys are shown as text, so no font is needed.</summary>
        public static void With(IIconModule module)
        {
        }
    }
}
