/*
 * Builds small levels from inline templates and drives the game's AI and trigger rules on them.
 * Sleeper is a behaviour sequence written to a temporary file and assigned to an AI knight. Map,
 * Manager, Encounter and OnceTrigger are JSON templates read through World.ReadTemplate from
 * memory streams. Each test attaches a spawned knight as the player through the main character
 * manager's Attach and moves it by setting its world position. It then runs frames or waits until
 * the expected reaction shows. The finally blocks destroy every spawned object, faction set and
 * map, and restore any global state touched.
 */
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
    /// The level rules that no other test runs, through the game's components on
    /// objects of the running level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class LevelRulesTests
    {
        /// <summary>
        /// The collection's shared engine fixture; each test removes what it adds to its world.
        /// </summary>
        readonly EngineFixture fixture;

        public LevelRulesTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // Runs before every test, since xUnit creates a new instance of the class per test.
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// Block 1 is a sequencer linked to WakeUp, then find target, then attack, at priorities 1,
        /// 2 and 3. WakeUp's OnPlayerRange is 4. Example: the pawn stands at (6,0,6) and the player
        /// at (14,0,6), 8 apart, so the pawn stays asleep. Moved to (9,0,6), 3 apart, the player
        /// comes within range.
        /// </summary>
        const string Sleeper = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Sequence Name=""Sleeper"">
  <Block Id=""1"" Type=""Sequencer"" />
  <Block Id=""2"" Type=""WakeUp""><Property Name=""OnPlayerRange"" Value=""4"" /></Block>
  <Block Id=""3"" Type=""Find attack target"" />
  <Block Id=""4"" Type=""AttackCurrentTarget"" />
  <Link OriginBlockId=""1"" OriginConnectionId=""Out"" DestinationBlockId=""2"" DestinationConnectionId=""In"" Priority=""1"" />
  <Link OriginBlockId=""1"" OriginConnectionId=""Out"" DestinationBlockId=""3"" DestinationConnectionId=""In"" Priority=""2"" />
  <Link OriginBlockId=""1"" OriginConnectionId=""Out"" DestinationBlockId=""4"" DestinationConnectionId=""In"" Priority=""3"" />
</Sequence>";

        /// <summary>
        /// The map carries a gameplay component, map boundaries, a grid with cell size 1, the main
        /// character manager and the AI root manager. The boundaries are set only after
        /// instantiation.
        /// </summary>
        const string Map = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""SleeperMap"", ""Components"": [
  { ""$entries"": [ ""GameplayComponent|TypeName"" ] }, { ""$entries"": [ ""MapBoundariesComponent|TypeName"" ] },
  { ""$entries"": [ ""GridComponent|TypeName"" ], ""CellSize"": 1 },
  { ""$entries"": [ ""MainCharacterManagerComponent|TypeName"" ] }, { ""$entries"": [ ""AIRootManagerComponent|TypeName"" ] } ] } }";

        [Fact]
        public void AnEncountersSleepingPawnWakesAndAttacksOnlyOnceThePlayerComesWithinItsWakeUpRange()
        {
            // The skill database must hold entries before the AI knight template is instantiated.
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            // The global game mode is captured before the map joins the level, and restored in
            // finally.
            GameMode mode = GameManager.GameMode;
            string tree = Path.Combine(Path.GetTempPath(), "Sleeper.seq");
            // SequencePath takes a file path, so the sequence goes to a temporary file, which
            // finally deletes.
            File.WriteAllText(tree, Sleeper);
            // Instantiated without a parent, so the boundaries can be set before the map joins the
            // level components.
            GameObject map = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Map)), "SleeperMap.template"), null);
            Component bounds = map.Components.First(c => c.GetType().Name == "MapBoundariesComponent");
            // The ground bounds run from 5 to 17 on x and z. They enclose the pawn at (6,6) and
            // both player positions, (14,6) and (9,6).
            bounds.GetType().GetProperty("GroundMinBound").SetValue(bounds, new Vector3(5f, 0f, 5f));
            bounds.GetType().GetProperty("GroundMaxBound").SetValue(bounds, new Vector3(17f, 0f, 17f));
            map.Parent = fixture.World.LevelComponents;
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>(), blue = sides.Find("Blue").GetComponent<FactionComponent>();
            // Red's only enemy is blue. The pawn goes to red and the player to blue, so the player
            // is the pawn's one hostile target.
            red.enemies = new List<FactionComponent> { blue };
            file = GameApplication.FindDataFile("Characters/AIKnight.template");
            CharacterComponent pawn;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                pawn = fixture.World.Instantiate(World.ReadTemplate(stream, file), null).GetComponent<CharacterComponent>();
            pawn.GameObject.GetComponent<SequenceComponent>().SequencePath = tree;
            pawn.GameObject.WorldPosition = new Vector3(6f, 0f, 6f);
            pawn.GameObject.Parent = fixture.World.Root;
            CharacterComponent player = GameJoin.SpawnKnight(new Vector3(14f, 0f, 6f));
            // The pawn's skill component; its activation event stands for the attack the test
            // waits for.
            SkillComponent skill = pawn.GameObject.GetComponent<SkillComponent>(true);
            bool cast = false;
            skill.OnSkillActivation += (sender, e) => cast = true;
            try
            {
                // The manager is found by type name, because the map's components come from the
                // template, and Attach is reached through GameJoin.Call.
                GameJoin.Call(map.Components.First(c => c.GetType().Name == "MainCharacterManagerComponent"), "Attach", player);
                GameJoin.Call(pawn, "SetFaction", red);
                red.AddCharacter(pawn);
                // One frame runs before the spawned event is broadcast, and the player joins blue
                // only after that.
                fixture.RunFrames(1);
                pawn.BroadcastCharacterSpawnedEvent();
                GameJoin.Call(player, "SetFaction", blue);
                blue.AddCharacter(player);
                // Asleep, the pawn neither walks to the player 8 away nor attacks it.
                fixture.RunFrames(30);
                Assert.False(cast);
                Assert.Equal(new Vector3(6f, 0f, 6f), pawn.GameObject.WorldPosition);

                // Now 3 from the pawn on x, inside the wake-up range of 4; the wait ends when the
                // skill fires.
                player.GameObject.WorldPosition = new Vector3(9f, 0f, 6f);
                Online.Until(fixture, () => cast);
            }
            finally
            {
                pawn.GameObject.Destroy();
                player.GameObject.Destroy();
                sides.Destroy();
                map.Destroy();
                File.Delete(tree);
                // Objects, factions, map and temporary file go first; the game mode is restored
                // last.
                GameManager.GameMode = mode;
            }
        }

        /// <summary>
        /// A single-component template: only the main character manager.
        /// </summary>
        const string Manager = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Manager"", ""Components"": [ { ""$entries"": [ ""MainCharacterManagerComponent|TypeName"" ] } ] } }";

        /// <summary>
        /// The level's main-character manager, and the game's factions under the level.
        /// </summary>
        GameObject ManagerAndSides(out GameObject sides)
        {
            // The manager object and the factions are both instantiated straight under the level
            // components.
            GameObject map = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Manager)), "Manager.template"), fixture.World.LevelComponents);
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            return map;
        }

        /// <summary>
        /// The encounter root has a Trigger child (player radius 3, always enabled) and a Wave
        /// child. The wave's Point child pairs a spawn descriptor naming the AI knight template
        /// with a spawn point.
        /// </summary>
        const string Encounter = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Encounter"", ""Components"": [ { ""$entries"": [ ""EncounterComponent|TypeName"" ] } ], ""Children"": [
  { ""Name"": ""Trigger"", ""Components"": [ { ""$entries"": [ ""TriggerPlayerRadiusComponent|TypeName"" ], ""Radius"": 3, ""AlwaysEnabled"": true } ] },
  { ""Name"": ""Wave"", ""Components"": [ { ""$entries"": [ ""WaveComponent|TypeName"" ] } ], ""Children"": [ { ""Name"": ""Point"", ""Components"": [
    { ""$entries"": [ ""WaveSpawnDescriptor|TypeName"" ], ""CharacterIdentifier"": ""Characters/AIKnight.template"" }, { ""$entries"": [ ""WaveSpawnPointComponent|TypeName"" ] } ] } ] } ] } }";

        [Fact]
        public void AnEncountersPawnsWakeOnceThePlayersCharacterEntersItsTrigger()
        {
            GameObject map = ManagerAndSides(out GameObject sides);
            // Instantiated unparented, so the trigger's zone is assigned before the encounter
            // joins the level.
            GameObject encounter = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Encounter)), "Encounter.template"), null);
            // The trigger is given its zone directly, with an empty list of target paths.
            encounter.Find("Trigger").GetComponent<TriggerPlayerRadiusComponent>().TriggerZone = new TriggerZoneRadiusComponent { TargetPaths = new List<string>() };
            encounter.Parent = fixture.World.LevelComponents;
            // Spawned at (20,0,20), away from the point (1,0,1) it is later moved to.
            CharacterComponent player = GameJoin.SpawnKnight(new Vector3(20f, 0f, 20f));
            // Snapshot of every character present before the encounter starts. Pawn returns the
            // first character not in it, the wave's spawn, or null until one exists.
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            CharacterComponent Pawn() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().FirstOrDefault(c => !before.Contains(c));
            try
            {
                // The Manager template has one component, so First is the main character manager.
                GameJoin.Call(map.Components.First(), "Attach", player);
                fixture.RunFrames(1);
                Component encounterComponent = encounter.Components.First(c => c.GetType().Name == "EncounterComponent");
                // StartEncounter is called by name with arguments null, true and null.
                GameJoin.Call(encounterComponent, "StartEncounter", null, true, null);
                Online.Until(fixture, () => Pawn() != null);
                fixture.RunFrames(10);
                // Ten frames after the pawn appears, with the player still far, its blackboard has
                // no Player key.
                Assert.False(Pawn().BlackBoard.IsSet(BlackBoardComponent.Keys.Player));

                // Inside the trigger's radius the encounter wakes its pawn for the player.
                player.GameObject.WorldPosition = new Vector3(1f, 0f, 1f);
                Online.Until(fixture, () => Pawn().BlackBoard.IsSet(BlackBoardComponent.Keys.Player));
            }
            finally
            {
                // The null-conditional covers a failure before any pawn spawned.
                Pawn()?.GameObject.Destroy();
                player.GameObject.Destroy();
                encounter.Destroy();
                sides.Destroy();
                map.Destroy();
            }
        }

        /// <summary>
        /// Same radius and enablement as the encounter's trigger, plus TriggerOncePerTarget.
        /// </summary>
        const string OnceTrigger = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Trigger"", ""Components"": [
  { ""$entries"": [ ""TriggerPlayerRadiusComponent|TypeName"" ], ""Radius"": 3, ""AlwaysEnabled"": true, ""TriggerOncePerTarget"": true } ] } }";

        [Fact]
        public void ATriggerOncePerTargetTellsThePlayersCharacterEnteringOnlyTheFirstTime()
        {
            GameObject map = ManagerAndSides(out GameObject sides);
            GameObject trigger = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(OnceTrigger)), "Trigger.template"), null);
            TriggerPlayerRadiusComponent zone = trigger.GetComponent<TriggerPlayerRadiusComponent>();
            zone.TriggerZone = new TriggerZoneRadiusComponent { TargetPaths = new List<string>() };
            // Counters bumped by the Entered and Exited events, hooked before the trigger joins
            // the level.
            int entered = 0, exited = 0;
            zone.Entered += (sender, e) => entered++;
            zone.Exited += (sender, e) => exited++;
            trigger.Parent = fixture.World.LevelComponents;
            CharacterComponent player = GameJoin.SpawnKnight(new Vector3(20f, 0f, 20f));
            try
            {
                GameJoin.Call(map.Components.First(), "Attach", player);
                fixture.RunFrames(1);
                player.GameObject.WorldPosition = new Vector3(1f, 0f, 1f);
                // Each move is followed by a wait for its event, so the first enter and the first
                // exit are both seen before the re-entry.
                Online.Until(fixture, () => entered == 1);
                player.GameObject.WorldPosition = new Vector3(20f, 0f, 20f);
                Online.Until(fixture, () => exited == 1);

                // Back inside and out again: neither is told a second time.
                player.GameObject.WorldPosition = new Vector3(1f, 0f, 1f);
                fixture.RunFrames(5);
                player.GameObject.WorldPosition = new Vector3(20f, 0f, 20f);
                fixture.RunFrames(5);
                // After a second entry and exit, five frames each, both counts are still 1.
                Assert.Equal(1, entered);
                Assert.Equal(1, exited);
            }
            finally
            {
                player.GameObject.Destroy();
                trigger.Destroy();
                sides.Destroy();
                map.Destroy();
            }
        }
    }
}
