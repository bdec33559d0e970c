// Stands in for Android.Net.Uri (Mono.Android): a parsed URI string such as "tel:123" or
// "geo:0,0?q=...", kept as given.
namespace Android.Net
{
    public sealed class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}
