/*
 * Runs ClanComponent operations to completion through the Online helpers. One player creates a
 * clan, another finds it by a name prefix, joins and leaves it, and a clan created with 1 in place
 * of 2 refuses a second player. Names end in part of a new GUID, so each run's clans differ by
 * name from clans made earlier.
 */
using System;
using System.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class ClanTests
    {
        readonly EngineFixture fixture;

        public ClanTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AClanIsCreatedFoundJoinedAndLeft()
        {
            var founder = new ClanComponent();
            var member = new ClanComponent { Session = Online.OtherPlayer(fixture, "member") };
            var clans = Online.Add(fixture, "Clans", founder, member);
            // "Wolves " is 7 characters plus 6 hex digits; the search below uses the first 8, so
            // "Wolves 3fa2c1" is searched as "Wolves 3".
            var name = "Wolves " + Guid.NewGuid().ToString("N").Substring(0, 6);

            // The "alias" custom parameter set here comes back as the found clan's Alias.
            var created = Online.Run(fixture, founder.CreateClan(name, "pvp", "hunt together", 2, null, 10, customParams: new Ixtarex.OnlinePlatform.CustomProperties { { "alias", "WLV" } }));
            var found = Online.Run(fixture, member.SearchClans(name.Substring(0, 8), "pvp"));
            // Exactly one clan must match the prefix, or Single throws.
            var joined = Online.Run(fixture, member.JoinClan(found.Single().Id));
            // Read right after the join, before leaving changes the count: founder plus member
            // give 2.
            var membersAfterJoin = member.Clan.MemberCount;
            var left = Online.Run(fixture, member.LeaveClan(null));

            Assert.Equal(ClanOperationResult.Success, created);
            Assert.Equal(name, founder.Clan.Name);
            Assert.Equal("WLV", found.Single().Alias);
            Assert.Equal(ClanOperationResult.Success, joined);
            Assert.Equal(2, membersAfterJoin);
            Assert.Equal(ClanOperationResult.Success, left);
            Assert.False(member.HasClan);
            clans.Destroy();
        }

        [Fact]
        public void AFullClanRefusesAJoin()
        {
            var founder = new ClanComponent { Session = Online.OtherPlayer(fixture, "founder") };
            var late = new ClanComponent { Session = Online.OtherPlayer(fixture, "late") };
            var clans = Online.Add(fixture, "Full clan", founder, late);
            // The founder alone fills this clan, so the later join is refused with ClanFull and
            // late gets no clan.
            Online.Run(fixture, founder.CreateClan("Solo " + Guid.NewGuid().ToString("N"), "pvp", "", 1, null, 0));

            var result = Online.Run(fixture, late.JoinClan(founder.Clan.Id));

            Assert.Equal(ClanOperationResult.ClanFull, result);
            Assert.False(late.HasClan);
            clans.Destroy();
        }
    }
}
