/*
 * Checks two service managers. First, a messaging manager's GetComponentAsync, asked for before
 * the manager exists in the world, gives that manager once it is added, and a session component
 * added after it is bound to it. Second, the QA automation component answers a question that the
 * native engine stub puts to it.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class ManagerTests
    {
        /// <summary>
        /// Both functions come from the engine stub linked into the process, which is what
        /// "__Internal" names.
        /// </summary>
        [DllImport("__Internal")] static extern void EngineStub_QAAsk(string method);
        [DllImport("__Internal")] static extern IntPtr EngineStub_QAMethodInfo();

        readonly EngineFixture fixture;

        public ManagerTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AManagerHandsItsComponentToWhoWaitsForIt()
        {
            var manager = new MessagingManager();
            // Asked for before the manager is added, so the task can only finish once Online.Add
            // has started it.
            var waiting = manager.GetComponentAsync<MessagingManager>(fixture.World, CancellationToken.None);
            var sessions = 0;
            manager.SessionCreated += (sender, session) => sessions++;

            var managerObject = Online.Add(fixture, "Messaging manager", manager);
            var session = new MessagingSessionComponent();
            var sessionObject = Online.Add(fixture, "Messaging session", session);

            Assert.Same(manager, Online.Run(fixture, waiting));
            Assert.Same(manager, session.Manager);
            // Exactly one SessionCreated event is expected, for the one session component added.
            Assert.Equal(1, sessions);
            sessionObject.Destroy();
            managerObject.Destroy();
        }

        [Fact]
        public void TheQAAutomationIsAnsweredWhatItAsksFor()
        {
            var qa = new QAAutomationComponent();
            var qaObject = Online.Add(fixture, "QA", qa);

            EngineStub_QAAsk("GetIsInitialized");

            // The stub gives a pointer to an ANSI string that holds the component's answer as
            // JSON.
            var answer = JObject.Parse(Marshal.PtrToStringAnsi(EngineStub_QAMethodInfo()));
            Assert.Equal("GetIsInitialized", (string)answer["name"]);
            Assert.Equal("true", (string)answer["isInitialized"]);
            qaObject.Destroy();
        }
    }
}
