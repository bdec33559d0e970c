/*
 * Checks that Language turns a display name or a culture code into a culture, and that any other
 * input, including null, gives castellano.
 */
using AppColegio.Configuration;
using Xunit;

namespace AppColegio.Tests.Rules
{
    // AppColegio Configuration.Language: exact, case-sensitive lookups that fall back to castellano.
    public class LanguageTests
    {
        [Theory]
        [InlineData("Euskera", "euskera")]
        [InlineData("euskera", "castellano")]
        [InlineData(null, "castellano")]
        public void CultureFromName_MatchesExactNameElseCastellano(string name, string expected)
        {
            // "Euskera" matches and gives euskera. The lowercase "euskera" does not match a name,
            // so it falls back to castellano.
            Assert.Equal(expected, Language.CultureFromName(name).ToString());
        }

        [Theory]
        [InlineData("eu-ES", "euskera")]
        [InlineData("eu", "castellano")]
        [InlineData(null, "castellano")]
        public void CultureFromCode_MatchesExactCodeElseCastellano(string code, string expected)
        {
            // The full code "eu-ES" matches, but the bare language code "eu" does not, so it falls
            // back.
            Assert.Equal(expected, Language.CultureFromCode(code).ToString());
        }
    }
}
