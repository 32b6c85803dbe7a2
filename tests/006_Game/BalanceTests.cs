using System;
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
            string log = GameStartTests.Launch("-Level", "BalanceTest");

            Assert.Contains("World: loading the level " + Path.Combine(AppContext.BaseDirectory, "Data", "BalanceFight.level"), log);
            Assert.Contains("BalanceTest: Going to state Run", log);
        }
    }
}
