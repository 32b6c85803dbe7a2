/*
 * Drives the guild menus on the menu level against the online clan services. Each test has a
 * founder, on a second player's session, create a guild first. It then pushes the Guild menu, taps
 * its buttons through Touches.TapPlaced and polls with Online.Until until the asynchronous replies
 * reach the screen or the player's GameClanComponent. The first test finds and joins that guild
 * from the search screen. The second is refused the founder's name on the create form and then
 * founds a guild under a free one. Each finally block leaves any clan the player holds and
 * destroys the menu level and the clan object, so later tests in the shared engine collection
 * start without a guild.
 */
using System;
using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The guild screens on the launcher's menu level, against the services stand-in's clans.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIGuildTests
    {

        readonly EngineFixture fixture;

        public UIGuildTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so this join runs before every test in
            // the class.
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The guild menu's join button pushes the guild search, whose search lists the guild of
        /// the typed name, with the level the guild was raised to; a tap on it joins it, and the
        /// player's clan component then lists the guild's members (the founder and the player).
        /// </summary>
        [Fact]
        public void TheGuildsJoinButtonPushesTheGuildSearchWhichListsTheGuildOfTheTypedNameAndATapJoinsIt()
        {
            // The founder is a separate component with its own session, while the player's
            // component comes from the menu level on the next lines.
            var founder = new GameClanComponent { Session = Online.OtherPlayer(fixture, "guildmaster") };
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            var player = menus.GetComponent<GameClanComponent>();
            var clans = Online.Add(fixture, "Guilds", founder);
            // Six hex characters of a new Guid keep the name unique across runs, so the search
            // below can expect exactly one row.
            var name = "Herons " + Guid.NewGuid().ToString("N").Substring(0, 6);
            ClanOperationRequestResponse created = null, upgraded = null, left = null;
            founder.CreateClan(new ClanCreationData(name, "pvp", "guild", 0, "avatar", 10, 0, null, 0), r => created = r);
            Online.Until(fixture, () => created != null);
            // The upgrade is what makes the search row's level read "1", as asserted further down.
            founder.UpgradeClanLevel(r => upgraded = r);
            Online.Until(fixture, () => upgraded != null);
            Assert.Equal(ClanOperationResult.Success, upgraded.Result);
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                // The Guild menu type is looked up by name in the assembly that holds RootMeta.
                root.MenuStack.Push(typeof(RootMeta).Assembly.GetType("UserInterface.Menus.Guild.Guild"));
                fixture.RunFrames(1);
                Touches.TapPlaced(fixture, root.MenuStack.Top.GetChildByName("btn_JoinGuild"), 41, 60.0);
                var search = (Sprite)root.MenuStack.Top;
                // The search screen's type is checked only by its name, since this file never
                // references the type itself.
                Assert.Equal("JoinGuild", search.GetType().Name);

                ((TextBase)search.GetChildByName("tf_searchInput")).Text = name;
                Touches.TapPlaced(fixture, search.GetChildByName("btn_search"), 42, 61.0);
                var holder = (Sprite)search.GetChildByName("mc_guildHolder");
                // Search results arrive asynchronously, so frames run until the holder gets its
                // first row.
                Online.Until(fixture, () => holder.NumChildren > 0);

                var row = (Sprite)holder.GetChildAt(0);
                Assert.Equal(1, holder.NumChildren);
                Assert.Equal(name, ((TextBase)row.GetChildByName("tf_guildName")).Text);
                Assert.Equal("1", ((TextBase)row.GetChildByName("tf_guildLevel")).Text);

                Touches.TapPlaced(fixture, row, 43, 62.0);
                // A successful join returns the menu stack to the Guild menu.
                Online.Until(fixture, () => root.MenuStack.Top.GetType().Name == "Guild");
                Assert.Equal(founder.Clan.Id, player.Clan.Id);
                Online.Until(fixture, () => player.Members.Count == 2);
                // Both id lists are sorted before comparing, so the order in which members are
                // listed does not matter.
                Assert.Equal(new[] { founder.Session.FedId.ToString(), Online.Session(fixture).FedId.ToString() }.OrderBy(id => id), player.Members.Select(m => m.FedId.ToString()).OrderBy(id => id));
            }
            finally
            {
                // The player leaves only if the test got as far as joining.
                if (player.HasClan)
                {
                    player.LeaveClan(r => left = r);
                    Online.Until(fixture, () => left != null);
                }
                menus.Destroy();
                clans.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The guild menu's create button pushes the guild form; a name already taken is refused,
        /// a free one makes the player's guild and spends its price.
        /// </summary>
        [Fact]
        public void TheGuildFormRefusesANameAlreadyTakenAndCreatesTheGuildOfAFreeName()
        {
            var founder = new GameClanComponent { Session = Online.OtherPlayer(fixture, "firstfounder") };
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            var player = menus.GetComponent<GameClanComponent>();
            var clans = Online.Add(fixture, "Guild forms", founder);
            var profile = PlayerProfileComponent.Instance;
            var taken = "Owls " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var free = "Larks " + Guid.NewGuid().ToString("N").Substring(0, 6);
            ClanOperationRequestResponse created = null, found = null, left = null;
            founder.CreateClan(new ClanCreationData(taken, "pvp", "guild", 0, "avatar", 10, 0, null, 0), r => created = r);
            Online.Until(fixture, () => created != null);
            // The gem count is taken before the top-ups; the creation spends the 100 added gems,
            // so the count should come back to this value.
            int gems = profile.GetCurrencyAmount("Gems");
            profile.AddCurrency(Currencies.Soft, 50000, Game.Tracking.IncomeSource.Shop);
            // The player holds the guild's 100 gems, which its creation takes.
            profile.AddCurrency("Gems", 100, Game.Tracking.IncomeSource.Shop);
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.MenuStack.Push(typeof(RootMeta).Assembly.GetType("UserInterface.Menus.Guild.Guild"));
                fixture.RunFrames(1);
                Touches.TapPlaced(fixture, root.MenuStack.Top.GetChildByName("btn_action"), 44, 63.0);
                var form = (Sprite)root.MenuStack.Top;
                Assert.Equal("CreateGuild", form.GetType().Name);

                ((TextBase)form.GetChildByName("tf_Aliasinput")).Text = "OWL";
                ((TextBase)form.GetChildByName("tf_levelInput")).Text = "1";
                ((TextBase)form.GetChildByName("tf_minBrInput")).Text = "10";
                ((TextBase)form.GetChildByName("tf_Nameinput")).Text = taken;
                // This first tap sends the taken name, which the services refuse.
                Touches.TapPlaced(fixture, form.GetChildByName("btn_action"), 45, 64.0);
                ((TextBase)form.GetChildByName("tf_Nameinput")).Text = free;
                // A tap while the refused request still runs is answered busy: the player taps again.
                int tries = 0;
                // A tap happens on every 50th poll while the player has no clan. The first poll
                // sees tries 0, taps with id 47 and time 66.0, and leaves tries at 1. The next tap
                // comes when tries is 50: id 97, time 116.0.
                Online.Until(fixture, () =>
                {
                    if (!player.HasClan && tries++ % 50 == 0)
                        Touches.TapPlaced(fixture, form.GetChildByName("btn_action"), (ulong)(46 + tries), 65.0 + tries);
                    return player.HasClan;
                });

                Assert.Equal(free, player.Clan.Name);
                Assert.Equal(gems, profile.GetCurrencyAmount("Gems"));
                player.SearchClan(new System.Collections.Generic.Dictionary<string, object> { { "keywords", taken } }, r => found = r);
                Online.Until(fixture, () => found != null);
                // A single result for the taken name shows the refused attempt did not make a
                // second guild under it.
                Assert.Single(found.Clans);
            }
            finally
            {
                if (player.HasClan)
                {
                    player.LeaveClan(r => left = r);
                    Online.Until(fixture, () => left != null);
                }
                profile.AddCurrency(Currencies.Soft, -50000, Game.Tracking.IncomeSource.Shop);
                // This adds the difference back to reach the starting count. If the creation spent
                // the gems, nothing changes. If 100 extra remain, it adds -100.
                profile.AddCurrency("Gems", gems - profile.GetCurrencyAmount("Gems"), Game.Tracking.IncomeSource.Shop);
                menus.Destroy();
                clans.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
