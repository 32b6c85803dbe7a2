/*
 * Runs two game flows against the shared engine fixture's world and its local services. In the
 * first, a won match feeds a spending event's win streak, milestone display and milestone claim.
 * In the second, a language switch must reach the analytics events the services collect. The
 * constructor joins the game through GameJoin.Game and keeps the returned object, from which each
 * test reads its components. Both tests change shared state (currency, streak counters, event
 * progress, the collect address variable, the language) and put it back in finally blocks, so
 * later tests in the collection start from the values read before.
 */
using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A spending event after a match's end, and a language change reported to analytics, run as the program joins them.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class SpendingEventAndLanguageTests
    {
        readonly EngineFixture fixture;
        readonly GameObject game;

        public SpendingEventAndLanguageTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // The object returned here is where both tests find their components; the fixture
            // itself is kept for running frames and reaching the services.
            game = GameJoin.Game(fixture);
        }

        [Fact]
        public void AMatchEndIsSetOnTheSpendingEventsItsEventIsShownMilestoneByMilestoneClaimedAndTheWinStreakCounted()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            // The CRM's event of the services' data (two milestones), started from the program's start.
            string id = "season";
            var events = game.GetComponent<GameTimeLimitedEventsComponent>();
            LocalStatistics stats = game.GetComponent<MissionStatisticsComponent>().LocalStatistics;
            // Starting values are read before any change, so the finally block can put back the
            // hard currency and both win-streak counters exactly.
            int hard = profile.GetCurrencyAmount("Hard"), streak = stats.CurrentStats.WinStreak, best = stats.TotalStats.WinStreak;
            ClaimedSpendingEventMilestoneRewards claimed = null;
            try
            {
                // The event exists only once the services' data has arrived and the event is
                // active, so the test runs frames until both hold; Reset then gives the display
                // counts asserted below a known starting point.
                Online.Until(fixture, () => events.IsActiveEvent(id) && profile.GetSpendingEvent(id) != null);
                profile.GetSpendingEvent(id).Reset();

                // With these arguments the match counts as a win: the current streak goes up by
                // one, and the all-time streak becomes the larger of its old value and the new
                // current one, e.g. current 2 and best 5 give 3 and 5, while current 5 and best 5
                // give 6 and 6.
                profile.ApplyMobaMatchResult(null, true, 0, 0);
                Assert.Equal(streak + 1, stats.CurrentStats.WinStreak);
                Assert.Equal(System.Math.Max(best, streak + 1), stats.TotalStats.WinStreak);

                ClaimableEvent ev = SpendingEventInfo.Instance.GetClaimableEvent(id);
                // Right after the reset no milestone has been displayed.
                Assert.Equal(0, ev.Displayed.Count);
                // A recurring event shows its next milestone; a display out of step shows them all.
                profile.SetSpendingEventDisplayedServer(id, 0, true);
                Assert.Equal(1, ev.Displayed.Count);
                profile.SetSpendingEventDisplayedServer(id, 0, true);
                Assert.Equal(2, ev.Displayed.Count);
                // An id the services never sent yields null rather than throwing.
                Assert.Null(SpendingEventInfo.Instance.GetClaimableEvent("no-such-event"));

                // The asserts right after this read claimed directly, so the claim's callback has
                // already run by the time ClaimMilestoneRewards returns.
                SpendingEventInfo.Instance.ClaimMilestoneRewards(id, r => claimed = r);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, claimed.Status);
                // The claim adds 4 hard currency in total.
                Assert.Equal(hard + 4, profile.GetCurrencyAmount("Hard"));
            }
            finally
            {
                // Adding the difference, which may be negative, brings the balance back to its
                // starting value, e.g. 10 at the start and 14 now adds -4.
                profile.AddCurrency("Hard", hard - profile.GetCurrencyAmount("Hard"), default(Tracking.IncomeSource));
                (stats.CurrentStats.WinStreak, stats.TotalStats.WinStreak) = (streak, best);
                // The null-conditional covers the case where the event is not present.
                profile.GetSpendingEvent(id)?.Reset();
            }
        }

        [Fact]
        public void AChangeOfTheGamesLanguageIsReportedToAnalyticsWithTheNewLanguage()
        {
            var localization = (GameLocalizationComponent)fixture.World.Localization;
            string before = localization.Language.LanguageCode;
            // Points the analytics sender at the local services' collect endpoint, where the test
            // reads back what was sent.
            Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", fixture.Services.BaseUrl + "/ddna/collect");
            try
            {
                // Switches to whichever of fr and en is not current, so the language always
                // changes.
                Online.Run(fixture, localization.SetLanguageAsync(before == "fr" ? "en" : "fr"));
                string now = localization.Language.LanguageCode;
                // Events arrive asynchronously, so the test runs frames until one named
                // languageChanged carries the new code; ToList takes a snapshot of the collected
                // events before searching them.
                Online.Until(fixture, () => fixture.Services.Collected.ToList().Any(e => (string)e["eventName"] == "languageChanged" && (string)e["eventParams"]["language"] == now));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", null);
                Online.Run(fixture, localization.SetLanguageAsync(before));
            }
        }
    }
}
