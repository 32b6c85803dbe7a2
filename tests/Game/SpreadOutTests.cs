using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The AI's spread-out action: no shipped tree names it, so the test's tree runs it on
    /// the game's AI knights, as their own tree runs, in a shipped level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class SpreadOutTests
    {
        readonly EngineFixture fixture;

        public SpreadOutTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        static string Data(string name, [CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), name);
        }

        [Fact]
        public void ACrowdOfAIKnightsRunningTheSpreadOutActionWalkApartTillNoneOverlapsAnother()
        {
            var knights = new List<CharacterComponent>();
            try
            {
                // The third mission's level: its grid, its nav mesh and the AI's root manager.
                fixture.World.LoadLevel("mission3.level");
                fixture.RunFrames(1);
                string file = GameApplication.FindDataFile("Characters/Factions.template");
                GameObject sides;
                using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                    sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
                FactionComponent crowd = sides.Find("Red").GetComponent<FactionComponent>();
                file = GameApplication.FindDataFile("Characters/AIKnight.template");
                foreach (var place in new[] { new Vector3(14f, 0f, 14f), new Vector3(14.3f, 0f, 14.1f), new Vector3(14.1f, 0f, 14.3f) })
                {
                    GameObject knight;
                    using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                        knight = fixture.World.Instantiate(World.ReadTemplate(stream, file), null);
                    knight.GetComponent<SequenceComponent>().SequencePath = Data("SpreadOut.seq");
                    knight.WorldPosition = place;
                    knight.Parent = fixture.World.Root;
                    CharacterComponent character = knight.GetComponent<CharacterComponent>();
                    GameJoin.Call(character, "SetFaction", crowd);
                    // As a spawner spawns it: its faction takes it and the grid its cell.
                    character.BroadcastCharacterSpawnedEvent();
                    knights.Add(character);
                }
                float Closest() => knights.SelectMany(a => knights.Where(b => b != a).Select(b => Vector3.Distance(a.Position, b.Position))).Min();
                Assert.True(Closest() < 1f);
                Online.Until(fixture, () => Closest() >= 1f);
            }
            finally
            {
                knights.ForEach(knight => knight.GameObject.Destroy());
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }
    }
}
