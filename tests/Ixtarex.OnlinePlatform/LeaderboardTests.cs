/*
 * Two sessions post to the same "weekly" board. Bob's later, lower score must not replace his 80.
 * The list then comes back highest first with two entries, and his 80 ranks 1.
 */
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.OnlinePlatform
{
    [Collection("services")]
    public class LeaderboardTests
    {
        private readonly ServicesFixture services;

        public LeaderboardTests(ServicesFixture services)
        {
            this.services = services;
        }

        [Fact]
        public async Task ScoresAreRankedAndAHigherOnlyReplaceKeepsTheBest()
        {
            // Separate user names keep the two scores as distinct entries on the board.
            var alice = new Leaderboard(services.OpenSession("lb-alice"), "weekly");
            var bob = new Leaderboard(services.OpenSession("lb-bob"), "weekly");

            await alice.SetScoreAsync(50);
            await bob.SetScoreAsync(80);
            await bob.SetScoreAsync(10);
            var list = await alice.GetEntryListAsync(0, 10);
            var mine = await bob.GetEntryAsync();

            Assert.Equal(new[] { 80, 50 }, list.entries.Select(e => (int)e.Data["score"]));
            Assert.Equal(2, list.totalEntries);
            Assert.Equal(1, (int)mine.Data["rank"]);
        }
    }
}
