using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.PowerUp.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using System.Threading;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Menus.Arena.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The power-up screen a quest redirects to, the arena and its defence on the launcher's menu
    /// level, onto the profile's heroes and gold.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIPowerUpArenaTests
    {
        readonly EngineFixture fixture;
        readonly PlayerProfileComponent profile;

        public UIPowerUpArenaTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            Online.Until(fixture, () => profile.GameDatabase.Heroes.Any());
        }

        /// <summary>
        /// The screen a champion level-up quest's go on that hero opens (the power-up).
        /// </summary>
        MenuBase PowerUpFromQuest(HeroDef hero)
        {
            fixture.RunFrames(2);
            var quests = (QuestBridge)RootManager.Instance.BridgesByType[typeof(QuestBridge)];
            quests.MissionRedirection(new QuestVO { Action = QuestActionType.Daily_championLevelUp, Param = hero.UniqueID });
            fixture.RunFrames(2);
            return RootManager.Instance.CurrentMenu;
        }

        /// <summary>
        /// A champion level-up quest's go opens the power-up screen on the Knight; the Archer tapped
        /// in its champion list is refused short of the power-up's gold (the out-of-stock alert),
        /// and paid, once confirmed on the alert, is taken for its gold: the Knight takes its
        /// experience, which the result screen's bar shows.
        /// </summary>
        [Fact]
        public void APowerUpFromTheQuestTakesTheTappedMaterialForItsGoldAndShowsTheExperienceGained()
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            rewards.SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            rewards.SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            int gold = profile.Gold;
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                MenuBase powerUp = PowerUpFromQuest(knight);
                Assert.Equal("PowerUp", powerUp.GetType().Name);
                var list = powerUp.GetChildByName<Sprite>("mc_controls").GetChildByName<ListBase>("Champions_LV");
                var material = list.GetItems().OfType<ChampionSelectorItem>().Single(item => item.Champion?.UniqueID == archer.UniqueID);

                profile.Gold = 49;
                TapMaterial(material, 80);
                Assert.Contains(archer, profile.Heroes);
                Assert.Equal(49, profile.Gold);

                profile.Gold = 50;
                TapMaterial(material, 82);
                Assert.DoesNotContain(archer, profile.Heroes);
                Assert.Equal(0, profile.Gold);
                Assert.Equal(1, knight.Level);
                var result = RootManager.Instance.PopUpStack.Top;
                Assert.Equal("PowerUpResult", result.GetType().Name);
                var bar = result.GetChildByName<Sprite>("mc_controls").GetChildByName<ProgressBar>("Experience_Bar");
                Online.Until(fixture, () => bar.Progress == knight.XP);
                Assert.Equal(50, bar.Progress);
            }
            finally
            {
                profile.Gold = gold;
                profile.Heroes.Remove(knight);
                profile.Heroes.Remove(archer);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The power-up screen the quest's go opens on the Knight, its button tapped with no
        /// material chosen: the stats the power-up starts from fill the stats list's row after the
        /// stats' rows, and the root's alert asks to confirm the power-up.
        /// </summary>
        [Fact]
        public void ThePowerUpsButtonWithNoMaterialShowsTheStatsItStartsFromAndAsksToConfirm()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                var controls = PowerUpFromQuest(knight).GetChildByName<Sprite>("mc_controls");
                Touches.TapPlaced(fixture, controls.GetChildByName("Action_Btn"), 88, 88.0);

                var stats = controls.GetChildByName<ListBase>("Stats_LV");
                Assert.Equal(8, stats.ItemCount);
                Assert.Equal("POWERUP_CONFIRMATION_TITLE", GenericAlert.Instance.CurrentGenericAlert.TitleStrID);
            }
            finally
            {
                profile.Heroes.Remove(knight);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The power-up screen the quest's go opens on the Knight, its button tapped with no
        /// material and the alert confirmed: the profile refuses the power-up and its error result
        /// shows, and the program goes on past the result's timer (no experience bar to play).
        /// </summary>
        [Fact]
        public void APowerUpConfirmedWithNoMaterialShowsItsErrorResultAndTheProgramGoesOn()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                var controls = PowerUpFromQuest(knight).GetChildByName<Sprite>("mc_controls");
                Touches.TapPlaced(fixture, controls.GetChildByName("Action_Btn"), 90, 90.0);
                Touches.TapPlaced(fixture, RootManager.Instance.ControlsByType[typeof(GenericAlert)].GetChildByName("btn_confirm"), 91, 91.0);
                var result = RootManager.Instance.PopUpStack.Top;
                Assert.Equal("PowerUpResult", result.GetType().Name);
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while (watch.Elapsed.TotalSeconds < 5)
                    fixture.RunFrames(1);
                Assert.Same(result, RootManager.Instance.PopUpStack.Top);
            }
            finally
            {
                profile.Heroes.Remove(knight);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A rival who stored an arena defence and attacked the player is listed by the arena a PvP
        /// quest's go opens, among its opponents and its revenges, from the social profiles' arena
        /// matchers; its attack row tapped starts the player's attack with the player's arena team:
        /// the game server keeps it (the rival's revenges list the player) and the arena's fight loads.
        /// </summary>
        [Fact]
        public void TheArenaListsTheRivalsDefenceAndRevengeAndItsAttackRowStartsTheAttack()
        {
            var rival = Online.OtherPlayer(fixture, "rival");
            string name = "Riv" + System.Guid.NewGuid().ToString("N").Substring(0, 6);
            Online.Run(fixture, rival.GetService<SocialProfileService>().SocialUpdateName(name, "en", "FR"));
            string defence = "{ 'Heroes': [ { 'UniqueID': 1, 'HeroID': 'Knight', 'Level': 2 } ], 'LoadoutInfos': { 'Defense': { 'TeamIds': [ 1 ], 'LeaderTraitIdx': 0 } }, 'Level': 3 }";
            Online.Run(fixture, rival.GetService<StorageService>().setPlistEntry(Profile.GameSectionName, JObject.Parse(defence).ToString(), null, rival.Credential, CancellationToken.None));
            StartArenaMission(rival, profile.Session.FedId.FormattedCredential);
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            profile.SaveLoadoutRequest("Arena", new System.Collections.Generic.List<int> { knight.UniqueID }, saved => { });
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var quests = (QuestBridge)RootManager.Instance.BridgesByType[typeof(QuestBridge)];
                quests.MissionRedirection(new QuestVO { Action = QuestActionType.Pvp_win });
                fixture.RunFrames(2);
                MenuBase arena = RootManager.Instance.CurrentMenu;
                Assert.IsType<UserInterface.Menus.Arena.Arena>(arena);
                var attacks = arena.GetChildByName<Sprite>("mc_attackHolder").GetChildByName<ListBase>("list_attack");
                var revenges = arena.GetChildByName<Sprite>("mc_revengeHolder").GetChildByName<ListBase>("list_revenge");
                Online.Until(fixture, () => RowOf<ArenaAttackItem>(attacks, name) != null && RowOf<ArenaRevengeItem>(revenges, name) != null);

                Touches.TapPlaced(fixture, RowOf<ArenaAttackItem>(attacks, name).GetChildByName("mc_inputHitzone"), 84, 84.0);
                Online.Until(fixture, () => fixture.World.CurrentLevelPath?.EndsWith(fixture.Services.ArenaLevel + ".level") == true);
                var theirs = Online.Run(fixture, rival.GetService<SocialProfileService>().SearchProfilesAsync(new JObject { { "_dhc.ArenaRevenge", rival.FedId.FormattedCredential } }.ToString(), 5, null));
                Assert.Contains(theirs, record => (string)record["credential"]["fed_id"] == profile.Session.FedId.FormattedCredential);
            }
            finally
            {
                profile.LoadoutInfos.Remove("Arena");
                profile.Heroes.Remove(knight);
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The row of the list whose player's name is that one; null when none is.
        /// </summary>
        static T RowOf<T>(ListBase list, string name) where T : Sprite
        {
            return list.GetItems().OfType<T>().FirstOrDefault(row => row.GetChildByName<TextBase>("tf_playerName").Text == name);
        }

        /// <summary>
        /// The player of the session starts an arena mission against the opponent of that federation id,
        /// as its client's profile asks the game server.
        /// </summary>
        void StartArenaMission(Ixtarex.OnlinePlatform.Session session, string opponent)
        {
            var message = new Ixtarex.OnlinePlatform.FedRequestMessage(System.Net.Http.HttpMethod.Post, "/gamecmd/gameCmdLocalStartArenaMission");
            message.AddJson(new JObject { { "parameters", "1," + opponent + ",1,0,False,-1" } });
            Online.Run(fixture, session.Federation.SendAsync(session, message, CancellationToken.None));
        }

        /// <summary>
        /// The arena's defence, its champions held in turn (the first held its leader), takes
        /// another leader through the leader pop-up its holder opens (the champion picked, then
        /// confirm) and is saved by its button: the profile keeps the team, its leader first.
        /// </summary>
        [Fact]
        public void TheDefencesLeaderPickedInTheLeaderPopUpIsSavedWithItsTeamInTheProfile()
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            var team = new System.Collections.Generic.List<HeroDef>();
            for (int i = 0; i < 5; i++)
            {
                rewards.SetHeroReward(i % 2 == 0 ? "Knight" : "Archer");
                team.Add(profile.Heroes.Last());
            }
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Arena.Arena));
                fixture.RunFrames(2);
                var defence = RootManager.Instance.CurrentMenu.GetChildByName<UserInterface.Menus.Arena.Controls.ArenaDefense>("mc_defense");
                var champions = defence.GetChildByName<Ixtarex.Engine.UI.Controls.ListView>("list_Champions");
                var tiles = Enumerable.Range(0, champions.ItemCount).Select(champions.GetItemAt).OfType<UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem>().ToList();
                ulong finger = 90;
                foreach (HeroDef hero in team)
                    Hold(tiles.Single(item => item.ChampionVO?.UniqueID == hero.UniqueID), finger++);

                Touches.TapPlaced(fixture, defence.GetChildByName<Sprite>("mc_leaderHolder"), finger++, 95.0);
                var picker = RootManager.Instance.PopUpStack.Top;
                Assert.IsType<UserInterface.Menus.TeamSelection.SetTeamLeader>(picker);
                var pick = picker.GetChildByName<Sprite>("mc_content").GetChildByName<ListBase>("mc_simpleList");
                var third = pick.GetItems().OfType<FdkItemRenderer>().Single(item => ((UserInterface.Bridges.PlayerProfile.VO.ChampionVO)item.Data).UniqueID == team[2].UniqueID);
                Touches.TapPlaced(fixture, third, finger++, 96.0);
                var confirm = picker.GetChildByName<Sprite>("mc_content").GetChildByName<Sprite>("btn_confirm");
                (confirm.X, confirm.Y, confirm.Width, confirm.Height) = (200, 200, 80, 80);
                Touches.Tap(fixture, confirm, finger++, 97.0);
                Touches.TapPlaced(fixture, defence.GetChildByName("btn_Defense"), finger++, 98.0);

                PlayerProfileComponent.Loadout saved = profile.LoadoutInfos[PlayerProfileComponent.ArenaDefenseLoadoutParamName];
                Assert.Equal(team[2].UniqueID, saved.ChampionId);
                Assert.Equal(team.Select(hero => hero.UniqueID).OrderBy(id => id), saved.TeamIds.OrderBy(id => id));
            }
            finally
            {
                profile.LoadoutInfos?.Remove(PlayerProfileComponent.ArenaDefenseLoadoutParamName);
                foreach (HeroDef hero in team)
                    profile.Heroes.Remove(hero);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A finger held on the item until the list reports the hold, then lifted.
        /// </summary>
        void Hold(DisplayObject item, ulong finger)
        {
            ((InteractiveObject)item).DispatchTouchHold(new TouchEventArgs(TouchEventArgs.TouchType.TYPE_TOUCHHOLD, finger, item.LocalToGlobal(new Vector2(0, 0))));
            fixture.RunFrames(1);
        }

        /// <summary>
        /// Taps the material's row: its details pop over the screen, closed by their back button
        /// (placed apart from the alert's), and the root's alert answers (its confirm button).
        /// </summary>
        void TapMaterial(DisplayObject material, ulong finger)
        {
            Touches.TapPlaced(fixture, material, finger, finger);
            fixture.RunFrames(1);
            var back = RootManager.Instance.PopUpStack.Top.GetChildByName<Ixtarex.Engine.UI.Controls.Button>("bt_back");
            back.X = 100;
            back.Y = 100;
            back.Width = 80;
            back.Height = 80;
            back.MouseEnabled = true;
            Touches.Tap(fixture, back, finger + 1, finger + 0.5);
            Touches.TapPlaced(fixture, RootManager.Instance.ControlsByType[typeof(GenericAlert)].GetChildByName("btn_confirm"), finger + 2, finger + 1.0);
        }
    }
}
