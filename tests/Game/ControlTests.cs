/*
 * Tests that check how the main character and other characters are controlled. Each test builds a
 * level, either from inline JSON templates or by loading mission1.level, and attaches characters
 * and components to it. Game components that are not referenced directly are created by reflection
 * from CharacterComponent's assembly. The tests feed keyboard or mouse events to InputManager,
 * advance the world through the fixture's RunFrames or Online.Until, and then assert on positions,
 * skill states or event counts. The world, the Headless flag, the main camera and a static event
 * are shared across tests, so every test restores what it changed in a finally block.
 */
using System;
using System.IO;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main character driven by the device's input, through the
    /// engine's input manager and the game's main character controls.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class ControlTests
    {
        /// <summary>
        /// One fixture is shared by the whole EngineCollection, so any world, flag or camera a test
        /// changes stays changed for the next test unless the test restores it.
        /// </summary>
        readonly EngineFixture fixture;

        /// <summary>
        /// xUnit builds a new instance for each test, so GameJoin.Game runs on the fixture before
        /// every test.
        /// </summary>
        public ControlTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The Field level holds gameplay, nav mesh and game input components, plus one Hero child
        /// with HeroID Knight. The move test rewrites this template by text replacement, so the
        /// exact substring "NavMeshComponent|TypeName" ] } must stay as it is.
        /// </summary>
        const string Field = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Field"", ""Components"": [
  { ""$entries"": [ ""GameplayComponent|TypeName"" ] }, { ""$entries"": [ ""NavMeshComponent|TypeName"" ] }, { ""$entries"": [ ""GameInputManagerComponent|TypeName"" ] } ],
  ""Children"": [ { ""Name"": ""Hero"", ""Components"": [ { ""$entries"": [ ""TransformComponent|TypeName"" ] }, { ""$entries"": [ ""StatsComponent|TypeName"" ] },
    { ""$entries"": [ ""HealthComponent|TypeName"" ] }, { ""$entries"": [ ""BuffComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterInputComponent|TypeName"" ] },
    { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"" } ] } ] } }";

        /// <summary>
        /// Runs body on a device's run (not headless) with a knight made the main character in the
        /// field, its first skill (Slash) of those more template properties; body gets the skill and
        /// a press and release of the device's skill key (Q).
        /// </summary>
        internal static void WithMainCharactersSkill(EngineFixture fixture, string skillProperties, Action<SkillComponent, Action> body)
        {
            // Waits until the database holds at least one skill, because the knight template below
            // names a SkillID.
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            GameObject level = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Field)), "Field.template"), fixture.World.Root);
            // skillProperties is spliced in right after TargetType inside the SkillComponent
            // entry. It must therefore be empty or begin with a comma followed by further JSON
            // properties; anything else makes the template invalid.
            string knight = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Knight"", ""Components"": [ { ""$entries"": [ ""TransformComponent|TypeName"" ] },
    { ""$entries"": [ ""StatsComponent|TypeName"" ] }, { ""$entries"": [ ""HealthComponent|TypeName"" ] }, { ""$entries"": [ ""BuffComponent|TypeName"" ] },
    { ""$entries"": [ ""CharacterInputComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"" },
    { ""$entries"": [ ""SkillTargetingComponent|TypeName"" ], ""CurrentTargetMarkerEnemyTemplate"": ""VFX/SkillTargeting/CurrentTargetMarkerEnemy.template"" },
    { ""$entries"": [ ""SkillManagerComponent|TypeName"" ], ""TargetingTemplate"": ""Default"" } ],
  ""Children"": [ { ""Name"": ""Slash"", ""Components"": [ { ""$entries"": [ ""SkillSoundComponent|TypeName"" ] },
    { ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"", ""SkillHudPosition"": ""FirstSkill"", ""TargetType"": ""Directional""" + skillProperties + @" } ] } ] } }";
            // The hero is placed under the world root, not under the level, which is why the
            // finally block destroys it separately.
            GameObject hero = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(knight)), "Knight.template"), fixture.World.Root);
            // Both manager types are looked up by full name in the game assembly and created by
            // reflection; a null from GetType would make CreateInstance throw.
            var manager = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.MainCharacterManagerComponent"));
            var fight = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.FightManagerComponent"));
            // The Controls object is parented to the level, so destroying the level removes the
            // managers with it.
            new GameObject("Controls", manager, fight, new MainCharacterControlsComponent()) { Parent = level };
            // A device's run: a skill is aimed before it is triggered (a headless run aims nothing).
            GameApplication.Instance.Args.Headless = false;
            // The finally block sets Headless back to true instead of restoring a saved value, so
            // these tests take headless as the fixture's default.
            try
            {
                // One frame runs with the new objects in place before the manager's Attach is
                // called on the hero.
                fixture.RunFrames(1);
                GameJoin.Call(manager, "Attach", hero.GetComponent<CharacterComponent>());
                // The skill sits on the Slash child rather than on the hero, so the lookup with
                // true is what finds it.
                body(hero.GetComponent<SkillComponent>(true), () => PressSkillKey(fixture));
            }
            finally
            {
                GameApplication.Instance.Args.Headless = true;
                level.Destroy();
                hero.Destroy();
            }
        }

        /// <summary>
        /// A press and release of the device's skill key (Q).
        /// </summary>
        static void PressSkillKey(EngineFixture fixture)
        {
            // The key is held for two frames, released, and one more frame runs so the release is
            // handled before the caller asserts.
            InputManager.KeyboardEvent(true, (int)Keyboard.Key.Q);
            fixture.RunFrames(2);
            InputManager.KeyboardEvent(false, (int)Keyboard.Key.Q);
            fixture.RunFrames(1);
        }

        /// <summary>
        /// A first press of the skill's key aims the skill, a second attacks.
        /// </summary>
        static void AimsThenAttacks(SkillComponent skill, Action press)
        {
            // Counts skill activations from this point on; earlier activations are not counted.
            int attacks = 0;
            skill.OnSkillActivation += (sender, e) => attacks++;
            // Press 1 expects TargetSelected and no attack. Press 2 expects at least one attack,
            // then SkillInCooldown if Cooldown is above 0, or SkillIdle if it is 0.
            for (int presses = 1; presses <= 2; presses++)
            {
                press();
                // A skill with a cooldown (the shipped knight's) is cooling down after its attack.
                Assert.Equal(presses == 1 ? SkillComponent.SkillState.TargetSelected : skill.Cooldown > 0 ? SkillComponent.SkillState.SkillInCooldown : SkillComponent.SkillState.SkillIdle, skill.State);
                Assert.Equal(presses == 2, attacks > 0);
            }
        }

        /// <summary>
        /// Walks the Field's hero with the D key, then with a left click, on a nav mesh baked from
        /// a flat square.
        /// </summary>
        [Fact]
        public void TheMoveKeysAndAClickOfTheDeviceMoveTheMainCharacter()
        {
            // Waits until the Knight hero is in the database, because the Field's Hero names it.
            Online.Until(fixture, () => System.Linq.Enumerable.Any(GameDatabase.Instance.Heroes, h => h.HeroID == "Knight"));
            // The ground: the field's nav mesh, a flat 10 x 10 square; above it the main camera looks straight down.
            string baked = NavMeshFiles.WriteFlatSquare("Field");
            // Gives the NavMeshComponent UseBaseFileName true and adds a BakedData component that
            // names Field.navmesh.
            string field = Field.Replace("\"NavMeshComponent|TypeName\" ] }", "\"NavMeshComponent|TypeName\" ], \"UseBaseFileName\": true }, { \"$entries\": [ \"BakedData|TypeName\" ], \"FileName\": \"Field.navmesh\" }");
            GameObject level = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(field)), "Field.template"), fixture.World.Root);
            // With a 90 degree FOV at 10 units height, the view spans 20 units over 720 pixels,
            // which is 36 pixels per unit; the click math below depends on this.
            var camera = new CameraComponent { Near = 0.5f, Far = 100f, AspectRatio = 1280f / 720f, FOV = Angle.FromDegrees(90f) };
            // Placed at (5, 10, 5) and turned 90 degrees about X so that it looks straight down at
            // the square's middle.
            new GameObject("Camera", camera) { Parent = level, LocalPosition = new Vector3(5f, 10f, 5f), LocalRotation = Quaternion.FromAngleAxis(Angle.FromDegrees(90f), new Vector3(1f, 0f, 0f)) };
            // The previous main camera is kept so the finally block can put it back.
            CameraComponent mainCamera = fixture.World.MainCamera;
            fixture.World.MainCamera = camera;
            Type managerType = typeof(CharacterComponent).Assembly.GetType("Game.MainCharacterManagerComponent");
            var manager = (Component)Activator.CreateInstance(managerType);
            var fight = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.FightManagerComponent"));
            var controls = new MainCharacterControlsComponent();
            GameObject player = new GameObject("Controls", manager, fight, controls) { Parent = level };
            // The hero is the Hero child that the Field template created.
            CharacterComponent hero = System.Linq.Enumerable.First(level.Children, child => child.Name == "Hero").GetComponent<CharacterComponent>();
            int moves = 0;
            EventHandler moved = (sender, e) => moves++;
            // The event is static (its target is null), so the handler stays attached across tests
            // unless it is removed in finally.
            managerType.GetEvent("PlayerMovedStarted").AddEventHandler(null, moved);
            try
            {
                fixture.RunFrames(1);
                GameJoin.Call(manager, "Attach", hero);

                Vector3 start = hero.Position;
                // Two frames with D held must set HumanPlayerIsMoving, and two frames after the
                // release must clear it.
                InputManager.KeyboardEvent(true, (int)Keyboard.Key.D);
                fixture.RunFrames(2);
                Assert.True(hero.HumanPlayerIsMoving);
                InputManager.KeyboardEvent(false, (int)Keyboard.Key.D);
                fixture.RunFrames(2);
                Assert.False(hero.HumanPlayerIsMoving);
                // The right key walked the hero to the right (+X) at its move speed, and no farther once released.
                Vector3 walked = hero.Position;
                // The walk must go to +X with Z unchanged within 0.001.
                Assert.True(walked.X > start.X && System.Math.Abs(walked.Z - start.Z) < 0.001f);
                // Two more frames must leave the position exactly as it was, showing that no drift
                // continues after the release.
                fixture.RunFrames(2);
                Assert.Equal(walked, hero.Position);

                // The click at (712, 270) is 72 pixels right of and 90 pixels above the centre
                // (640, 360), which is 2 and 2.5 units at 36 pixels per unit.
                InputManager.MousePressEvent(true, (int)Mouse.Button.Left, 712, 270);
                fixture.RunFrames(2);
                InputManager.MousePressEvent(false, (int)Mouse.Button.Left, 712, 270);
                fixture.RunFrames(1);
                // Counted since subscription, so the key walk raised no PlayerMovedStarted and the
                // click raised exactly one.
                Assert.Equal(1, moves);
                // The click's goto leaves MC_GOTO_CHANGED set on the Controls object's blackboard;
                // false is the default when the key is absent.
                Assert.True(player.GetComponent<BlackBoardComponent>().Get("MC_GOTO_CHANGED", false));
                // The click's goto walks the hero to the ground point under the click (of a 1280 x 720 screen:
                // 2 units right of and 2.5 units up from the middle's (5, 0, 5), 10 units below the camera).
                Vector3 clicked = new Vector3(7f, 0f, 7.5f);
                // Waits until the hero is within 0.01 of the clicked ground point.
                Online.Until(fixture, () => Vector3.Distance(hero.Position, clicked) < 0.01f);
            }
            finally
            {
                // Undoes every shared change the test made: the static handler, the main camera,
                // the nav mesh file and the level.
                managerType.GetEvent("PlayerMovedStarted").RemoveEventHandler(null, moved);
                fixture.World.MainCamera = mainCamera;
                File.Delete(baked);
                level.Destroy();
            }
        }

        /// <summary>
        /// Loads the mission's fight level and gives its main character (the main character manager's).
        /// </summary>
        CharacterComponent MissionsMainCharacter()
        {
            // Waits for the Knight hero data, then loads mission1.level and runs one frame.
            Online.Until(fixture, () => System.Linq.Enumerable.Any(GameDatabase.Instance.Heroes, h => h.HeroID == "Knight"));
            fixture.World.LoadLevel("mission1.level");
            fixture.RunFrames(1);
            // Single throws unless exactly one root child is named mission1, and again unless
            // exactly one component is a MainCharacterManagerComponent.
            GameObject gameplay = System.Linq.Enumerable.Single(fixture.World.Root.Children, level => level.Name == "mission1").Find("Gameplay");
            Component manager = System.Linq.Enumerable.Single(gameplay.Components, c => c.GetType().Name == "MainCharacterManagerComponent");
            // CharacterFollowed is read by reflection; it is the character the manager currently
            // follows.
            return (CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager);
        }

        /// <summary>
        /// In the mission's fight the switch key (Tab) makes the next of the party the main character: the move keys
        /// then reach its input, and no longer walk the one it was; its own AI stops. Key 1 makes the party's first
        /// the main character again.
        /// </summary>
        [Fact]
        public void TheSwitchKeyOfTheDeviceMakesTheNextOfThePartyTheMainCharacterOfTheMissionsFight()
        {
            try
            {
                // The main character before the switch, kept to compare against later.
                CharacterComponent hero = MissionsMainCharacter();
                InputManager.KeyboardEvent(true, (int)Keyboard.Key.Tab);
                fixture.RunFrames(2);
                InputManager.KeyboardEvent(false, (int)Keyboard.Key.Tab);
                fixture.RunFrames(1);
                // The level and manager are found again the same way MissionsMainCharacter finds
                // them, so the manager can be read after Tab.
                GameObject gameplay = System.Linq.Enumerable.Single(fixture.World.Root.Children, level => level.Name == "mission1").Find("Gameplay");
                Component manager = System.Linq.Enumerable.Single(gameplay.Components, c => c.GetType().Name == "MainCharacterManagerComponent");
                var next = (CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager);
                Assert.NotSame(hero, next);
                // The switch must stay within one faction, the party.
                Assert.Same(hero.Faction, next.Faction);
                Vector3 start = hero.Position;
                InputManager.KeyboardEvent(true, (int)Keyboard.Key.A);
                fixture.RunFrames(2);
                // Holding A must give the new main character's input a negative X move.
                Assert.True(next.GameObject.GetComponent<CharacterInputComponent>().Move.Value.X < 0f);
                InputManager.KeyboardEvent(false, (int)Keyboard.Key.A);
                fixture.RunFrames(1);
                // The former main character must not have moved while A was held.
                Assert.Equal(start, hero.Position);

                // The next one's own AI no longer casts once its last run ends; key 1 makes the first of the party
                // the main character again, and the one left fights on by its AI.
                int casts = 0;
                next.GameObject.GetComponent<SkillComponent>(true).OnSkillActivation += (sender, e) => casts++;
                // 60 frames let the new main character's last AI run end; after that, 120 frames
                // must add no casts.
                fixture.RunFrames(60);
                int after = casts;
                fixture.RunFrames(120);
                Assert.Equal(after, casts);
                InputManager.KeyboardEvent(true, (int)Keyboard.Key.Number1);
                fixture.RunFrames(2);
                InputManager.KeyboardEvent(false, (int)Keyboard.Key.Number1);
                fixture.RunFrames(1);
                // Number1 must give the manager back the first main character.
                Assert.Same(hero, manager.GetType().GetProperty("CharacterFollowed").GetValue(manager));
                fixture.RunFrames(120);
                // Once control has moved away, the other one's AI must cast again within 120
                // frames.
                Assert.True(casts > after);
            }
            finally
            {
                // Reloads the first level so the next test does not start inside the mission.
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// On a device's run of the mission's fight, the skill key (Q) aims the main character's skill and a second
        /// press attacks; between the presses its own AI casts nothing. The attack starts the skill's cooldown (its
        /// sequence's cooldown modifier): a press is refused until the cooldown ends, then aims again.
        /// </summary>
        [Fact]
        public void TheSkillKeyOfTheDeviceAimsAndAttacksWithTheMainCharacterOfTheMissionsFight()
        {
            // Set before the try so the finally block always sets it back to true.
            GameApplication.Instance.Args.Headless = false;
            try
            {
                // The skill lookup with true searches below the main character's own object.
                SkillComponent skill = MissionsMainCharacter().GameObject.GetComponent<SkillComponent>(true);
                // This first aim and attack starts the skill's cooldown.
                AimsThenAttacks(skill, () => PressSkillKey(fixture));
                int attacks = 0;
                // A new counter is used, so the handler added inside AimsThenAttacks has no effect
                // on this count.
                skill.OnSkillActivation += (sender, e) => attacks++;
                // Two presses during the cooldown must leave the state SkillInCooldown and produce
                // no activation.
                PressSkillKey(fixture);
                PressSkillKey(fixture);
                Assert.Equal(SkillComponent.SkillState.SkillInCooldown, skill.State);
                Assert.Equal(0, attacks);
                // Waits for the cooldown to end, after which one press must aim again.
                Online.Until(fixture, () => skill.State == SkillComponent.SkillState.SkillIdle);
                PressSkillKey(fixture);
                Assert.Equal(SkillComponent.SkillState.TargetSelected, skill.State);
            }
            finally
            {
                // Restores the headless default and the first level.
                GameApplication.Instance.Args.Headless = true;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// The pet starts 10 units from the knight with a TeleportDistance of 50, so it must walk
        /// back rather than teleport.
        /// </summary>
        [Fact]
        public void AFollowerWithNoSpeedOfItsOwnWalksBackWithinItsDistanceAtItsOwnersMoveSpeedAndComesAlongWhenItsOwnerTeleports()
        {
            Online.Until(fixture, () => System.Linq.Enumerable.Any(GameDatabase.Instance.Heroes, h => h.HeroID == "Knight"));
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            var pet = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.PetComponent"));
            // Starts at (10, 0, 0) against the knight at the origin.
            GameObject follower = new GameObject("Pet", pet) { WorldPosition = new Vector3(10, 0, 0) };
            new GameObject("PetModel", new MorphemeComponent()) { Parent = follower };
            // The model child is attached before the pet is parented to the level components.
            follower.Parent = fixture.World.LevelComponents;
            try
            {
                // Within 1 to 3 units of the knight (2 preferred), with no OverrideMoveSpeed: it walks at the knight's (5 a second).
                foreach (string distance in new[] { "Min", "Max", "Preferred" })
                    GameJoin.Call(pet, "set_" + distance + "Distance", distance == "Min" ? 1f : distance == "Max" ? 3f : 2f);
                GameJoin.Call(pet, "set_TeleportDistance", 50f);
                // One frame runs before SetOwner is called.
                fixture.RunFrames(1);
                GameJoin.Call(pet, "SetOwner", knight);
                // The 0.01 margin on MaxDistance allows for float error.
                Online.Until(fixture, () => Vector3.Distance(follower.WorldPosition, knight.Position) <= 3.01f);

                // Its owner teleported: it comes along at once.
                knight.TeleportCharacter(new Vector3(100, 0, 0));
                // Checked with no frame in between, so the pet must follow within the
                // TeleportCharacter call itself.
                Assert.True(Vector3.Distance(follower.WorldPosition, knight.Position) <= 3.01f);
            }
            finally
            {
                follower.Destroy();
                knight.GameObject.Destroy();
            }
        }

        /// <summary>
        /// The pet starts 20 units away, beyond its TeleportDistance of 5.
        /// </summary>
        [Fact]
        public void AFollowerBeyondItsTeleportDistanceTeleportsBackToItsOwner()
        {
            Online.Until(fixture, () => System.Linq.Enumerable.Any(GameDatabase.Instance.Heroes, h => h.HeroID == "Knight"));
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            var pet = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.PetComponent"));
            GameObject follower = new GameObject("Pet", pet) { WorldPosition = new Vector3(20, 0, 0) };
            new GameObject("PetModel", new MorphemeComponent()) { Parent = follower };
            follower.Parent = fixture.World.LevelComponents;
            try
            {
                // Within 1 to 3 units of the knight, teleporting from 5 units on, with no delay.
                foreach (string distance in new[] { "Min", "Max", "Preferred", "Teleport" })
                    GameJoin.Call(pet, "set_" + distance + "Distance", distance == "Min" ? 1f : distance == "Max" ? 3f : distance == "Preferred" ? 2f : 5f);
                fixture.RunFrames(1);
                GameJoin.Call(pet, "SetOwner", knight);
                // Three frames are not enough to walk 17 units at the knight's speed of 5 a
                // second, so only a teleport can bring the pet within range.
                fixture.RunFrames(3);
                Assert.True(Vector3.Distance(follower.WorldPosition, knight.Position) <= 3.01f);
            }
            finally
            {
                follower.Destroy();
                knight.GameObject.Destroy();
            }
        }

        /// <summary>
        /// Four moves in order: push away 3 units to 8.5, pull back to the puller at 2.5, move 3
        /// units along +Z to 8.5, then 3 more, which the square's edge stops at Z 10.
        /// </summary>
        [Fact]
        public void ASkillsPushPullAndDashMoveTheCharacterOverTheNavMeshAndADashStopsAtItsEdge()
        {
            Online.Until(fixture, () => System.Linq.Enumerable.Any(GameDatabase.Instance.Heroes, h => h.HeroID == "Knight"));
            // The nav mesh: a flat 10 x 10 square; the skill's movement at 10 units a second, 3 units away or along.
            string baked = NavMeshFiles.WriteFlatSquare("PushFloor");
            // The floor is parented to LevelComponents and destroyed in finally.
            var floor = new GameObject("PushFloor", new BakedData { FileName = "PushFloor.navmesh" }, new NavMeshComponent { UseBaseFileName = true }) { Parent = fixture.World.LevelComponents };
            var movement = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.SkillMovementComponent"));
            // MovementSpeed is 10; the away and in-direction distances are each 3.
            foreach (string property in new[] { "MovementSpeed", "MoveAwayFromDistance", "MoveInDirectionDistance" })
                GameJoin.Call(movement, "set_" + property, property == "MovementSpeed" ? 10f : 3f);
            new GameObject("Push", movement) { Parent = floor };
            fixture.RunFrames(1);
            // The baked file is deleted once the floor has run a frame.
            File.Delete(baked);
            CharacterComponent knight = GameJoin.SpawnKnight(new Vector3(5.5f, 0f, 5.5f));
            // The puller stands 3 units in -X from the knight.
            CharacterComponent puller = GameJoin.SpawnKnight(new Vector3(2.5f, 0f, 5.5f));
            try
            {
                fixture.RunFrames(1);
                // Starts a move, then waits until the knight is within 0.01 of the expected end.
                void Moved(Action move, Vector3 end)
                {
                    move();
                    Online.Until(fixture, () => Vector3.Distance(end, knight.Position) < 0.01f);
                }
                // Away from (4.5, 0, 5.5): the knight at 5.5 is pushed along +X by 3, reaching
                // 8.5.
                Moved(() => GameJoin.Call(movement, "MoveObjectAwayFromPosition", knight.GameObject, new Vector3(4.5f, 0f, 5.5f)), new Vector3(8.5f, 0f, 5.5f));
                Moved(() => GameJoin.Call(movement, "MoveObjectToObject", knight.GameObject, puller.GameObject), new Vector3(2.5f, 0f, 5.5f));
                Moved(() => GameJoin.Call(movement, "MoveObjectInDirection", knight.GameObject, new Vector3(0f, 0f, 1f)), new Vector3(2.5f, 0f, 8.5f));
                // 8.5 plus 3 would be 11.5, but the nav mesh ends at 10, so 10 is the expected
                // stop.
                Moved(() => GameJoin.Call(movement, "MoveObjectInDirection", knight.GameObject, new Vector3(0f, 0f, 1f)), new Vector3(2.5f, 0f, 10f));
            }
            finally
            {
                knight.GameObject.Destroy();
                puller.GameObject.Destroy();
                floor.Destroy();
            }
        }

        /// <summary>
        /// Builds a map with a 1-unit grid and ground bounds from 5 to 17, a red AI knight and a
        /// blue foe.
        /// </summary>
        [Fact]
        public void AnAIWhoseTargetIsOutOfItsSkillsRangeWalksTheNavPathToItAndCastsInRange()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            // The game mode is restored in finally.
            GameMode mode = GameManager.GameMode;
            const string map = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Map"", ""Components"": [
  { ""$entries"": [ ""GameplayComponent|TypeName"" ] }, { ""$entries"": [ ""GridComponent|TypeName"" ], ""CellSize"": 1 }, { ""$entries"": [ ""CharactersManager|TypeName"" ] },
  { ""$entries"": [ ""MapBoundariesComponent|TypeName"" ], ""GroundMinBound"": { ""X"": 5, ""Y"": 0, ""Z"": 5 }, ""GroundMaxBound"": { ""X"": 17, ""Y"": 0, ""Z"": 17 } },
  { ""$entries"": [ ""AIRootManagerComponent|TypeName"" ] } ] } }";
            // The map is instantiated under LevelComponents and destroyed in finally.
            GameObject level = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(map)), "Map.template"), fixture.World.LevelComponents);
            // The nav mesh: a flat 10 x 10 square.
            string baked = NavMeshFiles.WriteFlatSquare("WalkFloor");
            level.AddComponent(new BakedData { FileName = "WalkFloor.navmesh" });
            var floor = new GameObject("WalkFloor", new NavMeshComponent { UseBaseFileName = true }) { Parent = level };
            fixture.RunFrames(1);
            File.Delete(baked);
            // Loads the shared Factions template to get the Red and Blue factions.
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>(), blue = sides.Find("Blue").GetComponent<FactionComponent>();
            // Makes blue an enemy of red, so the red AI targets the blue foe.
            red.enemies = new System.Collections.Generic.List<FactionComponent> { blue };
            object gameplay = typeof(GameManager).GetProperty("GameplayManager").GetValue(null);
            // The AI is spawned through GameplayManager's SpawnCharacter with the AI knight
            // template at (5.5, 0, 5.5).
            var ai = (CharacterComponent)GameJoin.Call(gameplay, "SpawnCharacter", "Knight", "Characters/AIKnight.template", new Vector3(5.5f, 0f, 5.5f), Quaternion.Identity, 0, null);
            // The foe is at (9.5, 0, 9.5), 4 × √2 ≈ 5.66 units from the AI.
            CharacterComponent foe = GameJoin.SpawnKnight(new Vector3(9.5f, 0f, 9.5f));
            SkillComponent skill = ai.GameObject.GetComponent<SkillComponent>(true);
            float castFrom = 0f;
            // Records the distance to the foe at the moment of each cast; 0 means no cast has
            // happened yet.
            skill.OnSkillActivation += (sender, e) => castFrom = Vector3.Distance(ai.Position, foe.Position);
            try
            {
                // The AI gets its faction and runs a frame before its spawned event is broadcast.
                GameJoin.Call(ai, "SetFaction", red);
                red.AddCharacter(ai);
                fixture.RunFrames(1);
                ai.BroadcastCharacterSpawnedEvent();
                GameJoin.Call(foe, "SetFaction", blue);
                blue.AddCharacter(foe);
                // Nearly 6 units away (at its speed of 5 a second), the AI walks into its skill's range (2) and casts from there.
                Online.Until(fixture, () => castFrom > 0f);
                // The cast must come from within 2 units, and the AI must have walked more than 3
                // from its spawn (5.66 - 2 = 3.66 at the least).
                Assert.True(castFrom <= 2f && Vector3.Distance(ai.Position, new Vector3(5.5f, 0f, 5.5f)) > 3f);
            }
            finally
            {
                // Destroys in reverse of creation, then restores the game mode.
                ai.GameObject.Destroy();
                foe.GameObject.Destroy();
                sides.Destroy();
                level.Destroy();
                GameManager.GameMode = mode;
            }
        }
    }
}
