// Stand-in for FormsPlugin.Iconize.IconImage (Xam.FormsPlugin.Iconize): an Image drawn from an icon key.
using Xamarin.Forms;

namespace FormsPlugin.Iconize
{
    /// <summary>
    /// An Image that names its icon in <see cref="Icon"/> (e.g. "fa-circle") instead of loading a
    /// Source; nothing is drawn, the key stays readable.
    /// </summary>
    public class IconImage : Image
    {
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(string), typeof(IconImage), null);

        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(IconImage), Color.Default);

        /// <summary>The icon key, e.g. "fa-angle-left".</summary>
        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public Color IconColor
        {
            get { return (Color)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }
    }
}
