using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Session 19 (SD): rules of the combat runtime that a slip had broken, through the game's
    /// components on objects of the running level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class S19SDTests
    {
        readonly EngineFixture fixture;

        public S19SDTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        const string Looping = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Looping"", ""Components"": [
  { ""$entries"": [ ""LoopingSpawnerComponent|TypeName"" ], ""MaximumNumberOfPawns"": -1 },
  { ""$entries"": [ ""WaveSpawnDescriptor|TypeName"" ], ""CharacterIdentifier"": ""Characters/Knight.template"", ""WaveIdentifier"": ""A"", ""EncounterRelation"": ""MultipleStartPoints"" },
  { ""$entries"": [ ""WaveSpawnPointComponent|TypeName"" ] } ],
  ""Children"": [ { ""Name"": ""Party"", ""Components"": [ { ""$entries"": [ ""MainCharacterManagerComponent|TypeName"" ] } ] } ] } }";

        [Fact]
        public void ALoopingSpawnerWithNoCapSpawnsItsPawnAgainOnlyOnceItIsDead()
        {
            GameObject looping = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Looping)), "Looping.template"), fixture.World.LevelComponents);
            Component spawner = looping.Components.First(c => c.GetType().Name == "LoopingSpawnerComponent");
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            List<CharacterComponent> Pawns() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).ToList();
            try
            {
                fixture.RunFrames(1);
                spawner.GetType().GetMethod("StartSpawn").Invoke(spawner, new object[] { null });
                Online.Until(fixture, () => Pawns().Count == 1);
                // -1 is no cap: while its pawn lives (past the spawn delay's window), none other comes.
                float from = fixture.World.TotalTime;
                Online.Until(fixture, () => fixture.World.TotalTime - from > 1.2f);
                CharacterComponent first = Assert.Single(Pawns());
                first.Health.Kill();
                Online.Until(fixture, () => Pawns().Any(pawn => pawn != first && pawn.Health.Alive));
            }
            finally
            {
                spawner.GetType().GetMethod("StopSpawn").Invoke(spawner, null);
                Pawns().ForEach(pawn => pawn.GameObject.Destroy());
                looping.Destroy();
            }
        }
    }
}
