using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The MOBA's AI trees in the shipped levels (issue 84 item 1): the towers of Data/MobaMatch.level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class MobaAITests
    {
        readonly EngineFixture fixture;

        public MobaAITests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// Runs the action on Data/MobaMatch.level, handing it the live character of that type and side,
        /// then takes the level and what it spawned away.
        /// </summary>
        void InTheMobaMatch(Action<Func<CharacterType, string, CharacterComponent>> action)
        {
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            List<CharacterComponent> Spawned() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).ToList();
            string file = GameApplication.FindDataFile("MobaMatch.level");
            GameObject level;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                level = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            try
            {
                action((type, side) => Spawned().FirstOrDefault(c => c.CharacterType == type && c.Faction?.GameObject.Name == side && !c.IsDead));
            }
            finally
            {
                level.Destroy();
                Spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        [Fact]
        public void TheMobaMatchsTowerStaysWhereItStandsWhenItsTargetGoesBeyondItsReach()
        {
            InTheMobaMatch(Of =>
            {
                CharacterComponent tower = null, minion = null;
                Online.Until(fixture, () => (tower = Of(CharacterType.MobaBuilding, "Red")) != null && (minion = Of(CharacterType.TeamMinion, "Blue")) != null);
                BlackBoardComponent board = tower.GameObject.GetComponent<BlackBoardComponent>();
                Vector3 stand = tower.Position;
                // Blue's minion within the reach of red's tower (its Slash: 30) becomes its target.
                minion.GameObject.WorldPosition = stand + new Vector3(20f, 0f, 0f);
                Online.Until(fixture, () => board.MainTarget == minion);
                // Beyond it, the tower doesn't go after it.
                minion.GameObject.WorldPosition = stand + new Vector3(60f, 0f, 0f);
                fixture.RunFrames(20);
                Assert.Equal(stand, tower.Position);
            });
        }
    }
}
