using System.Linq;
using System.Threading;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using UserInterface.Managers;
using UserInterface.Menus.Main;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO.Adventure.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The adventure: the world map of a scenario shows its missions with the state
    /// the profile holds them in.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIAdventureTests
    {
        readonly EngineFixture fixture;

        public UIAdventureTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The hub's solo button pushes the adventure, which opens on the story's current scenario:
        /// its map shows that scenario's missions as the profile holds them (completed, unlocked,
        /// current), and the same missions once when the adventure is closed and opened again.
        /// </summary>
        [Fact]
        public void ATapOnTheHubsSoloButtonPushesTheAdventureWhoseMapShowsTheCurrentScenariosMissions()
        {
            WithStory("{ 'Name': 'scenario0', 'Completed': true, 'Missions': [ { 'MissionID': 'mission0', 'MissionIsUnlocked': true, 'StarsCount': 3 } ] }, " + Scenario1, () =>
            {
                RootManager.Instance.MenuStack.Push(typeof(Main));
                fixture.RunFrames(1);
                // A tap pushes it once; closed and opened again, the map shows the same missions, once.
                for (int round = 0; round < 2; round++)
                {
                    var button = (Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("btn_solo");
                    (button.X, button.Y, button.Width, button.Height, button.MouseEnabled) = (1300, 400, 80, 80, true);
                    Touches.Tap(fixture, button, 41, 70.0 + round);

                    Adventure adventure = Assert.IsType<Adventure>(RootManager.Instance.MenuStack.Top);
                    Assert.True(adventure.IsFocused);
                    Assert.Single(RootManager.Instance.MenuStack.Menus.OfType<Adventure>());
                    var nodes = adventure.GetChildByName<AdventureMap>("mc_currentScenario").GetChildByName<Sprite>("mc_nodesHolder");
                    Assert.Equal(new[] { ("mission1", true, true, false), ("mission2", false, true, true), ("mission3", false, false, false) },
                        Enumerable.Range(0, nodes.NumChildren).Select(i => (AdventureMapNode)nodes.GetChildAt(i)).Select(node => (node.MissionVO.Mission, node.MissionVO.IsCompleted[0], node.IsUnlockedMission, node.IsCurrentMission)));
                    RootManager.Instance.MenuStack.Pop();
                    fixture.RunFrames(2);
                }
            });
        }

        /// <summary>
        /// A new player (nothing saved) starts from the profile's default template, which holds the
        /// story's first scenario: the hub's solo button opens the adventure on its first mission, current.
        /// </summary>
        [Fact]
        public void ANewPlayersAdventureOpensOnTheStorysFirstMissionFromTheDefaultProfile()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
            string saved = Section().ToString();
            try
            {
                Online.Run(fixture, Storage.setPlistEntry(Profile.GameSectionName, "{}", null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(Main));
                fixture.RunFrames(1);
                Touches.TapPlaced(fixture, RootManager.Instance.MenuStack.Top.GetChildByName("btn_solo"), 44, 44.0);

                var nodes = Assert.IsType<Adventure>(RootManager.Instance.MenuStack.Top).GetChildByName<AdventureMap>("mc_currentScenario").GetChildByName<Sprite>("mc_nodesHolder");
                var node = Assert.IsType<AdventureMapNode>(Assert.Single(Enumerable.Range(0, nodes.NumChildren).Select(nodes.GetChildAt)));
                Assert.Equal(("mission1", false, true), (node.MissionVO.Mission, node.MissionVO.IsCompleted[0], node.IsCurrentMission));
            }
            finally
            {
                Online.Run(fixture, Storage.setPlistEntry(Profile.GameSectionName, saved, null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The current mission's node opens the mission pop-up, whose start spends the mission's
        /// energy on the game server and loads the mission's fight level, whose root is the action root;
        /// its party's leader is the main character, and the party's win ends the mission on the game server,
        /// whose rewards the player gets, and asks the HUD for the victory screen.
        /// </summary>
        [Fact]
        public void TheCurrentMissionsPopUpStartsItSpendingItsEnergyAndLoadsItsFightWhichItsPartyWins()
        {
            WithStory("{ 'Name': 'scenario1', 'Missions': [ { 'MissionID': 'mission1', 'MissionIsUnlocked': true, 'StarsCount': 0 } ] }", () =>
            {
                int energy = (int?)Section().SelectToken(SoloEnergy) ?? fixture.Services.Energies.Value<int>("Solo");
                int gold = PlayerProfileComponent.Instance.Gold;
                RootManager.Instance.MenuStack.Push(typeof(Adventure));
                fixture.RunFrames(1);
                var adventure = (Adventure)RootManager.Instance.MenuStack.Top;
                var node = (AdventureMapNode)adventure.GetChildByName<AdventureMap>("mc_currentScenario").GetChildByName<Sprite>("mc_nodesHolder").GetChildAt(0);
                (node.X, node.Y, node.Width, node.Height, node.MouseEnabled) = (600, 300, 80, 80, true);
                Touches.Tap(fixture, node, 42, 80.0);

                var popUp = adventure.GetChildByName<AdventureMissionPopUp>("mc_missionPopUp");
                Assert.True(popUp.Visible);
                var start = popUp.GetChildByName<Sprite>("btn_start");
                (start.X, start.Y, start.Width, start.Height, start.MouseEnabled) = (900, 500, 80, 80, true);
                Touches.Tap(fixture, start, 43, 85.0);
                Online.Until(fixture, () => RootManager.Instance is RootAction);

                Assert.EndsWith("mission1.level", fixture.World.CurrentLevelPath);
                Assert.Equal(energy - 20, (int?)Section().SelectToken(SoloEnergy));

                HudComponent.ResultScreenEventArgs shown = null;
                HudComponent.Get().ShowResultScreenEvent += (sender, e) => shown = e;
                GameObject gameplay = fixture.World.Root.Children.Single(level => level.Name == "mission1").Find("Gameplay");
                Component manager = gameplay.Components.Single(c => c.GetType().Name == "MainCharacterManagerComponent");
                var leader = (CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager);
                Assert.Equal("HEROES", leader.Faction.GameObject.Name);
                // The HUD, up after the leader was chosen, shows its first skill on its button;
                // the player's camera follows it from its pose above and behind it.
                var hud = RootManager.Instance.MenuStack.Menus.OfType<UserInterface.Menus.HUD.HUD>().Single();
                var inputs = hud.GetChildByName<DisplayObjectContainer>("mc_inputsHolder");
                Assert.Equal("Knight_Basic", ((UserInterface.Menus.HUD.Controls.HUDSkillButton)inputs.GetChildByName("FirstSkillJoystick")).SkillID);
                GameObject camera = fixture.World.Root.Children.Single(level => level.Name == "mission1").Find("Party/PlayerCamera");
                Component topDown = camera.Components.Single(c => c.GetType().Name == "TopDownCameraComponent");
                Assert.Same(leader.GameObject, topDown.GetType().GetProperty("FollowTarget").GetValue(topDown));
                Online.Until(fixture, () => (camera.WorldPosition - leader.GameObject.WorldPosition - new Vector3(0, 10, -8)).Length < 0.01f);
                Online.Until(fixture, () => shown != null);
                Assert.Equal(HudComponent.ResultScreenEventArgs.Result.Victory, shown.GameResult);
                Assert.Equal(MissionResult.Status.Success, shown.MissionStatus);
                // The result comes once the game server has ended the mission: its rewards are the player's.
                Assert.Equal(gold + 40, PlayerProfileComponent.Instance.Gold);
            }, () => { PlayerProfileComponent.Instance.AddEnergy("Solo", 20, default, default, default, null, null); fixture.World.LoadLevel(World.FIRST_LEVEL); });
        }

        /// <summary>
        /// A mission the stored story holds locked is refused by the game server (no energy spent). A mission won
        /// is kept by the game server with its stars and the next mission of its scenario unlocked, which the
        /// profile syncs: the adventure's map shows it completed and the next one current, whose node starts it
        /// and its own fight level loads.
        /// </summary>
        [Fact]
        public void ALockedMissionIsRefusedAndOnceThePreviousIsWonTheMapShowsItCurrentAndItsNodeStartsItsOwnFight()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            int level = profile.Level, xp = profile.XP, gold = profile.Gold, hard = profile.GetCurrencyAmount("Hard");
            try
            {
                WithStory("{ 'Name': 'scenario1', 'Missions': [ { 'MissionID': 'mission1', 'MissionIsUnlocked': true, 'StarsCount': 0 }, { 'MissionID': 'mission2', 'MissionIsUnlocked': false, 'StarsCount': 0 } ] }", () =>
                {
                    int energy = (int?)Section().SelectToken(SoloEnergy) ?? fixture.Services.Energies.Value<int>("Solo");
                    StartMissionResult refused = null, started = null;
                    MissionResult ended = null;
                    var team = new System.Collections.Generic.List<int> { 0, -1, -1 };
                    profile.StartMission(LevelType.Story, "scenario1", "mission2", Difficulty.Normal, team, "", 0, r => refused = r, MissionRedirection.AVOID_AUTO_REDIRECT);
                    Online.Until(fixture, () => refused != null);
                    Assert.True(refused.ServerError);
                    Assert.Equal(energy, (int?)Section().SelectToken(SoloEnergy) ?? fixture.Services.Energies.Value<int>("Solo"));

                    profile.StartMission(LevelType.Story, "scenario1", "mission1", Difficulty.Normal, team, "", 0, r => started = r, MissionRedirection.AVOID_AUTO_REDIRECT);
                    Online.Until(fixture, () => started != null);
                    profile.EndMission(MissionResult.Status.Success, true, r => ended = r);
                    Online.Until(fixture, () => ended != null);
                    RootManager.Instance.MenuStack.Push(typeof(Adventure));
                    fixture.RunFrames(1);
                    var adventure = Assert.IsType<Adventure>(RootManager.Instance.MenuStack.Top);
                    var nodes = adventure.GetChildByName<AdventureMap>("mc_currentScenario").GetChildByName<Sprite>("mc_nodesHolder");
                    Assert.Equal(new[] { ("mission1", true, false), ("mission2", false, true) },
                        Enumerable.Range(0, nodes.NumChildren).Select(i => (AdventureMapNode)nodes.GetChildAt(i)).Select(n => (n.MissionVO.Mission, n.MissionVO.IsCompleted[0], n.IsCurrentMission)));
                    var node = (AdventureMapNode)nodes.GetChildAt(1);
                    (node.X, node.Y, node.Width, node.Height, node.MouseEnabled) = (600, 300, 80, 80, true);
                    Touches.Tap(fixture, node, 46, 100.0);
                    var start = adventure.GetChildByName<AdventureMissionPopUp>("mc_missionPopUp").GetChildByName<Sprite>("btn_start");
                    (start.X, start.Y, start.Width, start.Height, start.MouseEnabled) = (900, 500, 80, 80, true);
                    Touches.Tap(fixture, start, 47, 105.0);
                    Online.Until(fixture, () => RootManager.Instance is RootAction);

                    Assert.EndsWith("mission2.level", fixture.World.CurrentLevelPath);
                }, () => fixture.World.LoadLevel(World.FIRST_LEVEL));
            }
            finally
            {
                profile.AddEnergy("Solo", 20, default, default, default, null, null);
                (profile.Level, profile.XP, profile.Gold) = (level, xp, gold);
                profile.AddCurrency("Hard", hard - profile.GetCurrencyAmount("Hard"), default(Game.Tracking.IncomeSource));
            }
        }

        /// <summary>
        /// A scenario whose first mission is completed, the second current, the third locked.
        /// </summary>
        const string Scenario1 = "{ 'Name': 'scenario1', 'Missions': [ { 'MissionID': 'mission1', 'MissionIsUnlocked': true, 'StarsCount': 2 }, " +
            "{ 'MissionID': 'mission2', 'MissionIsUnlocked': true, 'StarsCount': 0 }, { 'MissionID': 'mission3', 'MissionIsUnlocked': false, 'StarsCount': 0 } ] }";

        /// <summary>
        /// The solo energy in the profile the services stand-in keeps.
        /// </summary>
        const string SoloEnergy = "Energies.Solo.LastUpdatedAmount";

        StorageService Storage => PlayerProfileComponent.Instance.Session.GetService<StorageService>();

        /// <summary>
        /// The profile's game section as the services stand-in keeps it.
        /// </summary>
        JObject Section()
        {
            return JObject.Parse(Online.Run(fixture, Storage.getPlistV2(PlayerProfileComponent.Instance.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)));
        }

        /// <summary>
        /// On the menu level, the profile saved on the services stand-in with these story scenarios
        /// and loaded back, the body runs; then the saved profile comes back and the level goes
        /// (through leave when given).
        /// </summary>
        void WithStory(string scenarios, System.Action body, System.Action leave = null)
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            string saved = null;
            try { saved = Section().ToString(); }
            catch (RequestException) { }
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                JObject section = Section();
                section["Scenarios"] = JObject.Parse("{ 'Story': { 'Scenarios': [ " + scenarios + " ] } }");
                Online.Run(fixture, Storage.setPlistEntry(Profile.GameSectionName, section.ToString(), null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                fixture.RunFrames(2);
                body();
            }
            finally
            {
                Online.Run(fixture, Storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
                (leave ?? level.Destroy)();
                fixture.RunFrames(1);
            }
        }
    }
}
