using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's own start: the launcher run as a program of its own (one application a process)
    /// on the game's definition and boot level, against the online services stand-in.
    /// </summary>
    public class GameStartTests
    {
        [Fact]
        public void GameStartsAndTheBootLoaderLoadsTheNextLevelOnceTheProfileLoads()
        {
            string log = Launch();

            Assert.Contains("GameDll: the game's assembly is loaded", log);
            Assert.Contains("GameGameDefinitionComponent: the game's definition is created", log);
            Assert.Contains("BootLoader: the player's profile is loaded", log);
            Assert.Contains("BootLoader: loading the level Menu", log);
            Assert.Contains("World: loading the level " + Path.Combine(AppContext.BaseDirectory, "Data", "Menu.level"), log);
        }

        /// <summary>
        /// Runs the launcher on the game's definition for 120 frames with these arguments added, against a
        /// services stand-in of its own; the run must end (a stalled one is killed) with 0. Gives its log.
        /// </summary>
        internal static string Launch(params string[] args)
        {
            return Launch(120, args);
        }

        /// <summary>
        /// The same for that many frames.
        /// </summary>
        internal static string Launch(int frames, params string[] args)
        {
            using var services = new StandIn.Services.ServicesServer(0, Path.Combine(AppContext.BaseDirectory, "services.json"));
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (string arg in new[] { "004_XamariniOSLauncher.dll", "-Headless", "-SetupFile", "Game.template",
                "-EnvironmentSwitcherUrl", services.BaseUrl, "-ClientId", "game-client" })
                start.ArgumentList.Add(arg);
            foreach (string arg in args)
                start.ArgumentList.Add(arg);
            start.Environment["ENGINE_FRAMES"] = frames.ToString();
            start.Environment["NP_SOCIAL_PROFILE_SERVICE_URL"] = services.BaseUrl;
            using Process launcher = Process.Start(start);
            var error = launcher.StandardError.ReadToEndAsync();
            var output = launcher.StandardOutput.ReadToEndAsync();
            // A set-up that stalls holds the world's thread: the run never ends.
            bool ended = launcher.WaitForExit(60000);
            if (!ended)
                launcher.Kill(true);
            Assert.True(ended);
            Assert.Equal(0, launcher.ExitCode);
            return output.Result;
        }
    }
}
