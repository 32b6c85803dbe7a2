/*
 * Checks the level's gameplay lifecycle on the shared engine world. A full mission load shows the
 * game-speed component leaving once the level is won, and a timed warp scaling the fixed clock
 * only while it lasts. A bare GameplayComponent shows its start and stop events following its
 * object joining and leaving the level components. A knight killed in the player's faction comes
 * back through a main character manager built by reflection. Mission wraps the mission tests and
 * reloads the first level afterwards, and the other tests destroy what they built.
 */
using System;
using System.Linq;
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
        /// <summary>
        /// The collection's engine fixture, shared by every test class in the collection, so level
        /// state changed here must be put back.
        /// </summary>
        readonly EngineFixture fixture;

        public LevelFlowTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance of this class for each test, so GameJoin.Game runs on
            // the fixture before every test body.
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The third mission's gameplay (its fight manager and game speed beside it), loaded for the run.
        /// </summary>
        void Mission(Action<GameObject> run)
        {
            // The mission is loaded only once the hero database lists a "Knight".
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(h => h.HeroID == "Knight"));
            try
            {
                fixture.World.LoadLevel("mission3");
                // Single throws unless exactly one root child is named "mission3". Its "Gameplay"
                // child is what the run receives.
                run(fixture.World.Root.Children.Single(level => level.Name == "mission3").Find("Gameplay"));
            }
            finally
            {
                // Runs even when an assertion inside run throws, so the next test finds the first
                // level loaded again.
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void WinningTheLevelEndsTheFightAndTheGameSpeedLeavesWithIt()
        {
            Mission(fight =>
            {
                // One frame lets the mission's components start. Only then is the
                // GameSpeedComponent on the gameplay object and world time at speed 1.
                fixture.RunFrames(1);
                Assert.NotNull(fight.GetComponent<GameSpeedComponent>());
                Assert.Equal(1f, fixture.World.TimeSpeed);

                // The win is posted to the world's context instead of being called here, so it
                // runs in the world's own dispatch. The wait holds until the speed component has
                // been removed from the same object.
                fixture.World.Context.Post(_ => GameplayComponent.WinCurrentLevel(), null);
                Online.Until(fixture, () => fight.GetComponent<GameSpeedComponent>() == null);
            });
        }

        [Fact]
        public void TheGameplayStartsItsLevelWithTheLevelAndStopsItWhenTheLevelGoes()
        {
            var gameplay = new GameplayComponent();
            bool started = false, stopped = false;
            // Both handlers are hooked before the object is parented. Each stores what
            // LevelStarted reads inside its event, so started means it was already true and
            // stopped means it was already false.
            gameplay.OnLevelStarted += (sender, e) => started = gameplay.LevelStarted;
            gameplay.OnLevelStopped += (sender, e) => stopped = !gameplay.LevelStarted;
            // Setting Parent under LevelComponents starts the level at once: started is asserted
            // without running a frame.
            GameObject level = new GameObject("Level", gameplay) { Parent = fixture.World.LevelComponents };
            Assert.True(started);

            // Destroying the object stops the level synchronously, again with no frame run before
            // the assertion.
            level.Destroy();
            Assert.True(stopped);
        }

        [Fact]
        public void TheGameplayRevivesThePlayersPartyThroughTheMainCharacterManagerItFoundAtTheStart()
        {
            var gameplay = new GameplayComponent();
            // The manager type is looked up by name in the gameplay component's assembly and
            // created by reflection, and its playerFaction field is set the same way.
            var manager = (Component)Activator.CreateInstance(typeof(GameplayComponent).Assembly.GetType("Game.MainCharacterManagerComponent"));
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            FactionComponent faction = sides.Find("Red").GetComponent<FactionComponent>();
            // The player faction is set before the level object exists, so it is already in place
            // when the gameplay starts.
            manager.GetType().GetField("playerFaction").SetValue(manager, faction);
            GameObject level = new GameObject("Level", gameplay, manager) { Parent = fixture.World.LevelComponents };
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            try
            {
                GameJoin.Call(knight, "SetFaction", faction);
                faction.AddCharacter(knight);
                knight.Health.Kill();
                // One frame after Kill lets the death take effect before the knight is asserted
                // dead.
                fixture.RunFrames(1);
                Assert.False(knight.Health.Alive);

                // The respawn acts synchronously: the knight is alive right after the call.
                gameplay.RespawnPlayerParty();
                Assert.True(knight.Health.Alive);
            }
            finally
            {
                // Knight, level object and factions are destroyed even if an assertion failed.
                knight.GameObject.Destroy();
                level.Destroy();
                sides.Destroy();
            }
        }

        [Fact]
        public void AFixedDurationTimeWarpScalesTheFixedClockForItsDurationOnly()
        {
            Mission(gameplay =>
            {
                // Scale 2 with duration 0.2. After one frame the fixed clock reports scale 2, and
                // the wait then holds until the scale is back at 1.
                gameplay.GetComponent<GameSpeedComponent>().StartFixedDurationTimeWarp(2f, 0.2f);
                fixture.RunFrames(1);
                Assert.Equal(2f, fixture.World.GetWorldTimeScalableFixedTime().TimeScale);

                Online.Until(fixture, () => fixture.World.GetWorldTimeScalableFixedTime().TimeScale == 1f);
            });
        }
    }
}
