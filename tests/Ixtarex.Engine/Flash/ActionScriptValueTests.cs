/*
 * Wraps a dictionary of mixed values in an ASValue, checks that it reports the Dictionary type,
 * and reads it back through ToObject. Strings and ints return as given, the double returns as a
 * float, the list returns as an object array, and a plain object returns as the very same
 * reference.
 */
using System.Collections.Generic;
using Xunit;

namespace Ixtarex.Engine.Tests.Flash
{
    [Collection(EngineCollection.Name)]
    public class ActionScriptValueTests
    {
        public ActionScriptValueTests(EngineFixture fixture)
        {
        }

        class Reward
        {
            public int Gold = 3;
        }

        [Fact]
        public void ValuesGoToThePlayerAndComeBack()
        {
            var reward = new Reward();
            var value = new ASValue(null, new Dictionary<string, object>
            {
                { "name", "Ann" },
                { "level", 12 },
                { "ratio", 0.5 },
                { "items", new List<object> { 1, "sword", true } },
                { "reward", reward },
            });

            Assert.Equal(ASValueType.Dictionary, value.InternalType);
            var back = Assert.IsType<Dictionary<string, object>>(value.ToObject());
            Assert.Equal("Ann", back["name"]);
            Assert.Equal(12, back["level"]);
            // 0.5 goes in as a double and is compared with a float; 0.5 is exact in both types, so
            // equality holds.
            Assert.Equal(0.5f, back["ratio"]);
            Assert.Equal(new object[] { 1, "sword", true }, back["items"]);
            Assert.Same(reward, back["reward"]);
        }
    }
}
