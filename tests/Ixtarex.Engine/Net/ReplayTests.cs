/*
 * Records a session whose commands set a random seed and step a TallyComponent, and saves it to a
 * temporary file. The file is then played back through the program's ReplayFile setting into a
 * fresh session, and the test checks it reaches the same total. The tally depends on the
 * commander's random source, so equal totals show that both the seed and the steps were replayed
 * in order.
 */
using System.IO;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// Adds to its total an amount times a draw of its world commander's random source.
    /// </summary>
    public class TallyComponent : Component
    {
        public int Total { get; set; }

        [Remote]
        public void Step(int amount)
        {
            // Next(10) yields 0 to 9, so each step adds the amount times 1 to 10; with amounts 3
            // and 5 the total lies between 8 and 80.
            Total += amount * (1 + World.Commander.Random.Next(10));
        }
    }

    [Collection(EngineCollection.Name)]
    public class ReplayTests
    {
        readonly EngineFixture fixture;

        public ReplayTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ASessionRecordedToAFileAndPlayedBackByTheProgramEndsWithTheSameResult()
        {
            string file = Path.Combine(Path.GetTempPath(), "session-" + System.Guid.NewGuid() + ".replay");
            var tally = new TallyComponent();
            var commander = new CommanderComponent();
            var recorder = new ReplayComponent();
            var session = new GameObject("Session", commander, recorder, tally) { Parent = fixture.World.LevelComponents };
            // One frame runs first so that the FrameId the commands are scheduled from is current.
            fixture.RunFrames(1);
            // The first frame is scheduled two frames ahead. Its seed command comes before its
            // step, so that step's draw uses seed 42.
            var first = new CommanderComponent.Frame(commander.FrameId + 2);
            first.AddCommand("CommanderComponent.SetRandomSeed", commander, 42);
            first.AddCommand("TallyComponent.Step", tally, 3);
            commander.AddFrame(first);
            var second = new CommanderComponent.Frame(commander.FrameId + 4);
            second.AddCommand("TallyComponent.Step", tally, 5);
            commander.AddFrame(second);
            // PastFrames reaches 2 once both scheduled frames have run.
            fixture.RunFramesUntil(() => commander.PastFrames.Count == 2);
            int recorded = tally.Total;
            // 8 is the smallest possible total, 3 × 1 + 5 × 1.
            Assert.True(recorded >= 8);
            recorder.SaveReplayToFile(file);
            // The recording session is destroyed so only the playback session's components are in
            // the level.
            session.Destroy();

            try
            {
                // ReplayFile is set before the playback session is added; the player's mode is
                // then checked to be Play.
                fixture.App.Args.ReplayFile = file;
                var replayed = new TallyComponent();
                var player = new ReplayComponent();
                bool completed = false;
                player.OnReplayCompleted += sender => completed = true;
                var playback = new GameObject("Session", new CommanderComponent(), player, replayed) { Parent = fixture.World.LevelComponents };
                fixture.RunFramesUntil(() => completed);
                Assert.Equal(ReplayComponent.ReplayModeType.Play, player.ReplayMode);
                Assert.Equal(recorded, replayed.Total);
                playback.Destroy();
            }
            finally
            {
                // Runs even if playback failed, so no later test sees a replay file and the
                // temporary file is removed.
                fixture.App.Args.ReplayFile = null;
                File.Delete(file);
            }
        }
    }
}
