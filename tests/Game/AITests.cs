/*
 * Tests build small scenes and run frames, then check the state of the game's components. Some
 * scenes come from shipped data files found with GameApplication.FindDataFile, others from inline
 * JSON templates read with World.ReadTemplate. They are placed under the fixture world's
 * LevelComponents or Root. Many game types are reached only by name, through reflection or
 * GameJoin.Call. Tests that need a match server get a separate server world and level from
 * GameJoin.ServerMatch and hand them back to GameJoin.EndServerMatch in finally. Characters
 * spawned during a test are told apart by comparing against a set of CharacterComponents taken
 * beforehand. The test destroys them itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The AI's blackboard, the grid and areas, spawning and the level
    /// rules, through the game's components on objects of the running level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class AITests
    {
        readonly EngineFixture fixture;

        public AITests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // xUnit creates the class again for each test, so the game's definition is joined
            // before every case.
            GameJoin.Game(fixture);
        }

        static string Data(string name, [CallerFilePath] string here = "")
        {
            // CallerFilePath fills here with the path of the calling source file at compile time.
            // A name is therefore resolved next to AITests.cs, for example BlackBoard.seq.
            return Path.Combine(Path.GetDirectoryName(here), name);
        }

        [Fact]
        public void TheTreesBlackboardBlocksSetCompareAndUnsetItsKeys()
        {
            var blackBoard = new BlackBoardComponent();
            // The AI object carries the blackboard and a sequence that runs BlackBoard.seq from
            // beside this file.
            GameObject ai = Online.Add(fixture, "BlackBoardAI", blackBoard, new SequenceComponent { SequencePath = Data("BlackBoard.seq") });
            try
            {
                // Two frames let the sequence's blocks run before the keys are checked.
                fixture.RunFrames(2);
                // Destination is set only when Target was found as set, then as unset.
                Assert.Equal("reached", blackBoard.GetString(BlackBoardComponent.Keys.Destination));
                Assert.False(blackBoard.IsSet(BlackBoardComponent.Keys.Target));
            }
            finally
            {
                ai.Destroy();
            }
        }

        [Fact]
        public void ThePlayerPartySpawnsItsDefaultCharactersAtTheStart()
        {
            // One default character ID means exactly one character is expected in the spawned
            // party.
            var spawner = new PlayerPartySpawnerComponent { DefaultCharacterID = new List<string> { "Characters/Knight.template" } };
            List<GameObject> party = null;
            spawner.PlayerPartySpawnedEvent += (sender, e) => party = e.SpawnedCharacters;
            var place = new Vector3(5f, 0f, 3f);
            GameObject spawnerObject = new GameObject("PartySpawner", spawner) { WorldPosition = place };
            try
            {
                // The spawner joins the level only after its handler is attached and its position
                // is set. The spawn happens in the frame that follows.
                spawnerObject.Parent = fixture.World.LevelComponents;
                fixture.RunFrames(1);
                // The leader stands at the spawner's place.
                GameObject leader = Assert.Single(party);
                Assert.NotNull(leader.GetComponent<CharacterComponent>());
                Assert.Equal(place, leader.WorldPosition);
            }
            finally
            {
                // party stays null if the event never fired, so the cleanup skips it.
                party?.ForEach(character => character.Destroy());
                spawnerObject.Destroy();
            }
        }

        /// <summary>
        /// A looping spawner with MaximumNumberOfPawns -1, a wave descriptor that spawns knights
        /// for wave A, and a spawn point on the same object. A Party child holds the main character
        /// manager.
        /// </summary>
        const string Looping = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Looping"", ""Components"": [
  { ""$entries"": [ ""LoopingSpawnerComponent|TypeName"" ], ""MaximumNumberOfPawns"": -1 },
  { ""$entries"": [ ""WaveSpawnDescriptor|TypeName"" ], ""CharacterIdentifier"": ""Characters/Knight.template"", ""WaveIdentifier"": ""A"", ""EncounterRelation"": ""MultipleStartPoints"" },
  { ""$entries"": [ ""WaveSpawnPointComponent|TypeName"" ] } ],
  ""Children"": [ { ""Name"": ""Party"", ""Components"": [ { ""$entries"": [ ""MainCharacterManagerComponent|TypeName"" ] } ] } ] } }";

        [Fact]
        public void ALoopingSpawnerWithNoCapSpawnsItsPawnAgainOnlyOnceItIsDead()
        {
            GameObject looping = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Looping)), "Looping.template"), fixture.World.LevelComponents);
            // The spawner's type is reached only by name, so StartSpawn and StopSpawn are called
            // through reflection.
            Component spawner = looping.Components.First(c => c.GetType().Name == "LoopingSpawnerComponent");
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            // Pawns lists only the characters that did not exist before the template was
            // instantiated.
            List<CharacterComponent> Pawns() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).ToList();
            try
            {
                fixture.RunFrames(1);
                // StartSpawn takes a single argument, passed here as null.
                spawner.GetType().GetMethod("StartSpawn").Invoke(spawner, new object[] { null });
                Online.Until(fixture, () => Pawns().Count == 1);
                // -1 is no cap: while its pawn lives (past the spawn delay's window), none other comes.
                float from = fixture.World.TotalTime;
                // Waits 1.2 seconds of world time with the first pawn alive, to show that no
                // second pawn appears in that time.
                Online.Until(fixture, () => fixture.World.TotalTime - from > 1.2f);
                CharacterComponent first = Assert.Single(Pawns());
                first.Health.Kill();
                // A new pawn is only counted if it is not the killed first one and is alive.
                Online.Until(fixture, () => Pawns().Any(pawn => pawn != first && pawn.Health.Alive));
            }
            finally
            {
                // StopSpawn runs before the pawns are destroyed, so destroying them does not set
                // off another spawn.
                spawner.GetType().GetMethod("StopSpawn").Invoke(spawner, null);
                Pawns().ForEach(pawn => pawn.GameObject.Destroy());
                looping.Destroy();
            }
        }

        [Fact]
        public void TheBossEnragesByItsTableOnceItHasATargetForTheRowsTime()
        {
            string file = GameApplication.FindDataFile("Characters/Boss.template");
            GameObject boss;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                boss = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.Root);
            // The knight at x 2 is the target the boss is handed later.
            CharacterComponent target = GameJoin.SpawnKnight(new Vector3(2f, 0f, 0f));
            var added = new List<string>();
            float enragedAt = 0f;
            // Records every buff added to the boss, with the world time of the latest one.
            boss.GetComponent<BuffComponent>().OnBuffAdded += (sender, e) => { added.Add(e.Buff.Id); enragedAt = fixture.World.TotalTime; };
            try
            {
                fixture.RunFrames(30);
                // Thirty frames with no main target must add no buff.
                Assert.Empty(added);

                boss.GetComponent<BlackBoardComponent>().MainTarget = target;
                float targetedAt = fixture.World.TotalTime;
                Online.Until(fixture, () => added.Count > 0);
                // The table's row: Stun 0.2 s after the boss took its target.
                Assert.Equal(new[] { "Stun" }, added);
                // The buff may come at or after 0.2 seconds from the moment the target was set,
                // never earlier.
                Assert.True(enragedAt - targetedAt >= 0.2f);
            }
            finally
            {
                boss.Destroy();
                target.GameObject.Destroy();
            }
        }

        /// <summary>
        /// A spawn point that spawns one knight. It is spliced as a string into Wave1 of the
        /// encounter below.
        /// </summary>
        const string Point = @"{ ""Name"": ""Point"", ""Components"": [ { ""$entries"": [ ""WaveSpawnDescriptor|TypeName"" ], ""CharacterIdentifier"": ""Characters/Knight.template"" },
  { ""$entries"": [ ""WaveSpawnPointComponent|TypeName"" ] } ] }";
        /// <summary>
        /// The encounter has two waves: Wave1 with the single point above, and Wave2 with a
        /// formation zone whose descriptor spawns two knights.
        /// </summary>
        static readonly string Encounter = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Encounter"", ""Components"": [ { ""$entries"": [ ""EncounterComponent|TypeName"" ] } ], ""Children"": [
  { ""Name"": ""Wave1"", ""Components"": [ { ""$entries"": [ ""WaveComponent|TypeName"" ] } ], ""Children"": [ " + Point + @" ] },
  { ""Name"": ""Wave2"", ""Components"": [ { ""$entries"": [ ""WaveComponent|TypeName"" ] } ], ""Children"": [ { ""Name"": ""Zone"", ""Components"": [
    { ""$entries"": [ ""WaveSpawnDescriptor|TypeName"" ], ""CharacterIdentifier"": ""Characters/Knight.template"", ""SpawnCount"": 2 },
    { ""$entries"": [ ""WaveSpawnFormationZoneComponent|TypeName"" ] } ] } ] } ] } }";

        [Fact]
        public void AnEncountersNextWaveSpawnsItsFormationOnlyOnceThePreviousWaveIsCleared()
        {
            GameObject encounter = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Encounter)), "Encounter.template"), fixture.World.LevelComponents);
            // Records whether Root already had a blackboard, so cleanup removes only one that the
            // encounter added.
            bool hadBlackBoard = BlackBoardComponent.GetBBFor(fixture.World.Root) != null;
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            List<CharacterComponent> Pawns() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).ToList();
            try
            {
                fixture.RunFrames(1);
                Component encounterComponent = encounter.Components.First(c => c.GetType().Name == "EncounterComponent");
                // StartEncounter takes three arguments, passed here as null, true and null.
                encounterComponent.GetType().GetMethod("StartEncounter").Invoke(encounterComponent, new object[] { null, true, null });
                Online.Until(fixture, () => Pawns().Count == 1);
                // Ten more frames with the first pawn alive must not bring in Wave2. Assert.Single
                // checks that.
                fixture.RunFrames(10);
                CharacterComponent first = Assert.Single(Pawns());

                // The second wave is a formation of two.
                first.Health.Kill();
                // Once the first pawn is killed, exactly two live pawns should appear: Wave2's
                // formation.
                Online.Until(fixture, () => Pawns().Count(pawn => pawn.Health.Alive) == 2);
            }
            finally
            {
                Pawns().ForEach(pawn => pawn.GameObject.Destroy());
                encounter.Destroy();
                if (!hadBlackBoard && BlackBoardComponent.GetBBFor(fixture.World.Root) is BlackBoardComponent added)
                    fixture.World.Root.RemoveComponent(added);
            }
        }

        /// <summary>
        /// A map with gameplay, ground bounds, a grid of cell size 1, a characters manager and a
        /// visibility provider.
        /// </summary>
        const string Map = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Map"", ""Components"": [
  { ""$entries"": [ ""GameplayComponent|TypeName"" ] }, { ""$entries"": [ ""MapBoundariesComponent|TypeName"" ] },
  { ""$entries"": [ ""GridComponent|TypeName"" ], ""CellSize"": 1 }, { ""$entries"": [ ""CharactersManager|TypeName"" ] },
  { ""$entries"": [ ""VisibilityProviderComponent|TypeName"" ] } ] } }";

        /// <summary>
        /// The map object on the server, its ground from 5 to 17 on both axes.
        /// </summary>
        static GameObject NewMap(World server)
        {
            // The map is instantiated without a parent. Callers attach it to a level themselves.
            GameObject map = server.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Map)), "Map.template"), null);
            Component bounds = map.Components.First(c => c.GetType().Name == "MapBoundariesComponent");
            // Bounds are set through reflection, since MapBoundariesComponent is reached by name.
            // Both axes run from 5 to 17.
            bounds.GetType().GetProperty("GroundMinBound").SetValue(bounds, new Vector3(5f, 0f, 5f));
            bounds.GetType().GetProperty("GroundMaxBound").SetValue(bounds, new Vector3(17f, 0f, 17f));
            return map;
        }

        [Fact]
        public void OnTheMatchServerACharacterTakesTheGridCellItStandsInAndFreesItWhenItMoves()
        {
            // The match server's shipped level: its map's grid and characters manager.
            GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            // The grid sits on the shipped level's "Map" child.
            Component grid = level.Find("Map").Components.First(c => c.GetType().Name == "GridComponent");
            fixture.RunFrames(1);
            string file = GameApplication.FindDataFile("Characters/Knight.template");
            GameObject knight;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                knight = server.Instantiate(World.ReadTemplate(stream, file), server.Root);
            CharacterComponent character = knight.GetComponent<CharacterComponent>();
            // The objects the grid lists in the cell of a place.
            IEnumerable<object> In(Vector3 place)
            {
                object cell = GameJoin.Call(grid, "GetCell", place);
                // GetCell returns the cell of a place. Its factionVisibleObjects field is read by
                // reflection, and null is treated as an empty cell.
                return (IEnumerable<object>)cell.GetType().GetField("factionVisibleObjects").GetValue(cell) ?? Enumerable.Empty<object>();
            }
            try
            {
                // Both places lie inside the map. The knight is moved from the first to the
                // second.
                var first = new Vector3(16f, 0f, 10f);
                var second = new Vector3(14f, 0f, 12f);
                knight.WorldPosition = first;
                // Two frames let the grid register the knight in its first cell.
                fixture.RunFrames(2);
                Assert.Contains(character, In(first));

                knight.WorldPosition = second;
                fixture.RunFrames(1);
                // After the move the knight must be listed only in the new cell, and no longer in
                // the old one.
                Assert.DoesNotContain(character, In(first));
                Assert.Contains(character, In(second));
            }
            finally
            {
                knight.Destroy();
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        [Fact]
        public void OnTheMatchServerACharacterInABushIsHiddenFromTheOtherFactionUnlessItsFoeStandsInTheSameBush()
        {
            // The match server's shipped level: its map's bush around (15, 8), its factions.
            GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            fixture.RunFrames(1);
            CharacterComponent Knight(string faction)
            {
                string file = GameApplication.FindDataFile("Characters/Knight.template");
                using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                {
                    CharacterComponent knight = server.Instantiate(World.ReadTemplate(stream, file), server.Root).GetComponent<CharacterComponent>();
                    // Each knight is given the faction found under the level's "Factions" child
                    // with the given name.
                    GameJoin.Call(knight, "SetFaction", level.Find("Factions/" + faction).GetComponent<FactionComponent>());
                    return knight;
                }
            }
            CharacterComponent red = Knight("Red"), blue = Knight("Blue");
            // The visibility provider is created by type name and put on the blue knight. It
            // answers which characters blue's faction can see.
            var sight = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.VisibilityProviderComponent"));
            blue.GameObject.AddComponent(sight);
            // What the blue knight shows its faction.
            bool Sees() => ((IEnumerable<CharacterComponent>)GameJoin.Call(sight, "NearbyCharacters", blue.Faction)).Contains(red);
            // Whether the blue knight's faction sees the red knight once one of them is moved there.
            bool After(CharacterComponent moved, float x, float z)
            {
                moved.GameObject.WorldPosition = new Vector3(x, 0f, z);
                // Two frames let positions and visibility update before the question is asked.
                fixture.RunFrames(2);
                return Sees();
            }
            try
            {
                blue.GameObject.WorldPosition = new Vector3(11f, 0f, 10f);
                // Traces the cases in turn. Red in the open at (12, 12) is seen. Red inside the
                // bush at (15, 8) is hidden. Blue stepping into the same bush at (15.5, 8.5) sees
                // red again.
                Assert.True(After(red, 12f, 12f));
                Assert.False(After(red, 15f, 8f));
                Assert.True(After(blue, 15.5f, 8.5f));
                // Out of the bush, the blue knight no longer sees in; the red knight leaving is seen.
                Assert.False(After(blue, 11f, 10f));
                Assert.True(After(red, 12f, 12f));
            }
            finally
            {
                red.GameObject.Destroy();
                blue.GameObject.Destroy();
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        [Fact]
        public void TheCoopScoreOnTheMatchServerCountsAKillForTheKillersPlayerAndADeathForTheDeadsPlayer()
        {
            // The co-op match server's shipped level (its network, factions, fight and match with the score), as a server run loads it.
            var match = GameJoin.ServerMatch(fixture, "CoopServer.level", out World server, out GameObject level);
            try
            {
                // Waits up to 1000 frames for the match to start and for every player to have a
                // character.
                fixture.RunFramesUntil(() => match.IsGameStarted && match.Players.All(player => player.CharacterObject != null), 1000);
                List<PlayerComponent> players = match.Players.ToList();
                // The dead player is the first one whose faction differs from the killer's. A
                // killing blow is only counted between opposing players.
                PlayerComponent killer = players[0], dead = players.First(player => player.Faction != killer.Faction);
                // Damage of 1e6 is used as a certain kill. The inflictor is the killer's character
                // object, so the kill is credited to its player.
                dead.Character.Health.ApplyDamage(new Damage { Amount = 1e6f, Inflictor = killer.CharacterObject });
                Assert.Equal((1, 0), (killer.Kills, killer.Deaths));
                Assert.Equal((0, 1), (dead.Kills, dead.Deaths));
            }
            finally
            {
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        [Fact]
        public void AMinionKilledOnTheMatchServerGivesGoldAndExperienceByTheMobaTablesAndTheLevelTableLevelsUp()
        {
            // The MOBA match server's shipped level (its match, MOBA data and distributor), as a server run loads it.
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            // The MOBA data lives on the level's "Match" child. Its Levels table must be loaded
            // before XP can raise levels.
            var mobaData = level.Find("Match").GetComponent<MOBADataComponent>();
            try
            {
                fixture.RunFramesUntil(() => match.IsGameStarted && mobaData.Levels != null && match.Players.All(player => player.CharacterObject != null), 1000);
                List<PlayerComponent> players = match.Players.ToList();
                PlayerComponent killer = players[0];
                // The other side's minion, from its spawner at the fight's start: no match player's.
                CharacterComponent minion = null;
                // Waits for a live team minion of the other faction. The fight's spawners bring it
                // in, and it belongs to no player.
                fixture.RunFramesUntil(() => (minion = server.Root.GetComponentsInChildren<CharacterComponent>().FirstOrDefault(c => c.CharacterType == CharacterType.TeamMinion
                    && c.Faction != killer.Faction && !c.IsDead)) != null, 1000);
                // XP is taken for every player before the kill, kept in the same order as players.
                List<int> xp = players.Select(player => player.XP).ToList();
                int gold = killer.Gold, next = killer.Level + 1;
                minion.Health.ApplyDamage(new Damage { Amount = 1e6f, Inflictor = killer.CharacterObject });
                // The table's row: 25 gold to the killer, 40 XP to its side, 10 to the other.
                Assert.Equal(gold + 25, killer.Gold);
                // Each player on the killer's faction gains 40 XP and each on the other faction
                // gains 10.
                Assert.Equal(players.Select((player, i) => xp[i] + (player.Faction == killer.Faction ? 40 : 10)), players.Select(player => player.XP));
                // The level table: 30 XP from level 1 to 2 (the distributor starts the players at 1).
                fixture.RunFrames(2);
                // Worked example: the killer gets 40 XP, 30 of which go to the step from level 1
                // to 2. It ends at next with xp[0] + 10.
                Assert.Equal((next, xp[0] + 10), (killer.Level, killer.XP));
                // A champion killed by a minion: the rubber band counts the minion's own level (1), so the champion's
                // side gets 50 % of its match level's XP at the 200 % cap; no player gets the kill's gold.
                fixture.RunFramesUntil(() => (minion = server.Root.GetComponentsInChildren<CharacterComponent>().FirstOrDefault(c => c.CharacterType == CharacterType.TeamMinion
                    && c.Faction == killer.Faction && !c.IsDead)) != null, 1000);
                PlayerComponent dead = players.First(player => player.Faction != killer.Faction && !player.Character.IsDead);
                (xp, gold) = (players.Select(player => player.XP).ToList(), players.Sum(player => player.Gold));
                dead.Character.Health.ApplyDamage(new Damage { Amount = 1e6f, Inflictor = minion.GameObject });
                // Only the dead champion's faction gains 30 XP each. Total gold across players
                // must not change.
                Assert.Equal(players.Select((player, i) => xp[i] + (player.Faction == dead.Faction ? 30 : 0)), players.Select(player => player.XP));
                Assert.Equal(gold, players.Sum(player => player.Gold));
            }
            finally
            {
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        [Fact]
        public void TheVictoryRuleEndsTheFightForTheSideWithACharacterLeftOnceTheOtherSidesLastOneDies()
        {
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), null);
            // The Factions template holds the FightManagerComponent on its root, with Red and Blue
            // children.
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>(), blue = sides.Find("Blue").GetComponent<FactionComponent>();
            Component fight = sides.Components.First(c => c.GetType().Name == "FightManagerComponent");
            // The player and enemy factions are set by reflection before the object joins the
            // level.
            fight.GetType().GetProperty("PlayerFaction").SetValue(fight, red);
            fight.GetType().GetProperty("EnemyFaction").SetValue(fight, blue);
            sides.Parent = fixture.World.LevelComponents;
            // One red and two blue knights at x 0, 1 and 2. Each joins its side's list, and ToList
            // spawns all three now.
            var knights = new[] { red, blue, blue }.Select((side, i) =>
            {
                CharacterComponent knight = GameJoin.SpawnKnight(new Vector3(i, 0f, 0f));
                GameJoin.Call(knight, "SetFaction", side);
                side.AddCharacter(knight);
                return knight;
            }).ToList();
            FactionComponent winner = null;
            EventHandler<EventArgs> over = (sender, e) => winner = (FactionComponent)e.GetType().GetProperty("WinningFaction").GetValue(e);
            var overEvent = fight.GetType().GetEvent("FightOverEvent");
            // The event's handler type is only known through reflection. CreateDelegate binds the
            // lambda's Invoke method to that type.
            overEvent.AddEventHandler(fight, Delegate.CreateDelegate(overEvent.EventHandlerType, over, over.GetType().GetMethod("Invoke")));
            try
            {
                knights[1].Health.Kill();
                fixture.RunFrames(2);
                // With one blue knight still alive, the fight must not be over yet.
                Assert.False((bool)fight.GetType().GetProperty("FightOver").GetValue(fight));

                knights[2].Health.Kill();
                Online.Until(fixture, () => winner != null);
                // The second blue death leaves only red alive, so red is the winner.
                Assert.Same(red, winner);
            }
            finally
            {
                knights.ForEach(knight => knight.GameObject.Destroy());
                sides.Destroy();
            }
        }

        /// <summary>
        /// The second mission's gate: its area is closed, so the player's go-to into it is refused (the level's data checks
        /// go-to points) while one onto the open floor is kept, until the level's permission opens the gate.
        /// </summary>
        [Fact]
        public void TheSecondMissionsAreaPermissionRefusesTheMainCharacterAGoToIntoItsClosedGateUntilItOpens()
        {
            // The mission needs the Knight hero to be loaded in the database first.
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(h => h.HeroID == "Knight"));
            try
            {
                fixture.World.LoadLevel("mission2");
                fixture.RunFrames(2);
                // The gameplay object of the loaded mission2 level holds the controls, the
                // blackboard and the area permission.
                GameObject gameplay = fixture.World.Root.Children.Single(level => level.Name == "mission2").Find("Gameplay");
                var controls = gameplay.GetComponent<MainCharacterControlsComponent>();
                BlackBoardComponent blackboard = gameplay.GetComponent<BlackBoardComponent>();
                var gate = new Vector3(16f, 0f, 16f);
                var field = new Vector3(12f, 0f, 12f);

                controls.GoTo(gate);
                // The go-to into the closed gate is refused, so MC_GOTO is never set on the
                // blackboard.
                Assert.False(blackboard.has("MC_GOTO"));
                controls.GoTo(field);
                // The go-to onto the open floor is written to the blackboard's MC_GOTO key.
                Assert.Equal(field, blackboard.Get("MC_GOTO", Vector3.Zero));

                // OpenArea is called by name with "Gate". After that the same go-to is kept.
                GameJoin.Call(gameplay.Components.First(c => c.GetType().Name == "AreaPermissionComponent"), "OpenArea", "Gate");
                controls.GoTo(gate);
                Assert.Equal(gate, blackboard.Get("MC_GOTO", Vector3.Zero));
            }
            finally
            {
                // Loads the first level back, so later tests do not run inside mission2.
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void TheTreesTargetSearchMakesTheNearestLiveFoeItsMainTarget()
        {
            // GameMode is saved here and restored at the end, since the test's spawning may change
            // it.
            GameMode mode = GameManager.GameMode;
            GameObject map = NewMap(fixture.World);
            map.Parent = fixture.World.LevelComponents;
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>(), blue = sides.Find("Blue").GetComponent<FactionComponent>();
            // Red counts blue as its enemy. The AI's search relies on this list.
            red.enemies = new List<FactionComponent> { blue };
            var roots = new GameObject("AIRoots", (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.AIRootManagerComponent"))) { Parent = map };
            // GameplayManager is a static property reached by reflection. Its SpawnCharacter
            // builds the AI knight from AIKnight.template at (6, 0, 6).
            object gameplay = typeof(GameManager).GetProperty("GameplayManager").GetValue(null);
            var ai = (CharacterComponent)GameJoin.Call(gameplay, "SpawnCharacter", "Knight", "Characters/AIKnight.template", new Vector3(6f, 0f, 6f), Quaternion.Identity, 0, null);
            // An ally nearest, then a far foe, a near foe and a dead one nearer still.
            var sideOf = new[] { red, blue, blue, blue };
            // knights[0] is the AI. Then come the red ally at x 7 and the blue knights at x 14, 9
            // and 8, at distances 1, 8, 3 and 2 from the AI.
            List<CharacterComponent> knights = new[] { 7f, 14f, 9f, 8f }.Select(x => GameJoin.SpawnKnight(new Vector3(x, 0f, 6f))).Prepend(ai).ToList();
            void Join(CharacterComponent knight, FactionComponent side)
            {
                GameJoin.Call(knight, "SetFaction", side);
                side.AddCharacter(knight);
            }
            try
            {
                Join(ai, red);
                fixture.RunFrames(1);
                // The AI joins red and announces its spawn before the other knights get their
                // factions.
                ai.BroadcastCharacterSpawnedEvent();

                for (int i = 1; i < knights.Count; i++)
                    Join(knights[i], sideOf[i - 1]);
                // The blue knight at x 8 is killed. The nearest live foe is then knights[3] at x
                // 9, 3 from the AI.
                knights[4].Health.ApplyDamage(new Damage { Amount = 1e6f, Inflictor = knights[1].GameObject });
                BlackBoardComponent blackBoard = ai.GameObject.GetComponent<BlackBoardComponent>();
                Online.Until(fixture, () => blackBoard.MainTarget != null);
                Assert.Same(knights[3], blackBoard.MainTarget);
                // A nearer foe joins; the map has no nav mesh, so the path to the target fails: the target is dropped and searched for again.
                CharacterComponent near = GameJoin.SpawnKnight(new Vector3(7.5f, 0f, 6f));
                knights.Add(near);
                Join(near, blue);
                Online.Until(fixture, () => blackBoard.MainTarget == near);
            }
            finally
            {
                knights.ForEach(knight => knight.GameObject.Destroy());
                sides.Destroy();
                map.Destroy();
                GameManager.GameMode = mode;
            }
        }

        [Fact]
        public void TheTreeCastsTheAIsSkillAtItsMainTargetOnceAStunOnItEnds()
        {
            // The AI's skill needs the skills database loaded first.
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            GameMode mode = GameManager.GameMode;
            GameObject map = NewMap(fixture.World);
            map.Parent = fixture.World.LevelComponents;
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>(), blue = sides.Find("Blue").GetComponent<FactionComponent>();
            red.enemies = new List<FactionComponent> { blue };
            new GameObject("AIRoots", (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.AIRootManagerComponent"))) { Parent = map };
            object gameplay = typeof(GameManager).GetProperty("GameplayManager").GetValue(null);
            var ai = (CharacterComponent)GameJoin.Call(gameplay, "SpawnCharacter", "Knight", "Characters/AIKnight.template", new Vector3(6f, 0f, 6f), Quaternion.Identity, 0, null);
            CharacterComponent foe = GameJoin.SpawnKnight(new Vector3(7f, 0f, 6f));
            // The skill component is looked up on the AI object with true passed to GetComponent.
            SkillComponent skill = ai.GameObject.GetComponent<SkillComponent>(true);
            ITargetable castAt = null;
            CharacterMode? castIn = null;
            bool? stunnedThen = null;
            // The ?? keeps the mode and the stun state seen at the first activation. castAt
            // follows the latest one.
            skill.OnSkillActivation += (sender, e) => { castAt = skill.targetCharacter; castIn = castIn ?? ai.CharacterMode; stunnedThen = stunnedThen ?? ai.Buff.Buffs.Keys.Any(buff => buff.Id == "Stun"); };
            try
            {
                GameJoin.Call(ai, "SetFaction", red);
                red.AddCharacter(ai);
                fixture.RunFrames(1);
                // [Buffs] Stun, through the AI knight's StunBuffID: its state forbids the auto attack, so no cast till it ends.
                ai.Buff.BroadcastAddBuffToInstance("Stun", 0.3f, null);
                ai.BroadcastCharacterSpawnedEvent();
                GameJoin.Call(foe, "SetFaction", blue);
                blue.AddCharacter(foe);
                float health = foe.Health.Amount;
                Online.Until(fixture, () => castAt != null);
                // The first cast must happen in Normal mode and after the stun is gone.
                Assert.Equal(CharacterMode.Normal, castIn);
                Assert.False(stunnedThen);
                Assert.Same(foe, castAt);
                // The cast runs the skill's sequence: its damage, the Basic formula, Attack 80 * 1.5 less Defense 60 * 0.5.
                Online.Until(fixture, () => foe.Health.Amount < health);
                // Worked example: 80 × 1.5 = 120, less 60 × 0.5 = 30, so the foe loses 90 health.
                Assert.Equal(health - (80f * 1.5f - 60f * 0.5f), foe.Health.Amount);
            }
            finally
            {
                ai.GameObject.Destroy();
                foe.GameObject.Destroy();
                sides.Destroy();
                map.Destroy();
                GameManager.GameMode = mode;
            }
        }

        [Fact]
        public void TheShippedBotFightEndsByTheVictoryRuleAndTheRunLogsTheWinner()
        {
            // Data/BotFight.level: the victory rule and each side's party name their factions, each
            // the other's enemy; the two blue knights walk to the red one and beat it. A knight's slash hits
            // through its sequence's Skill Event at most once a second: the fight ends within 300 frames.
            string log = GameStartTests.Launch(300, "-Level", "BotFight");
            Assert.Contains("The fight is over: Blue wins", log);
        }

        [Fact]
        public void TheShippedBotFightsKnightsWalkToTheirFoesAlongPathsOverTheLevelsNavMesh()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            // before is taken before the level loads, so Spawned returns only the level's three
            // knights.
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            List<CharacterComponent> Spawned() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).ToList();
            // Data/BotFight.level: the red knight at (6, 8), the blue ones at (14, 6) and (15, 12), out of
            // each other's reach, on a floor of two triangles split along its diagonal.
            string file = GameApplication.FindDataFile("BotFight.level");
            GameObject level;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                level = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            try
            {
                // The red knight is picked by its faction object's name.
                Online.Until(fixture, () => Spawned().Count == 3);
                CharacterComponent red = Spawned().First(c => c.Faction.GameObject.Name == "Red");
                Vector3 start = red.Position;
                NavQueryComponent query = red.GameObject.GetComponent<NavQueryComponent>();
                // The path to a blue knight crosses the diagonal at its middle: start, edge, end.
                Online.Until(fixture, () => query.GetPathPointCount() == 3);
                // The red knight must actually move more than 1 from where it stood.
                Online.Until(fixture, () => Vector3.Distance(red.Position, start) > 1f);
            }
            finally
            {
                level.Destroy();
                Spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        [Fact]
        public void AMinionOfTheMobaMatchLowOnHealthWalksItsLaneBackToItsSidesTowerAndHealsThereByItsTree()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            List<CharacterComponent> Spawned() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).ToList();
            // Data/MobaMatch.level: red's tower at X 6, red's minions walk the lane from X 8 towards blue's end (Data/AI/Lane.seq).
            string file = GameApplication.FindDataFile("MobaMatch.level");
            GameObject level;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                level = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            CharacterComponent minion = null;
            try
            {
                // Waits for a red team minion that has walked past x 14 along its lane, well away
                // from its tower.
                Online.Until(fixture, () => (minion = Spawned().FirstOrDefault(c => c.CharacterType == CharacterType.TeamMinion && c.Faction?.GameObject.Name == "Red" && c.Position.X > 14f)) != null);
                var blackBoard = minion.GameObject.GetComponent<BlackBoardComponent>();
                // Health at 30 % is what should set the minion retreating, as its blackboard's
                // IsRetreating key shows.
                minion.Health.HealthRatio = 0.3f;
                Online.Until(fixture, () => blackBoard.GetBool(BlackBoardComponent.Keys.IsRetreating));
                // It walks back within reach of its tower (its hit box's radius, twice), where it heals to full and goes on.
                Online.Until(fixture, () => blackBoard.GetBool(BlackBoardComponent.Keys.IsHealing));
                // By the time it starts healing, the minion must have walked back below x 9.1,
                // near the tower at x 6.
                Assert.True(minion.Position.X < 9.1f);
                Online.Until(fixture, () => minion.Health.AtMax && !blackBoard.GetBool(BlackBoardComponent.Keys.IsHealing));
                // After healing to full and stopping, it must take up the lane again past x 12.
                Online.Until(fixture, () => minion.Position.X > 12f);
            }
            finally
            {
                level.Destroy();
                Spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }
    }
}
