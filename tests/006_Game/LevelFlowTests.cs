using System;
using System.IO;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The level's flow: its start and stop, its victory rule and the game speed that runs while the fight goes on.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class LevelFlowTests
    {
        readonly EngineFixture fixture;

        public LevelFlowTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        const string Fight = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Fight"", ""Components"": [
  { ""$entries"": [ ""FightManagerComponent|TypeName"" ] }, { ""$entries"": [ ""GameSpeedComponent|TypeName"" ] } ] } }";

        [Fact]
        public void WinningTheLevelEndsTheFightAndTheGameSpeedLeavesWithIt()
        {
            GameObject fight = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Fight)), "Fight.template"), fixture.World.LevelComponents);
            try
            {
                fixture.RunFrames(1);
                Assert.Equal(1f, fixture.World.TimeSpeed);

                fixture.World.Context.Post(_ => GameplayComponent.WinCurrentLevel(), null);
                Online.Until(fixture, () => fight.GetComponent<GameSpeedComponent>() == null);
            }
            finally
            {
                fight.Destroy();
                fixture.RunFrames(1);
            }
        }

        [Fact]
        public void TheGameplayStartsItsLevelWithTheLevelAndStopsItWhenTheLevelGoes()
        {
            var gameplay = new GameplayComponent();
            bool started = false, stopped = false;
            gameplay.OnLevelStarted += (sender, e) => started = gameplay.LevelStarted;
            gameplay.OnLevelStopped += (sender, e) => stopped = !gameplay.LevelStarted;
            GameObject level = new GameObject("Level", gameplay) { Parent = fixture.World.LevelComponents };
            Assert.True(started);

            level.Destroy();
            Assert.True(stopped);
        }

        [Fact]
        public void TheGameplayRevivesThePlayersPartyThroughTheMainCharacterManagerItFoundAtTheStart()
        {
            var gameplay = new GameplayComponent();
            var manager = (Component)Activator.CreateInstance(typeof(GameplayComponent).Assembly.GetType("Game.MainCharacterManagerComponent"));
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            FactionComponent faction = sides.Find("Red").GetComponent<FactionComponent>();
            manager.GetType().GetField("playerFaction").SetValue(manager, faction);
            GameObject level = new GameObject("Level", gameplay, manager) { Parent = fixture.World.LevelComponents };
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            try
            {
                GameJoin.Call(knight, "SetFaction", faction);
                faction.AddCharacter(knight);
                knight.Health.Kill();
                fixture.RunFrames(1);
                Assert.False(knight.Health.Alive);

                gameplay.RespawnPlayerParty();
                Assert.True(knight.Health.Alive);
            }
            finally
            {
                knight.GameObject.Destroy();
                level.Destroy();
                sides.Destroy();
            }
        }

        [Fact]
        public void AFixedDurationTimeWarpScalesTheFixedClockForItsDurationOnly()
        {
            var speed = new GameSpeedComponent();
            GameObject warp = new GameObject("Warp", speed) { Parent = fixture.World.LevelComponents };
            try
            {
                speed.StartFixedDurationTimeWarp(2f, 0.2f);
                fixture.RunFrames(1);
                Assert.Equal(2f, fixture.World.GetWorldTimeScalableFixedTime().TimeScale);

                Online.Until(fixture, () => fixture.World.GetWorldTimeScalableFixedTime().TimeScale == 1f);
            }
            finally
            {
                warp.Destroy();
            }
        }
    }
}
