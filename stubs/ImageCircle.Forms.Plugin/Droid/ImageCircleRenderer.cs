// Stand-in for ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer (Xam.Plugins.Forms.ImageCircle, Android side).
namespace ImageCircle.Forms.Plugin.Droid
{
    public static class ImageCircleRenderer
    {
        /// <summary>Called once by MainActivity; CircleImage needs no renderer here, so it does nothing.</summary>
        public static void Init()
        {
        }
    }
}
