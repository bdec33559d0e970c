/*
 * XAML markup extension that turns a resource key in Text into a localized string. It uses a
 * shared, lazily created ResourceManager and the culture in effect when the extension was
 * constructed.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modulo_Formacion.Resx
{
    // You exclude the 'Extension' suffix when using in Xaml markup
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {

        /// <summary>
        /// Built on first use and shared by all instances.
        /// </summary>
        private static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>
                                                                    (() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo()
                                                                        .Assembly));

        private const string ResourceId = "app_formacion.Resx.AppResources";


        private readonly CultureInfo cultureInfo;

        public TranslateExtension()
        {
            // Captured once, so a later change to CurrentCulture does not affect an instance that
            // already exists.
            cultureInfo = CultureManager.CurrentCulture;

        }
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing Text gives an empty string instead of a failed lookup.
            if (Text == null)
                return "";

            var translation = ResMgr.Value.GetString(Text, cultureInfo);

            if (translation == null)
            {
                translation = Text; // HACK: returns the key, which GETS DISPLAYED TO THE USER
            }
            return translation;
        }
    }

}
