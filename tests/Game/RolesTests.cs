using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The roles of a mission's characters as the HUD's health bars read them.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class RolesTests
    {
        readonly EngineFixture fixture;

        public RolesTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// In the first mission the main character is one of the player's characters: once hurt, its health bar shows
        /// (the level's parameters show the player's side's bars).
        /// </summary>
        [Fact]
        public void InTheFirstMissionTheHurtMainCharactersHealthBarShows()
        {
            try
            {
                fixture.World.LoadLevel("mission1.level");
                fixture.RunFrames(2);
                var shown = new System.Collections.Generic.Dictionary<GameObject, bool>();
                fixture.World.Root.GetComponent<HudHealthBarsComponent>(true).HealthBarInfoChangedEvent += (sender, e) => shown[e.Owner] = e.HealthBarVisible;
                GameObject gameplay = fixture.World.Root.Children.Single(level => level.Name == "mission1").Find("Gameplay");
                Component manager = gameplay.Components.Single(c => c.GetType().Name == "MainCharacterManagerComponent");
                CharacterComponent hero = (CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager);
                hero.Health.ApplyDamage(new Damage { Amount = 1f });
                fixture.RunFrames(1);
                Assert.Equal(CharacterRole.Player, hero.Role);
                Assert.True(shown[hero.GameObject]);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }
    }
}
