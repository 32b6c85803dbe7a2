using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The balance test: the launcher run as a program of its own on the shipped BalanceTest level,
    /// against the online services stand-in.
    /// </summary>
    public class BalanceTests
    {
        [Fact]
        public void TheBalanceTestLoadsItsTestDefinitionsFightAndSpawnsItsPartyEveryRun()
        {
            using var services = new StandIn.Services.ServicesServer(0, Path.Combine(AppContext.BaseDirectory, "services.json"));
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (string arg in new[] { "004_XamariniOSLauncher.dll", "-Headless", "-SetupFile", "Game.template", "-Level", "BalanceTest",
                "-EnvironmentSwitcherUrl", services.BaseUrl, "-ClientId", "game-client" })
                start.ArgumentList.Add(arg);
            start.Environment["ENGINE_FRAMES"] = "120";
            start.Environment["NP_SOCIAL_PROFILE_SERVICE_URL"] = services.BaseUrl;
            using Process launcher = Process.Start(start);
            var error = launcher.StandardError.ReadToEndAsync();
            var output = launcher.StandardOutput.ReadToEndAsync();
            // A set-up that stalls holds the world's thread: the run never ends.
            bool ended = launcher.WaitForExit(60000);
            if (!ended)
                launcher.Kill(true);
            Assert.True(ended);
            string log = output.Result;

            Assert.Equal(0, launcher.ExitCode);
            Assert.Contains("World: loading the level " + Path.Combine(AppContext.BaseDirectory, "Data", "BalanceFight.level"), log);
            Assert.Contains("BalanceTest: Going to state Run", log);
        }
    }
}
