/*
 * Checks that GetRedireccionUri places the token and the requested page into the query string of
 * the redirect address, and returns null when the token is missing or blank.
 */
using Modulo_GalvaTor.Configuration;
using Xunit;

namespace AppColegio.Tests.Rules
{
    // Modulo_GalvaTor Configuration.GalvaTorConfiguration.GetRedireccionUri: the portal pages' address.
    public class GalvaTorConfigurationTests
    {
        [Fact]
        public void GetRedireccionUri_PutsTokenAndPageInTheQuery()
        {
            var uri = GalvaTorConfiguration.GetRedireccionUri("abc", GalvaTorConfiguration.GALVATOR_PAGE_HOME);

            // The page constant appears in the url parameter as "login/home", with its slash not
            // percent-encoded.
            Assert.Equal("https://colegio.example/application/redireccion?token=abc&url=login/home", uri.AbsoluteUri);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("  ")]
        public void GetRedireccionUri_WithoutTokenIsNull(string token)
        {
            // A whitespace-only token is treated the same as null or empty.
            Assert.Null(GalvaTorConfiguration.GetRedireccionUri(token, GalvaTorConfiguration.GALVATOR_PAGE_HOME));
        }
    }
}
