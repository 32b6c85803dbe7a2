/*
 * Drives the world's localization component through language switches and checks the strings it
 * returns. It covers placeholders, French punctuation and number spacing, and fallback first to
 * the default language and then to the id itself. It also checks how cultures unknown to the
 * system are read, and which font variant a formatter picks from the device's UI language. Both
 * the language and CurrentUICulture are restored in finally blocks, because the fixture is shared
 * with other tests.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Ixtarex.Engine.Text;
using Xunit;

namespace Ixtarex.Engine.Tests.Flash
{
    [Collection(EngineCollection.Name)]
    public class LocalizationTests
    {
        readonly EngineFixture fixture;

        public LocalizationTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task StringsFollowTheLanguageSwitchedAtRunTime()
        {
            LocalizationComponent localization = fixture.World.Localization;
            Culture? switchedFrom = null;
            // The handler keeps the culture being switched away from, so the test can check what
            // the "fr" switch reports.
            LocalizationComponent.LanguageChangedHandler onChanged = (from, to) => switchedFrom = from;
            localization.LanguageChanged += onChanged;
            try
            {
                // Switching to English first gives a known starting point, whatever language an
                // earlier test left behind.
                Assert.Equal(SetLanguageResult.Success, await localization.SetLanguageAsync("en"));
                Assert.Equal("Play", localization.Get("Menu.Play"));

                Assert.Equal(SetLanguageResult.Success, await localization.SetLanguageAsync("fr"));
                Assert.Equal("en", switchedFrom.Value.CultureCode);
                Assert.Equal("fr", localization.Culture.CultureCode);
                Assert.Equal("Jouer", localization.Get("Menu.Play"));
                // French sets a non-breaking space before "!" and ":".
                Assert.Equal("Bienvenue, Ann\u00A0!", localization.Get("Menu.Welcome", new Dictionary<string, object> { { "name", "Ann" } }));
                // 1500 is written with a narrow no-break space (U+202F) between thousands. The
                // LocId value is itself looked up and inserted as "un coffre".
                Assert.Equal("Vous avez 1\u202F500 pièces d'or\u00A0: un coffre", localization.Get("Menu.Gold", new Dictionary<string, object> { { "amount", 1500 }, { "reward", new LocId("Rewards.Chest") } }));
                // Missing in French: the default language's; missing everywhere: the id itself.
                Assert.Equal("Shop", localization.Get("Menu.Shop"));
                Assert.Equal("Menu.Quit", localization.Get("Menu.Quit"));

                // An unsupported language is refused, and the previous language, French, stays
                // active.
                Assert.Equal(SetLanguageResult.UnsupportedLanguage, await localization.SetLanguageAsync("de"));
                Assert.Equal("Jouer", localization.Get("Menu.Play"));
            }
            finally
            {
                localization.LanguageChanged -= onChanged;
                // English is set back whether or not the assertions passed.
                await localization.SetLanguageAsync("en");
            }
        }

        /// <summary>
        /// An id ending in a digit, as one naming a level, is looked up as text; a whole number is
        /// written as a number.
        /// </summary>
        [Fact]
        public void AnIdEndingInADigitIsTextAndNotTheNumberZero()
        {
            Assert.Equal("Menu.Level2", fixture.World.Localization.Get("Menu.Level2"));
            // "100" comes back unchanged, while "Menu.Level2" is returned as the id because the
            // table has no entry for it.
            Assert.Equal("100", fixture.World.Localization.Get("100"));
        }

        [Fact]
        public void ACultureTheSystemDoesNotKnowReadsAsTheInvariantOne()
        {
            var culture = new Culture("xx-QQ");

            // The unknown code falls back to the invariant CultureInfo but keeps its own code
            // string.
            Assert.Equal(CultureInfo.InvariantCulture, culture.CultureInfo);
            Assert.Equal("xx-QQ", culture.CultureCode);
            // A regional culture's Language is the bare language, so en-GB yields the same
            // LanguageInfo as "en".
            Assert.Equal(new LanguageInfo("en"), new Culture("en-GB").Language);
        }

        [Fact]
        public void FontsTakeTheCharacterSetOfTheDeviceLanguage()
        {
            CultureInfo device = CultureInfo.CurrentUICulture;
            // The device language must be set before the formatter object is created, so that the
            // fonts are chosen for Japanese.
            CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
            try
            {
                GameObject formatterObject = FlashMovies.Create(fixture, "{ \"Name\": \"Fonts\", \"Components\": [ { \"$entries\": [ \"LocalizationFormatterComponent|TypeName\" ], \"TablesLocation\": \"Localization\", \"SupportedLanguages\": [ \"en\" ] } ] }");
                var formatter = (LocalizationFormatterComponent)formatterObject.FindComponent(c => c is LocalizationFormatterComponent);

                Font main = formatter.Fonts["Main"];
                // The Japanese font file is chosen even though the supported languages list only
                // English.
                Assert.EndsWith("Main_Japanese.fnt", main.Sources[0].Font.File.Path);
                Assert.Equal(24f, main.LineSpacing);
            }
            finally
            {
                // CultureInfo.CurrentUICulture belongs to the current thread, so it is set back
                // for later tests on this thread.
                CultureInfo.CurrentUICulture = device;
            }
        }
    }
}
