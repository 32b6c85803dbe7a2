using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Managers;
using UserInterface.Menus.MOBA;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The MOBA's screens on the launcher's menu level, against the services stand-in's matchmaker: the
    /// game-mode screen, its matchmaking and the multiplayer bridge's requests.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIMobaTests
    {
        readonly EngineFixture fixture;

        public UIMobaTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The player won a MOBA match before: its daily chest is claimable, as the lobby's progression
        /// panel needs one (it shows the first claimable reward); undone by ResetMobaRewards.
        /// </summary>
        void WinAMobaMatch()
        {
            Online.Until(fixture, () => AchievementComponent.Instance != null && AchievementComponent.Instance.achievements.Any(a => a.Id == "MOBA_DAILY" && a.progress >= 0));
            PlayerProfileComponent.Instance.InvokeGenericAchievement("MobaWin");
        }

        static void ResetMobaRewards()
        {
            PlayerProfileComponent.Instance.ResetAchievements(AchievementType.Daily);
            PlayerProfileComponent.Instance.ResetAchievements(AchievementType.Weekly);
        }

        /// <summary>
        /// A PVP quest's redirect opens the game-mode screen; a tap on its MOBA button sends the player's
        /// party to the matchmaker through the game's client (a room of the matchmaking's server type).
        /// </summary>
        [Fact]
        public void APvpQuestsRedirectOpensTheGameModeScreenWhoseMobaButtonSendsThePartyToTheMatchmaker()
        {
            var matchmaking = GameJoin.Game(fixture).GetComponent<GameMatchmakingComponent>();
            string shippedType = matchmaking.ServerType;
            string serverType = matchmaking.ServerType = "moba-" + Guid.NewGuid().ToString("N");
            Online.Session(fixture);
            WinAMobaMatch();
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                QuestBridge.Instance.MissionRedirection(new QuestVO { Action = QuestActionType.Pvp_battle }, false);
                fixture.RunFrames(2);
                var modes = Assert.IsType<MobaModeSelection>(RootManager.Instance.MenuStack.Top);
                Assert.True(modes.IsFocused);

                var panel = (Sprite)((Sprite)modes.GetChildByName("mc_contentHolder")).GetChildByName("mc_selectionPanel");
                Touches.TapPlaced(fixture, ((Sprite)panel.GetChildByName("mc_moba")).GetChildByName("directionBtn"), 51, 70.0);
                var matchmaker = Online.Session(fixture).GetService<Ixtarex.OnlinePlatform.MatchmakerService>();
                Online.Until(fixture, () => Online.Run(fixture, matchmaker.GetRooms(serverType)).Count == 1);

                Assert.True(MultiplayerBridge.Instance.IsLaunchingGame);
            }
            finally
            {
                ResetMobaRewards();
                matchmaking.ServerType = shippedType;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The MOBA chosen on the game-mode screen opens the lobby (the router's MOBA gameplay), which asks
        /// the multiplayer bridge for its party room and shows the room's players in its party list: the
        /// player alone, a portrait for its champion.
        /// </summary>
        [Fact]
        public void TheMobaChosenOpensTheLobbyWhichShowsThePartyRoomsPlayers()
        {
            var matchmaking = GameJoin.Game(fixture).GetComponent<GameMatchmakingComponent>();
            string shippedType = matchmaking.ServerType;
            matchmaking.ServerType = "moba-" + Guid.NewGuid().ToString("N");
            Online.Session(fixture);
            WinAMobaMatch();
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                QuestBridge.Instance.MissionRedirection(new QuestVO { Action = QuestActionType.Pvp_battle }, false);
                fixture.RunFrames(2);
                var panel = (Sprite)((Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("mc_contentHolder")).GetChildByName("mc_selectionPanel");
                Touches.TapPlaced(fixture, ((Sprite)panel.GetChildByName("mc_moba")).GetChildByName("directionBtn"), 52, 80.0);
                fixture.RunFrames(2);

                var lobby = Assert.Single(RootManager.Instance.MenuStack.Menus.OfType<MobaLobby>());
                var holder = (Sprite)((Sprite)lobby.GetChildByName("mcLobbyHolder")).GetChildByName("mcPlayersHolder");
                Assert.True(holder.Visible);
                var party = (UserInterface.Menus.MOBA.Controls.MobaPartyPlayerList)holder.GetChildByName("mcPartyPlayerList");
                var player = Assert.Single(party.Players);
                Assert.Equal(PlayerProfileComponent.Instance.FedId.FormattedCredential, player.FedId);
                Assert.Equal(1, party.ItemsCount);
            }
            finally
            {
                ResetMobaRewards();
                matchmaking.ServerType = shippedType;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The automatch the MOBA chosen starts opens the champion selection: it offers the MOBA champions
        /// the player owns (the won Knight and Archer), a tap on one picks it for the player's room,
        /// and once the selection's time (the client configuration's) runs out the host's final
        /// countdown shows; at its end the match starts.
        /// </summary>
        [Fact]
        public void TheChampionSelectionOffersTheOwnedMobaChampionsTakesThePickAndShowsTheCountdown()
        {
            var matchmaking = GameJoin.Game(fixture).GetComponent<GameMatchmakingComponent>();
            string shippedType = matchmaking.ServerType;
            matchmaking.ServerType = "moba-" + Guid.NewGuid().ToString("N");
            Online.Session(fixture);
            WinAMobaMatch();
            var profile = PlayerProfileComponent.Instance;
            var rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            rewards.SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            rewards.SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                QuestBridge.Instance.MissionRedirection(new QuestVO { Action = QuestActionType.Pvp_battle }, false);
                fixture.RunFrames(2);
                var panel = (Sprite)((Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("mc_contentHolder")).GetChildByName("mc_selectionPanel");
                Touches.TapPlaced(fixture, ((Sprite)panel.GetChildByName("mc_moba")).GetChildByName("directionBtn"), 53, 90.0);
                fixture.RunFrames(2);

                var selection = Assert.IsType<MobaChampionSelection>(RootManager.Instance.MenuStack.Top);
                // The MOBA plays the Knight and the Archer (the MOBA's champion tables), not the servant.
                Assert.Equal(profile.Heroes.Where(hero => hero.HeroID == "Knight" || hero.HeroID == "Archer").Select(hero => hero.UniqueID), selection.Champions.Select(vo => vo.UniqueID));
                Assert.Contains(selection.Champions, vo => vo.UniqueID == archer.UniqueID);

                var list = (Ixtarex.Engine.UI.Controls.ListView)selection.GetChildByName("mc_heroSelectionList");
                int archerAt = selection.Champions.FindIndex(vo => vo.UniqueID == archer.UniqueID);
                Touches.TapPlaced(fixture, list.GetItemAt(archerAt), 54, 91.0);
                Assert.Equal(archer.UniqueID, MultiplayerBridge.Instance.CurrentPlayer.SelectedChampionVo.UniqueID);
                Assert.True(((UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem)list.GetItemAt(archerAt)).IsSelected);

                var countdown = (UserInterface.Components.TextBase)selection.GetChildByName("tf_countdown");
                Assert.Null(countdown.Text);
                Online.Until(fixture, () => countdown.Text != null);
                Assert.Equal("10", countdown.Text);
                Assert.True(selection.GetChildByName("mc_countdownHolder").Visible);
                // At the countdown's end the match starts with the pick: the matchmaking loads the game.
                Online.Until(fixture, () => matchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.StartGameLoading);
            }
            finally
            {
                profile.Heroes.Remove(knight);
                profile.Heroes.Remove(archer);
                ResetMobaRewards();
                matchmaking.ServerType = shippedType;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// From the hub, the MOBA's champion selection with the Knight picked ends with the program on the match's
        /// client level, its client connected to the match server of the room the matchmaker gave (a server of the
        /// matchmaking's type that registered its room), which waits for its players: the test goes on there with
        /// the server's match and the Knight, and the match ends with it.
        /// </summary>
        void PickTheKnightFromTheHub(Action<MultiplayerComponent, HeroDef> onTheMatchLevel)
        {
            PickFromTheHub("Knight", onTheMatchLevel);
        }

        /// <summary>
        /// As PickTheKnightFromTheHub, the champion of that hero id won and picked.
        /// </summary>
        void PickFromTheHub(string heroId, Action<MultiplayerComponent, HeroDef> onTheMatchLevel)
        {
            var matchmaking = GameJoin.Game(fixture).GetComponent<GameMatchmakingComponent>();
            string shippedType = matchmaking.ServerType;
            string serverType = matchmaking.ServerType = "moba-" + Guid.NewGuid().ToString("N");
            Online.Session(fixture);
            WinAMobaMatch();
            var profile = PlayerProfileComponent.Instance;
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward(heroId);
            HeroDef hero = profile.Heroes.Last();
            // The match server of the matchmaking's type, a world beside the program's: one program holds one running
            // match at a time, so the server's world stands still (its room registered) while the program is on its menu.
            // Its level is loaded as a server run loads it, at the place of the client's.
            fixture.PointAtThisMachine();
            var serverWorld = new World(true, false, true) { PlayMode = PlayMode.Play };
            fixture.App.World = fixture.World;
            serverWorld.LoadLevel("MatchServer");
            GameObject serverLevel = serverWorld.Root.Find("Arena");
            serverLevel.Find("Network").GetComponent<ServerComponent>().ServerType = serverType;
            var server = serverLevel.Find("Match").GetComponent<MultiplayerComponent>();
            server.GraceDelayTimeToJoinRoom = 5000;
            server.DelayForHeroSelectionMS = server.CountdownBeforeStartingMS = 100;
            // The program was started with no server's address.
            fixture.App.Args.RemoteIp = null;
            var matchmaker = Online.Session(fixture).GetService<Ixtarex.OnlinePlatform.MatchmakerService>();
            try
            {
                Online.Until(fixture, () => Online.Run(fixture, matchmaker.GetRooms(serverType)).Count == 1);
                serverWorld.PlayMode = PlayMode.Stop;
                new UIStartTests(fixture).LoadMenuLevel();
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
                fixture.RunFrames(1);
                Touches.TapPlaced(fixture, RootManager.Instance.MenuStack.Top.GetChildByName("btn_coop"), 82, 150.0);
                var panel = (Sprite)((Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("mc_contentHolder")).GetChildByName("mc_selectionPanel");
                Touches.TapPlaced(fixture, ((Sprite)panel.GetChildByName("mc_moba")).GetChildByName("directionBtn"), 83, 151.0);
                fixture.RunFrames(2);
                var selection = Assert.IsType<MobaChampionSelection>(RootManager.Instance.MenuStack.Top);
                var list = (Ixtarex.Engine.UI.Controls.ListView)selection.GetChildByName("mc_heroSelectionList");
                Touches.TapPlaced(fixture, list.GetItemAt(selection.Champions.FindIndex(vo => vo.UniqueID == hero.UniqueID)), 84, 152.0);

                // The countdown's end: the match's client level, its client connected to the registered server.
                Online.Until(fixture, () => fixture.World.CurrentLevelPath == GameApplication.FindDataFile("MatchClient.level"));
                serverWorld.PlayMode = PlayMode.Play;
                Online.Until(fixture, () => server.Players.Any(player => player.Connection != null));
                onTheMatchLevel(server, hero);
            }
            finally
            {
                profile.Heroes.Remove(hero);
                ResetMobaRewards();
                matchmaking.ServerType = shippedType;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
                GameJoin.EndServerMatch(fixture, serverWorld, serverLevel);
            }
        }

        /// <summary>
        /// From the hub, the MOBA's champion selection ends with the program on the match's client level, its client
        /// connected to the match server of the room the matchmaker gave (a server of the matchmaking's type that
        /// registered its room): once the match has started, the level's root shows the MOBA HUD, a MOBA health bar
        /// for each champion, the player's own (the level's main character) among them, and the other side's hurt
        /// champions' bars as enemies'.
        /// </summary>
        [Fact]
        public void TheChampionSelectionsEndTakesTheProgramToTheRegisteredMatchServerOnTheMatchLevelWhoseHudShowsItsChampion()
        {
            PickTheKnightFromTheHub((server, knight) =>
            {
                server.CurrentLobbyStateEndTime = DateTime.UtcNow;
                Online.Until(fixture, () => RootManager.Instance.MenuStack.Top is UserInterface.Menus.HUD.MobaHUD);
                var match = fixture.World.Root.GetComponent<MultiplayerComponent>(true);
                Online.Until(fixture, () => match.MyPlayer?.CharacterObject != null);
                Component manager = fixture.World.Root.Find("Arena/Hud").Components.Single(c => c.GetType().Name == "MainCharacterManagerComponent");
                Assert.Same(match.MyPlayer.CharacterObject, ((CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager)).GameObject);
                // The character followed holds the Knight's skills for the HUD's slots: its Slash and its Whirlwind at the
                // skills table's slots.
                var skills = match.MyPlayer.CharacterObject.GetComponent<SkillManagerComponent>().ActiveSkills;
                Assert.Equal(new[] { "FirstSkill:Knight_Basic", "SecondSkill:Knight_Super" }, skills.Select(skill => skill.SkillHudPosition + ":" + skill.SkillID).OrderBy(slot => slot));
                var bars = (DisplayObjectContainer)RootManager.Instance.MenuStack.Top.GetChildByName("mc_healthBarsHolder");
                Online.Until(fixture, () => bars.Children.Count() >= 4);
                Assert.All(bars.Children, bar => Assert.Equal("MobaHUDHealthBar", bar.GetType().Name));

                // The other side's champions, hurt on the server, show their bars on the client, enemies' bars.
                var sent = new Dictionary<GameObject, HealthBarInfoChangedEventArgs>();
                fixture.World.Root.Find("Arena/Hud").GetComponent<HudHealthBarsComponent>().HealthBarInfoChangedEvent += (sender, e) => sent[e.Owner] = e;
                PlayerComponent mine = server.Players.Single(player => player.Connection != null);
                foreach (PlayerComponent foe in server.Players.Where(player => player.Faction != mine.Faction))
                    foe.CharacterObject.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 100 });
                var foes = match.Players.Where(player => player.Faction != match.MyPlayer.Faction).Select(player => player.CharacterObject).ToList();
                Assert.Equal(2, foes.Count);
                Online.Until(fixture, () => foes.All(foe => sent.TryGetValue(foe, out var e) && e.HealthBarVisible && e.UpdateInfo.CharacterRole == CharacterRole.Enemy));
                Assert.Equal(2, bars.Children.Count(bar => bar.Visible));
            });
        }

        /// <summary>
        /// Until the match starts, the match level's root shows the MOBA loading screen with the champion selection's
        /// teams: the player's side, the player first with the Knight it picked, and the other side, which the
        /// selection did not know (the server gives the sides at the start). At the start the MOBA HUD takes its place.
        /// </summary>
        [Fact]
        public void TheMatchLevelShowsTheSelectionsTeamsOnTheMobaLoadingScreenUntilTheHudTakesItsPlaceAtTheStart()
        {
            PickTheKnightFromTheHub((server, knight) =>
            {
                // The level's loading screen faded out: the MOBA loading screen is left.
                Online.Until(fixture, () => RootManager.Instance.MenuStack.Top != null && !(RootManager.Instance.MenuStack.Top is UserInterface.Loading.LoadingScreen));
                var loading = Assert.IsType<UserInterface.Menus.Loading.MobaLoadingScreen>(RootManager.Instance.MenuStack.Top);
                // One slot, one player: the player with its pick (the Knight's name); no other on either side.
                var slot = (Sprite)Assert.Single(loading.Children, child => child.Name.StartsWith("mc_item"));
                var player = (Sprite)Assert.Single(slot.Children);
                Assert.Equal(new UserInterface.Bridges.PlayerProfile.VO.ChampionVO(knight).ChampionName, ((UserInterface.Components.TextBase)player.GetChildByName("tf_championName")).Text);

                server.CurrentLobbyStateEndTime = DateTime.UtcNow;
                Online.Until(fixture, () => RootManager.Instance.MenuStack.Top is UserInterface.Menus.HUD.MobaHUD);
                Assert.DoesNotContain(loading, RootManager.Instance.MenuStack.Menus);
            });
        }

        /// <summary>
        /// In the match played from the menu, the right key (D) held walks the player's champion to the right on the
        /// client, frame by frame and never back, and on the match server, which owns it: the client shows where the
        /// server has it.
        /// </summary>
        [Fact]
        public void TheRightKeyHeldInTheMatchWalksThePlayersChampionOnTheClientAndOnTheServer()
        {
            PickTheKnightFromTheHub((server, knight) =>
            {
                server.CurrentLobbyStateEndTime = DateTime.UtcNow;
                var match = fixture.World.Root.GetComponent<MultiplayerComponent>(true);
                Online.Until(fixture, () => RootManager.Instance.MenuStack.Top is UserInterface.Menus.HUD.MobaHUD && match.MyPlayer?.Character != null);
                CharacterComponent champion = match.MyPlayer.Character, onTheServer = server.Players.Single(player => player.Connection != null).Character;
                Vector3 start = champion.Position;
                InputManager.KeyboardEvent(true, (int)Keyboard.Key.D);
                for (int frame = 0; frame < 30; frame++)
                {
                    float x = champion.Position.X;
                    fixture.RunFrames(1);
                    Assert.True(champion.Position.X >= x);
                }
                InputManager.KeyboardEvent(false, (int)Keyboard.Key.D);
                fixture.RunFrames(10);
                Assert.True(champion.Position.X > start.X + 1f && System.Math.Abs(champion.Position.Z - start.Z) < 0.01f);
                Assert.Equal(champion.Position.X, onTheServer.Position.X, 2);
            });
        }

        /// <summary>
        /// The program joined the match's room under its profile's name: the match server's player of its connection
        /// takes that name, a quick-chat message the player sends shows on its side's chat under it, and its MOBA bar
        /// shows it.
        /// </summary>
        [Fact]
        public void TheMatchServersPlayerTakesTheNameItsProgramJoinedTheRoomWithWhichItsQuickChatAndItsBarShowIt()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            string name = profile.PlayerName;
            profile.PlayerName = "Vela";
            try
            {
                PickTheKnightFromTheHub((server, knight) =>
                {
                    Assert.Equal("Vela", server.Players.Single(player => player.Connection != null).PlayerName);

                    server.CurrentLobbyStateEndTime = DateTime.UtcNow;
                    Online.Until(fixture, () => RootManager.Instance.MenuStack.Top is UserInterface.Menus.HUD.MobaHUD);
                    var match = fixture.World.Root.GetComponent<MultiplayerComponent>(true);
                    match.SendQuickChatMessage(GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true).MOBAQuickChat[0].StringId);
                    var sender = (UserInterface.Components.TextBase)RootManager.Instance.MinimizedChat.GetChildByName("tf_username");
                    Online.Until(fixture, () => sender.Text == "Vela");
                    var bars = (DisplayObjectContainer)RootManager.Instance.MenuStack.Top.GetChildByName("mc_healthBarsHolder");
                    // The player's MOBA bar shows the name too, once its champion's health has changed.
                    var health = server.Players.Single(player => player.Connection != null).CharacterObject.GetComponent<HealthComponent>();
                    health.ApplyDamage(new Damage { Amount = health.Max / 4 });
                    Online.Until(fixture, () => bars.Children.Any(bar => ((UserInterface.Components.TextBase)((Sprite)bar).GetChildByName("tf_playerName")).Text == "Vela"));
                });
            }
            finally
            {
                profile.PlayerName = name;
            }
        }

        /// <summary>
        /// The Archer picked from the hub is the champion its player plays: on the match server and on the client its
        /// character is the Archer, with the champions table's attack.
        /// </summary>
        [Fact]
        public void TheChampionPickedFromTheHubIsTheOneItsPlayerPlaysOnTheServerAndTheClient()
        {
            PickFromTheHub("Archer", (server, archer) =>
            {
                server.CurrentLobbyStateEndTime = DateTime.UtcNow;
                PlayerComponent mine = server.Players.Single(player => player.Connection != null);
                Online.Until(fixture, () => mine.Character != null);
                Assert.Equal("Archer", mine.Character.HeroID);
                Assert.Equal(110, mine.Character.GetInitialBaseStats().Attack);
                var match = fixture.World.Root.GetComponent<MultiplayerComponent>(true);
                Online.Until(fixture, () => match.MyPlayer?.Character?.HeroID == "Archer");
                Assert.Equal(110, match.MyPlayer.Character.GetInitialBaseStats().Attack);

                // The Archer holds its skill list, its Volley at the skills table's slot, on the server and the client,
                // where it is a champion too.
                Assert.True(match.MyPlayer.Character.IsChampion);
                foreach (CharacterComponent archerCharacter in new[] { mine.Character, match.MyPlayer.Character })
                {
                    Online.Until(fixture, () => archerCharacter.GameObject.GetComponent<SkillManagerComponent>().ActiveSkills.Any());
                    SkillComponent skill = Assert.Single(archerCharacter.GameObject.GetComponent<SkillManagerComponent>().ActiveSkills);
                    Assert.Equal(("Volley", "Archer_Basic", SkillComponent.SkillHudPositionId.FirstSkill), (skill.GameObject.Name, skill.SkillID, skill.SkillHudPosition));
                }

                // Cast on the server at the enemy champions in its range, the Volley hits one of them for its damage.
                Online.Until(fixture, () => server.IsGameStarted && server.Players.All(player => player.CharacterObject != null));
                var foes = server.Players.Where(player => player.Faction != mine.Faction).Select(player => player.Character).ToList();
                foes.ForEach(foe => foe.GameObject.WorldPosition = mine.Character.GameObject.WorldPosition + new Vector3(3, 0, 0));
                var health = foes.ToDictionary(foe => foe.GameObject, foe => foe.Health.Amount);
                SkillComponent volley = mine.Character.GameObject.GetComponent<SkillManagerComponent>().ActiveSkills.Single();
                GameObject damaged = null;
                volley.OnSkillDamageDealt += (sender, e) => damaged ??= e.Receiver;
                var context = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(server.GameObject.World.Context);
                volley.TriggerSkill(foes[0], new Vector3(3, 0, 0), new Vector3(1, 0, 0), true);
                SynchronizationContext.SetSynchronizationContext(context);
                Online.Until(fixture, () => damaged != null);
                Assert.True(damaged.GetComponent<HealthComponent>().Amount < health[damaged]);
            });
        }

        /// <summary>
        /// On the client of a match the Knight picked from the hub plays, the MobaHUD shows its Slash's and Whirlwind's
        /// buttons at their slots; a tap on the Slash's aims it (a device's run) and a second casts it from the client: on
        /// the server, at the enemy champion the client aimed at in its range, in front of the Knight, which loses health.
        /// </summary>
        [Fact]
        public void ATapOnTheMobaHudsSkillButtonCastsTheClientsSkillOnTheServerAtTheEnemyItAims()
        {
            PickTheKnightFromTheHub((server, knight) =>
            {
                server.CurrentLobbyStateEndTime = DateTime.UtcNow;
                Online.Until(fixture, () => RootManager.Instance.MenuStack.Top is UserInterface.Menus.HUD.MobaHUD);
                var inputs = (DisplayObjectContainer)RootManager.Instance.MenuStack.Top.GetChildByName("mc_inputsHolder");
                Online.Until(fixture, () => inputs.GetChildByName("SecondSkillJoystick") != null);
                var button = Assert.IsType<UserInterface.Menus.HUD.Controls.HUDSkillButton>(inputs.GetChildByName("FirstSkillJoystick"));
                Assert.Equal(("Knight_Basic", "Knight_Super"), (button.SkillID, ((UserInterface.Menus.HUD.Controls.HUDSkillButton)inputs.GetChildByName("SecondSkillJoystick")).SkillID));

                // An enemy champion stands rooted in front of the Knight, on the server and then on the client.
                Online.Until(fixture, () => server.IsGameStarted && server.Players.All(player => player.CharacterObject != null));
                PlayerComponent mine = server.Players.Single(player => player.Connection != null);
                CharacterComponent foe = server.Players.First(player => player.Faction != mine.Faction).Character;
                foe.GameObject.WorldPosition = mine.CharacterObject.WorldPosition + mine.CharacterObject.WorldRotation * Vector3.Front * 1.5f;
                foe.Buff.BroadcastAddBuffToInstance("Root", 5f, null);
                var match = fixture.World.Root.GetComponent<MultiplayerComponent>(true);
                Online.Until(fixture, () => match.Players.Any(player => player.Faction != match.MyPlayer.Faction && player.CharacterObject.WorldPosition == foe.GameObject.WorldPosition));
                float health = foe.Health.Amount;
                GameObject damaged = null;
                mine.CharacterObject.GetComponent<SkillManagerComponent>().ActiveSkills.Single(skill => skill.SkillID == "Knight_Basic").OnSkillDamageDealt += (sender, e) => damaged ??= e.Receiver;
                try
                {
                    GameApplication.Instance.Args.Headless = false;
                    Touches.TapPlaced(fixture, button, 85, 153.0);
                    Touches.TapPlaced(fixture, button, 86, 154.0);
                }
                finally
                {
                    GameApplication.Instance.Args.Headless = true;
                }
                Online.Until(fixture, () => damaged != null);
                Assert.Same(foe.GameObject, damaged);
                Assert.True(foe.Health.Amount < health);
            });
        }

        /// <summary>
        /// A friend's invitation, received on the menu, becomes the procedure's request with the friend's invite and
        /// is queued on the multiplayer bridge; once the player accepted it (the room joined), the bridge takes
        /// it from the queue and, the friend's room being ready, retains the answer's request for the champion
        /// selection's procedure, the accept and decline answers on it.
        /// </summary>
        [Fact]
        public void AFriendsInvitationIsQueuedAsTheProceduresRequestAndOnceAcceptedItsAnswerIsRetained()
        {
            var profile = PlayerProfileComponent.Instance;
            string name = profile.PlayerName;
            profile.PlayerName = "Vela";
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            var friend = Online.OtherPlayer(fixture, "skipper");
            var theirs = new MessagingSessionComponent { Session = friend };
            var host = Online.Add(fixture, "Host", theirs);
            var client = GameJoin.Game(fixture).GetComponent<GameClientComponent>();
            var retained = new List<UserInterfaceRequest>();
            Ixtarex.Util.Objects.NotificationCenter.DefaultCenter.AddObserver(this, ChampionSelectionProcedure.eventName, (sender, request) => retained.Add((UserInterfaceRequest)request));
            bool accepted = false;
            EventHandler<GroupPlayRoomInviteAcceptedEventArgs> onAccepted = (sender, e) => accepted = true;
            client.GroupPlayRoomInviteAccepted += onAccepted;
            try
            {
                var lobby = friend.GetService<Ixtarex.OnlinePlatform.HttpLobby>();
                var team = (string)Online.Run(fixture, lobby.CreateRoomAsync(null, new Dictionary<string, object> { { "capacity", 3 } }, CancellationToken.None))["roomId"];
                Online.Run(fixture, lobby.JoinRoomAsync(team, friend.FedId, null, CancellationToken.None));
                var invite = new Newtonsoft.Json.Linq.JObject { { "team", team }, { "fedId", friend.FedId.FormattedCredential }, { "isFriend", 1 }, { "time", 30 },
                    { "gameMode", (int)GameMode.MOBA }, { "inviteType", (int)GameClientComponent.GroupInviteType.GroupPlay }, { "name", "Skipper" } };
                Online.Run(fixture, theirs.GetTransport(MessagingTransportType.Inbox).SendAsync(Online.Session(fixture).FedId, nameof(InboxComponent.GroupPlayInvitationReceived), invite));
                var bridge = MultiplayerBridge.Instance;
                Online.Until(fixture, () => bridge.ReceivedInvitationCount == 1);
                var request = ProcedureManager.Request;
                Assert.Equal(ProcedureManager.RequestType.RequestType_MPInvite, request.Type);
                Assert.Equal("Skipper", request.Data.GetData("name"));
                Assert.Equal(team, request.Data.GetData("team"));

                // The player joins the friend's room, as accepting the invitation does.
                client.JoinGroupPlayTeamRoom(team, GameMode.MOBA, Difficulty.Normal);
                Online.Until(fixture, () => accepted);
                var answer = Assert.Single(retained);
                Assert.Same(answer, ProcedureManager.Request);
                Assert.NotNull(answer.Data.AcceptListener);
                Assert.NotNull(answer.DeclineListener);
                // The invitation's window (the client configuration's 10 s) runs out while the test holds its state.
                var windowEnd = DateTime.UtcNow.AddSeconds(11);
                Online.Until(fixture, () => DateTime.UtcNow > windowEnd);
            }
            finally
            {
                profile.PlayerName = name;
                Ixtarex.Util.Objects.NotificationCenter.DefaultCenter.RemoveObserver(this, ChampionSelectionProcedure.eventName);
                client.GroupPlayRoomInviteAccepted -= onAccepted;
                host.Destroy();
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A match played from the menu ends won by the player's side: its HUD shows the result as a multiplayer one,
        /// the victory with its mode and next buttons (one each, in its button holder) hidden.
        /// </summary>
        [Fact]
        public void TheEndOfAMatchPlayedFromTheMenuShowsTheVictoryWithoutTheModeAndNextButtons()
        {
            PickTheKnightFromTheHub((server, knight) =>
            {
                server.CurrentLobbyStateEndTime = DateTime.UtcNow;
                Online.Until(fixture, () => server.IsGameStarted && server.Players.All(player => player.CharacterObject != null));
                // The server world, played again after the client's level came, made its HUD component the running one
                // (HudComponent.Get(), which shows the match's result); a player's program holds no server world: the
                // client world is played again as the server's was, its HUD component the running one.
                fixture.World.PlayMode = PlayMode.Stop;
                fixture.World.PlayMode = PlayMode.Play;
                // The fight ends under the server world's context, as in its frame.
                var context = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(server.GameObject.World.Context);
                GameJoin.Call(server.GameObject.Parent.Find("Fight").Components.Single(c => c.GetType().Name == "FightManagerComponent"), "EndFight", server.Players.Single(player => player.Connection != null).Faction, null);
                SynchronizationContext.SetSynchronizationContext(context);
                Online.Until(fixture, () => RootManager.Instance.MenuStack.Top is UserInterface.Menus.ActionResult.Victory);
                var victory = (Sprite)RootManager.Instance.MenuStack.Top;
                var buttons = new[] { victory, victory.GetChildByName<Sprite>("mc_buttonHolder") }.SelectMany(holder => holder.Children).Where(child => child.Name == "mc_modeBtn" || child.Name == "mc_nextBtn").ToList();
                Assert.Equal(2, buttons.Count);
                Assert.All(buttons, button => Assert.False(button.Visible));
            });
        }
    }
}