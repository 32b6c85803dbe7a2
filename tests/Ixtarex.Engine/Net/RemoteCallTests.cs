/*
 * A client calls remote methods on the synchronized copy of a server ScoreBoardComponent through
 * RemoteRequestContext. It checks a returned result with the server's state, a call refused by
 * permission, an exception thrown on the server, and an unknown method name. A call's task only
 * completes while frames run, so each is awaited after RunFramesUntil sees it completed.
 */
using System.Threading.Tasks;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class RemoteCallTests
    {
        readonly EngineFixture fixture;

        public RemoteCallTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task AClientCallsTheServersRemoteMethodAndGetsItsResultAndRefusalsEndInTheProjectsExceptions()
        {
            using (var network = new ServerAndClient(fixture))
            {
                var board = new ScoreBoardComponent { Score = 2 };
                new GameObject("Calls", board) { Parent = network.ServerWorld.LevelComponents };
                // The client copy is found by path once synchronization has created it.
                fixture.RunFramesUntil(() => network.ClientWorld.Root.Find("LevelComponents/Calls") != null);
                var clientBoard = (ScoreBoardComponent)network.ClientWorld.Root.Find("LevelComponents/Calls").FindComponent(c => c is ScoreBoardComponent);

                // AddPoints runs on the server: 2 + 5 gives 7, returned to the client and kept on
                // the server board.
                var added = new RemoteRequestContext(clientBoard, "ScoreBoardComponent.AddPoints").Invoke(5);
                fixture.RunFramesUntil(() => added.IsCompleted);
                Assert.Equal(7, await added);
                Assert.Equal(7, board.Score);

                var reset = new RemoteRequestContext(clientBoard, "ScoreBoardComponent.Reset").Invoke();
                fixture.RunFramesUntil(() => reset.IsCompleted);
                // Reset's Remote attribute lists its permissions in the opposite order to
                // AddPoints, and a client call to it is refused with
                // UnauthorizedRemoteCallerException, leaving the score at 7.
                await Assert.ThrowsAsync<UnauthorizedRemoteCallerException>(() => reset);
                Assert.Equal(7, board.Score);

                var failed = new RemoteRequestContext(clientBoard, "ScoreBoardComponent.Fail").Invoke();
                fixture.RunFramesUntil(() => failed.IsCompleted);
                // The server's InvalidOperationException reaches the client as a
                // RemoteRequestException whose message contains the original text.
                var failure = await Assert.ThrowsAsync<RemoteRequestException>(() => failed);
                Assert.Contains("no points today", failure.Message);

                // An unknown method fails synchronously when the context is built, before any
                // frame runs.
                Assert.Throws<RemoteAttributeMissingException>(() => new RemoteRequestContext(clientBoard, "ScoreBoardComponent.NoSuchMethod"));
            }
        }
    }
}
