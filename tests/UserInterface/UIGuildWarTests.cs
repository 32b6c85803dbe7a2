using System;
using System.Collections.Generic;
using System.Reflection;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using Xunit;
using LocalizationManager = UserInterface.Managers.LocalizationManager;

namespace UserInterface.Tests
{
    /// <summary>
    /// The guild's info and member controls and the guild war screens on the launcher's menu level,
    /// against the services stand-in's clans. No screen of the game places these controls, so
    /// each is made as the library makes a symbol.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIGuildWarTests
    {
        readonly EngineFixture fixture;

        public UIGuildWarTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        static readonly Assembly ui = typeof(RootMeta).Assembly;

        /// <summary>
        /// A guild of the founder, raised to level 1, that the player joins.
        /// </summary>
        GameObject JoinRaisedGuild(GameClanComponent founder, GameClanComponent player, string name)
        {
            var clans = Online.Add(fixture, name, founder);
            ClanOperationRequestResponse created = null, upgraded = null, joined = null;
            founder.CreateClan(new ClanCreationData(name + " " + Guid.NewGuid().ToString("N").Substring(0, 6), "pvp", "guild", 0, "avatar", 10, 0, null, 0), r => created = r);
            Online.Until(fixture, () => created != null);
            founder.UpgradeClanLevel(r => upgraded = r);
            Online.Until(fixture, () => upgraded != null);
            player.JoinClan(founder.Clan.Id, r => joined = r);
            Online.Until(fixture, () => joined != null && player.HasClan);
            return clans;
        }

        void LeaveGuild(GameClanComponent player)
        {
            ClanOperationRequestResponse left = null;
            if (!player.HasClan)
                return;
            player.LeaveClan(r => left = r);
            Online.Until(fixture, () => left != null);
        }

        /// <summary>
        /// The info tab's stats show the hint of the stat the guild's level raises (the GuildStats row of its
        /// level); with no level above, the upgrade panel stays hidden.
        /// </summary>
        [Fact]
        public void TheGuildInfoTabsStatsShowTheHintOfTheStatOfTheGuildsLevel()
        {
            var founder = new GameClanComponent { Session = Online.OtherPlayer(fixture, "statsfounder") };
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            var player = menus.GetComponent<GameClanComponent>();
            GameObject clans = JoinRaisedGuild(founder, player, "Stats");
            try
            {
                var stats = (Sprite)Library.CreateInstance("UserInterface.Menus.Guild.Controls.GuildInfoTabStats", null);
                Assert.Equal(LocalizationManager.GetString("GUILD_VAULT_MOD_TITLE"), ((TextBase)stats.GetChildByName("tf_guildStatsTitle")).Text);

                stats.GetType().GetMethod("RefreshData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(stats, new object[] { player });

                Assert.Equal(LocalizationManager.GetString("GUILD_LEADERBOARD_HINT_Health"), ((TextBase)stats.GetChildByName("tf_guildStatsDesc")).Text);
                Assert.False(stats.GetChildByName("mc_guildUpgradeStats").Visible);
                Assert.False(stats.GetChildByName("mc_UpgradeArrow").Visible);
            }
            finally
            {
                LeaveGuild(player);
                menus.Destroy();
                clans.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A member's tooltip, shown over the guild menu, keeps open on a tap on itself: its view-profile
        /// button opens the member's profile pop-up.
        /// </summary>
        [Fact]
        public void AGuildMembersTooltipsViewProfileButtonOpensTheMembersProfile()
        {
            var founder = new GameClanComponent { Session = Online.OtherPlayer(fixture, "tipfounder") };
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            var player = menus.GetComponent<GameClanComponent>();
            GameObject clans = JoinRaisedGuild(founder, player, "Tips");
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.MenuStack.Push(ui.GetType("UserInterface.Menus.Guild.Guild"));
                fixture.RunFrames(1);
                var tooltip = (ContainerBase)Library.CreateInstance("UserInterface.Menus.Guild.Controls.GuildTooltip", null);
                var view = new SimpleButton();
                tooltip.AddChild(view);
                Set(tooltip, "ViewProfileButton", view);
                Set(tooltip, "GuildComponent", player);
                Set(tooltip, "PlayerFedid", founder.Session.FedId.ToString());
                root.MenuStack.Top.AddChild(tooltip);
                tooltip.Show();

                Touches.TapPlaced(fixture, view, 61, 80.0);

                Assert.Equal("PlayerProfilePopUp", root.PopUpStack.Top?.GetType().Name);
                Assert.Equal(founder.Session.FedId.ToString(), tooltip.GetType().GetProperty("PlayerFedid").GetValue(tooltip));
            }
            finally
            {
                RootManager.Instance?.PopUpStack.PopAllAbove(null);
                LeaveGuild(player);
                menus.Destroy();
                clans.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The war map, shown while the guild's war runs, puts a node an opponent of the war (the game
        /// definition's guild war manager's) with the opponent's name and level, and clears the opponents'
        /// resignations.
        /// </summary>
        [Fact]
        public void TheWarMapShowsANodeAnOpponentOfTheRunningWar()
        {
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            GuildwarManager war = GuildwarManager.Instance;
            try
            {
                fixture.RunFrames(2);
                DateTime now = GameApplication.Instance.ServerTime;
                war.Matchup = new MatchupInfo { MatchupStartDate = now.AddHours(-1), MatchupEndDate = now.AddHours(1) };
                war.ListData.Add(new PlayerProfileComponent.GuildwarOpponent { Name = "Heron", Level = 12, Resign = true });
                war.ListData.Add(new PlayerProfileComponent.GuildwarOpponent { Name = "Crane", Level = 7 });
                var map = (ContainerBase)Library.CreateInstance("UserInterface.Menus.GuildWar.Controls.GuildwarMap", null);
                RootManager.Instance.MenuStack.Top.AddChild(map);

                map.Show();

                var nodes = (Sprite)map.GetChildByName("mc_nodesHolder");
                Assert.Equal(EGuildWarStatus.WAR, war.GetWarStatus(now));
                Assert.Equal(2, nodes.NumChildren);
                Assert.Equal("Heron", ((TextBase)((Sprite)nodes.GetChildAt(0)).GetChildByName("tf_playerName")).Text);
                Assert.Equal("7", ((TextBase)((Sprite)nodes.GetChildAt(1)).GetChildByName("tf_playerLevel")).Text);
                Assert.False(war.ListData[0].Resign);
            }
            finally
            {
                war.Matchup = null;
                war.ListData.Clear();
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        static void Set(object target, string property, object value)
        {
            target.GetType().GetProperty(property).SetValue(target, value);
        }
    }
}
