using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Factions: characters spawned by the game's gameplay manager in the running level, their
    /// sides made from the shipped Data/Characters/Factions.template.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class S17FTests
    {
        readonly EngineFixture fixture;

        public S17FTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            Online.Until(fixture, () => System.Linq.Enumerable.Any(GameDatabase.Instance.Heroes, hero => hero.HeroID == "Knight"));
        }

        [Fact]
        public void ADestroyedCharacterUnspawnsAndLeavesItsFaction()
        {
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            FactionComponent blue = sides.Find("Blue").GetComponent<FactionComponent>();
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            CharacterComponent archer = GameJoin.SpawnKnight(Vector3.Zero);
            var removed = new List<CharacterComponent>();
            blue.OnCharacterRemoved += (sender, character) => removed.Add(character);
            try
            {
                fixture.RunFrames(1);
                foreach (var member in new[] { knight, archer })
                {
                    GameJoin.Call(member, "SetFaction", blue);
                    blue.AddCharacter(member);
                }
                Assert.Equal(2, blue.NumberOfCharactersInTheFaction);

                knight.GameObject.Destroy();
                Assert.Equal(new[] { knight }, removed);
                Assert.Equal(new[] { archer }, blue.CharactersInTheFaction);
                Assert.Equal(new[] { archer }, blue.AliveCharactersInTheFaction);
            }
            finally
            {
                archer.GameObject.Destroy();
                sides.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
