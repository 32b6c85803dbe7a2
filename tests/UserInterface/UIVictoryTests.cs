using System.Linq;
using System.Threading;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO.Adventure.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The result of a mission: the victory screen the HUD shows at a fight's end, with
    /// the rewards the player received, and the way back to the hub.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIVictoryTests
    {
        readonly EngineFixture fixture;

        public UIVictoryTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The adventure's mission pop-up starts mission1, whose party wins: the victory screen
        /// comes over the HUD, lists the team that fought and the currencies the game server gave the player, one a line;
        /// its continue button loads the hub (the game's first level) again.
        /// </summary>
        [Fact]
        public void AMissionWonFromTheAdventureShowsTheVictoryWithTheRewardsReceivedAndItsContinueLeadsBackToTheHub()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            string saved = null;
            try { saved = Section().ToString(); }
            catch (RequestException) { }
            new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                UnlockMission1();
                int soft = profile.GetCurrencyAmount("Soft"), hard = profile.GetCurrencyAmount("Hard");

                Victory victory = WinMission1FromTheAdventure();
                Assert.True(victory.IsFocused);
                // Its hero slots list the team that fought, the player's side of the level (its knights, which the
                // player's team does not replace).
                var fought = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => c.Faction?.IsPlayerFaction == true).Select(c => c.HeroID);
                Assert.Equal(new[] { "Knight", "Knight" }, fought);
                Assert.Equal(fought, victory.TeamLoadout.Select(champion => champion.HeroID));
                Assert.Equal("Knight", victory.GetChildByName<Sprite>("mc_championHolder").GetChild<VictoryRewardChampionItem>(0).ChampionVO.HeroID);
                Sprite lines = victory.GetChildByName<Sprite>("mg_overviewContent");
                Assert.Equal(new[] { (profile.GetCurrencyAmount("Soft") - soft).ToString(), (profile.GetCurrencyAmount("Hard") - hard).ToString() },
                    Enumerable.Range(0, lines.NumChildren).Select(i => ((VictoryRewardItem)lines.GetChildAt(i)).GetChildByName<TextBase>("tf_currencyAmount").Text));
                Assert.Equal(40, profile.GetCurrencyAmount("Soft") - soft);

                // The hub is the game's first level, which the world loads again.
                Touches.TapPlaced(fixture, victory.GetChildByName<BitmapBase>("mc_continueBtn"), 62, 130.0);
                var levels = (LevelsComponent)GameApplication.Instance.GameDefinition.FindComponent(c => c is LevelsComponent);
                string hub = GameApplication.FindDataFile(levels.Levels[0]) ?? GameApplication.FindDataFile(levels.Levels[0] + ".level");
                Online.Until(fixture, () => fixture.World.CurrentLevelPath == hub);
                Assert.False(RootManager.Instance is RootAction);
            }
            finally
            {
                Online.Run(fixture, Storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A mission's drop table (champions, critters, essences and resources, the game's own ids)
        /// shows in the drop info pop-up, each drop in its list: a resource with the times the table
        /// lists it, a critter with its share of the critters' drops.
        /// </summary>
        [Fact]
        public void TheDropInfoPopUpListsAMissionsDropsEachInItsListWithItsAmount()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            Online.Until(fixture, () => profile.GameDatabase.Heroes.Any());
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(1);
                var champions = UserInterface.Bridges.PlayerProfile.PlayerProfileBridge.Instance.GetChampionCollection().FindAll(champion => champion.UniqueID == knight.UniqueID);
                champions.ForEach(champion => champion.NameStrId = champion.HeroID);
                var drops = new UserInterface.Bridges.Mission.VO.DropTableVO
                {
                    ChampionList = champions.Take(1).ToList(),
                    CritterList = champions.Take(1).ToList(),
                    EssenceList = new System.Collections.Generic.List<string> { "Soft" },
                    CurrencyList = new System.Collections.Generic.List<string> { "currency_hard_free", "currency_hard_free" },
                    EnergyList = new System.Collections.Generic.List<string> { "currency_soft_energy" },
                };
                var popUp = new UserInterface.Menus.SOLO.Controls.DropInfosPopUp(drops);

                Assert.IsType<UserInterface.Menus.SOLO.Controls.DropInfosChampionItem>(Assert.Single(popUp.GetChildByName<UserInterface.Controls.ScrollPane>("list_champions").Children.OfType<UserInterface.Menus.SOLO.Controls.DropInfosChampionItem>()));
                var critter = Assert.Single(popUp.GetChildByName<UserInterface.Controls.ScrollPane>("list_critters").Children.OfType<UserInterface.Menus.SOLO.Controls.DropInfosCritterItem>());
                Assert.Equal("100%", critter.GetChildByName<TextBase>("tf_percent").Text);
                Assert.Single(popUp.GetChildByName<UserInterface.Controls.ScrollPane>("list_essences").Children.OfType<UserInterface.Menus.SOLO.Controls.DropInfoEssenceItem>());
                Assert.Equal("2", popUp.AssetGemsTF.Text);
                Assert.Equal("1", popUp.GetChildByName<TextBase>("tf_energy").Text);
            }
            finally
            {
                profile.Heroes.Remove(knight);
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A mission's dialog, pushed over the HUD with its lines, plays them one after the other in
        /// the bubble of the speaker's side; before its last line is over its close button jumps to
        /// the end, after it the close button closes the dialog.
        /// </summary>
        [Fact]
        public void AMissionsDialogPlaysItsLinesAndClosesOnceTheyAreOver()
        {
            GameObject level = Load("HudFight.level");
            try
            {
                fixture.RunFrames(1);
                DialogComponent.Dialog Line(string id, DialogComponent.DialogAlign side) => new DialogComponent.Dialog
                {
                    Id = id, DescStringID = id, PortraitAlign = side,
                    CharacterObj = new DialogComponent.Character { ImagePath = "Characters/" + id, NameStringID = "Menu.Welcome" },
                };
                var mission = new DialogComponent.DialogMission { DialogList = new System.Collections.Generic.List<DialogComponent.Dialog> { Line("Menu.Play", DialogComponent.DialogAlign.Left), Line("Menu.Shop", DialogComponent.DialogAlign.Right) } };
                RootManager.Instance.PopUpStack.Push(typeof(UserInterface.Menus.SOLO.Controls.Dialog), mission);
                fixture.RunFrames(1);
                var dialog = Assert.IsType<UserInterface.Menus.SOLO.Controls.Dialog>(RootManager.Instance.PopUpStack.Top);
                var left = dialog.GetChildByName<UserInterface.Menus.SOLO.Controls.DialogMessage>("mc_leftMsg");
                var right = dialog.GetChildByName<UserInterface.Menus.SOLO.Controls.DialogMessage>("mc_rightMsg");
                Assert.Equal("Play", left.GetChildByName<Ixtarex.Engine.UI.Controls.TextAnimated>("tf_content").Text);

                // Before the last line is over, close jumps to the end and the dialog stays.
                Touches.TapPlaced(fixture, dialog.GetChildByName<Sprite>("mc_close"), 63, 140.0);
                Assert.Same(dialog, RootManager.Instance.PopUpStack.Top);

                Online.Until(fixture, () => right.GetChildByName<Ixtarex.Engine.UI.Controls.TextAnimated>("tf_content").Text == "Shop" && right.Parent == null);
                Touches.TapPlaced(fixture, dialog.GetChildByName<Sprite>("mc_close"), 64, 145.0);
                Assert.Null(RootManager.Instance.PopUpStack.Top);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The rush confirmation of the mission chosen asks with its ignore option while no answer
        /// hides it; its start rushes the mission with the speed stone (the game server ends it won and
        /// gives its rewards); the ignore option ticked and the pop-up closed, it asks without it again.
        /// </summary>
        [Fact]
        public void TheRushConfirmationRushesTheMissionChosenAndItsIgnoreAnswerHidesTheOption()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            string saved = null;
            try { saved = Section().ToString(); }
            catch (RequestException) { }
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                UnlockMission1();
                profile.RushConfirmationAdventureDisabledExpiration = default(System.DateTime);
                int soft = profile.GetCurrencyAmount("Soft");
                UserInterface.Bridges.Gameplay.GameplayBridge.Instance.SetCurrentLevel(new LevelDescriptor { LevelType = LevelType.Story, Scenario = "scenario1", Mission = "mission1", Difficulty = Difficulty.Normal });

                System.Type rush = typeof(RootMeta).Assembly.GetType("UserInterface.Menus.SOLO.Controls.RushConfirmationPopUp");
                RootManager.Instance.PopUpStack.Push(rush);
                fixture.RunFrames(1);
                var popUp = (MenuBase)RootManager.Instance.PopUpStack.Top;
                var ignore = popUp.GetChildByName<UserInterface.Menus.Setting.Controls.AgeGatingCheckbox>("mc_ignore");
                Assert.True(ignore.Visible);

                Tap(popUp.GetChildByName<Sprite>("mc_start"), 65);
                Online.Until(fixture, () => profile.GetCurrencyAmount("Soft") - soft == 40);
                Assert.Same(popUp, RootManager.Instance.PopUpStack.Top);

                rush.GetProperty("IgnoreDuration").SetValue(popUp, new Time(24 * 3600));
                Tap(ignore, 66);
                Assert.True(ignore.Checked);
                Tap(popUp.GetChildByName<Sprite>("mc_closePanel"), 67);
                Assert.Null(RootManager.Instance.PopUpStack.Top);
                Assert.True(profile.RushConfirmationAdventureDisabledExpiration > GameApplication.Instance.ServerTime.AddHours(23));

                RootManager.Instance.PopUpStack.Push(rush);
                fixture.RunFrames(1);
                Assert.False(RootManager.Instance.PopUpStack.Top.GetChildByName<Sprite>("mc_ignore").Visible);
            }
            finally
            {
                RootManager.Instance?.PopUpStack.PopAllAbove(null);
                profile.RushConfirmationAdventureDisabledExpiration = default(System.DateTime);
                Online.Run(fixture, Storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The profile as the services stand-in keeps it, with the story's mission1 unlocked, read
        /// back by the game.
        /// </summary>
        void UnlockMission1()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
            JObject section = Section();
            section["Scenarios"] = JObject.Parse("{ 'Story': { 'Scenarios': [ { 'Name': 'scenario1', 'Missions': [ { 'MissionID': 'mission1', 'MissionIsUnlocked': true, 'StarsCount': 0 } ] } ] } }");
            Online.Run(fixture, Storage.setPlistEntry(Profile.GameSectionName, section.ToString(), null, profile.Session.Credential, CancellationToken.None));
            Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
            fixture.RunFrames(2);
        }

        /// <summary>
        /// The adventure pushed on the menu: a tap on mission1's node opens its pop-up, a tap on its
        /// start starts it; its level loads and its party wins: the victory screen the HUD shows.
        /// </summary>
        Victory WinMission1FromTheAdventure()
        {
            RootManager.Instance.MenuStack.Push(typeof(Adventure));
            fixture.RunFrames(1);
            var adventure = (Adventure)RootManager.Instance.MenuStack.Top;
            var node = (AdventureMapNode)adventure.GetChildByName<AdventureMap>("mc_currentScenario").GetChildByName<Sprite>("mc_nodesHolder").GetChildAt(0);
            (node.X, node.Y, node.Width, node.Height, node.MouseEnabled) = (600, 300, 80, 80, true);
            Touches.Tap(fixture, node, 60, 120.0);
            var start = adventure.GetChildByName<AdventureMissionPopUp>("mc_missionPopUp").GetChildByName<Sprite>("btn_start");
            (start.X, start.Y, start.Width, start.Height, start.MouseEnabled) = (900, 500, 80, 80, true);
            Touches.Tap(fixture, start, 61, 125.0);
            Online.Until(fixture, () => RootManager.Instance is RootAction);
            Online.Until(fixture, () => RootManager.Instance.MenuStack.Top is Victory);
            return (Victory)RootManager.Instance.MenuStack.Top;
        }

        /// <summary>
        /// A tap on a button of a pop-up, placed on its own where the art would put it.
        /// </summary>
        void Tap(Sprite button, ulong finger)
        {
            (button.X, button.Y, button.Width, button.Height, button.MouseEnabled) = (300 + 100 * (int)(finger % 8), 400, 80, 80, true);
            Touches.Tap(fixture, button, finger, 150.0 + finger);
        }

        GameObject Load(string name)
        {
            string file = GameApplication.FindDataFile(name);
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                return fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
        }

        StorageService Storage => PlayerProfileComponent.Instance.Session.GetService<StorageService>();

        /// <summary>
        /// The profile's game section as the services stand-in keeps it.
        /// </summary>
        JObject Section()
        {
            return JObject.Parse(Online.Run(fixture, Storage.getPlistV2(PlayerProfileComponent.Instance.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)));
        }
    }
}
