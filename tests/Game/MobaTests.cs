using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The MOBA's parts: the towers of the level and a champion's kill, through the
    /// game's components on objects of the running level and the match server.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class MobaTests
    {
        readonly EngineFixture fixture;

        public MobaTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        const string Tower = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Tower"", ""Components"": [
  { ""$entries"": [ ""TransformComponent|TypeName"" ] },
  { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"", ""CharacterType"": ""MobaBuilding"" },
  { ""$entries"": [ ""StatsComponent|TypeName"" ] }, { ""$entries"": [ ""HealthComponent|TypeName"" ] },
  { ""$entries"": [ ""BuffComponent|TypeName"" ] }, { ""$entries"": [ ""TowerComponent|TypeName"" ] } ] } }";

        /// <summary>
        /// The level's character pool, which a MOBA building looks its first foe up in (as <c>Data/MobaMatch.level</c> ships it).
        /// </summary>
        const string Pool = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Pool"", ""Components"": [ { ""$entries"": [ ""CharacterPoolComponent|TypeName"" ] } ] } }";

        /// <summary>
        /// The game's factions under the level, red the foe of blue, the fight between them.
        /// </summary>
        GameObject Sides(out FactionComponent red, out FactionComponent blue, out Component fight)
        {
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), null);
            red = sides.Find("Red").GetComponent<FactionComponent>();
            blue = sides.Find("Blue").GetComponent<FactionComponent>();
            red.enemies = new List<FactionComponent> { blue };
            fight = sides.Components.First(c => c.GetType().Name == "FightManagerComponent");
            fight.GetType().GetProperty("PlayerFaction").SetValue(fight, red);
            fight.GetType().GetProperty("EnemyFaction").SetValue(fight, blue);
            sides.Parent = fixture.World.LevelComponents;
            return sides;
        }

        [Fact]
        public void ATowerHoldsBackTheFightsActivationAndLosesItsInvulnerabilityWhenTheFightIsOver()
        {
            GameObject sides = Sides(out FactionComponent red, out FactionComponent blue, out Component fight);
            CharacterComponent foe = GameJoin.SpawnKnight(new Vector3(3f, 0f, 0f));
            GameJoin.Call(foe, "SetFaction", blue);
            blue.AddCharacter(foe);
            GameObject pool = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Pool)), "Pool.template"), fixture.World.LevelComponents);
            GameObject tower = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Tower)), "Tower.template"), fixture.World.Root);
            BuffComponent buffs = tower.GetComponent<BuffComponent>();
            bool Invulnerable() => buffs.Buffs.Keys.Any(buff => buff.Id == "Invulnerable");
            // The tower's handler runs before this one, which the fight's end raises last.
            bool over = false;
            EventHandler<EventArgs> ended = (sender, e) => over = true;
            var overEvent = fight.GetType().GetEvent("FightOverEvent");
            try
            {
                fixture.RunFrames(2);
                var blockers = (IEnumerable<GameObject>)fight.GetType().GetProperty("ActivationBlockers").GetValue(fight);
                Assert.Contains(tower, blockers);
                buffs.BroadcastAddBuffToInstance("Invulnerable", null, null);
                Assert.True(Invulnerable());
                overEvent.AddEventHandler(fight, Delegate.CreateDelegate(overEvent.EventHandlerType, ended, ended.GetType().GetMethod("Invoke")));

                // The enemy side's last character dies: the fight is over, the tower can be hit.
                foe.Health.Kill();
                Online.Until(fixture, () => over);
                Assert.False(Invulnerable());

                // A MOBA building falls at no health.
                tower.GetComponent<CharacterComponent>().Health.Kill();
                Online.Until(fixture, () => tower.Destroyed);
            }
            finally
            {
                tower.Destroy();
                foe.GameObject.Destroy();
                sides.Destroy();
                pool.Destroy();
            }
        }

        [Fact]
        public void AChampionKilledOnTheMatchServerGivesItsKillerTheChampionGoldWithFirstBloodAndItsSideTheExperience()
        {
            // The MOBA match server's shipped level (its match, MOBA data and distributor), as a server run loads it.
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            var mobaData = level.Find("Match").GetComponent<MOBADataComponent>();
            try
            {
                fixture.RunFramesUntil(() => match.IsGameStarted && mobaData.Levels != null && match.Players.All(player => player.CharacterObject != null), 1000);
                List<PlayerComponent> players = match.Players.ToList();
                PlayerComponent killer = players[0], dead = players.First(player => player.Faction != killer.Faction);
                // The other side's champion, a level-2 hero: the match level of its player (1) counts, not the hero's.
                CharacterComponent champion = dead.Character;
                GameJoin.Call(champion.Stats, "Init", 0, 1);
                int gold = killer.Gold, xp = dead.XP;
                champion.Health.ApplyDamage(new Damage { Amount = 1e6f, Inflictor = killer.CharacterObject });
                // The table's row: 100 gold at the 200 % cap, 50 first-blood gold; 50 % of the
                // champion's match level's 30 XP, at the cap too, to the champion's side.
                Assert.Equal(gold + 250, killer.Gold);
                Assert.Equal(xp + 30, dead.XP);
            }
            finally
            {
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        const string LaneWave = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Moba"", ""Components"": [
  { ""$entries"": [ ""GameplayComponent|TypeName"" ] }, { ""$entries"": [ ""GridComponent|TypeName"" ], ""CellSize"": 1 }, { ""$entries"": [ ""AIRootManagerComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterPoolComponent|TypeName"" ] },
  { ""$entries"": [ ""MapBoundariesComponent|TypeName"" ], ""GroundMinBound"": { ""X"": 5, ""Y"": 0, ""Z"": 5 }, ""GroundMaxBound"": { ""X"": 17, ""Y"": 0, ""Z"": 17 } } ], ""Children"": [
  { ""Name"": ""Lane"", ""Components"": [ { ""$entries"": [ ""LaneComponent|TypeName"" ],
    ""WayPoints"": [ { ""X"": 6, ""Y"": 0, ""Z"": 6 }, { ""X"": 10, ""Y"": 0, ""Z"": 6 }, { ""X"": 10, ""Y"": 0, ""Z"": 12 } ] } ] },
  { ""Name"": ""Wave"", ""Components"": [ { ""$entries"": [ ""WaveComponent|TypeName"" ] } ], ""Children"": [ { ""Name"": ""Point"", ""LocalPosition"": { ""X"": 6, ""Y"": 0, ""Z"": 6 }, ""Components"": [
    { ""$entries"": [ ""WaveSpawnDescriptor|TypeName"" ], ""CharacterIdentifier"": ""Characters/Minion.template"", ""Lane"": ""Lane"" }, { ""$entries"": [ ""WaveSpawnPointComponent|TypeName"" ] } ] } ] } ] } }";

        [Fact]
        public void AWavesMinionWalksItsLaneByItsWaypointsInOrder()
        {
            GameObject level = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(LaneWave)), "LaneWave.template"), fixture.World.LevelComponents);
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            CharacterComponent Minion() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().FirstOrDefault(c => !before.Contains(c));
            try
            {
                fixture.RunFrames(1);
                GameJoin.Call(level.Find("Wave").Components.First(c => c.GetType().Name == "WaveComponent"), "StartWave", (GameObject)null);
                Online.Until(fixture, () => Minion() != null);
                // The minion passes the lane's corner (10, 6) before it reaches the lane's end.
                bool corner = false;
                Online.Until(fixture, () => (corner |= Vector3.Distance(Minion().Position, new Vector3(10f, 0f, 6f)) < 0.5f) && Vector3.Distance(Minion().Position, new Vector3(10f, 0f, 12f)) < 0.1f);
            }
            finally
            {
                Minion()?.GameObject.Destroy();
                level.Destroy();
            }
        }

        [Fact]
        public void AWavesMinionWalksItsLaneAndAttacksAFoeThatComesWithinItsReach()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            GameObject level = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(LaneWave)), "LaneWave.template"), fixture.World.LevelComponents);
            GameObject sides = Sides(out FactionComponent red, out FactionComponent blue, out Component fight);
            // A foe beside the lane's second leg, joining its side once the minion is out.
            CharacterComponent foe = GameJoin.SpawnKnight(new Vector3(11f, 0f, 9f));
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            CharacterComponent Minion() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().FirstOrDefault(c => !before.Contains(c));
            ITargetable castAt = null;
            try
            {
                fixture.RunFrames(1);
                Component descriptor = level.Find("Wave/Point").Components.First(c => c.GetType().Name == "WaveSpawnDescriptor");
                descriptor.GetType().GetProperty("Faction").SetValue(descriptor, red);
                GameJoin.Call(level.Find("Wave").Components.First(c => c.GetType().Name == "WaveComponent"), "StartWave", (GameObject)null);
                Online.Until(fixture, () => Minion() != null);
                CharacterComponent minion = Minion();
                SkillComponent skill = minion.GameObject.GetComponent<SkillComponent>(true);
                bool corner = false;
                Vector3 castFrom = Vector3.Zero;
                skill.OnSkillActivation += (sender, e) => { if (castAt == null) { castAt = skill.targetCharacter; castFrom = minion.Position; } };
                GameJoin.Call(foe, "SetFaction", blue);
                blue.AddCharacter(foe);
                Online.Until(fixture, () => (corner |= Vector3.Distance(minion.Position, new Vector3(10f, 0f, 6f)) < 0.5f) && castAt != null);
                Assert.Same(foe, castAt);
                // It turned at the lane's corner, then cast within its skill's reach of the foe,
                // short of the lane's end.
                Assert.True(Vector3.Distance(castFrom, new Vector3(11f, 0f, 9f)) <= skill.Range);
                Assert.True(castFrom.Z < 12f);
            }
            finally
            {
                level.Destroy();
                sides.Destroy();
                foe.GameObject?.Destroy();
                Minion()?.GameObject?.Destroy();
            }
        }

        [Fact]
        public void TheShippedMobaMatchsFightStartWakesEachSidesMinionSpawnerAndTheirMinionsMeetOnTheLaneAndFight()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            List<CharacterComponent> Spawned() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).ToList();
            List<CharacterComponent> Minions() => Spawned().Where(c => c.CharacterType == CharacterType.TeamMinion).ToList();
            // Data/MobaMatch.level: one lane, a tower a side at its ends, a minion spawner a side.
            string file = GameApplication.FindDataFile("MobaMatch.level");
            GameObject level;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                level = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            try
            {
                Online.Until(fixture, () => Minions().Select(minion => minion.Faction?.GameObject.Name).Distinct().Count() == 2);
                // Red's minion walks the lane forward, blue's walks it back: they meet halfway,
                // beyond both towers' reach, and one casts at the other.
                Online.Until(fixture, () => Minions().Any(minion => minion.GameObject.GetComponent<SkillComponent>(true).targetCharacter is CharacterComponent target
                    && target.CharacterType == CharacterType.TeamMinion && target.Faction != minion.Faction));
            }
            finally
            {
                level.Destroy();
                Spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        [Fact]
        public void ATowerAttacksAFoeOnlyOnceItComesWithinTheTowersRange()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            GameMode mode = GameManager.GameMode;
            GameObject level = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(LaneWave)), "LaneWave.template"), fixture.World.LevelComponents);
            GameObject sides = Sides(out FactionComponent red, out FactionComponent blue, out Component fight);
            object gameplay = typeof(GameManager).GetProperty("GameplayManager").GetValue(null);
            var tower = (CharacterComponent)GameJoin.Call(gameplay, "SpawnCharacter", "Knight", "Characters/Tower.template", new Vector3(6f, 0f, 6f), Quaternion.Identity, 0, null);
            CharacterComponent foe = GameJoin.SpawnKnight(new Vector3(40f, 0f, 6f));
            bool cast = false;
            tower.GameObject.GetComponent<SkillComponent>(true).OnSkillActivation += (sender, e) => cast = true;
            try
            {
                GameJoin.Call(tower, "SetFaction", red);
                red.AddCharacter(tower);
                fixture.RunFrames(1);
                tower.BroadcastCharacterSpawnedEvent();
                GameJoin.Call(foe, "SetFaction", blue);
                blue.AddCharacter(foe);
                // 34 away, beyond the tower's range (30): no attack.
                fixture.RunFrames(30);
                Assert.False(cast);

                foe.GameObject.WorldPosition = new Vector3(12f, 0f, 6f);
                Online.Until(fixture, () => cast);
                Assert.Equal(new Vector3(6f, 0f, 6f), tower.Position);
            }
            finally
            {
                tower.GameObject.Destroy();
                foe.GameObject.Destroy();
                sides.Destroy();
                level.Destroy();
                GameManager.GameMode = mode;
            }
        }

        [Fact]
        public void OnAMatchClientEachPlayersAndCharactersFactionIsItsOwnLevelsFactionOfTheSideTheServerGaveIt()
        {
            // The match server's shipped level listening, then a client run's (Data/MatchClient.level), which joins it.
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            fixture.RunFrames(1);
            GameObject client = GameJoin.MatchClient(fixture);
            var mine = client.Find("Match").GetComponent<MultiplayerComponent>();
            // Each side's minion, on the server and its copy on the client.
            List<string> Minions(World world) => world.Root.GetComponentsInChildren<CharacterComponent>(true).Where(c => c.CharacterType == CharacterType.TeamMinion).Select(c => c.Faction?.GameObject.Name).OrderBy(name => name).ToList();
            try
            {
                // Copied as they are made: the four champions at the start, a minion a side at the fight's.
                fixture.RunFramesUntil(() => mine.IsGameStarted && mine.Players.Count() == 4 && mine.Players.All(player => player.Character != null) && Minions(fixture.World).Count == 2, 1000);
                fixture.RunFrames(2);
                foreach (PlayerComponent player in mine.Players)
                {
                    PlayerComponent there = match.Players.Single(p => p.GameObject.Name == player.GameObject.Name);
                    Assert.Same(client.Find("Factions/" + there.Faction.GameObject.Name).GetComponent<FactionComponent>(), player.Faction);
                    Assert.Same(player.Faction, player.Character.Faction);
                }
                Assert.Equal(new[] { "Blue", "Red" }, Minions(fixture.World));
                Assert.Equal(Minions(server), Minions(fixture.World));
                // The client's sides are each other's enemies, as its HUD tells them apart.
                PlayerComponent red = mine.Players.First(), blue = mine.Players.First(p => p.Faction != red.Faction);
                Assert.True(red.Faction.IsHostile(blue.CharacterObject));
                Assert.False(red.Faction.IsHostile(mine.Players.Last(p => p.Faction == red.Faction).CharacterObject));
            }
            finally
            {
                GameJoin.EndServerMatch(fixture, server, level);
                client.Destroy();
            }
        }

        [Fact]
        public void AChampionKilledOnTheMatchServerWhileAClientPlaysInTheSameProgramGivesItsKillerTheChampionGold()
        {
            // The match server's shipped level listening, then a client run's (Data/MatchClient.level), which joins it.
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            fixture.RunFrames(1);
            GameObject client = GameJoin.MatchClient(fixture);
            var mine = client.Find("Match").GetComponent<MultiplayerComponent>();
            try
            {
                fixture.RunFramesUntil(() => mine.IsGameStarted && mine.Players.Count() == 4 && mine.Players.All(player => player.Character != null), 1000);
                // A champion of the server's match dies by the other side's: its match player's level counts, as on a server alone.
                PlayerComponent killer = match.Players.First(), dead = match.Players.First(player => player.Faction != killer.Faction);
                int gold = killer.Gold;
                dead.Character.Health.ApplyDamage(new Damage { Amount = 1e6f, Inflictor = killer.CharacterObject });
                Assert.Equal(gold + 250, killer.Gold);
            }
            finally
            {
                client.Destroy();
                fixture.RunFrames(2);
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        [Fact]
        public void OnAMatchClientTheHudsHealthBarsTellTheFollowedChampionsAlliesFromItsEnemies()
        {
            // The match server's shipped level listening, then a client run's (Data/MatchClient.level), which joins it.
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            fixture.App.World = fixture.World;
            fixture.RunFrames(1);
            GameObject client = GameJoin.MatchClient(fixture);
            var mine = client.Find("Match").GetComponent<MultiplayerComponent>();
            // The role each bar is sent with, of which the HUD makes an enemy's bar or one of the player's side.
            var roles = new Dictionary<GameObject, CharacterRole>();
            client.Find("Hud").GetComponent<HudHealthBarsComponent>().HealthBarInfoChangedEvent += (sender, e) => roles[e.Owner] = e.UpdateInfo.CharacterRole;
            try
            {
                fixture.RunFramesUntil(() => UserInterface.Managers.RootManager.Instance?.MenuStack.Top is UserInterface.Menus.HUD.MobaHUD && mine.MyPlayer?.Character != null
                    && mine.Players.Count() == 4 && mine.Players.All(player => player.Character != null && roles.ContainsKey(player.CharacterObject)), 1000);
                // The followed champion is the player's, its teammate's an ally's, the other side's two enemies'.
                foreach (PlayerComponent player in mine.Players)
                    Assert.Equal(player == mine.MyPlayer ? CharacterRole.Player : player.Faction == mine.MyPlayer.Faction ? CharacterRole.Ally : CharacterRole.Enemy, roles[player.CharacterObject]);
            }
            finally
            {
                client.Destroy();
                fixture.RunFrames(2);
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        /// <summary>
        /// A client of the match server in a world of its own (its level's network and match at the server's level's place),
        /// connected once the server has its players so far; the match's quick-chat messages it hears are counted.
        /// </summary>
        MultiplayerComponent OtherClient(World world, Func<bool> joined, List<string> heard)
        {
            var client = new ClientComponent();
            var match = new MultiplayerComponent();
            var level = new GameObject("Arena") { Parent = world.LevelComponents };
            new GameObject("Network", client, new GameSynchronizationComponent()) { Parent = level };
            new GameObject("Match", match) { Parent = level };
            fixture.App.World = fixture.World;
            match.OnQuickChatMessageReceived += (sender, message) => heard.Add(message.MessageId);
            fixture.RunFrames(1);
            client.ConnectLink(client.CurrentClientLink);
            fixture.RunFramesUntil(joined, 400);
            return match;
        }

        /// <summary>
        /// The match server's shipped level; its players join in turn: a teammate's program, then the player's own
        /// (Data/MatchClient.level, its MOBA HUD), then an enemy's (two places a side); the match played, the quick-chat
        /// messages each other program hears are counted.
        /// </summary>
        void QuickChatMatch(Action<MultiplayerComponent, MultiplayerComponent, List<string>, List<string>> play)
        {
            World teammateWorld = new World(true, false, false) { PlayMode = PlayMode.Play }, enemyWorld = new World(true, false, false) { PlayMode = PlayMode.Play };
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            fixture.App.World = fixture.World;
            fixture.RunFrames(1);
            List<string> teammateHeard = new List<string>(), enemyHeard = new List<string>();
            GameObject client = null;
            try
            {
                MultiplayerComponent teammate = OtherClient(teammateWorld, () => match.Players.Count() == 1, teammateHeard);
                client = GameJoin.MatchClient(fixture);
                fixture.RunFramesUntil(() => match.Players.Count() == 2, 400);
                MultiplayerComponent enemy = OtherClient(enemyWorld, () => match.Players.Count() == 3, enemyHeard);
                match.CurrentLobbyStateEndTime = DateTime.UtcNow;
                var menus = UserInterface.Managers.RootManager.Instance.MenuStack;
                fixture.RunFramesUntil(() => menus.Top is UserInterface.Menus.HUD.MobaHUD && enemy.Players.Count() == 4, 400);
                play(teammate, enemy, teammateHeard, enemyHeard);
            }
            finally
            {
                foreach (World world in new[] { teammateWorld, enemyWorld })
                {
                    world.Client?.DisconnectFromServers();
                    fixture.RunFrames(2);
                    fixture.App.Worlds.Remove(world);
                    world.Dispose();
                }
                GameJoin.EndServerMatch(fixture, server, level);
                client?.Destroy();
                fixture.RunFrames(2);
            }
        }

        [Fact]
        public void AQuickChatMessageSentOnAMatchReachesTheHudOfTheSendersTeammatesAndNotItsEnemies()
        {
            QuickChatMatch((teammate, enemy, teammateHeard, enemyHeard) =>
            {
                var chat = (UserInterface.Components.TextBase)UserInterface.Managers.RootManager.Instance.MinimizedChat.GetChildByName("tf_chat");
                // The game's quick-chat messages, which the HUD's quick chat sends.
                var quickChat = GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true).MOBAQuickChat;
                string attack = quickChat[0].StringId, retreat = quickChat[1].StringId;

                // The teammate's message shows on the player's HUD; the enemy's side hears nothing of it.
                teammate.SendQuickChatMessage(attack);
                fixture.RunFramesUntil(() => teammateHeard.Count == 1, 100);
                fixture.RunFrames(2);
                Assert.Equal(UserInterface.Managers.LocalizationManager.GetString(attack), chat.Text);
                Assert.Empty(enemyHeard);
                // The enemy's message reaches its own side only.
                enemy.SendQuickChatMessage(retreat);
                fixture.RunFramesUntil(() => enemyHeard.Count == 1, 100);
                fixture.RunFrames(2);
                Assert.Equal(UserInterface.Managers.LocalizationManager.GetString(attack), chat.Text);
                Assert.Equal(new[] { attack }, teammateHeard);
            });
        }

        [Fact]
        public void ATapOnARowOfTheMobaHudsQuickChatSendsItsMessageToThePlayersTeammatesAndNotItsEnemies()
        {
            QuickChatMatch((teammate, enemy, teammateHeard, enemyHeard) =>
            {
                var hud = (UserInterface.Menus.HUD.MobaHUD)UserInterface.Managers.RootManager.Instance.MenuStack.Top;
                var screen = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)hud.GetChildByName("mc_quickChatScreen");
                var quickChat = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)screen.GetChildByName("mc_quickChat");
                var list = (Ixtarex.Engine.UI.Controls.ListView)quickChat.GetChildByName("list_quickChat");
                var messages = GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true).MOBAQuickChat;
                // The list shows the game's quick-chat messages, a row each.
                Assert.Equal(messages.Select(m => UserInterface.Managers.LocalizationManager.GetString(m.StringId)),
                    Enumerable.Range(0, list.ItemCount).Select(i => ((UserInterface.Components.TextBase)((Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)((Ixtarex.Engine.UI.Controls.ListViewItem)list.GetItemAt(i)).ItemRenderer).GetChildByName("tf_message")).Text));

                // A tap on the quick-chat screen opens or closes the list; a tap on the second row sends its message.
                bool shown = quickChat.Visible;
                UserInterface.Tests.Touches.TapPlaced(fixture, screen, 71, 300.0);
                Assert.Equal(!shown, quickChat.Visible);
                if (!quickChat.Visible)
                    UserInterface.Tests.Touches.TapPlaced(fixture, screen, 71, 301.0);
                UserInterface.Tests.Touches.TapPlaced(fixture, list.GetItemAt(1), 71, 302.0);
                fixture.RunFramesUntil(() => teammateHeard.Count == 1, 100);
                fixture.RunFrames(2);
                Assert.Equal(new[] { messages[1].StringId }, teammateHeard);
                Assert.Empty(enemyHeard);
                Assert.False(list.GetItemAt(1).Visible);
            });
        }
    }
}
