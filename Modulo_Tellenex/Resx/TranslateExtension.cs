/*
 * Markup extension that looks up its Text key in the AppResources resource set. It uses the
 * culture CultureManager held when the extension was created, and falls back to the key itself
 * when no entry exists.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Tellenex.Resx
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private readonly CultureInfo cultureInfo;

        private const string ResourceId = "Modulo_Tellenex.Resx.AppResources";
        /// <summary>
        /// Built once, on first use, and shared by every instance.
        /// </summary>
        private static readonly Lazy<ResourceManager> ResMgr =
            new Lazy<ResourceManager>(
                () =>
                new ResourceManager(ResourceId,
                                    typeof (TranslateExtension).GetTypeInfo().Assembly));

        /// <summary>
        /// Captures the culture at this point, so a later CultureManager change affects only
        /// extensions created afterwards.
        /// </summary>
        public TranslateExtension()
        {
            cultureInfo = CultureManager.CurrentCulture;
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            var translation = ResMgr.Value.GetString(Text, cultureInfo);

            if (translation == null)

               translation = Text;

            return translation;
        }
    }
}
