/*
 * Tests characters, health, shields, endures, buffs, factions, revive tombstones, clan and gear
 * stats and targeting shapes inside the engine world of a shared EngineFixture. Each test builds
 * what it needs in the running level, from spawned knights, shipped data files or JSON templates
 * held in strings. It drives time with fixture.RunFrames or Online.Until, asserts, and destroys
 * what it made in a finally block so the world is left as it was for the next test. Game types and
 * members not visible to the tests are reached by reflection: types through
 * typeof(HealthComponent).Assembly, calls through GameJoin.Call, properties through GetProperty
 * and SetValue. The numbers asserted are worked out from the Knight row's base Health of 1200.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Util;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Characters, stats and combat: characters made in the running level from the shipped
    /// character template (Data/Characters/Knight.template), as the game makes them; the game's
    /// own members that are internal to it are called by name.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class CombatTests
    {
        /// <summary>
        /// The collection's shared engine fixture; its World and its frame stepping are used
        /// throughout, so every object a test adds to World must be removed again before the test
        /// ends.
        /// </summary>
        readonly EngineFixture fixture;

        /// <summary>
        /// xUnit makes a new instance of the class for each test, so this setup runs again before
        /// every test, not once for the class.
        /// </summary>
        public CombatTests(EngineFixture fixture)
        {
            // Kept for the helpers below, which instantiate into fixture.World and step its
            // frames.
            this.fixture = fixture;
            // Puts the fixture into the game through GameJoin.Game before any spawning.
            GameJoin.Game(fixture);
            // Steps the fixture until the game database lists a hero whose HeroID is Knight,
            // because the tests' stat numbers come from that row.
            Online.Until(fixture, () => System.Linq.Enumerable.Any(GameDatabase.Instance.Heroes, hero => hero.HeroID == "Knight"));
        }

        /// <summary>
        /// An object of the level made from a shipped data file.
        /// </summary>
        GameObject Make(string name)
        {
            // Resolves the shipped data file's name to a path, and that path is also passed to
            // ReadTemplate as the template's name.
            string file = GameApplication.FindDataFile(name);
            // The using block disposes of the stream only after Instantiate has returned, so the
            // template is fully read before its file is closed.
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                return fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
        }

        /// <summary>
        /// A character spawned by the game's gameplay manager at that zero-based level.
        /// </summary>
        CharacterComponent Spawn(int zeroBasedLevel = 0)
        {
            // The knight is placed at the origin; zeroBasedLevel 0 is the character's first level,
            // and 4 is its fifth.
            CharacterComponent character = GameJoin.SpawnKnight(Vector3.Zero, zeroBasedLevel);
            // One frame runs before the character is returned, so the tests read its health and
            // components after the world has updated it once.
            fixture.RunFrames(1);
            return character;
        }

        /// <summary>
        /// Destroys each given character's whole object, not only its CharacterComponent.
        /// </summary>
        void Destroy(params CharacterComponent[] characters)
        {
            foreach (var character in characters)
                character.GameObject.Destroy();
            // A single frame runs after all the destroys, so the world handles them before the
            // caller goes on or the next test begins.
            fixture.RunFrames(1);
        }

        /// <summary>
        /// The knight is spawned at zero-based level 4, so four Health_PerLevel steps are added to
        /// its base Health.
        /// </summary>
        [Fact]
        public void ASpawnedCharacterTakesItsHealthFromTheChampionsTableAtItsLevel()
        {
            CharacterComponent knight = Spawn(4);
            try
            {
                // [Champions] Knight: Health 1200, Health_PerLevel 40; level 5 is four levels above the first.
                Assert.Equal(1200f + 4 * 40f, knight.Health.Max);
                // A new character starts at full health, so Amount equals the 1360 maximum.
                Assert.True(knight.Health.AtMax);
            }
            finally { Destroy(knight); }
        }

        /// <summary>
        /// The knight is spawned at its first level, so both its maximum and current health are
        /// 1200.
        /// </summary>
        [Fact]
        public void AHitGoesThroughTheShieldFirstAndHealingStopsAtTheMaximum()
        {
            // Spawned at zero-based level 0, so the numbers below start from 1200.
            CharacterComponent knight = Spawn();
            try
            {
                // The health component is held so the damage, event and heal steps below all act
                // on the same instance.
                HealthComponent health = knight.Health;
                var received = new List<float>();
                // Each DamageReceivedEvent adds its amount, so the list shows what got past the
                // shield.
                health.DamageReceivedEvent += (sender, e) => received.Add(e.Amount);
                var changed = new List<float>();
                // Each HealthChangedEvent adds the new health, so the list shows every change to
                // Amount, in order.
                health.HealthChangedEvent += (sender, e) => changed.Add(e.NewHealth);
                // A 50-point health shield is added through the internal AddHealthShield; the two
                // nulls and the do-nothing callback taking an object and the amount left fill the
                // call's other parameters.
                GameJoin.Call(knight.GameObject.GetComponent<ShieldComponent>(), "AddHealthShield", 50f, null, null, (Action<GameObject, float>)((o, left) => { }));

                // Of the 80-point hit, 50 is absorbed by the shield and 30 reaches health: 1200 -
                // 30 = 1170.
                health.ApplyDamage(new Damage { Amount = 80f });
                Assert.Equal(1200f - 30f, health.Amount);
                // Only the 30 that got past the shield is reported as received, not the hit's full
                // 80.
                Assert.Equal(new[] { 30f }, received);
                // Health changes only once, to 1170; the shield's share raises no change of its
                // own.
                Assert.Equal(new[] { 1200f - 30f }, changed);

                // Game.Healing is made by reflection because the tests can't name the type, then
                // its public Amount field is set to 100.
                object healing = Activator.CreateInstance(typeof(HealthComponent).Assembly.GetType("Game.Healing"));
                healing.GetType().GetField("Amount").SetValue(healing, 100f);
                // Heal is called with false as its second argument; 1170 + 100 would be 1270, but
                // the result stops at the maximum 1200.
                GameJoin.Call(health, "Heal", healing, false);
                Assert.Equal(1200f, health.Amount);
            }
            finally { Destroy(knight); }
        }

        /// <summary>
        /// Two parts: an endure first holds a hit back and pays it out over ticks, then
        /// SetIncomingDamage replaces the amount of the next hit.
        /// </summary>
        [Fact]
        public void AnEndureHoldsAHitBackReducedForItsTicksAndADamageOverrideReplacesAHit()
        {
            // A first-level knight, at 1200 health.
            CharacterComponent knight = Spawn();
            // A reduction of 0.25 means three quarters of a hit is held back, and that amount is
            // spread over 2 ticks.
            var endure = new DamageEndureComponent { ImmediateDamageReductionPercentage = 0.25f, NumberOfTicks = 2 };
            // The endure sits on a child object of the knight, not on the knight's own object, and
            // that is enough for it to act on the knight's hits.
            new GameObject("Endure", endure) { Parent = knight.GameObject };
            try
            {
                // One frame lets the endure, placed on the knight's child, take effect before the
                // hit comes in.
                fixture.RunFrames(1);
                HealthComponent health = knight.Health;
                // None of the 200 hit reaches health at once: 200 × (1 - 0.25) = 150 is held as
                // endured damage, and the other 50 is not applied.
                health.ApplyDamage(new Damage { Amount = 200f });
                Assert.Equal(1200f, health.Amount);
                Assert.Equal(150f, endure.EnduredDamage);
                // The frames run until the endure has paid out all it held back.
                Online.Until(fixture, () => endure.EnduredDamage == 0f);
                // Only the 150 held back is taken, which leaves 1200 - 150 = 1050.
                Assert.Equal(1200f - 150f, health.Amount);

                // From here the incoming damage is set to 10, so the next hit counts as 10
                // whatever its own amount.
                health.SetIncomingDamage(10f);
                health.ApplyDamage(new Damage { Amount = 80f });
                // The 80 hit takes only 10: 1050 - 10 = 1040, which is 1200 - 160.
                Assert.Equal(1200f - 160f, health.Amount);
            }
            finally { Destroy(knight); }
        }

        /// <summary>
        /// With NumberOfHits 1, the first hit is cancelled and the second one lands in full.
        /// </summary>
        [Fact]
        public void AHitDamageOverrideCancelsTheDamageOfItsFirstHits()
        {
            // A first-level knight, at 1200 health.
            CharacterComponent knight = Spawn();
            // The internal Game.HitDamageOverrideComponent is made through the game assembly,
            // because the tests can't name it.
            var hits = (Component)Activator.CreateInstance(typeof(HealthComponent).Assembly.GetType("Game.HitDamageOverrideComponent"));
            // The property is set through its set_NumberOfHits accessor, since it can't be reached
            // directly.
            GameJoin.Call(hits, "set_NumberOfHits", 1);
            // The component is added to the knight's own object, next to its HealthComponent.
            knight.GameObject.AddComponent(hits);
            try
            {
                // One frame passes before the first hit, so the added component is in place.
                fixture.RunFrames(1);
                // The first 80 hit is the one counted by NumberOfHits, so health stays at 1200.
                knight.Health.ApplyDamage(new Damage { Amount = 80f });
                Assert.Equal(1200f, knight.Health.Amount);
                // With the one overridden hit used up, the second 80 lands in full: 1200 - 80 =
                // 1120.
                knight.Health.ApplyDamage(new Damage { Amount = 80f });
                Assert.Equal(1200f - 80f, knight.Health.Amount);
            }
            finally { Destroy(knight); }
        }

        /// <summary>
        /// Another player makes a clan and raises it to level 1 through the services, and the player joins it on the
        /// menu's clan component; the level's player party spawner then spawns the player's knight with the clan's bonus.
        /// </summary>
        [Fact]
        public void TheClanBonusGearAndLeaderTraitRaiseASpawnedCharactersStatsAsTheirCodeComputes()
        {
            // The profile is the single shared instance; its team and heroes are changed here and
            // put back in the finally block.
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            // The current team is saved so the finally block can restore it.
            LoadoutHeroCollection team = profile.CurrentTeam;
            // SetHeroReward adds a Knight hero to the profile, and the next line takes it as the
            // last hero in the list.
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            // The newest hero in the list is the Knight just granted, and the finally block
            // removes it.
            HeroDef hero = profile.Heroes[profile.Heroes.Count - 1];
            // A team of just this knight; LeaderTraitIdx -1 picks no leader, so, as the first
            // assertion shows, no trait raise counts.
            profile.CurrentTeam = new LoadoutHeroCollection { Champions = new List<HeroHolder> { new HeroHolder { Hero = hero } }, LeaderTraitIdx = -1 };
            // The menu level brings the player's own GameClanComponent, the one used for joining
            // below.
            GameObject menu = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            var clan = menu.GetComponent<GameClanComponent>();
            // A second session, named founder, plays the other player who makes the clan.
            var founder = new GameClanComponent { Session = Online.OtherPlayer(fixture, "founder") };
            // The founder's clan component is put on its own object, which is destroyed at the
            // end.
            GameObject founders = Online.Add(fixture, "Founder", founder);
            // The player gets 100 Gems from the Shop income source before the clan steps.
            profile.AddCurrency("Gems", 100, Tracking.IncomeSource.Shop);
            // Each one is set by its service callback, and the Online.Until waits below poll for
            // that.
            ClanOperationRequestResponse made = null, raised = null, joined = null, left = null;
            // Six hex digits from a new Guid make the clan's name different from run to run.
            founder.CreateClan(new ClanCreationData("Herons " + Guid.NewGuid().ToString("N").Substring(0, 6), "pvp", "bonus", 0, "avatar", 10, 0, null, 0), r => made = r);
            // Frames run until the service answers the creation.
            Online.Until(fixture, () => made != null);
            // The founder raises the clan to level 1, the level whose bonus the assertions use.
            founder.UpgradeClanLevel(r => raised = r);
            Online.Until(fixture, () => raised != null);
            // The player joins through the menu's clan component, by the Id of the founder's new
            // clan.
            clan.JoinClan(founder.Clan.Id, r => joined = r);
            Online.Until(fixture, () => joined != null);
            // Only a spawner flagged as the main player party spawner is used here, and it spawns
            // the profile's current team.
            var spawner = new PlayerPartySpawnerComponent { MainPlayerPartySpawner = true };
            List<GameObject> party = null;
            // The handler keeps the spawned characters, so the test can find the knight and the
            // cleanup can destroy the party.
            spawner.PlayerPartySpawnedEvent += (sender, e) => party = e.SpawnedCharacters;
            // The spawner object is made outside the level, so nothing spawns yet.
            GameObject spawnerObject = new GameObject("PartySpawner", spawner);
            try
            {
                // Putting the spawner under LevelComponents is what starts it; after one frame,
                // the party list is filled.
                spawnerObject.Parent = fixture.World.LevelComponents;
                fixture.RunFrames(1);
                // The team has one champion, so the party's first object is the knight.
                CharacterComponent knight = party[0].GetComponent<CharacterComponent>();
                // [GuildStats] at the clan's level 1 (its table GuildStats1) on the combat stats: (1200 + 100) raised by 10 %.
                Assert.Equal(1430f, knight.Health.Max, 2);

                // The internal Game.GearComponent is made by reflection and added to the spawned
                // knight.
                var gear = (Component)Activator.CreateInstance(typeof(HealthComponent).Assembly.GetType("Game.GearComponent"));
                knight.GameObject.AddComponent(gear);
                // A single gear piece with a flat Health main stat of 200; Init's false argument
                // is passed as well.
                GameJoin.Call(gear, "Init", new List<GearInstance> { new GearInstance { MainStats = new MainStats(GearStatsType.Health_Flat, 200f) } }, false);
                // The gear before combat, then the clan: (1200 + 200 + 100) raised by 10 %.
                Assert.Equal(1650f, knight.Health.Max, 2);

                // [Champions] Archer as the team's leader: its trait raises Health by 20 % before combat.
                var leader = (Component)Activator.CreateInstance(typeof(HealthComponent).Assembly.GetType("Game.LeaderTraitComponent"));
                // The leader trait component is added to the knight, with its leader set next.
                knight.GameObject.AddComponent(leader);
                // The leader is the database's one hero with HeroID Archer.
                GameJoin.Call(leader, "SetLeader", System.Linq.Enumerable.Single(GameDatabase.Instance.Heroes, hero => hero.HeroID == "Archer"));
                // Worked: (1200 + 200) × 1.2 = 1680, plus the clan's 100 gives 1780, and × 1.1
                // gives 1958.
                Assert.Equal(((1200f + 200f) * 1.2f + 100f) * 1.1f, knight.Health.Max, 2);
            }
            finally
            {
                // The party is null if the spawner never fired; otherwise each spawned character
                // is destroyed.
                party?.ForEach(character => character.Destroy());
                spawnerObject.Destroy();
                // The player leaves the clan, and the next line waits for the service to answer
                // before the founder's object is removed.
                clan.LeaveClan(r => left = r);
                Online.Until(fixture, () => left != null);
                founders.Destroy();
                menu.Destroy();
                // Restores the profile's team and takes away the granted Knight, so later tests
                // see the profile as it was.
                profile.CurrentTeam = team;
                profile.Heroes.Remove(hero);
                // One frame handles the destroys before the next test.
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The team's first hero wears its outfit and a piece of gear, and its second hero, the
        /// Archer, is the leader; all three count toward the knight's spawned Health.
        /// </summary>
        [Fact]
        public void AHeroOfTheProfilesTeamSpawnedByThePartySpawnerWearsItsOutfitsAndGearsStatsAndItsLeadersTrait()
        {
            // The outfit data is read from the game definition, found with GetComponent(true).
            var outfits = GameApplication.Instance.GameDefinition.GetComponent<OutfitDataComponent>(true);
            // The test waits until the outfit table is loaded and holds Knight_Armor, because the
            // equip below reads it.
            Online.Until(fixture, () => outfits.OutfitData != null && outfits.OutfitData.ContainsKey("Knight_Armor"));
            // The same shared profile; the finally block restores its team, gear, heroes and
            // outfit.
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            LoadoutHeroCollection team = profile.CurrentTeam;
            // Grants a Knight; the last hero in the list is the new one.
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef hero = profile.Heroes[profile.Heroes.Count - 1];
            // The outfit has to be unlocked before the hero can equip it.
            profile.AddUnlockedOutfit("Knight_Armor", false);
            // The outfit is equipped by the hero's UniqueID.
            profile.EquipOutfit(hero.UniqueID, "Knight_Armor");
            // The outfit raised to its upgrade level 1 for the Knight's element.
            GameJoin.Call(hero.Outfit, "SetLevel", Element.Fire, 1);
            // A sword in gear slot 0, unassigned at first, with a flat Health main stat of 200.
            var sword = new GearInstance { SlotIndex = 0, HeroUniqueID = GearInstance.HERO_UNASSIGNED, MainStats = new MainStats(GearStatsType.Health_Flat, 200f) };
            profile.AddGear(sword);
            // Once added to the profile, the sword is equipped on the knight by both UniqueIDs.
            profile.EquipGear(sword.UniqueID, hero.UniqueID);
            // A second granted hero, the Archer, taken as the new last entry of the list.
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Archer");
            HeroDef archer = profile.Heroes[profile.Heroes.Count - 1];
            // The knight comes first, so it is the first spawned and the mission's main character.
            profile.CurrentTeam = new LoadoutHeroCollection { Champions = new List<HeroHolder> { new HeroHolder { Hero = hero } } };
            profile.CurrentTeam.Champions.Add(new HeroHolder { Hero = archer });
            // Leader index 1 points to the second champion, the Archer, whose trait raises Health
            // by 20 %.
            profile.CurrentTeam.LeaderTraitIdx = 1;
            // A main player party spawner, which spawns the current team when parented into the
            // level.
            var spawner = new PlayerPartySpawnerComponent { MainPlayerPartySpawner = true };
            List<GameObject> party = null;
            spawner.PlayerPartySpawnedEvent += (sender, e) => party = e.SpawnedCharacters;
            // Made outside the level, so it waits until the try block parents it.
            GameObject spawnerObject = new GameObject("PartySpawner", spawner);
            try
            {
                // Parenting under LevelComponents starts the spawner, and after one frame the
                // party list is filled.
                spawnerObject.Parent = fixture.World.LevelComponents;
                fixture.RunFrames(1);
                // The first spawned object is the knight, the team's first champion.
                CharacterComponent knight = party[0].GetComponent<CharacterComponent>();
                // Before combat: Data/Outfit's Knight_Armor at level 1 gives Health 100 flat, the
                // sword 200, and the leader Archer's trait raises Health by 20 %.
                Assert.Equal((1200f + 200f + 100f) * 1.2f, knight.Health.Max, 2);

                // The team plays the mission: its first hero is the main character, which takes the keys.
                MissionsObject("Gameplay", out CharacterComponent main);
                // Thirty frames let the mission level pick its main character.
                fixture.RunFrames(30);
                // The main character is the team's first hero.
                Assert.Equal("Knight", main.HeroID);
                // A main character with Input set is the one the player's keys control.
                Assert.NotNull(main.Input);
            }
            finally
            {
                // Loads the first level again, which takes the mission level away before the
                // spawned party and spawner are destroyed.
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                party?.ForEach(character => character.Destroy());
                spawnerObject.Destroy();
                profile.CurrentTeam = team;
                // The sword, both granted heroes and the outfit are taken out of the profile
                // again, so it holds no more than before.
                profile.Gear.Remove(sword);
                profile.Heroes.Remove(hero);
                profile.Heroes.Remove(archer);
                profile.RemoveUnlockedOutfit("Knight_Armor", false);
                // One frame handles the destroys before the next test.
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// Death needs health to reach zero, and the level's root hears the death as a routed event
        /// that names the inflictor as killer.
        /// </summary>
        [Fact]
        public void AtZeroHealthTheCharacterDiesAndTheLevelHearsWhoKilledIt()
        {
            // Both characters are first-level knights, at 1200 health each.
            CharacterComponent knight = Spawn();
            CharacterComponent killer = Spawn();
            // Holds each death event the root hears during the test.
            var deaths = new List<CharacterDeathEventArgs>();
            // The handler is kept in a variable so the finally block can remove the same delegate.
            RoutedEventHandler<CharacterDeathEventArgs> onDeath = (sender, e) => deaths.Add(e);
            // The handler sits on the world's root, so it hears the death event routed up from the
            // knight's object.
            fixture.World.Root.AddHandler(CharacterComponent.CharacterDeathEvent, onDeath);
            try
            {
                // 1000 of 1200 leaves 200, so no death yet.
                knight.Health.ApplyDamage(new Damage { Amount = 1000f, Inflictor = killer.GameObject });
                Assert.Empty(deaths);

                // The second 1000 takes health past zero, and only then does the death event fire.
                knight.Health.ApplyDamage(new Damage { Amount = 1000f, Inflictor = killer.GameObject });
                Assert.True(knight.IsDead);
                var death = Assert.Single(deaths);
                Assert.Same(knight, death.Character);
                // The killer reported is the Inflictor object of the fatal hit.
                Assert.Same(killer.GameObject, death.Killer);
            }
            finally
            {
                // The handler is removed first, so destroying the knights raises no event into a
                // list that is no longer used.
                fixture.World.Root.RemoveHandler(CharacterComponent.CharacterDeathEvent, onDeath);
                Destroy(knight, killer);
            }
        }

        /// <summary>
        /// An encounter with one wave; the wave's one spawn point spawns the
        /// Characters/AIKnight.template character.
        /// </summary>
        const string Encounter = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Encounter"", ""Components"": [ { ""$entries"": [ ""EncounterComponent|TypeName"" ] } ], ""Children"": [
  { ""Name"": ""Wave"", ""Components"": [ { ""$entries"": [ ""WaveComponent|TypeName"" ] } ], ""Children"": [ { ""Name"": ""Point"", ""Components"": [
    { ""$entries"": [ ""WaveSpawnDescriptor|TypeName"" ], ""CharacterIdentifier"": ""Characters/AIKnight.template"" }, { ""$entries"": [ ""WaveSpawnPointComponent|TypeName"" ] } ] } ] } ] } }";

        /// <summary>
        /// The kill counter counts only deaths of characters spawned by the encounters it watches,
        /// and its event fires once the count reaches NumberOfEnemiesToKill.
        /// </summary>
        [Fact]
        public void AKillCounterCountsTheDeathOfAFoeItsEncounterSpawnedAndTellsItsGoalIsReached()
        {
            // Factions.template holds the Red and Blue factions used here.
            GameObject sides = Make("Characters/Factions.template");
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>();
            FactionComponent blue = sides.Find("Blue").GetComponent<FactionComponent>();
            // Red counts Blue as its enemy, so a blue character dying counts as a foe's death for
            // a counter whose faction is red.
            red.enemies = new List<FactionComponent> { blue };
            // The encounter is read from the JSON above and put under LevelComponents.
            GameObject encounter = fixture.World.Instantiate(World.ReadTemplate(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Encounter)), "encounter.template"), fixture.World.LevelComponents);
            // The encounter's component is found by type name, since the type is internal.
            Component encounterComponent = System.Linq.Enumerable.First(encounter.Components, c => c.GetType().Name == "EncounterComponent");
            var game = typeof(HealthComponent).Assembly;
            // The internal Game.KillCounterComponent is made through the game assembly.
            var counter = (Component)Activator.CreateInstance(game.GetType("Game.KillCounterComponent"));
            // A List of the encounter component's own type is built with MakeGenericType, because
            // that type can't be named here.
            var encounters = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(encounterComponent.GetType()));
            encounters.Add(encounterComponent);
            // Sets the counter's faction, the encounters to watch, a goal of one kill, and an
            // empty list of looping spawners to count.
            foreach (var set in new (string, object)[] { ("Faction", red), ("EncountersToCount", encounters), ("NumberOfEnemiesToKill", 1),
                ("LoopingSpawnersToCount", Activator.CreateInstance(typeof(List<>).MakeGenericType(game.GetType("Game.LoopingSpawnerComponent")))) })
                counter.GetType().GetProperty(set.Item1).SetValue(counter, set.Item2);
            // Counts how many times the goal-reached event fires.
            int reached = 0;
            // The event is hooked by reflection, with a plain EventHandler delegate.
            counter.GetType().GetEvent("NumberOfEnemiesKilledReachedEvent").AddEventHandler(counter, (EventHandler)((sender, e) => reached++));
            GameObject counting = new GameObject("KillCounter", counter) { Parent = fixture.World.LevelComponents };
            // A snapshot of the characters already in the world, so the spawned one can be told
            // apart.
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            CharacterComponent pawn = null;
            try
            {
                // One frame puts the counter object in place before the encounter starts.
                fixture.RunFrames(1);
                // StartEncounter is called with null, true and null as its arguments.
                GameJoin.Call(encounterComponent, "StartEncounter", null, true, null);
                // Frames run until a character that wasn't there before appears; that is the
                // encounter's spawn.
                Online.Until(fixture, () => (pawn = System.Linq.Enumerable.FirstOrDefault(fixture.World.Root.GetComponentsInChildren<CharacterComponent>(), c => !before.Contains(c))) != null);
                // The spawned pawn is put in Blue, Red's enemy.
                GameJoin.Call(pawn, "SetFaction", blue);

                // 100000 is far above any health, so this single hit kills the pawn.
                pawn.Health.ApplyDamage(new Damage { Amount = 100000f });
                // KillCount is 1, read by reflection and boxed, which is why it is compared with
                // the int 1.
                Assert.Equal(1, counter.GetType().GetProperty("KillCount").GetValue(counter));
                // With a goal of 1, the first kill fires the event once.
                Assert.Equal(1, reached);
            }
            finally
            {
                // The pawn is null if it never spawned.
                pawn?.GameObject.Destroy();
                counting.Destroy();
                encounter.Destroy();
                sides.Destroy();
                // One frame handles the destroys before the next test.
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// Loads the mission's fight level and gives its object of that name and the main character manager's main character.
        /// </summary>
        GameObject MissionsObject(string name, out CharacterComponent main)
        {
            // Loads mission1.level and runs a frame so its objects are built.
            fixture.World.LoadLevel("mission1.level");
            fixture.RunFrames(1);
            // The loaded level's root object is the one named mission1, the only child with that
            // name.
            GameObject mission = System.Linq.Enumerable.Single(fixture.World.Root.Children, level => level.Name == "mission1");
            // The main character manager is the single component of that type on the mission's
            // Gameplay object.
            Component manager = System.Linq.Enumerable.Single(mission.Find("Gameplay").Components, c => c.GetType().Name == "MainCharacterManagerComponent");
            // CharacterFollowed is read by reflection; it is the character the manager currently
            // follows.
            main = (CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager);
            // The object is searched for from the mission's root, by name or path.
            return mission.Find(name);
        }

        /// <summary>
        /// The crate's health lies above 20 and at most 50: the first hit does not break it, and
        /// the second one does.
        /// </summary>
        [Fact]
        public void ADestructibleThatGivesGoldDropsItsGoldChestWhereItDiesAtZeroHealth()
        {
            // Every path ends by loading the first level again, which takes the mission away.
            try
            {
                // The main character is passed as the hits' inflictor.
                GameObject crate = MissionsObject("GoldCrate", out CharacterComponent knight);
                crate.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 20f, Inflictor = knight.GameObject });
                // The crate is still alive after 20 damage, so no gold chest has been dropped yet.
                Assert.Null(fixture.World.Root.Find("GoldChest"));

                // Another 30 makes 50 in all and breaks the crate, which drops its GoldChest.
                crate.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 30f, Inflictor = knight.GameObject });
                GameObject chest = fixture.World.Root.Find("GoldChest");
                // The chest appears at the crate's own world position.
                Assert.Equal(crate.WorldPosition, chest.WorldPosition);
                // The chest carries the GoldDropComponent that the next test drives.
                Assert.Contains(chest.Components, c => c.GetType().Name == "GoldDropComponent");
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// The gold stays still for IdleDuration after the drop shows, then moves toward the
        /// player's character.
        /// </summary>
        [Fact]
        public void AGoldChestsGoldHomesToThePlayerOnceItsDropHasShownForItsIdleTime()
        {
            // An internal main character manager, so that a player character exists for the gold
            // to home to.
            var manager = (Component)Activator.CreateInstance(typeof(HealthComponent).Assembly.GetType("Game.MainCharacterManagerComponent"));
            GameObject level = new GameObject("Loot", manager) { Parent = fixture.World.LevelComponents };
            // The knight stands 3 units along Z from the origin.
            CharacterComponent knight = GameJoin.SpawnKnight(new Vector3(0, 0, 3));
            // The shipped gold chest template, found by its data path.
            string file = GameApplication.FindDataFile("Gameplay/Keyboarded/Environment/GervisGoldChest");
            GameObject chest;
            // The chest is instantiated with no parent, so it is not in the level yet and its
            // animators can be added first.
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                chest = fixture.World.Instantiate(World.ReadTemplate(stream, file), null);
            try
            {
                // The knight becomes the followed, player's character through the manager's
                // internal Attach.
                GameJoin.Call(manager, "Attach", knight);
                // The drop's and the homing object's animators, as the mesh loader binds them to their nodes.
                var drop = new VfxAnimatorComponent();
                // The homing child is the object whose local position shows the gold moving.
                GameObject homing = chest.Find("Drop/Homing");
                // Each animated node gets an EmbeddedAnimatorComponent built with IntPtr.Zero,
                // plus a VfxAnimatorComponent.
                chest.Find("Drop").AddComponent(new EmbeddedAnimatorComponent(IntPtr.Zero));
                chest.Find("Drop").AddComponent(drop);
                homing.AddComponent(new EmbeddedAnimatorComponent(IntPtr.Zero));
                homing.AddComponent(new VfxAnimatorComponent());
                // The gold drop component sits on the chest's root object and is found by its type
                // name.
                Component gold = System.Linq.Enumerable.First(chest.Components, c => c.GetType().Name == "GoldDropComponent");
                // A short 0.3 s idle keeps the wait brief; the homing speed is 5.
                gold.SetProperty("IdleDuration", new Time(0.3f));
                gold.SetProperty("HomingSpeed", 5f);
                // Parenting the chest into the level is what starts it.
                chest.Parent = fixture.World.LevelComponents;
                fixture.RunFrames(1);

                // The drop shows: its gold waits out the idle time, then homes to the player.
                drop.Opacity = 0.5f;
                // The moment the drop is shown, in world time.
                float shownAt = fixture.World.TotalTime.Seconds;
                fixture.RunFrames(1);
                // One frame after showing, the gold is still at its start inside the idle time.
                Assert.Equal(Vector3.Zero, homing.LocalPosition);
                // Frames run until the homing object leaves its start.
                Online.Until(fixture, () => homing.LocalPosition != Vector3.Zero);
                // The move began no sooner than 0.3 s after showing; the 0.001 allows for float
                // rounding.
                Assert.True(fixture.World.TotalTime.Seconds - shownAt >= 0.3f - 0.001f);
            }
            finally
            {
                // The chest, the manager's object and the knight are all removed, the last one
                // through Destroy, which also runs a frame.
                chest.Destroy();
                level.Destroy();
                Destroy(knight);
            }
        }

        /// <summary>
        /// The mission's plain Crate, which gives no gold, drops a pick-up object instead of a gold
        /// chest.
        /// </summary>
        [Fact]
        public void ADestructibleThatGivesNoGoldDropsItsPickUpWhereItDiesAtZeroHealth()
        {
            // The finally block loads the first level again to take the mission away.
            try
            {
                // The mission's Crate object and its main character, who deals the hit.
                GameObject crate = MissionsObject("Crate", out CharacterComponent knight);
                // 50 is the amount that breaks the gold crate in the test above.
                crate.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 50f, Inflictor = knight.GameObject });
                // Its default pick-up (Data/Gameplay/Skills/SkillPickUp/SkillPickUpSpawnable).
                GameObject pickUp = fixture.World.Root.Find("PickUp");
                // The pick-up appears at the crate's own world position.
                Assert.Equal(crate.WorldPosition, pickUp.WorldPosition);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// A hit from an object tagged OneHit moves the crate through its rigid body instead of
        /// only lowering its health.
        /// </summary>
        [Fact]
        public void ADestructibleStruckByAOneHitBlowIsPushedAlongTheBlowAndUpByItsImpulse()
        {
            // The finally block loads the first level again to take the mission away.
            try
            {
                // The mission's Crate; its knight isn't used.
                GameObject crate = MissionsObject("Crate", out CharacterComponent knight);
                // The hammer carries only the tag, so its front is the default one, along +Z.
                var hammer = new GameObject("Hammer", new GameObjectTag { Name = "OneHit" }) { Parent = fixture.World.LevelComponents };
                // Even a 1-point hit from a OneHit inflictor pushes the crate.
                crate.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 1f, Inflictor = hammer });
                // The impulse (the hammer's front with an upward 2, a random factor, the mass) over the mass.
                Vector3 velocity = crate.GetComponent<RigidBodyComponent>().LinearVelocity;
                // The push has an upward part.
                Assert.True(velocity.Y > 0f);
                // The push has no sideways part, since the hammer's front has no X.
                Assert.Equal(0f, velocity.X);
                // Y is twice Z: an upward 2 for each 1 forward, whatever the random factor and the
                // mass, which scale both parts alike.
                Assert.Equal(2f * velocity.Z, velocity.Y, 4);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// The knight's PetObject is the path of a template file; the pet made from it takes a
        /// share of the knight's hits and is removed by DestroyPet.
        /// </summary>
        [Fact]
        public void ACharactersPetIsMadeFromItsPetObjectTakesItsOwnersHitsAndGoesWithDestroyPet()
        {
            // The pet's template has to exist as a file, since PetObject holds a path.
            string petFile = System.IO.Path.GetTempFileName();
            // The pet's health starts at 100, and the later assertion measures its loss from
            // there.
            System.IO.File.WriteAllText(petFile, @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Pet"", ""Components"": [
  { ""$entries"": [ ""TransformComponent|TypeName"" ] }, { ""$entries"": [ ""HealthComponent|TypeName"" ], ""Max"": 100, ""Amount"": 100 }, { ""$entries"": [ ""PetComponent|TypeName"" ] } ],
  ""Children"": [ { ""Name"": ""PetModel"", ""Components"": [ { ""$entries"": [ ""TransformComponent|TypeName"" ] }, { ""$entries"": [ ""MorphemeComponent|TypeName"" ] } ] } ] } }");
            // Backslashes in the temp path are doubled so that the path stays valid inside the
            // JSON string.
            string knightTemplate = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Knight"", ""Components"": [
  { ""$entries"": [ ""TransformComponent|TypeName"" ] }, { ""$entries"": [ ""StatsComponent|TypeName"" ] }, { ""$entries"": [ ""HealthComponent|TypeName"" ] },
  { ""$entries"": [ ""BuffComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"", ""PetObject"": """ + petFile.Replace("\\", "\\\\") + @""" } ] } }";
            // The knight is placed under the world's root, not under LevelComponents.
            GameObject knight = fixture.World.Instantiate(World.ReadTemplate(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(knightTemplate)), "knight.template"), fixture.World.Root);
            // A plain object that serves only as the hit's inflictor.
            GameObject hitter = new GameObject("Hitter") { Parent = fixture.World.LevelComponents };
            try
            {
                // One frame lets the knight make its pet.
                fixture.RunFrames(1);
                // The pet is found by its template's name, Pet.
                GameObject pet = fixture.World.Root.Find("Pet");
                HealthComponent health = knight.GetComponent<HealthComponent>();
                // A 30-point hit from the hitter object.
                health.ApplyDamage(new Damage { Amount = 30f, Inflictor = hitter });
                // The knight still loses some health.
                Assert.True(health.Amount < health.Max);
                // The knight's loss equals the pet's loss from its starting 100, so the hit's
                // damage is shared between them.
                Assert.Equal(health.Max - health.Amount, 100f - pet.GetComponent<HealthComponent>().Amount);

                // DestroyPet removes the pet, and after one frame it counts as destroyed.
                knight.GetComponent<CharacterComponent>().DestroyPet();
                fixture.RunFrames(1);
                Assert.True(pet.Destroyed);
            }
            finally
            {
                knight.Destroy();
                hitter.Destroy();
                fixture.RunFrames(1);
                // The temp file is deleted only after the knight and its pet are gone.
                System.IO.File.Delete(petFile);
            }
        }

        /// <summary>
        /// A bare knight whose child object Revive holds a revive ability skill with SkillID
        /// Knight_Basic, plus the skill sound component.
        /// </summary>
        const string Reviver = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Knight"", ""Components"": [
  { ""$entries"": [ ""TransformComponent|TypeName"" ] }, { ""$entries"": [ ""StatsComponent|TypeName"" ] }, { ""$entries"": [ ""HealthComponent|TypeName"" ] },
  { ""$entries"": [ ""BuffComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"" },
  { ""$entries"": [ ""SkillManagerComponent|TypeName"" ], ""TargetingTemplate"": ""Default"" } ],
  ""Children"": [ { ""Name"": ""Revive"", ""Components"": [ { ""$entries"": [ ""SkillSoundComponent|TypeName"" ] },
    { ""$entries"": [ ""ReviveAbilitySkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" } ] } ] } }";

        /// <summary>
        /// The player's (or no one's) revivable tombstones, one for each fatal-hit amount it answers (special damage), each as far
        /// along x as its amount in hundreds.
        /// </summary>
        List<GameObject> Tombstones(PlayerComponent player, params float[] leasts)
        {
            // The internal tombstone type, made by reflection.
            Type tombstoneType = typeof(HealthComponent).Assembly.GetType("Game.ReviveTombstoneComponent");
            var tombstones = new List<GameObject>();
            // Each amount given makes one tombstone.
            foreach (float least in leasts)
            {
                var tombstone = (Component)Activator.CreateInstance(tombstoneType);
                // Each tombstone is revivable and answers special damage of at least its amount,
                // for the given player or none.
                foreach (var set in new (string, object)[] { ("Player", player), ("CanBeReviven", true), ("InflictedDamage", least), ("InflictedDamageType", Damage.Type.Special) })
                    tombstoneType.GetProperty(set.Item1).SetValue(tombstone, set.Item2);
                // Worked: 1500 goes to x = 15, 1000 to x = 10 and 500 to x = 5, so a revive
                // position shows which tombstone was used.
                tombstones.Add(new GameObject("Tombstone", new TransformComponent(), tombstone) { Parent = fixture.World.Root, WorldPosition = new Vector3(least / 100f, 0, 0) });
            }
            // Tombstones come back in the order of the amounts given.
            return tombstones;
        }

        /// <summary>
        /// When the ability finishes, the character is revived at the tombstone its fatal hit
        /// matches, at full health.
        /// </summary>
        [Fact]
        public void AKilledCharacterIsRevivedAtTheTombstoneItsFatalHitAnswersWhenItsReviveAbilityFinishes()
        {
            // No line gives these tombstones a player: the dying knight's ability binds the one it takes.
            var tombstones = Tombstones(null, 1500f, 1000f);
            // The knight is made from the Reviver template under the world's root.
            GameObject knight = fixture.World.Instantiate(World.ReadTemplate(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Reviver)), "reviver.template"), fixture.World.Root);
            try
            {
                // One frame builds the knight and its skill.
                fixture.RunFrames(1);
                CharacterComponent character = knight.GetComponent<CharacterComponent>();
                // The fatal hit takes the knight's whole 1200: only the tombstone answering 1000 or more matches.
                character.Health.ApplyDamage(new Damage { Amount = 2000f, DamageType = Damage.Type.Special });
                // 2000 is above the knight's 1200, so this hit is fatal.
                Assert.True(character.IsDead);

                // Finishing the revive skill is what brings the knight back.
                knight.GetComponent<SkillComponent>(true).FinishSkill();
                Assert.False(character.IsDead);
                // The knight comes back at full health.
                Assert.True(character.Health.AtMax);
                // tombstones[1] is the one answering 1000, at x = 10.
                Assert.Equal(tombstones[1].WorldPosition, character.Position);
            }
            finally
            {
                knight.Destroy();
                tombstones.ForEach(tombstone => tombstone.Destroy());
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A destroyed tombstone is no longer chosen, so the revive falls to the next one that
        /// matches.
        /// </summary>
        [Fact]
        public void ATombstoneTakenOffTheWorldIsNoLongerOneItsReviveAbilityRevivesAt()
        {
            // Tombstones answering 1000 at x = 10 and 500 at x = 5.
            var tombstones = Tombstones(null, 1000f, 500f);
            GameObject knight = fixture.World.Instantiate(World.ReadTemplate(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Reviver)), "reviver.template"), fixture.World.Root);
            try
            {
                // One frame builds the knight before its tombstone is taken away.
                fixture.RunFrames(1);
                // The first tombstone, which the fatal hit would match first, leaves the world (it unspawns).
                tombstones[0].Destroy();
                // One frame lets the removal take effect before the fatal hit.
                fixture.RunFrames(1);
                CharacterComponent character = knight.GetComponent<CharacterComponent>();
                // A 2000 special hit, which both tombstones would answer.
                character.Health.ApplyDamage(new Damage { Amount = 2000f, DamageType = Damage.Type.Special });
                // Finishing the skill revives the knight.
                knight.GetComponent<SkillComponent>(true).FinishSkill();
                Assert.False(character.IsDead);
                // x = 5 is the tombstone answering 500, the only one left.
                Assert.Equal(new Vector3(5, 0, 0), character.Position);
            }
            finally
            {
                knight.Destroy();
                tombstones.ForEach(tombstone => tombstone.Destroy());
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// For the player's own character, the revive happens at the tombstone its cast targeted.
        /// </summary>
        [Fact]
        public void TheMainCharactersReviveAbilityCastAtATombstoneRevivesItThereWhenItFinishes()
        {
            // The tombstone belongs to this player, whose character object is set below.
            var player = new PlayerComponent();
            // One tombstone, answering 500, at x = 5.
            var tombstones = Tombstones(player, 500f);
            // The ability walks its character over the level's nav mesh: a flat 10 x 10 square.
            string baked = NavMeshFiles.WriteFlatSquare("ReviveFloor");
            // The floor loads ReviveFloor.navmesh by its base file name.
            var floor = new GameObject("ReviveFloor", new BakedData { FileName = "ReviveFloor.navmesh" }, new NavMeshComponent { UseBaseFileName = true }) { Parent = fixture.World.LevelComponents };
            // A main character manager, so the knight can be attached as the main character.
            var manager = (Component)Activator.CreateInstance(typeof(HealthComponent).Assembly.GetType("Game.MainCharacterManagerComponent"));
            GameObject managers = new GameObject("Manager", manager) { Parent = fixture.World.LevelComponents };
            // One frame loads the nav mesh, and after that the baked file is deleted.
            fixture.RunFrames(1);
            System.IO.File.Delete(baked);
            // The knight, built from the Reviver template.
            GameObject knight = fixture.World.Instantiate(World.ReadTemplate(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Reviver)), "reviver.template"), fixture.World.Root);
            try
            {
                // One frame builds the knight and its skill.
                fixture.RunFrames(1);
                // The player now owns the knight, which matches the tombstone's player.
                player.CharacterObject = knight;
                CharacterComponent character = knight.GetComponent<CharacterComponent>();
                // Attach makes the knight the manager's main character.
                GameJoin.Call(manager, "Attach", character);
                // A fatal 2000 special hit, which the 500 tombstone answers.
                character.Health.ApplyDamage(new Damage { Amount = 2000f, DamageType = Damage.Type.Special });
                Assert.True(character.IsDead);

                // The player's own character is revived only where its ability is cast.
                SkillComponent revive = knight.GetComponent<SkillComponent>(true);
                // The tombstone component is the object's only ITargetable, and it is used as the
                // skill's target.
                ITargetable tombstone = System.Linq.Enumerable.Single(System.Linq.Enumerable.OfType<ITargetable>(tombstones[0].Components));
                // The skill is aimed from the knight toward the tombstone, with +X as the third
                // vector and true as the last argument.
                revive.TriggerSkill(tombstone, tombstone.Position - character.Position, new Vector3(1, 0, 0), true);
                // Finishing the skill is what revives the knight.
                revive.FinishSkill();
                Assert.False(character.IsDead);
                // The knight now stands at the tombstone's position, x = 5.
                Assert.Equal(tombstones[0].WorldPosition, character.Position);
            }
            finally
            {
                // The knight, manager, floor and tombstones are destroyed, and one frame follows.
                knight.Destroy();
                managers.Destroy();
                floor.Destroy();
                tombstones.ForEach(t => t.Destroy());
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// Hostility comes from the faction's list of enemies, moving between factions changes it,
        /// and destroying a character removes it from its faction.
        /// </summary>
        [Fact]
        public void ACharacterIsAFoeOfTheFactionsThatHaveItsFactionAsEnemyUntilItSwapsFactionAndLeavesItsFactionWhenDestroyed()
        {
            // Factions.template holds Red and Blue.
            GameObject sides = Make("Characters/Factions.template");
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>();
            FactionComponent blue = sides.Find("Blue").GetComponent<FactionComponent>();
            // Each faction lists the other as its enemy.
            red.enemies = new List<FactionComponent> { blue };
            blue.enemies = new List<FactionComponent> { red };
            CharacterComponent knight = Spawn();
            CharacterComponent archer = Spawn();
            // The archer's object is kept, so the finally block can still reach it after the
            // archer is destroyed.
            GameObject archerObject = archer.GameObject;
            try
            {
                // The factions are set through the internal SetFaction.
                GameJoin.Call(knight, "SetFaction", red);
                GameJoin.Call(archer, "SetFaction", blue);
                Assert.True(red.IsHostile(archer.GameObject));
                Assert.True(blue.IsHostile(knight.GameObject));
                // A faction is not hostile to its own member.
                Assert.False(red.IsHostile(knight.GameObject));

                // AddCharacter moves the archer from Blue into Red.
                red.AddCharacter(archer);
                Assert.Same(red, archer.Faction);
                // Once in Red, the archer is no longer Red's foe, but it is Blue's foe now.
                Assert.False(red.IsHostile(archer.GameObject));
                Assert.True(blue.IsHostile(archer.GameObject));

                // A character leaving the world leaves its faction.
                var removed = new List<CharacterComponent>();
                // Records each character that Red removes.
                red.OnCharacterRemoved += (sender, character) => removed.Add(character);
                // Destroying the archer's object removes it from Red, with one event.
                archerObject.Destroy();
                Assert.Equal(new[] { archer }, removed);
                Assert.DoesNotContain(archer, red.CharactersInTheFaction);
            }
            finally
            {
                // This covers a failure before the try block's own destroy of the archer.
                archerObject.Destroy();
                Destroy(knight);
                sides.Destroy();
            }
        }

        /// <summary>
        /// Adding Stun a second time renews the buff instead of adding a second instance, and it is
        /// removed once its time runs out.
        /// </summary>
        [Fact]
        public void ABuffIsAppliedRenewedAndExpiresWithItsTime()
        {
            // A first-level knight; its buff component is used for everything below.
            CharacterComponent knight = Spawn();
            BuffComponent buffs = knight.Buff;
            // Records the Id of each buff removed.
            var removed = new List<string>();
            buffs.OnBuffRemoved += (sender, e) => removed.Add(e.Buff.Id);
            try
            {
                // The two adds are identical: Stun lasting 0.2 s, with null as the third argument.
                buffs.BroadcastAddBuffToInstance("Stun", 0.2f, null);
                buffs.BroadcastAddBuffToInstance("Stun", 0.2f, null);
                // One buff in the dictionary, keyed by the Stun buff.
                var stun = Assert.Single(buffs.Buffs);
                Assert.Equal("Stun", stun.Key.Id);
                // One instance held under it, so the second add did not stack.
                Assert.Single(stun.Value);

                // Frames run until the 0.2 s has passed and the dictionary is empty.
                Online.Until(fixture, () => buffs.Buffs.Count == 0);
                // Exactly one removal is reported, for Stun.
                Assert.Equal(new[] { "Stun" }, removed);
            }
            finally { Destroy(knight); }
        }

        /// <summary>
        /// Burn stacks up to 2 instances; a third add pushes out the oldest, and each remaining
        /// instance expires on its own time.
        /// </summary>
        [Fact]
        public void AStackingBuffAddsAnInstanceUpToItsMaximumStacksTheOldestMakingRoomAndEachExpiresWithItsOwnTime()
        {
            // A first-level knight.
            CharacterComponent knight = Spawn();
            BuffComponent buffs = knight.Buff;
            // Counts each OnBuffRemoved.
            int removed = 0;
            buffs.OnBuffRemoved += (sender, e) => removed++;
            try
            {
                // [Buffs] Burn: StackingType Stacks, MaximumNumberOfStacks 2.
                buffs.BroadcastAddBuffToInstance("Burn", 0.2f, null);
                // The second 0.2 s instance fills both stacks.
                buffs.BroadcastAddBuffToInstance("Burn", 0.2f, null);
                // A third add, of 0.6 s, makes room by pushing out the oldest instance, so two
                // instances remain.
                buffs.BroadcastAddBuffToInstance("Burn", 0.6f, null);
                // One Burn buff holding two instances.
                Assert.Equal(2, Assert.Single(buffs.Buffs).Value.Count);

                // The 0.2 s instance expires first; the one pushed out raised no removal, since
                // the count is 1 here.
                Online.Until(fixture, () => removed == 1);
                // The instance left is the 0.6 s one; its Duration is still the full 0.6, compared
                // to 3 decimal places.
                Assert.Equal(0.6f, (float)Assert.Single(Assert.Single(buffs.Buffs).Value).Duration.Value, 3);
                Online.Until(fixture, () => buffs.Buffs.Count == 0);
                // Two removals in all: one for each instance that expired.
                Assert.Equal(2, removed);
            }
            finally { Destroy(knight); }
        }

        /// <summary>
        /// A stun puts the character into the Stunned mode, and its state machine then refuses
        /// moving, turning and auto attack until the stun ends.
        /// </summary>
        [Fact]
        public void AStunBuffStopsMovingTurningAndAutoAttackUntilItExpires()
        {
            // A first-level knight.
            CharacterComponent knight = Spawn();
            try
            {
                knight.Buff.BroadcastAddBuffToInstance("Stun", 0.2f, null);
                // The internal state machine, read through its get_StateMachine accessor.
                object states = GameJoin.Call(knight, "get_StateMachine");
                // The stun takes effect at once, without stepping a frame.
                Assert.Equal(CharacterMode.Stunned, knight.CharacterMode);
                Assert.False((bool)GameJoin.Call(states, "get_CanMove"));
                Assert.False(knight.CanRotate);
                // CanUseAutoAttack is read from the state machine itself.
                Assert.False((bool)GameJoin.Call(states, "get_CanUseAutoAttack"));

                // Frames run until the stun's 0.2 s is over.
                Online.Until(fixture, () => knight.CharacterMode == CharacterMode.Normal);
                // Moving and auto attack are allowed again.
                Assert.True((bool)GameJoin.Call(states, "get_CanMove"));
                Assert.True((bool)GameJoin.Call(states, "get_CanUseAutoAttack"));
            }
            finally { Destroy(knight); }
        }

        /// <summary>
        /// Root stops moving and turning but not auto attack; Silence works only through the
        /// Silence value of the combat stats.
        /// </summary>
        [Fact]
        public void ARootBuffStopsMovingAndASilenceBuffGivesTheSilenceThatStopsCastingUntilTheyExpire()
        {
            // A first-level knight.
            CharacterComponent knight = Spawn();
            // CalculatedStats is a private field of StatsComponent, read by reflection.
            var calculated = typeof(StatsComponent).GetField("CalculatedStats", BindingFlags.NonPublic | BindingFlags.Instance);
            // The array is indexed by CalculatedStatLevel, and the Combat entry holds the Silence
            // value.
            Func<float> silence = () => ((Stats[])calculated.GetValue(knight.Stats))[(int)CalculatedStatLevel.Combat].Silence;
            try
            {
                // The knight can move before any buff is added.
                Assert.True(knight.CanMove);
                knight.Buff.BroadcastAddBuffToInstance("Root", 0.2f, null);
                knight.Buff.BroadcastAddBuffToInstance("Silence", 0.2f, null);
                // One frame lets the added buffs take effect before they are checked.
                fixture.RunFrames(1);
                Assert.False(knight.CanMove);
                Assert.False(knight.CanRotate);
                // Root leaves auto attack allowed.
                Assert.True(knight.CanUseAutoAttack);
                // [Buffs] Silence: AffectedStats Silence 1, the combat stat a skill's IsUsable refuses.
                Assert.Equal(1f, silence());

                // Frames run until both buffs have expired.
                Online.Until(fixture, () => knight.Buff.Buffs.Count == 0);
                // One more frame lets the stats and flags settle after the buffs are gone.
                fixture.RunFrames(1);
                Assert.True(knight.CanMove);
                // Silence is back to 0 once the buff has expired.
                Assert.Equal(0f, silence());
            }
            finally { Destroy(knight); }
        }
        /// <summary>
        /// While Silence lasts, the key's presses change nothing; afterwards, the same two presses
        /// cast the skill once.
        /// </summary>
        [Fact]
        public void ASilencedMainCharactersSkillKeyNeitherAimsNorCastsUntilTheSilenceExpires()
        {
            // The helper provides the main character's skill and a press action for its key; the
            // empty string is passed as its second argument.
            ControlTests.WithMainCharactersSkill(fixture, "", (skill, press) =>
            {
                int casts = 0;
                // Counts each activation of the skill.
                skill.OnSkillActivation += (sender, e) => casts++;
                BuffComponent buffs = skill.SkillOwner.GetComponent<BuffComponent>();
                // A 0.3 s Silence on the skill's owner.
                buffs.BroadcastAddBuffToInstance("Silence", 0.3f, null);
                // One frame lets the silence take effect before the presses.
                fixture.RunFrames(1);
                press();
                // Two presses, the number that casts once the silence has expired.
                press();
                // The skill stays idle, and nothing is aimed.
                Assert.Equal(SkillComponent.SkillState.SkillIdle, skill.State);
                Assert.Equal(0, casts);

                // Frames run until the silence has expired.
                Online.Until(fixture, () => buffs.Buffs.Count == 0);
                // One frame lets the stats update before the next presses.
                fixture.RunFrames(1);
                press();
                press();
                // The same two presses now cast once.
                Assert.Equal(1, casts);
            });
        }

        /// <summary>
        /// Three parts: switching the main character between faction members, a follower coming
        /// back within its distance, and a blink landing on the edge of the nav mesh.
        /// </summary>
        [Fact]
        public void TheMainCharacterSwitchesToTheNextOfItsPartyAFollowerWalksBackWithinItsDistanceAndABlinkLandsOnTheNavMesh()
        {
            // Factions.template holds Red, and both characters are put in it.
            GameObject sides = Make("Characters/Factions.template");
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>();
            CharacterComponent knight = Spawn();
            CharacterComponent archer = Spawn();
            // The game assembly, used to reach its internal types.
            var game = typeof(HealthComponent).Assembly;
            var manager = (Component)Activator.CreateInstance(game.GetType("Game.MainCharacterManagerComponent"));
            var pet = (Component)Activator.CreateInstance(game.GetType("Game.PetComponent"));
            GameObject managers = new GameObject("Manager", manager) { Parent = fixture.World.LevelComponents };
            // The pet object starts at x = 10, far from the knight at the origin.
            GameObject follower = new GameObject("Pet", pet) { WorldPosition = new Vector3(10, 0, 0) };
            // A PetModel child with a MorphemeComponent is added before the pet enters the level.
            new GameObject("PetModel", new MorphemeComponent()) { Parent = follower };
            // Parenting into the level starts the pet.
            follower.Parent = fixture.World.LevelComponents;
            var changes = new List<MainCharacterChangedEventArgs>();
            // Made only in the blink part, so the finally block checks it for null.
            GameObject floor = null;
            try
            {
                // Both characters are set to Red and added to it, so the switches move between
                // them.
                foreach (var member in new[] { knight, archer })
                {
                    GameJoin.Call(member, "SetFaction", red);
                    red.AddCharacter(member);
                }
                EventHandler<MainCharacterChangedEventArgs> changed = (sender, e) => changes.Add(e);
                // The event is hooked by reflection, since it is the manager's internal event.
                manager.GetType().GetEvent("CharacterChangedEvent").AddEventHandler(manager, changed);
                // Attach raises the first change, to the knight.
                GameJoin.Call(manager, "Attach", knight);
                // Switching moves to the next member, the archer, and a second switch wraps back
                // to the knight.
                GameJoin.Call(manager, "SwitchToNextCharacter");
                Assert.Same(archer, GameJoin.Call(manager, "get_CharacterFollowed"));
                GameJoin.Call(manager, "SwitchToNextCharacter");
                Assert.Same(knight, GameJoin.Call(manager, "get_CharacterFollowed"));
                // Three changes: the attach, then one for each switch.
                Assert.Equal(new[] { knight, archer, knight }, changes.ConvertAll(e => e.CharacterFollowed));
                // The last change reports the archer as the character left behind.
                Assert.Same(archer, changes[2].OldCharacter);

                // Farther than its 3 units from the knight, the pet walks (5 units/s) back to them.
                foreach (string distance in new[] { "Min", "Max", "Preferred" })
                    foreach (string kind in new[] { "", "Override" })
                        GameJoin.Call(pet, "set_" + kind + distance + "Distance", distance == "Min" ? 1f : distance == "Max" ? 3f : 2f);
                // A teleport distance of 50 lies far above the starting gap of about 10.
                GameJoin.Call(pet, "set_TeleportDistance", 50f);
                // The override move speed is 5 units a second.
                GameJoin.Call(pet, "set_OverrideMoveSpeed", 5f);
                // The knight becomes the pet's owner.
                GameJoin.Call(pet, "SetOwner", knight);
                // The gap between the pet and the knight.
                Func<float> apart = () => Vector3.Distance(follower.WorldPosition, knight.Position);
                // It starts past 9 units: the pet at x = 10, the knight at the origin.
                Assert.True(apart() > 9f);
                // Frames run until the pet is within its Max distance of 3 (plus a small margin).
                Online.Until(fixture, () => apart() <= 3.01f);
                fixture.RunFrames(5);
                // Five frames later, the pet is still about 3 away: it stops near its Max distance
                // and does not go on to its Preferred 2.
                Assert.InRange(apart(), 2.9f, 3.01f);

                // A blink asked past the edge of a nav mesh (a flat 10 x 10 square) lands on its edge.
                string baked = NavMeshFiles.WriteFlatSquare("BlinkFloor");
                // The floor loads the square nav mesh from BlinkFloor.navmesh.
                floor = new GameObject("BlinkFloor", new BakedData { FileName = "BlinkFloor.navmesh" }, new NavMeshComponent { UseBaseFileName = true }) { Parent = fixture.World.LevelComponents };
                // The internal Game.SkillMovementComponent, which does the teleport.
                var blink = (Component)Activator.CreateInstance(game.GetType("Game.SkillMovementComponent"));
                // The blink object sits under the floor.
                new GameObject("Blink", blink) { Parent = floor };
                // Two frames load the nav mesh, and after that the baked file is deleted.
                fixture.RunFrames(2);
                System.IO.File.Delete(baked);
                follower.Destroy();
                // The point asked for lies past the square's edge and 2 units up.
                GameJoin.Call(blink, "TeleportObjectTo", knight.GameObject, new Vector3(4.5f, 2f, 20f));
                // Z is clamped to the edge at 10, Y is brought down to the floor, and X stays at
                // 4.5.
                Assert.True(Vector3.Distance(new Vector3(4.5f, 0f, 10f), knight.Position) < 0.01f);
            }
            finally
            {
                // The floor exists only if the blink part was reached.
                floor?.Destroy();
                // The follower is destroyed in the try block as well; this covers failures before
                // that.
                follower.Destroy();
                managers.Destroy();
                Destroy(knight, archer);
                sides.Destroy();
            }
        }

        /// <summary>
        /// A selector of each shape, facing the level's front (+Z) from its object.
        /// </summary>
        const string Selectors = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Selectors"", ""Children"": [
  { ""Name"": ""Circle"", ""Components"": [ { ""$entries"": [ ""CircleTargetSelectorComponent|TypeName"" ], ""Circle"": { ""Radius"": 3.2 } } ] },
  { ""Name"": ""Two"", ""Components"": [ { ""$entries"": [ ""CircleTargetSelectorComponent|TypeName"" ], ""Circle"": { ""Radius"": 3.2 }, ""MaxNumberOfTargets"": 2 } ] },
  { ""Name"": ""Ring"", ""Components"": [ { ""$entries"": [ ""RingTargetSelectorComponent|TypeName"" ], ""Ring"": { ""Radius"": 3.2, ""InnerRadius"": 1.5 } } ] },
  { ""Name"": ""Cone"", ""Components"": [ { ""$entries"": [ ""ConeTargetSelectorComponent|TypeName"" ], ""Cone"": { ""Radius"": 4 } } ] },
  { ""Name"": ""RingArc"", ""Components"": [ { ""$entries"": [ ""RingArcTargetSelectorComponent|TypeName"" ], ""RingArc"": { ""Radius"": 4, ""InnerRadius"": 2, ""Angle"": { ""Raw"": 1.5708 } } } ] },
  { ""Name"": ""Line"", ""Components"": [ { ""$entries"": [ ""LineTargetSelectorComponent|TypeName"" ], ""Line"": { ""Length"": 5 } } ] },
  { ""Name"": ""Rectangle"", ""Components"": [ { ""$entries"": [ ""RectangleTargetSelectorComponent|TypeName"" ], ""Rectangle"": { ""Size"": { ""X"": 7, ""Y"": 4 } } } ] } ] } }";

        /// <summary>
        /// Worked distances from the origin: knight 0 at 1, knight 1 at 3, knight 2 at about 3.61,
        /// knight 3 at about 3.04, knight 4 at 2 behind, and knight 5 at 6.
        /// </summary>
        [Fact]
        public void EachTargetingShapePicksTheCharactersInsideItUpToItsMaxAndAZoneTellsWhoEntersAndLeaves()
        {
            // A point away from the world's origin.
            Vector3 origin = new Vector3(100, 0, 100);
            // The index of each offset is the knight index that the picks below are checked
            // against.
            var offsets = new[] { new Vector3(0, 0, 1), new Vector3(0, 0, 3), new Vector3(2, 0, 3), new Vector3(-3, 0, 0.5f), new Vector3(0, 0, -2), new Vector3(0, 0, 6) };
            // One knight at each offset.
            var knights = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(offsets, offset => GameJoin.SpawnKnight(origin + offset)));
            // Each shape is on its own child object, all facing +Z from the origin.
            GameObject selectors = fixture.World.Instantiate(World.ReadTemplate(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Selectors)), "selectors.template"), fixture.World.Root);
            // The internal skill zone manager, which places the zone and reports its enters and
            // exits.
            var manager = (Component)Activator.CreateInstance(typeof(HealthComponent).Assembly.GetType("Game.SkillZoneManagerComponent"));
            // Here() gives the path of this source file, so Zone.template is read from the test's
            // own folder.
            GameJoin.Call(manager, "set_ZoneTemplate", System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Here()), "Zone.template"));
            // The zone lasts the test's moves (once its duration is over its manager removes it).
            GameJoin.Call(manager, "set_Duration", new Time(60f));
            // The manager's object goes into the level.
            var zones = new GameObject("Zones", manager) { Parent = fixture.World.LevelComponents };
            var entered = new List<object>();
            var exited = new List<object>();
            try
            {
                // The selectors are moved to the origin, where the knight offsets are measured
                // from.
                selectors.WorldPosition = origin;
                foreach (var knight in knights)
                {
                    // Each knight is made a champion, which every selector is set to target, with
                    // a hit box radius of 0.5.
                    knight.CharacterType = CharacterType.Champion;
                    knight.HitBoxRadius = 0.5f;
                }
                // Finds a child's selector by its type name, which ends in
                // TargetSelectorComponent.
                Func<string, Component> selector = name => System.Linq.Enumerable.Single(selectors.Find(name).Components, c => c.GetType().Name.EndsWith("TargetSelectorComponent"));
                foreach (var child in selectors.Children)
                {
                    // Every selector targets all filters but only champions.
                    GameJoin.Call(selector(child.Name), "set_TargetFilter", SkillComponent.SkillTargetFilter.All);
                    GameJoin.Call(selector(child.Name), "set_TargetCharacterType", CharacterType.Champion);
                }
                // A 90 degree cone reaches 45 degrees to each side of +Z.
                GameJoin.Call(selector("Cone"), "set_ConeAngleDegrees", 90f);
                // One frame places everything before the picks.
                fixture.RunFrames(1);
                // Maps each picked object back to the index of its knight, so the picks read as
                // index arrays.
                Func<string, int[]> picked = name => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(
                    (List<GameObject>)GameJoin.Call(selector(name), "SelectTargets"), target => Array.IndexOf(knights, target.GetComponent<CharacterComponent>())));

                // Radius 3.2 takes knights 0, 1, 3 and 4; knight 2 at 3.61 and knight 5 at 6 are
                // outside.
                Assert.Equal(new[] { 0, 1, 3, 4 }, picked("Circle"));
                // With at most 2, only the first two of the circle's picks, in its order, are
                // kept.
                Assert.Equal(new[] { 0, 1 }, picked("Two"));
                // An inner radius of 1.5 leaves out knight 0, which is 1 away.
                Assert.Equal(new[] { 1, 3, 4 }, picked("Ring"));
                // Knight 2 lies about 34 degrees off +Z, within 45, and 3.6 away, within 4; knight
                // 3 lies about 80 degrees off.
                Assert.Equal(new[] { 0, 1, 2 }, picked("Cone"));
                // The ring arc keeps only what lies between 2 and 4 away, within a 1.5708-radian
                // (about 90 degree) angle: knights 1 and 2.
                Assert.Equal(new[] { 1, 2 }, picked("RingArc"));
                // Along +Z, the line of length 5 meets knights 0 and 1; knight 5 at 6 is past its
                // end.
                Assert.Equal(new[] { 0, 1 }, picked("Line"));
                // The picks fit a box 7 wide reaching 4 ahead: knights from x = -3 to 2 and z =
                // 0.5 to 3 are inside, while z = -2 and 6 are not.
                Assert.Equal(new[] { 0, 1, 2, 3 }, picked("Rectangle"));
                // Turned to face -X, the line runs through the knight on the left only.
                selectors.Find("Line").WorldRotation = Quaternion.LookAt(new Vector3(-1, 0, 0));
                // Facing -X, the line meets only knight 3, at x = -3.
                Assert.Equal(new[] { 3 }, picked("Line"));

                // The zone (Zone.template: a circle of radius 2) placed between the second and third knights.
                EventHandler<ZonePresenceEventArgs> onEntered = (sender, e) => entered.Add(e.GetType().GetProperty("Object").GetValue(e));
                // The object is read from the event args by reflection, as for entering.
                EventHandler<ZonePresenceEventArgs> onExited = (sender, e) => exited.Add(e.GetType().GetProperty("Object").GetValue(e));
                // Both zone events are hooked by reflection.
                manager.GetType().GetEvent("OnObjectEnteredZone").AddEventHandler(manager, onEntered);
                manager.GetType().GetEvent("OnObjectExitedZone").AddEventHandler(manager, onExited);
                // The zone is placed at (1.5, 0, 3) from the origin, facing front: knight 1 is 1.5
                // away and knight 2 is 0.5 away, but knight 0 is 2.5 away and stays outside.
                GameJoin.Call(manager, "PlaceZoneAtPosition", origin + new Vector3(1.5f, 0, 3), Vector3.Front);
                // Two frames let the zone notice who is inside.
                fixture.RunFrames(2);
                Assert.Equal(new object[] { knights[1].GameObject, knights[2].GameObject }, entered);
                Assert.Empty(exited);

                // Moving knight 1 ten units to -X takes it out of the zone.
                knights[1].GameObject.WorldPosition = origin + new Vector3(-10, 0, 0);
                fixture.RunFrames(2);
                // Only knight 1 leaves, and no new enters are added.
                Assert.Equal(new object[] { knights[1].GameObject }, exited);
                Assert.Equal(2, entered.Count);
            }
            finally
            {
                // Any zone the manager placed is destroyed, found by its type name.
                foreach (var zone in fixture.World.Root.GetComponentsInChildren<Component>())
                    if (zone.GetType().Name == "SkillZoneComponent")
                        zone.GameObject.Destroy();
                zones.Destroy();
                selectors.Destroy();
                Destroy(knights);
            }
        }

        /// <summary>
        /// In the shipped MOBA match (Data/MobaMatch.level, whose gameplay holds the level's grid), a circle laid on
        /// red's tower picks that tower.
        /// </summary>
        [Fact]
        public void ACircleInTheMobaMatchPicksTheTowerInsideIt()
        {
            // A snapshot of the level's children, so the finally block removes only what this test
            // added.
            var before = new HashSet<GameObject>(fixture.World.LevelComponents.Children);
            // Red's tower is the character of type MobaBuilding whose faction object is named Red;
            // it is null until the match spawns it.
            Func<CharacterComponent> tower = () => System.Linq.Enumerable.FirstOrDefault(fixture.World.LevelComponents.GetComponentsInChildren<CharacterComponent>(),
                c => c.CharacterType == CharacterType.MobaBuilding && c.Faction?.GameObject.Name == "Red");
            // The shipped MOBA match level, made under LevelComponents.
            GameObject level = Make("MobaMatch.level");
            // A circle of radius 1 targeting only buildings, placed under the match's object.
            GameObject circle = fixture.World.Instantiate(World.ReadTemplate(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(@"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Circle"",
  ""Components"": [ { ""$entries"": [ ""CircleTargetSelectorComponent|TypeName"" ], ""Circle"": { ""Radius"": 1 }, ""TargetFilter"": ""All"", ""TargetCharacterType"": ""MobaBuilding"" } ] } }")), "circle.template"), level);
            try
            {
                // Frames run until the tower exists.
                Online.Until(fixture, () => tower() != null);
                // The circle is moved onto the tower's position.
                circle.WorldPosition = tower().Position;
                // One frame lets the move take effect before the pick.
                fixture.RunFrames(1);
                Component selector = System.Linq.Enumerable.Single(circle.Components, c => c.GetType().Name == "CircleTargetSelectorComponent");
                // The pick holds exactly the tower.
                Assert.Equal(new[] { tower().GameObject }, (List<GameObject>)GameJoin.Call(selector, "SelectTargets"));
            }
            finally
            {
                // The children are copied to a list first, because destroying them changes the
                // collection.
                foreach (var child in System.Linq.Enumerable.ToList(fixture.World.LevelComponents.Children))
                    if (!before.Contains(child))
                        child.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// Each hit uses one hit shield and is blocked in full, whatever its amount.
        /// </summary>
        [Fact]
        public void OneHitUsesUpOneHitShield()
        {
            // A first-level knight, at 1200 health.
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero, 0);
            fixture.RunFrames(1);
            try
            {
                var shields = knight.GameObject.GetComponent<ShieldComponent>();
                // Three hit shields, with the same null arguments and do-nothing callback as the
                // health shield above.
                GameJoin.Call(shields, "AddHitShield", 3, null, null, (Action<GameObject, float>)((o, left) => { }));
                knight.Health.ApplyDamage(new Damage { Amount = 80f });
                // The whole 80 is blocked.
                Assert.Equal(1200f, knight.Health.Amount);
                // One shield is used up, and 2 are left.
                Assert.Equal(2, shields.NumberOfHitShields);
            }
            finally { knight.GameObject.Destroy(); fixture.RunFrames(1); }
        }

        /// <summary>
        /// Even a lethal hit is held back by the endure at first, and its listeners finally hear 0
        /// once all of it is paid out.
        /// </summary>
        [Fact]
        public void AnEndureHoldsALethalHitBackAndTellsItsListenersWhatIsLeftOnceApplied()
        {
            // A first-level knight, at 1200 health.
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero, 0);
            // The same endure as above: 0.25 reduction and 2 ticks.
            var endure = new DamageEndureComponent { ImmediateDamageReductionPercentage = 0.25f, NumberOfTicks = 2 };
            var seen = new List<float>();
            // Each change event records how much endured damage is left.
            endure.DamageEndureChangedEvent += (sender, e) => seen.Add(endure.EnduredDamage);
            new GameObject("Endure", endure) { Parent = knight.GameObject };
            try
            {
                // One frame puts the endure in place.
                fixture.RunFrames(1);
                knight.Health.ApplyDamage(new Damage { Amount = 2000f });
                // Health is untouched right after the hit.
                Assert.Equal(1200f, knight.Health.Amount);
                // 2000 × (1 - 0.25) = 1500 is held back.
                Assert.Equal(1500f, endure.EnduredDamage);

                // Paying out 1500 of a 1200 health kills the knight.
                Online.Until(fixture, () => !knight.Health.Alive);
                fixture.RunFrames(1);
                // The last change reported shows nothing left held back.
                Assert.Equal(0f, seen[seen.Count - 1]);
            }
            finally { knight.GameObject.Destroy(); fixture.RunFrames(1); }
        }

        /// <summary>
        /// CallerFilePath fills in the path of this source file when it is called with no argument.
        /// </summary>
        static string Here([System.Runtime.CompilerServices.CallerFilePath] string here = "")
        {
            return here;
        }
    }
}
