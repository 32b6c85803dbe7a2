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
            start.Environment["ENGINE_FRAMES"] = "120";
            start.Environment["NP_SOCIAL_PROFILE_SERVICE_URL"] = services.BaseUrl;
            using Process launcher = Process.Start(start);
            var error = launcher.StandardError.ReadToEndAsync();
            string log = launcher.StandardOutput.ReadToEnd();
            Assert.True(launcher.WaitForExit(60000));

            Assert.Equal(0, launcher.ExitCode);
            Assert.Contains("GameDll: the game's assembly is loaded", log);
            Assert.Contains("GameGameDefinitionComponent: the game's definition is created", log);
            Assert.Contains("BootLoader: the player's profile is loaded", log);
            Assert.Contains("BootLoader: loading the level Empty", log);
            Assert.Contains("World: loading the level " + Path.Combine(AppContext.BaseDirectory, "Data", "Empty.level"), log);
        }
    }
}
