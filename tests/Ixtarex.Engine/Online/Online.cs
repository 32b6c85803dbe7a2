using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// Runs the program's frames while its online calls go on, the way its main loop turns while it
    /// waits for the services.
    /// </summary>
    static class Online
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Turns frames until the condition holds.
        /// </summary>
        public static void Until(EngineFixture fixture, Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > Timeout)
                    throw new TimeoutException("The online call did not end");
                fixture.RunFrames(1);
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Turns frames until the task ends, and gives its result.
        /// </summary>
        public static T Run<T>(EngineFixture fixture, Task<T> task)
        {
            Until(fixture, () => task.IsCompleted);
            return task.GetAwaiter().GetResult();
        }

        public static void Run(EngineFixture fixture, Task task)
        {
            Until(fixture, () => task.IsCompleted);
            task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Starts the call with no synchronization context, as on the launcher's main thread, then
        /// turns frames until it ends: under the test's context, an awaiting handler of the game that
        /// the call raises (GameDatabase's profile-loaded handler waits for a clan) holds the test open.
        /// </summary>
        public static void Run(EngineFixture fixture, Func<Task> call)
        {
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            Task task;
            try { task = call(); }
            finally { SynchronizationContext.SetSynchronizationContext(context); }
            Run(fixture, task);
        }

        /// <summary>
        /// The session the program logged in with at its start.
        /// </summary>
        public static Session Session(EngineFixture fixture)
        {
            Until(fixture, () => fixture.World.Authentication?.Session != null);
            return fixture.World.Authentication.Session;
        }

        /// <summary>
        /// An object of the level holding those components, created and started.
        /// </summary>
        public static GameObject Add(EngineFixture fixture, string name, params Component[] components)
        {
            Session(fixture);
            var gameObject = new GameObject(name, components) { Parent = fixture.World.LevelComponents };
            fixture.RunFrames(1);
            return gameObject;
        }

        /// <summary>
        /// Destroys the object of a test's own CRM. A CRM made takes the running CRM's place
        /// (CRMComponent.Instance) and leaves it empty when it goes; the game's CRM, which the
        /// menus read, gets its place back.
        /// </summary>
        public static void DestroyCrm(GameObject crmObject, CRMComponent gameCrm)
        {
            crmObject.Destroy();
            typeof(CRMComponent).GetProperty(nameof(CRMComponent.Instance)).SetValue(null, gameCrm);
        }

        /// <summary>
        /// Another player, logged in on the same services.
        /// </summary>
        public static Session OtherPlayer(EngineFixture fixture, string name)
        {
            var federation = Session(fixture).Federation;
            var credential = new Credential(CredentialType.anonymous, name + "-" + Guid.NewGuid().ToString("N"));
            return Run(fixture, Ixtarex.OnlinePlatform.Session.OpenAsync(credential, "secret", federation, "device-" + name));
        }
    }
}
