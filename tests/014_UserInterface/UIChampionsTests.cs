using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The champion screens' inventory bridge on the launcher's menu level, onto the profile's heroes.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIChampionsTests
    {
        readonly EngineFixture fixture;
        readonly PlayerProfileComponent profile;

        public UIChampionsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            Online.Until(fixture, () => profile.GameDatabase.Heroes.Any());
        }

        /// <summary>
        /// The collection lists a hero that joined the profile, as the profile holds it.
        /// </summary>
        [Fact]
        public void TheCollectionListsTheHeroesTheProfileOwns()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var champions = InventoryBridge.Instance.GetChampions();
                Assert.Equal(profile.Heroes.Count, champions.Count);
                ChampionVO vo = Assert.Single(champions, c => c.UniqueID == archer.UniqueID);
                Assert.Equal("Archer", vo.HeroID);
                Assert.Same(archer, vo.championData.def);
            }
            finally
            {
                profile.Heroes.Remove(archer);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A hero's page gets the hero's stats before combat from the champions table through the bridge.
        /// </summary>
        [Fact]
        public void AHerosPageGetsItsStatsFromTheTables()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                ChampionVO vo = InventoryBridge.Instance.GetChampions().Single(c => c.UniqueID == archer.UniqueID);
                InventoryBridge.Instance.FillChampionStats(vo);
                var stats = (Stats.MainStats)vo.GetVariable("preCombatStats");
                Assert.Equal(900, stats.Health);
                Assert.Equal(110, stats.Attack);
            }
            finally
            {
                profile.Heroes.Remove(archer);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
