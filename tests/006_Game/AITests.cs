using System.IO;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Area G's jobs (issue 28): the AI's blackboard, the grid and areas, spawning and the level
    /// rules, through the game's components on objects of the running level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class AITests
    {
        readonly EngineFixture fixture;

        public AITests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        static string Data(string name, [CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), name);
        }

        [Fact]
        public void TheTreesBlackboardBlocksSetCompareAndUnsetItsKeys()
        {
            var blackBoard = new BlackBoardComponent();
            GameObject ai = Online.Add(fixture, "BlackBoardAI", blackBoard, new SequenceComponent { SequencePath = Data("BlackBoard.seq") });
            try
            {
                fixture.RunFrames(2);
                // Destination is set only when Target was found as set, then as unset.
                Assert.Equal("reached", blackBoard.GetString(BlackBoardComponent.Keys.Destination));
                Assert.False(blackBoard.IsSet(BlackBoardComponent.Keys.Target));
            }
            finally
            {
                ai.Destroy();
            }
        }
    }
}
