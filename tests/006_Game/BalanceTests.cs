using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The balance test as the launcher runs it (-Level BalanceTest, headless), a program of its own
    /// against the online services stand-in: once the player's profile is loaded it reads its tests
    /// from the game's data, loads the test's level, spawns the test's team and runs the fight.
    /// </summary>
    public class BalanceTests
    {
        [Fact]
        public void TheBalanceTestRunsItsTestFromTheGameDataInTheTestsLevel()
        {
            using var services = new StandIn.Services.ServicesServer(0, Path.Combine(AppContext.BaseDirectory, "services.json"));
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (string arg in new[] { "004_XamariniOSLauncher.dll", "-Headless", "-SetupFile", "Game.template",
                "-EnvironmentSwitcherUrl", services.BaseUrl, "-ClientId", "game-client", "-Level", "BalanceTest" })
                start.ArgumentList.Add(arg);
            start.Environment["ENGINE_FRAMES"] = "150";
            start.Environment["NP_SOCIAL_PROFILE_SERVICE_URL"] = services.BaseUrl;
            using Process launcher = Process.Start(start);
            var error = launcher.StandardError.ReadToEndAsync();
            string log = launcher.StandardOutput.ReadToEnd();
            Assert.True(launcher.WaitForExit(60000));

            Assert.Equal(0, launcher.ExitCode);
            Assert.Contains("World: loading the level " + Path.Combine(AppContext.BaseDirectory, "Data", "BalanceFight.level"), log);
            Assert.Contains("BalanceTest: Going to state LoadSceneCallback_AfterDelay", log);
            Assert.Contains("BalanceTest: Going to state Run", log);
        }
    }
}
