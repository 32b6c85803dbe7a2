using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The achievements' debug claim-all, on the game's definition joined to the program.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class DebugClaimAllTests
    {
        readonly EngineFixture fixture;
        readonly GameObject game;

        public DebugClaimAllTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            game = GameJoin.Game(fixture);
        }

        /// <summary>
        /// The quests' debug claim-all of a list (QuestBridge.DebugClaimAllRequest) claims the
        /// completed achievements of that list, with their rewards, and leaves the others unclaimed.
        /// </summary>
        [Fact]
        public void TheDebugClaimAllOfAListClaimsItsCompletedAchievementsOnly()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            int gold = profile.Gold;
            AchievementComponent achievements = game.GetComponent<AchievementComponent>(true);
            AchievementData arena = achievements.achievementsMap["achievement_arena_wins"];
            AchievementData missions = achievements.achievementsMap["achievement_missions_won"];
            try
            {
                profile.ResetAchievements(AchievementType.Achievement);
                profile.InvokeGenericAchievement("ArenaWin", 3);

                PlayerProfileComponent.DebugClaimAllAchievement(AchievementType.Achievement);

                Assert.True(profile.GetMainAchievement(arena).Claimed);
                Assert.False(profile.GetMainAchievement(missions).Claimed);
                Assert.Equal(gold + 50, profile.Gold);
            }
            finally
            {
                profile.Gold = gold;
                profile.ResetAchievements(AchievementType.Achievement);
            }
        }
    }
}
