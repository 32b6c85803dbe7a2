/*
 * Checks token-based member access on a hand-written class that follows the generated pattern: a
 * static map from member names to integer tokens, plus switch statements that set and read a
 * member by its token. FastAccess.GetFastTokenFor resolves a name to its token. The tests then set
 * and read through that token, and also check unknown tokens and unknown names.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Xunit;

namespace Tests.Aspects
{
    public class FastAccessTests
    {
        // Shaped like the generated fast-access classes: a static token map and a switch on the token.
        class Generated : IFastAccess
        {
            static Dictionary<FastTokenKey, int> __FastAccessMap;

            /// <summary>
            /// Nothing in this class calls it; the token 7 the test gets back comes only from this
            /// map entry.
            /// </summary>
            static void InitFastAccess()
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int> { { new FastTokenKey("Radius"), 7 } };
            }

            public float Radius;

            public void SetFastValue(int token, int level, object value)
            {
                switch (token)
                {
                    case 7: Radius = (float)value; return;
                }
                // Any token without a case ends here, and the exception keeps the token so the
                // caller can see which one failed.
                throw new FastAccessException("unknown prop id", token);
            }

            public object GetFastValue(int token, int level)
            {
                switch (token)
                {
                    case 7: return Radius;
                }
                throw new FastAccessException(token);
            }
        }

        [Fact]
        public void MemberIsSetAndReadByItsToken()
        {
            var target = new Generated();
            // Radius maps to 7 in the map above, so the token is 7.
            int token = FastAccess.GetFastTokenFor(typeof(Generated), "Radius");

            target.SetFast(token, 2.5f);

            Assert.Equal(7, token);
            Assert.Equal(2.5f, target.Radius);
            Assert.Equal(2.5f, target.GetFastValue(token, 0));
        }

        [Fact]
        public void UnknownTokenThrowsCarryingTheToken()
        {
            var target = new Generated();

            // This two-argument call is not the class's own three-argument method, yet it still
            // ends at that method's throw, carrying 99.
            var set = Assert.Throws<FastAccessException>(() => target.SetFastValue(99, "x"));
            var get = Assert.Throws<FastAccessException>(() => target.GetFastValue(98, 0));

            Assert.Equal(99, set.Token);
            Assert.Equal(98, get.Token);
            // A name absent from the map yields token 0 instead of throwing.
            Assert.Equal(0, FastAccess.GetFastTokenFor(typeof(Generated), "Missing"));
        }
    }
}
