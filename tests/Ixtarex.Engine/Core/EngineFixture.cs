using System;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// The engine tests share one program, started as the launcher starts it, and run one after
    /// another (one application a process, one native engine), and apart from the other tests,
    /// whose statics (the templates' error handler, the log) the program uses too.
    /// </summary>
    [CollectionDefinition(EngineCollection.Name, DisableParallelization = true)]
    public class EngineCollection : ICollectionFixture<EngineFixture>
    {
        public const string Name = "Engine";
    }

    /// <summary>
    /// Starts the program through the launcher (the native engine stand-in, the launcher's game
    /// definition and first level), against the online services stand-in, and ends both when the
    /// tests are done.
    /// </summary>
    public class EngineFixture : IDisposable
    {
        public EngineFixture()
        {
            Services = new StandIn.Services.ServicesServer(0, System.IO.Path.Combine(AppContext.BaseDirectory, "services.json"));
            Environment.SetEnvironmentVariable("NP_CHAT_SERVICE_URL", Services.BaseUrl + "/chat");
            Environment.SetEnvironmentVariable("NP_PROFANITY_MANAGEMENT_SERVICE_URL", Services.BaseUrl);
            Environment.SetEnvironmentVariable("NP_SOCIAL_PROFILE_SERVICE_URL", Services.BaseUrl);
            int result = XamariniOSLauncher.Program.Start(new[] { "-Headless", "-EnvironmentSwitcherUrl", Services.BaseUrl, "-ClientId", "game-client", "-UseDlc" });
            if (result != 0)
                throw new InvalidOperationException("The program did not start: " + result);
            World = App.World;
        }

        /// <summary>
        /// The online services the program reaches (EnvironmentSwitcherUrl).
        /// </summary>
        public StandIn.Services.ServicesServer Services { get; private set; }

        public GameApplication App
        {
            get { return GameApplication.Instance; }
        }

        /// <summary>
        /// The world of the first level, the one the launcher made (whichever world is active).
        /// </summary>
        public World World { get; private set; }

        /// <summary>
        /// Turns the native main loop n times: n frames of the application and its worlds, with no
        /// synchronization context, as on the launcher's main thread (under the test's, an awaiting
        /// handler of the game that never resumes would hold the test open).
        /// </summary>
        public void RunFrames(int n)
        {
            var context = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                for (int i = 0; i < n; i++)
                    MainLoop.Loop();
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        public void Dispose()
        {
            XamariniOSLauncher.Program.End();
            Services.Dispose();
        }
    }
}
