/*
 * Tests of the game's skill components, run in the shared engine fixture's world once the game's
 * tables have loaded. Most tests build characters from JSON templates through Character and Make,
 * or load a shipped level, then drive a skill by calling its members, often by reflection on the
 * component's type name. They run frames or wait on a condition, then check health amounts, skill
 * states, positions and heard events. Health figures are traced through the Basic damage formula,
 * 80 * 1.5 - 35 * 0.5 = 102.5, taken from 900. Each test destroys what it made in its finally
 * block, so later tests start from the same world.
 */
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Skills: characters that bear them made in the running level from templates, as the game
    /// makes its characters, once the game's tables are loaded.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class SkillTests
    {
        // What the sound stand-in was handed to play.
        [DllImport("__Internal")] static extern int VoxManager_GetPlayCount();
        /// <summary>
        /// Returns a pointer to the label played at that index, read with Marshal.PtrToStringAnsi.
        /// Indexes count plays from zero, so a play count taken before a launch is the index of the
        /// first sound played after it.
        /// </summary>
        [DllImport("__Internal")] static extern System.IntPtr VoxManager_GetPlayedLabel(int index);

        readonly EngineFixture fixture;

        /// <summary>
        /// xUnit hands every test class in the engine collection the same fixture, so anything a
        /// test leaves in fixture.World is seen by the next one.
        /// </summary>
        public SkillTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // Joins the game before anything else, because the wait below reads GameDatabase,
            // which is filled as the game loads.
            GameJoin.Game(fixture);
            // Blocks until the skills table has entries and the heroes table holds Archer. The
            // templates below give their characters HeroID Knight or Archer, so they need these
            // rows to get their stats.
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0 && GameDatabase.Instance.Heroes.Any(hero => hero.HeroID == "Archer"));
        }

        /// <summary>
        /// A character template bearing one skill below it; skillComponents are the skill's
        /// components' entries, more the character's other components' entries.
        /// </summary>
        static string Character(string name, string skill, string skillComponents, string more = "")
        {
            // Builds the template by pasting strings into JSON text. Name and skill must hold no
            // quote or backslash. skillComponents must not be empty, because it follows a comma
            // inside the skill's list. A non-empty more must start with a comma. The name is also
            // written as HeroID, so it doubles as the hero's row in the tables; for example,
            // Knight gives HeroID Knight.
            return @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": """ + name + @""",
  ""Components"": [ { ""$entries"": [ ""TransformComponent|TypeName"" ] }, { ""$entries"": [ ""StatsComponent|TypeName"" ] },
    { ""$entries"": [ ""HealthComponent|TypeName"" ] }, { ""$entries"": [ ""BuffComponent|TypeName"" ] },
    { ""$entries"": [ ""CharacterInputComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": """ + name + @""" },
    { ""$entries"": [ ""SkillManagerComponent|TypeName"" ], ""TargetingTemplate"": ""Default"" }" + more + @" ],
  ""Children"": [ { ""Name"": """ + skill + @""", ""Components"": [ { ""$entries"": [ ""SkillSoundComponent|TypeName"" ] }, " + skillComponents + @" ] } ] } }";
        }

        /// <summary>
        /// Listens to an event of one of the game's own internal components.
        /// </summary>
        static void Listen(object source, string name, System.Action<System.EventArgs> listener)
        {
            // GetEvent finds public events only, so name must be a public event on the source's
            // runtime type, or info is null and the next call throws.
            var info = source.GetType().GetEvent(name);
            // The handler takes plain EventArgs, so a single listener fits any event whose
            // arguments derive from EventArgs.
            System.EventHandler<System.EventArgs> handler = (sender, e) => listener(e);
            // Builds a delegate of the event's own handler type bound to handler's Invoke.
            // Delegate parameter contravariance lets an EventHandler of a derived argument type
            // call a method that takes EventArgs.
            info.AddEventHandler(source, System.Delegate.CreateDelegate(info.EventHandlerType, handler, handler.GetType().GetMethod("Invoke")));
        }

        /// <summary>
        /// Makes a character from template text. The returned object is the template's root, placed
        /// under the world's root.
        /// </summary>
        GameObject Make(string template)
        {
            // The template is read from an in-memory UTF-8 stream, and skills.template is the name
            // passed with it.
            GameObject made = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(template)), "skills.template"), fixture.World.Root);
            // One frame lets the new components start up before a test reads or drives them.
            fixture.RunFrames(1);
            return made;
        }

        /// <summary>
        /// The first mission's player knight bears two skills: each sits at the HUD position its row of the skills
        /// table gives, and on a device's run a press at the second position aims the second skill and a second
        /// press casts it alone; pressed again in its cooldown, it is refused.
        /// </summary>
        [Fact]
        public void TheShippedPlayerKnightsSkillsSitAtTheirTablesHudPositionsAndPressesAtTheSecondCastTheSecond()
        {
            // The finally block puts the headless flag back and reloads the first level, so the
            // mission and the flag do not leak into later tests.
            try
            {
                fixture.World.LoadLevel("mission1.level");
                fixture.RunFrames(1);
                // Single requires exactly one character named PlayerKnight in the loaded mission.
                CharacterComponent knight = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Single(c => c.GameObject.Name == "PlayerKnight");
                SkillComponent slash = knight.GameObject.Find("Slash").GetComponent<SkillComponent>(), whirlwind = knight.GameObject.Find("Whirlwind").GetComponent<SkillComponent>();
                // FirstSkill and SecondSkill are the slots the tables' HUD positions assign, so
                // these two checks cover the row-to-slot mapping.
                Assert.Same(slash, knight.FirstSkill);
                Assert.Same(whirlwind, knight.SecondSkill);
                int casts = 0;
                whirlwind.OnSkillActivation += (sender, e) => casts++;
                // Presses go through the device path only when the game is not headless. The
                // finally block sets the flag back to true, which this test takes as its starting
                // value.
                GameApplication.Instance.Args.Headless = false;
                // The first press at the second position only aims: Whirlwind goes to
                // TargetSelected and nothing is cast yet.
                knight.StartSkill(SkillComponent.SkillHudPositionId.SecondSkill);
                fixture.RunFrames(1);
                Assert.Equal(SkillComponent.SkillState.TargetSelected, whirlwind.State);
                // The second press casts. casts counts OnSkillActivation on Whirlwind alone.
                knight.StartSkill(SkillComponent.SkillHudPositionId.SecondSkill);
                fixture.RunFrames(1);
                Assert.Equal(1, casts);
                Assert.Equal(SkillComponent.SkillState.SkillInCooldown, whirlwind.State);
                // Slash stays idle, so the second position drove only the skill in that slot.
                Assert.Equal(SkillComponent.SkillState.SkillIdle, slash.State);
                // Pressed again in its cooldown, it is refused.
                knight.StartSkill(SkillComponent.SkillHudPositionId.SecondSkill);
                // Two presses are needed in cooldown, since only a second press would cast. casts
                // staying at 1 shows neither press got through.
                fixture.RunFrames(1);
                knight.StartSkill(SkillComponent.SkillHudPositionId.SecondSkill);
                fixture.RunFrames(1);
                Assert.Equal(1, casts);
            }
            finally
            {
                // Set back unconditionally, to the value the other tests in this collection run
                // under.
                GameApplication.Instance.Args.Headless = true;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void ACastThroughTheSkillManagerPaysAChargeAndWithNoneLeftTheSkillIsRefused()
        {
            // The fragment gives the main character's skill a ChargeCount of 1, which the first
            // assertion confirms. press is the helper's way of pressing that skill, and each press
            // is checked for its effect right after it returns.
            ControlTests.WithMainCharactersSkill(fixture, @", ""ChargeCount"": 1", (skill, press) =>
            {
                int casts = 0, emptied = 0;
                skill.OnSkillActivation += (sender, e) => casts++;
                // Counts only the changes that land on zero. A count of 1 means the charge emptied
                // once, and no later change brought it back to zero again.
                skill.CurrentChargeCountChanged += (sender, e) => emptied += skill.CurrentChargeCount == 0 ? 1 : 0;
                Assert.Equal(1, skill.CurrentChargeCount);
                // The first press aims, the second casts: the cast pays the skill's only charge.
                press();
                // The aiming press before this one leaves the charge untouched. This press casts,
                // and the cast takes the single charge, so the count goes from 1 to 0.
                press();
                Assert.Equal(1, casts);
                Assert.Equal(0, skill.CurrentChargeCount);
                Assert.Equal(1, emptied);
                // With no charge left, a press neither aims nor casts.
                Assert.False(skill.IsUsable);
                press();
                press();
                // State stays SkillIdle: with IsUsable false, the first press does not even enter
                // aiming, so the second press has nothing to cast.
                Assert.Equal(SkillComponent.SkillState.SkillIdle, skill.State);
                Assert.Equal(1, casts);
            });
        }

        [Fact]
        public void ASkillEventsCooldownModifierStartsTheCooldownAtTheCastSoASecondCastIsRefusedUntilItEnds()
        {
            // The sequence is found through this source file's path at build time, so
            // SkillCooldown.seq must sit beside this source at that path when the tests run.
            string sequence = Path.Combine(Path.GetDirectoryName(Here()), "SkillCooldown.seq");
            // Sets a cooldown of 5 on the skill's entry, then adds a cooldown modifier and a
            // sequence component as the skill's own components. The text ends inside the sequence
            // entry, so the helper's template supplies its closing brace.
            ControlTests.WithMainCharactersSkill(fixture, @", ""Cooldown"": 5 }, { ""$entries"": [ ""SkillCooldownModifierComponent|TypeName"" ] },
    { ""$entries"": [ ""SkillSequenceComponent|TypeName"" ], ""SequencePath"": """ + sequence + @"""", (skill, press) =>
            {
                int casts = 0;
                skill.OnSkillActivation += (sender, e) => casts++;
                // Loaded, the sequence has run nothing: the skill is ready.
                Assert.True(skill.IsUsable);
                press();
                press();
                Assert.Equal(1, casts);
                // SkillInCooldown straight after the cast shows the modifier started the cooldown
                // at the cast itself. The 5-second cooldown outlasts the next two presses.
                Assert.Equal(SkillComponent.SkillState.SkillInCooldown, skill.State);
                press();
                press();
                // Still one cast: the aim-then-cast pair during cooldown is refused.
                Assert.Equal(1, casts);
            });
        }

        [Fact]
        public void AnAimStoppedAndSavedComesBackWhenItsSkillIsReadyAgain()
        {
            // The level's character pool, that a hidden aim looks its closest target up in.
            GameObject pool = Online.Add(fixture, "Pool", (Component)System.Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.CharacterPoolComponent")));
            try
            {
                ControlTests.WithMainCharactersSkill(fixture, "", (skill, press) =>
                {
                    // The targeting component sits on the skill's owner, not on the skill, and
                    // shows which skill is being aimed.
                    SkillTargetingComponent targeting = skill.SkillOwner.GetComponent<SkillTargetingComponent>();
                    press();
                    Assert.Same(skill, targeting.CurrentSkill);
                    // Stops aiming with the first flag set and the other two cleared, which should
                    // save the aim rather than drop it. IsTargeting then reads false.
                    skill.StopTargeting(true, false, false);
                    Assert.False(targeting.IsTargeting);
                    // Resetting the cooldown makes the skill ready, and the saved aim returns with
                    // the same skill as CurrentSkill.
                    skill.ResetSkillCooldown(false);
                    Assert.True(targeting.IsTargeting);
                    Assert.Same(skill, targeting.CurrentSkill);
                });
            }
            finally
            {
                pool.Destroy();
            }
        }

        [Fact]
        public void ATriggerActivatesTheSkillOnceInAGameOfOneProcess()
        {
            // A knight with one directional skill, Slash. Its table row is Knight_Basic.
            GameObject knight = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"", ""TargetType"": ""Directional"" }"));
            try
            {
                var skill = knight.GetComponent<SkillComponent>(true);
                int activations = 0;
                skill.OnSkillActivation += (sender, e) => activations++;
                // Triggered with no target character, the direction +X given twice, and the last
                // flag set. The listener counts exactly one activation for that single call.
                skill.TriggerSkill(null, new Vector3(1, 0, 0), new Vector3(1, 0, 0), true);
                Assert.Equal(1, activations);
            }
            finally
            {
                knight.Destroy();
            }
        }

        [Fact]
        public void ADamageSkillHitsItsTargetForItsEquationsAmountFromBothCharactersStats()
        {
            // SkillDamageComponent uses the Basic equation, which reads both characters' stats
            // from the tables.
            GameObject knight = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"", ""SkillHudPosition"": ""FirstSkill"" },
                { ""$entries"": [ ""SkillDamageComponent|TypeName"" ], ""DamageEquationID"": ""Basic"" }"));
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"", ""SkillHudPosition"": ""FirstSkill"" }"));
            try
            {
                // Found by its type's name among all the knight's components, including inactive
                // ones, then called through reflection. The second argument is passed as null.
                var damage = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillDamageComponent");
                damage.GetType().GetMethod("ApplyDamageEffectOnObject").Invoke(damage, new object[] { archer, null });

                // [Combat] Formula Basic -> Configs/GameEquations/Damage: the Knight's Attack 80 * 1.5 less the Archer's Defense 35 * 0.5.
                HealthComponent health = archer.GetComponent<HealthComponent>();
                // Traced: 80 * 1.5 = 120, less 35 * 0.5 = 17.5, gives 102.5, so the archer's
                // health goes from 900 to 797.5. The damage lands during the call, with no frame
                // run first.
                Assert.Equal(900f - (80f * 1.5f - 35f * 0.5f), health.Amount);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
            }
        }

        [Fact]
        public void AHealSkillHealsItsTargetForItsEquationsAmountFromBothCharactersStats()
        {
            GameObject knight = Make(Character("Knight", "Mend", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillHealComponent|TypeName"" ] }"));
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            try
            {
                HealthComponent health = archer.GetComponent<HealthComponent>();
                // Hurts the archer first, from 900 to 600, so the heal has room below its maximum
                // of 900.
                health.ApplyDamage(new Damage { Amount = 300f, Inflictor = knight });
                var heal = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillHealComponent");
                // The heal's second argument is passed as false. The heal applies during the call.
                heal.GetType().GetMethod("ApplyHealEffectOnObject").Invoke(heal, new object[] { archer, false });

                // No equation named: [Combat] Formula Combat/Heal -> Configs/GameEquations/Damage: the Knight's Attack 80 * 1.5 less the Archer's Defense 35 * 0.5.
                Assert.Equal(900f - 300f + (80f * 1.5f - 35f * 0.5f), health.Amount);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
            }
        }

        [Fact]
        public void AShieldSkillShieldsItsTargetForItsEquationsAmountFromBothCharactersStatsBeforeItsHealth()
        {
            GameObject knight = Make(Character("Knight", "Guard", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillShieldComponent|TypeName"" ], ""HealthShieldEquationID"": ""Basic"", ""HealthShieldBuffID"": ""Guard"", ""ShieldDuration"": 10 }"));
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }",
                @", { ""$entries"": [ ""ShieldComponent|TypeName"" ] }"));
            try
            {
                var shield = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillShieldComponent");
                // Adds the shield to the archer through reflection. The archer's template adds a
                // ShieldComponent through the more argument to hold it.
                shield.GetType().GetMethod("AddHealthShieldOnObject").Invoke(shield, new object[] { archer });
                // A frame passes before the shield is read.
                fixture.RunFrames(1);
                // The same Basic formula: a shield of the Knight's Attack 80 * 1.5 less the Archer's Defense 35 * 0.5, taken before health.
                Assert.Equal(1, archer.GetComponent<ShieldComponent>().NumberOfHealthShields);
                // The shield holds the Basic amount, 102.5, as its hit points.
                Assert.Equal(80f * 1.5f - 35f * 0.5f, archer.GetComponent<ShieldComponent>().ShieldsHPAmount);
                HealthComponent health = archer.GetComponent<HealthComponent>();
                health.ApplyDamage(new Damage { Amount = 300f, Inflictor = knight });
                // The 300 damage first uses up the shield's 102.5. The remaining 197.5 reaches
                // health: 900 - 197.5 = 702.5.
                Assert.Equal(900f - (300f - (80f * 1.5f - 35f * 0.5f)), health.Amount);
                // The shield was spent in full, so no health shield remains.
                Assert.Equal(0, archer.GetComponent<ShieldComponent>().NumberOfHealthShields);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
            }
        }

        [Fact]
        public void AShieldSkillsShieldLastsTheDurationItsTemplateSets()
        {
            GameObject knight = Make(Character("Knight", "Guard", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillShieldComponent|TypeName"" ], ""HealthShieldEquationID"": ""Basic"", ""HealthShieldBuffID"": ""Guard"", ""ShieldDuration"": 0.3 }"));
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }",
                @", { ""$entries"": [ ""ShieldComponent|TypeName"" ] }"));
            try
            {
                var shield = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillShieldComponent");
                // Taken before the shield is added, so the measured time can only be longer than
                // the shield's life.
                float addedAt = fixture.World.TotalTime.Seconds;
                shield.GetType().GetMethod("AddHealthShieldOnObject").Invoke(shield, new object[] { archer });
                fixture.RunFrames(1);
                Assert.Equal(1, archer.GetComponent<ShieldComponent>().NumberOfHealthShields);

                Online.Until(fixture, () => archer.GetComponent<ShieldComponent>().NumberOfHealthShields == 0);
                // At least 0.3 s passed before the shield went, less 0.001 to allow for float
                // time.
                Assert.True(fixture.World.TotalTime.Seconds - addedAt >= 0.3f - 0.001f);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
            }
        }

        [Fact]
        public void AProjectileFliesAlongItsDirectionAndHitsTheFirstFoeInItsWayOrReachesItsRange()
        {
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"", ""SkillHudPosition"": ""FirstSkill"" },
                { ""$entries"": [ ""SkillProjectileLauncherComponent|TypeName"" ], ""ProjectileTemplate"": ""Projectiles/Arrow.template"", ""ProjectileRange"": 10,
                  ""TargetFilter"": ""AnyEnemy"", ""TargetCharacterType"": ""Champion"" }"));
            GameObject near = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" }"));
            GameObject far = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" }"));
            // The shipped faction template supplies the Red and Blue factions. It is read as a
            // file and placed under the world's root.
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = File.OpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.Root);
            try
            {
                FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>();
                FactionComponent blue = sides.Find("Blue").GetComponent<FactionComponent>();
                // Each side is made the other's only enemy, so the filter finds the knights as
                // foes of the red archer.
                red.enemies = new System.Collections.Generic.List<FactionComponent> { blue };
                blue.enemies = new System.Collections.Generic.List<FactionComponent> { red };
                // The archer stands at X 0, the near knight at 4 and the far knight at 7, all on
                // the X axis. Both knights are within the 10-unit range.
                foreach (var (character, faction, x) in new[] { (archer, red, 0f), (near, blue, 4f), (far, blue, 7f) })
                {
                    CharacterComponent component = character.GetComponent<CharacterComponent>();
                    // SetFaction is non-public, so it is called by reflection with its exact
                    // parameter type.
                    typeof(CharacterComponent).GetMethod("SetFaction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, new[] { typeof(FactionComponent) }).Invoke(component, new object[] { faction });
                    component.CharacterType = CharacterType.Champion;
                    // With a hit box radius of 0.5, the near knight spans X 3.5 to 4.5 and lies in
                    // the arrow's path before the far one.
                    component.HitBoxRadius = 0.5f;
                    character.WorldPosition = new Vector3(x, 0, 0);
                }

                var launcher = archer.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillProjectileLauncherComponent");
                GameObject hit = null;
                int rangeReached = 0;
                Listen(launcher, "OnHitTarget", e => hit = (GameObject)e.GetType().GetField("hitObject", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(e));
                Listen(launcher, "OnReachRangeLimit", e => rangeReached++);
                var launch = launcher.GetType().GetMethod("LaunchComplexProjectileInDirection");

                // The play count before the launch becomes the index of the first sound played
                // after it. This holds only if nothing else plays in between.
                int played = VoxManager_GetPlayCount();
                // Launched toward +X, with null as the second argument.
                launch.Invoke(launcher, new object[] { new Vector3(1, 0, 0), null });
                Online.Until(fixture, () => hit != null);
                Assert.Same(near, hit);
                // The hit shows the arrow's impact effect where it hit and plays its impact sound.
                Assert.InRange(fixture.World.Root.Find("VFX_Hit").WorldPosition.X, 3f, 4.01f);
                Assert.Equal("Impact_Arrow", Marshal.PtrToStringAnsi(VoxManager_GetPlayedLabel(played)));

                // Backwards, nothing is in its way: it flies to its range.
                launch.Invoke(launcher, new object[] { new Vector3(-1, 0, 0), null });
                Online.Until(fixture, () => rangeReached == 1);
                // hit still holds the near knight, so the backward arrow hit nothing.
                Assert.Same(near, hit);
            }
            finally
            {
                archer.Destroy();
                near.Destroy();
                far.Destroy();
                sides.Destroy();
                // Find returns one object, so the loop repeats until every impact effect the
                // launches left behind is gone.
                while (fixture.World.Root.Find("VFX_Hit") != null)
                    fixture.World.Root.Find("VFX_Hit").Destroy();
            }
        }

        [Fact]
        public void AShoveMovesTheSpawnedCharacterItsDistanceInItsDirectionAtItsSpeed()
        {
            GameObject archer = Make(Character("Archer", "Shove", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" },
                { ""$entries"": [ ""SkillMovementComponent|TypeName"" ], ""MoveInDirectionDistance"": 3, ""MovementSpeed"": 6, ""CanGoThroughWalls"": true }"));
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            try
            {
                var movement = archer.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillMovementComponent");
                // Pushes the spawned knight, standing at the origin, toward +X.
                movement.GetType().GetMethod("MoveObjectInDirection").Invoke(movement, new object[] { knight.GameObject, new Vector3(1, 0, 0) });

                fixture.RunFrames(2);
                // After two frames the knight is partway: moved from 0, but not yet near 3.
                Assert.InRange(knight.GameObject.WorldPosition.X, 0.01f, 2.9f);
                Online.Until(fixture, () => knight.GameObject.WorldPosition.X >= 2.99f);
                // More frames after arriving show the knight stops at 3 rather than going on. Z
                // stays 0 because the push ran along X only.
                fixture.RunFrames(5);
                Assert.Equal(3f, knight.GameObject.WorldPosition.X, 2);
                Assert.Equal(0f, knight.GameObject.WorldPosition.Z, 2);
            }
            finally
            {
                archer.Destroy();
                knight.GameObject.Destroy();
            }
        }

        [Fact]
        public void AJumpLiftsTheCharacterAndLandsItAndAPullBringsItToTheCaster()
        {
            GameObject archer = Make(Character("Archer", "Hook", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" },
                { ""$entries"": [ ""SkillMovementComponent|TypeName"" ], ""LaunchUpwardMaxHeight"": 2, ""LaunchUpwardDurationInSeconds"": 0.5, ""MovementSpeed"": 10, ""CanGoThroughWalls"": true }"));
            CharacterComponent knight = GameJoin.SpawnKnight(new Vector3(5, 0, 0));
            try
            {
                var movement = archer.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillMovementComponent");
                movement.GetType().GetMethod("LaunchObjectUpward").Invoke(movement, new object[] { knight.GameObject });
                fixture.RunFrames(3);
                // Three frames into the jump the knight is off the floor and no higher than 2.
                Assert.InRange(knight.GameObject.WorldPosition.Y, 0.01f, 2f);
                Online.Until(fixture, () => knight.GameObject.WorldPosition.Y < 0.001f);
                fixture.RunFrames(3);
                // Extra frames after landing show it stays on the floor rather than going below
                // it.
                Assert.Equal(0f, knight.GameObject.WorldPosition.Y, 3);

                // Pulls the knight, at X 5, to the archer. The archer is never moved in this test,
                // and its X is taken to be 0 by the check below.
                movement.GetType().GetMethod("MoveObjectToObject").Invoke(movement, new object[] { knight.GameObject, archer });
                Online.Until(fixture, () => knight.GameObject.WorldPosition.X <= 0.01f);
                fixture.RunFrames(5);
                Assert.Equal(0f, knight.GameObject.WorldPosition.X, 2);
            }
            finally
            {
                archer.Destroy();
                knight.GameObject.Destroy();
            }
        }

        [Fact]
        public void ADroneIsSpawnedForItsOwnerAndTurnsWhereItsSkillTellsItToLook()
        {
            GameObject knight = Make(Character("Knight", "Companion", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillDroneComponent|TypeName"" ] }",
                @", { ""$entries"": [ ""DroneSpawnerComponent|TypeName"" ], ""DroneTemplate"": ""Drones/Drone.template"" }"));
            try
            {
                var skillDrone = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillDroneComponent");
                var drone = (GameObject)skillDrone.GetType().GetProperty("DroneObject").GetValue(skillDrone);
                // The drone is a child of the knight, so it follows its owner.
                Assert.Same(knight, drone.Parent);
                Assert.Contains(drone.Components, c => c.GetType().Name == "DroneComponent");

                // Following its owner, the drone turns from where it stands.
                Vector3 from = drone.WorldPosition;
                skillDrone.GetType().GetMethod("LookAt").Invoke(skillDrone, new object[] { new Vector3(3, 0, 4), false });
                fixture.RunFrames(1);
                // The expected rotation faces along the unit vector from the drone to (3, 0, 4).
                // It is compared component by component to 3 decimals, so the quaternion's sign
                // must match as well as its turn.
                Quaternion expected = Quaternion.LookAt(Vector3.Normalize(new Vector3(3, 0, 4) - from));
                Quaternion turned = drone.Find("Mesh").WorldRotation;
                Assert.Equal(expected.X, turned.X, 3);
                Assert.Equal(expected.Y, turned.Y, 3);
                Assert.Equal(expected.Z, turned.Z, 3);
                Assert.Equal(expected.W, turned.W, 3);

                // Its owner's death is the drone's: it stops following.
                knight.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 100000f });
                var droneComponent = drone.Components.Single(c => c.GetType().Name == "DroneComponent");
                // The follower state enum is a non-public type nested in DroneComponent's base
                // type. Dying is parsed from its name, and CompareState is called with it.
                object dying = System.Enum.Parse(droneComponent.GetType().BaseType.GetNestedType("CharacterFollowerState", System.Reflection.BindingFlags.NonPublic), "Dying");
                Assert.True((bool)GameJoin.Call(droneComponent, "CompareState", dying));
            }
            finally
            {
                knight.Destroy();
            }
        }

        [Fact]
        public void ASkillsSequenceWaitsForTheSkillsEndThenPlaysItsAnimationAndDamagesItsTarget()
        {
            GameObject knight = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillDamageComponent|TypeName"" ], ""Name"": ""Damage"", ""DamageEquationID"": ""Basic"" },
                { ""$entries"": [ ""SkillSequenceComponent|TypeName"" ], ""SequencePath"": """ + Path.Combine(Path.GetDirectoryName(Here()), "SkillSequence.seq") + @""" }"));
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            try
            {
                var skill = knight.GetComponent<SkillComponent>(true);
                HealthComponent health = archer.GetComponent<HealthComponent>();
                // Sets the target directly, without a cast.
                skill.targetCharacter = archer.GetComponent<CharacterComponent>();
                fixture.RunFrames(2);
                // Two frames have passed and the archer is still at 900, so the sequence is
                // waiting for the skill to end.
                Assert.Equal(900f, health.Amount);

                // Finishing the skill runs the sequence at once, within this call. The animation
                // index becomes 2 and the Basic damage lands, 900 to 797.5, before any frame runs.
                skill.FinishSkill();
                Assert.Equal(2, skill.CurrentSkillAnimation);
                Assert.Equal(900f - (80f * 1.5f - 35f * 0.5f), health.Amount);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
            }
        }

        [Fact]
        public void EachCastFiresTheSkillsSequenceThroughItsSkillEventAndItsDamageHitsTheCastsTarget()
        {
            GameObject knight = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillDamageComponent|TypeName"" ], ""Name"": ""Damage"", ""DamageEquationID"": ""Basic"" },
                { ""$entries"": [ ""SkillCooldownModifierComponent|TypeName"" ] },
                { ""$entries"": [ ""SkillSequenceComponent|TypeName"" ], ""SequencePath"": ""Skills/Slash.seq"" }"));
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            try
            {
                HealthComponent health = archer.GetComponent<HealthComponent>();
                fixture.RunFrames(2);
                Assert.Equal(900f, health.Amount);

                var skill = knight.GetComponent<SkillComponent>(true);
                skill.targetCharacter = archer.GetComponent<CharacterComponent>();
                // The cast names the archer as its target with the last flag set. Two frames then
                // let the sequence run through the skill's event.
                skill.TriggerSkill(skill.targetCharacter, true);
                fixture.RunFrames(2);
                // [Combat] Formula Basic: the Knight's Attack 80 * 1.5 less the Archer's Defense 35 * 0.5.
                Assert.Equal(900f - (80f * 1.5f - 35f * 0.5f), health.Amount);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
            }
        }

        [Fact]
        public void ASkillsSequenceSelectsTheCharactersInsideItsCircleAtACastAndDamagesThemOnly()
        {
            GameObject near = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            GameObject far = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            GameObject knight = Make(Character("Knight", "Sweep", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillDamageComponent|TypeName"" ], ""Name"": ""Damage"", ""DamageEquationID"": ""Basic"" },
                { ""$entries"": [ ""CircleTargetSelectorComponent|TypeName"" ], ""Name"": ""Circle"", ""Circle"": { ""Radius"": 3 }, ""TargetFilter"": ""All"", ""TargetCharacterType"": ""Champion"" },
                { ""$entries"": [ ""SkillSequenceComponent|TypeName"" ], ""SequencePath"": """ + Path.Combine(Path.GetDirectoryName(Here()), "SkillTargets.seq") + @""" }"));
            try
            {
                // Placed far from the origin, away from the other tests' characters. The near
                // archer stands 2 units away, inside the circle of radius 3, and the far archer
                // stands 6 away, outside it.
                var origin = new Vector3(300f, 0f, 300f);
                knight.WorldPosition = origin;
                near.WorldPosition = origin + new Vector3(0f, 0f, 2f);
                far.WorldPosition = origin + new Vector3(0f, 0f, 6f);
                // The selector takes only champions, so both archers are made champions.
                foreach (GameObject archer in new[] { near, far })
                    archer.GetComponent<CharacterComponent>().CharacterType = CharacterType.Champion;
                fixture.RunFrames(1);

                var skill = knight.GetComponent<SkillComponent>(true);
                // The cast names the near archer. The circle still picks its targets by distance
                // from the knight.
                skill.TriggerSkill(near.GetComponent<CharacterComponent>(), true);
                fixture.RunFrames(2);
                // [Combat] Formula Basic: the Knight's Attack 80 * 1.5 less the Archer's Defense 35 * 0.5.
                Assert.Equal(900f - (80f * 1.5f - 35f * 0.5f), near.GetComponent<HealthComponent>().Amount);
                Assert.Equal(900f, far.GetComponent<HealthComponent>().Amount);
                // The All filter still leaves the knight, the caster, at full health.
                Assert.True(knight.GetComponent<HealthComponent>().AtMax);
            }
            finally
            {
                knight.Destroy();
                near.Destroy();
                far.Destroy();
            }
        }

        [Fact]
        public void ASkillsSequenceStunsTheCharactersInsideItsCircleForItsBuffsDurationSoTheyCannotMoveUntilItEnds()
        {
            // Placed away from the previous test's origin. The near knight stands 2 units away,
            // inside the radius 3, and the far knight 6 away, outside it.
            var origin = new Vector3(400f, 0f, 400f);
            CharacterComponent near = GameJoin.SpawnKnight(origin + new Vector3(0f, 0f, 2f)), far = GameJoin.SpawnKnight(origin + new Vector3(0f, 0f, 6f));
            GameObject knight = Make(Character("Knight", "Bash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillBuffComponent|TypeName"" ], ""Name"": ""Buff"", ""BuffID"": ""Stun"", ""DurationInSeconds"": 0.3 },
                { ""$entries"": [ ""CircleTargetSelectorComponent|TypeName"" ], ""Name"": ""Circle"", ""Circle"": { ""Radius"": 3 }, ""TargetFilter"": ""All"", ""TargetCharacterType"": ""Champion"" },
                { ""$entries"": [ ""SkillSequenceComponent|TypeName"" ], ""SequencePath"": """ + Path.Combine(Path.GetDirectoryName(Here()), "SkillStun.seq") + @""" }"));
            try
            {
                knight.WorldPosition = origin;
                near.CharacterType = far.CharacterType = CharacterType.Champion;
                fixture.RunFrames(1);

                knight.GetComponent<SkillComponent>(true).TriggerSkill(near, true);
                fixture.RunFrames(1);
                // [Buffs] Stun, for the skill's 0.3 s: the stunned knight can't move until it ends.
                Assert.Equal(CharacterMode.Stunned, near.CharacterMode);
                Assert.False(near.CanMove);
                // The near knight holds one buff entry with one instance, whose Affecter is the
                // casting knight.
                Assert.Same(knight, Assert.Single(Assert.Single(near.Buff.Buffs).Value).Affecter);
                Assert.Equal(CharacterMode.Normal, far.CharacterMode);
                // Once the 0.3 s have passed, the mode returns to Normal and the knight can move
                // again.
                Online.Until(fixture, () => near.CharacterMode == CharacterMode.Normal);
                Assert.True(near.CanMove);
            }
            finally
            {
                knight.Destroy();
                near.GameObject.Destroy();
                far.GameObject.Destroy();
            }
        }

        [Fact]
        public void ASkillZoneTicksItsEffectOnThoseInsideItAtItsTickDelay()
        {
            GameObject knight = Make(Character("Knight", "Quake", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillDamageComponent|TypeName"" ], ""DamageEquationID"": ""Basic"" },
                { ""$entries"": [ ""SkillZoneManagerComponent|TypeName"" ], ""ZoneTemplate"": """ + Path.Combine(Path.GetDirectoryName(Here()), "Zone.template") + @""", ""Duration"": 5 }"));
            GameObject inside = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            GameObject outside = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            try
            {
                // The zone is placed at (20, 0, 1). The inside archer stands 1 unit from it, the
                // outside one at X 23, about 3.2 away.
                inside.WorldPosition = new Vector3(20, 0, 0);
                outside.WorldPosition = new Vector3(23, 0, 0);
                inside.GetComponent<CharacterComponent>().CharacterType = CharacterType.Champion;
                outside.GetComponent<CharacterComponent>().CharacterType = CharacterType.Champion;
                var components = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true);
                var manager = components.Single(c => c.GetType().Name == "SkillZoneManagerComponent");
                var damage = components.Single(c => c.GetType().Name == "SkillDamageComponent");
                // What the skill's sequence does on each tick: its damage on those inside the zone.
                var ticks = new System.Collections.Generic.List<float>();
                // The listener applies the damage once per tick to the zone's ObjectsInside, and
                // records the world time of that tick.
                Listen(manager, "OnZoneTick", e =>
                {
                    var zone = ((GameObject)e.GetType().GetProperty("Zone").GetValue(e)).Components.Single(c => c.GetType().Name == "SkillZoneComponent");
                    damage.GetType().GetMethod("ApplyDamageEffectOnAffectedObjects").Invoke(damage, new object[] { zone.GetType().GetProperty("ObjectsInside").GetValue(zone), null });
                    ticks.Add(fixture.World.TotalTime.Seconds);
                });
                // The overload is picked by its two Vector3 parameters, a position and a facing.
                manager.GetType().GetMethod("PlaceZoneAtPosition", new[] { typeof(Vector3), typeof(Vector3) }).Invoke(manager, new object[] { new Vector3(20, 0, 1), Vector3.Front });

                Online.Until(fixture, () => ticks.Count == 3);
                // [Combat] Formula Basic: the Knight's Attack 80 * 1.5 less the Archer's Defense 35 * 0.5, each tick.
                Assert.Equal(900f - 3 * (80f * 1.5f - 35f * 0.5f), inside.GetComponent<HealthComponent>().Amount);
                Assert.Equal(900f, outside.GetComponent<HealthComponent>().Amount);
                // Three ticks span two intervals, together at least 0.6 s, less a 0.001 float
                // allowance.
                Assert.True(ticks[2] - ticks[0] >= 0.6f - 0.001f);
            }
            finally
            {
                // Zones are looked up from the world's root, so any left over are destroyed
                // whatever their parent.
                foreach (var zone in fixture.World.Root.GetComponentsInChildren<Ixtarex.Engine.Component>())
                    if (zone.GetType().Name == "SkillZoneComponent")
                        zone.GameObject.Destroy();
                knight.Destroy();
                inside.Destroy();
                outside.Destroy();
            }
        }

        [Fact]
        public void ASkillZoneManagerTellsTheZoneItPlacedThenItsExpiryOnceItsDurationIsOverAndRemovesIt()
        {
            GameObject knight = Make(Character("Knight", "Quake", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillZoneManagerComponent|TypeName"" ], ""ZoneTemplate"": """ + Path.Combine(Path.GetDirectoryName(Here()), "Zone.template") + @""", ""Duration"": 0.3 }"));
            try
            {
                var manager = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillZoneManagerComponent");
                var heard = new System.Collections.Generic.List<GameObject>();
                float addedAt = 0f;
                Listen(manager, "OnZoneAdded", e => { heard.Add((GameObject)e.GetType().GetProperty("Zone").GetValue(e)); addedAt = fixture.World.TotalTime.Seconds; });
                Listen(manager, "OnZoneExpired", e => heard.Add((GameObject)e.GetType().GetProperty("Zone").GetValue(e)));
                manager.GetType().GetMethod("PlaceZoneAtPosition", new[] { typeof(Vector3), typeof(Vector3) }).Invoke(manager, new object[] { new Vector3(20, 0, 1), Vector3.Front });
                // Single requires exactly one zone in the world. The added event was heard within
                // the placing call, before any frame.
                GameObject placed = fixture.World.Root.GetComponentsInChildren<Ixtarex.Engine.Component>().Single(c => c.GetType().Name == "SkillZoneComponent").GameObject;
                Assert.Equal(new[] { placed }, heard);

                // The second entry is the expiry. The test waits for it, then checks the same zone
                // and the time since it was added.
                Online.Until(fixture, () => heard.Count == 2);
                Assert.Equal(new[] { placed, placed }, heard);
                Assert.True(fixture.World.TotalTime.Seconds - addedAt >= 0.3f - 0.001f);
                // Expired, the zone has left the world: it ticks no more.
                Assert.True(placed.Destroyed);
            }
            finally
            {
                foreach (var zone in fixture.World.Root.GetComponentsInChildren<Ixtarex.Engine.Component>())
                    if (zone.GetType().Name == "SkillZoneComponent")
                        zone.GameObject.Destroy();
                knight.Destroy();
            }
        }

        [Fact]
        public void ASkillHearsItsOwnerDealDamageTakeDamageAndKill()
        {
            GameObject knight = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillDamageComponent|TypeName"" ], ""DamageEquationID"": ""Basic"" }"));
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            try
            {
                var heard = new System.Collections.Generic.List<string>();
                SkillComponent slash = knight.GetComponent<SkillComponent>(true), volley = archer.GetComponent<SkillComponent>(true);
                // Three listeners: dealing on the knight's skill, receiving on the archer's skill,
                // and killing on the knight's skill.
                slash.OnSkillDamageDealt += (sender, e) => heard.Add("dealt");
                volley.OnDamageReceivedSkillActivation += (sender, e) => heard.Add("received");
                slash.OnSkillTriggerCharacterDeathEvent += (sender, e) => heard.Add("killed " + e.Killed.Name);
                var damage = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillDamageComponent");
                damage.GetType().GetMethod("ApplyDamageEffectOnObject").Invoke(damage, new object[] { archer, null });
                // Both events fire within the one damage call, dealing before receiving.
                Assert.Equal(new[] { "dealt", "received" }, heard);

                // The knight is named as inflictor, so the kill is the knight's. The name heard is
                // the archer template's Name, Archer.
                archer.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 10000f, Inflictor = knight });
                fixture.RunFrames(1);
                Assert.Contains("killed Archer", heard);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
            }
        }

        [Fact]
        public void ASkillHearsTheDeathOfACharacterKilledByNoOne()
        {
            GameObject knight = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" }"));
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            try
            {
                var heard = new System.Collections.Generic.List<string>();
                knight.GetComponent<SkillComponent>(true).OnSkillTriggerTargetCharacterDeathEvent += (sender, e) => heard.Add("died " + e.Killed.Name);
                // Killed as a wave's or a level's "kill all" kills: by no one, never hit before.
                archer.GetComponent<HealthComponent>().Kill();
                fixture.RunFrames(1);
                Assert.Equal(new[] { "died Archer" }, heard);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
            }
        }

        [Fact]
        public void ADamageSkillsKillingBlowThrowsTheRagdollOfTheTargetItKillsAsItsSettingsSay()
        {
            GameObject knight = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillDamageComponent|TypeName"" ], ""DamageEquationID"": ""Basic"", ""KillingBlowAmplitude"": 5, ""ImplosionImpulse"": true }"));
            // Adds a Morpheme system to the world for the archer's MorphemeComponent. The finally
            // block removes it.
            GameObject morpheme = Online.Add(fixture, "Morpheme", new MorphemeSystemComponent());
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }",
                @", { ""$entries"": [ ""MorphemeComponent|TypeName"" ], ""MorphemeRigName"": ""Hero"" }, { ""$entries"": [ ""CharacterAnimatorComponent|TypeName"" ] },
                { ""$entries"": [ ""GameKinematicsComponent|TypeName"" ] }, { ""$entries"": [ ""RagdollComponent|TypeName"" ] }"));
            try
            {
                // Puts the archer 2 units along +Z, the direction the killing hit travels.
                archer.WorldPosition = new Vector3(0, 0, 2);
                // Leaves the archer at 50 of 900, so the Basic hit of 102.5 kills it.
                archer.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 850f });
                var damage = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillDamageComponent");
                damage.GetType().GetMethod("ApplyDamageEffectOnObject").Invoke(damage, new object[] { archer, null });
                // The killing hit went +Z, from the knight to the archer: an implosion of 5 pulls the body back 5.
                Assert.True(archer.GetComponent<CharacterComponent>().IsDead);
                // An implosion against the +Z hit gives an impulse of 5 along -Z.
                Assert.Equal(new Vector3(0, 0, -5), archer.GetComponent<RagdollComponent>().Impulse);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
                morpheme.Destroy();
            }
        }

        /// <summary>
        /// The shipped skill fight (Data/SkillFight.level, the bot fight with a cleric beside the red knight, a guardian in
        /// place of the second blue one and a hooker beside them): the cleric has its drone from its spawn; each one's AI
        /// casts its skill at its foe, whose sequence picks those around it (its circle): the cleric's heals its side, the
        /// guardian's shields its side, the hooker's pulls its foes to it over the floor's nav mesh.
        /// </summary>
        [Fact]
        public void TheShippedSkillFightsClericHasItsDroneAndItsHealTheGuardiansShieldAndTheHookersPullReachTheirTargets()
        {
            // The capitalised out name is only the lambda that lists the characters the level
            // spawned.
            GameObject level = SkillFight(out var Spawned);
            try
            {
                CharacterComponent cleric = Spawned().Single(c => c.GameObject.Name == "AICleric");
                // The drone is a child of the cleric with a DroneComponent, and is there as soon
                // as the cleric has spawned.
                Assert.Contains(cleric.GameObject.Children, child => child.Components.Any(c => c.GetType().Name == "DroneComponent"));
                int healed = 0;
                bool shielded = false;
                foreach (CharacterComponent red in Spawned().Where(c => c.Faction == cleric.Faction))
                    red.Health.HealthChangedEvent += (sender, e) => healed += e.NewHealth > e.PreviousHealth ? 1 : 0;
                var blues = Spawned().Where(c => c.Faction != cleric.Faction).ToList();
                int pulled = 0;
                Listen(blues.Single(c => c.GameObject.Name == "AIHooker").GameObject.Find("Hook").Components.Single(c => c.GetType().Name == "SkillMovementComponent"), "OnTargetFinishedMovement", e => pulled++);
                // shielded keeps true once any blue has held a shield, since shields can run out
                // before the heal and pull are seen. The wait ends when all three have happened.
                Online.Until(fixture, () => (shielded |= blues.Any(blue => blue.GameObject.GetComponent<ShieldComponent>().NumberOfHealthShields > 0)) && healed > 0 && pulled > 0);
            }
            finally
            {
                level.Destroy();
                // Called again after the level is gone, so a character's object may be null, hence
                // the null check.
                Spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        /// <summary>
        /// The shipped skill fight's cleric: at its mend's cast at a target, the same sequence turns its drone toward the
        /// cast's direction (read from the activation's arguments).
        /// </summary>
        [Fact]
        public void TheShippedSkillFightsClericsDroneTurnsTowardItsOwnersCast()
        {
            GameObject level = SkillFight(out var spawned);
            try
            {
                GameObject cleric = spawned().Single(c => c.GameObject.Name == "AICleric").GameObject;
                GameObject mesh = cleric.Children.Single(child => child.Components.Any(c => c.GetType().Name == "DroneComponent")).Find("Mesh");
                Vector3? cast = null;
                cleric.Find("Mend").GetComponent<SkillComponent>().OnSkillActivationWithTarget += (sender, e) =>
                    cast = Vector3.Normalize(new Vector3(e.Direction.X, 0f, e.Direction.Z));
                // The mesh's front, rotated by its rotation, must come within 0.01 of the cast's
                // direction.
                Online.Until(fixture, () => cast != null && (mesh.WorldRotation * Vector3.Front - cast.Value).Length < 0.01f);
            }
            finally
            {
                level.Destroy();
                spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        /// <summary>
        /// Starts the shipped skill fight (Data/SkillFight.level) and waits for its eight characters; spawned lists them.
        /// </summary>
        GameObject SkillFight(out System.Func<System.Collections.Generic.List<CharacterComponent>> spawned)
        {
            // Characters already in the world are remembered, so that spawned lists only what this
            // level adds.
            var before = new System.Collections.Generic.HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            // The local copy exists because an out parameter cannot be captured by a lambda, and
            // the wait below needs one.
            var list = spawned = () => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).ToList();
            string file = GameApplication.FindDataFile("SkillFight.level");
            GameObject level;
            using (var stream = File.OpenRead(file))
                level = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            // Waits for exactly eight new characters.
            Online.Until(fixture, () => list().Count == 8);
            return level;
        }

        /// <summary>
        /// The shipped skill fight's archer: its AI casts its volley, whose sequence launches its arrow at each foe its circle
        /// selects (the first in range, through a Foreach); the arrow flies and hits the first foe in its way, and the same
        /// sequence's damage hits the object its hit's arguments name.
        /// </summary>
        [Fact]
        public void TheShippedSkillFightsArchersArrowFliesAtTheFoeItsCircleSelectsAndHitsAFoeForItsDamage()
        {
            GameObject level = SkillFight(out var spawned);
            try
            {
                CharacterComponent archer = spawned().Single(c => c.GameObject.Name == "AIArcher");
                GameObject hit = null, damaged = null;
                Listen(archer.GameObject.Find("Volley").Components.Single(c => c.GetType().Name == "SkillProjectileLauncherComponent"), "OnHitTarget",
                    e => hit ??= ((SkillProjectileHitTargetEventArgs)e).HitObject);
                archer.GameObject.Find("Volley").GetComponent<SkillComponent>().OnSkillDamageDealt += (sender, e) => damaged ??= e.Receiver;
                Online.Until(fixture, () => hit != null && damaged != null);
                Assert.NotEqual(archer.Faction, hit.GetComponent<CharacterComponent>().Faction);
                // The first damage dealt reached the same object the arrow first hit.
                Assert.Equal(hit, damaged);
            }
            finally
            {
                level.Destroy();
                spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        /// <summary>
        /// The shipped skill fight's warden: its AI casts its quake at a foe in reach, whose sequence dashes it to the
        /// first foe its reach selects (through a Foreach) at its movement's speed.
        /// </summary>
        [Fact]
        public void TheShippedSkillFightsWardenDashesToTheFoeItsReachSelects()
        {
            GameObject level = SkillFight(out var spawned);
            try
            {
                GameObject warden = spawned().Single(c => c.GameObject.Name == "AIWarden").GameObject;
                Vector3 from = Vector3.Zero;
                float dashed = 0f;
                // Records the warden's place at each cast, so the distance is measured from the
                // cast that started the dash.
                warden.Find("Quake").GetComponent<SkillComponent>().OnSkillActivation += (sender, e) => from = warden.WorldPosition;
                Listen(warden.Find("Quake").Components.Single(c => c.GetType().Name == "SkillMovementComponent"), "OnTargetFinishedMovement",
                    e => dashed = (warden.WorldPosition - from).Length);
                Online.Until(fixture, () => dashed > 1f);
            }
            finally
            {
                level.Destroy();
                spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        /// <summary>
        /// The shipped skill fight's leaper: its AI casts its leap, whose sequence launches it upward as its movement's
        /// settings say (2 high); it lands on the floor again.
        /// </summary>
        [Fact]
        public void TheShippedSkillFightsLeaperJumpsAsItsMovementSaysAndLands()
        {
            GameObject level = SkillFight(out var spawned);
            try
            {
                GameObject leaper = spawned().Single(c => c.GameObject.Name == "AILeaper").GameObject;
                float highest = 0f;
                // The condition keeps the highest Y seen in highest as it waits. It ends after the
                // leaper has risen above 1.5 and is back below 0.001.
                Online.Until(fixture, () => (highest = System.Math.Max(highest, leaper.WorldPosition.Y)) > 1.5f && leaper.WorldPosition.Y < 0.001f);
                // The peak is at most 2.001, the configured height of 2 plus a small allowance.
                Assert.InRange(highest, 1.5f, 2.001f);
            }
            finally
            {
                level.Destroy();
                spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        /// <summary>
        /// The shipped skill fight's warden: its AI casts its quake, whose sequence places the zone on it; at the zone's
        /// ticks the same sequence hits the foes around it (its only damage). Placed on the warden, the zone expires once its
        /// duration (2 s) is over, and leaves.
        /// </summary>
        [Fact]
        public void TheShippedSkillFightsWardensZoneTicksAndEachTickHitsTheFoesAroundItUntilItExpires()
        {
            GameObject level = SkillFight(out var spawned);
            try
            {
                GameObject quake = spawned().Single(c => c.GameObject.Name == "AIWarden").GameObject.Find("Quake");
                var manager = quake.Components.Single(c => c.GetType().Name == "SkillZoneManagerComponent");
                int ticks = 0, hits = 0;
                GameObject placed = null, expired = null;
                float placedAt = 0f, expiredAt = 0f;
                System.Func<System.EventArgs, GameObject> zone = e => (GameObject)e.GetType().GetProperty("Zone").GetValue(e);
                Listen(manager, "OnZoneTick", e => ticks++);
                // Only the first zone placed and the first expired are recorded, with their times.
                Listen(manager, "OnZoneAdded", e => { if (placed == null) { placed = zone(e); placedAt = fixture.World.TotalTime.Seconds; } });
                Listen(manager, "OnZoneExpired", e => { if (expired == null) { expired = zone(e); expiredAt = fixture.World.TotalTime.Seconds; } });
                // Damage counts only after at least one tick, so hits from before the zone ticks
                // are left out.
                quake.GetComponent<SkillComponent>().OnSkillDamageDealt += (sender, e) => hits += ticks > 0 ? 1 : 0;
                Online.Until(fixture, () => hits > 0 && expired != null);
                Assert.Equal(placed, expired);
                // The expiry came at least 2 s after placing, the zone's duration, less a small
                // allowance.
                Assert.True(expiredAt - placedAt >= 2f - 0.001f);
                Assert.True(expired.Destroyed);
            }
            finally
            {
                level.Destroy();
                spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        /// <summary>
        /// The shipped skill fight's leaper's passive: when its owner kills, its sequence heals its owner.
        /// </summary>
        [Fact]
        public void TheShippedSkillFightsLeapersPassiveHealsItAtItsKill()
        {
            GameObject level = SkillFight(out var spawned);
            try
            {
                CharacterComponent leaper = spawned().Single(c => c.GameObject.Name == "AILeaper");
                CharacterComponent foe = spawned().First(c => c.Faction != leaper.Faction);
                int healed = 0;
                leaper.GameObject.Find("Second Wind").GetComponent<SkillComponent>().OnSkillHealDealt += (sender, e) => healed++;
                // The leaper is hurt but nobody dies, so the passive must not heal.
                leaper.Health.ApplyDamage(new Damage { Amount = 100f, Inflictor = foe.GameObject });
                fixture.RunFrames(1);
                Assert.Equal(0, healed);
                // The damage far exceeds a character's health and is credited to the leaper. The
                // kill heals once.
                foe.Health.ApplyDamage(new Damage { Amount = 100000f, Inflictor = leaper.GameObject });
                fixture.RunFrames(1);
                Assert.Equal(1, healed);
            }
            finally
            {
                level.Destroy();
                spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        [Fact]
        public void AnAutoAttackKeepsItsTargetWhileItTakesDamageAndDropsItAtItsDeath()
        {
            GameObject knight = Make(Character("Knight", "Attack", @"{ ""$entries"": [ ""AutoAttackSkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" }"));
            GameObject archer = Make(Character("Archer", "Volley", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" }"));
            try
            {
                var autoAttack = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "AutoAttackSkillComponent");
                // The setter is called by its accessor name through GameJoin.Call.
                GameJoin.Call(autoAttack, "set_AutoAttackTarget", archer.GetComponent<CharacterComponent>());
                // Damage that does not kill keeps the archer a valid target.
                archer.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 10f, Inflictor = knight });
                fixture.RunFrames(1);
                Assert.True((bool)GameJoin.Call(autoAttack, "get_HasValidAutoAttackTarget"));

                // Killed by no one, the archer stops being a valid target.
                archer.GetComponent<HealthComponent>().Kill();
                fixture.RunFrames(1);
                Assert.False((bool)GameJoin.Call(autoAttack, "get_HasValidAutoAttackTarget"));
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
            }
        }

        [Fact]
        public void ASkillsComboTellsItsChangeOnceAtTheNextUpdate()
        {
            GameObject knight = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillComboComponent|TypeName"" ], ""MaxCombo"": 3 }"));
            try
            {
                var combo = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillComboComponent");
                int changes = 0;
                // A listener hears the value at once when it is added.
                Listen(combo, "CurrentComboValueChanged", e => changes++);
                // Raises the combo once, from 0 to 1.
                GameJoin.Call(combo, "IncreaseComboCount");
                fixture.RunFrames(3);
                Assert.Equal(1, (int)GameJoin.Call(combo, "get_CurrentComboValue"));
                // Two changes: one when the listener was added, and one for the increase. The
                // three frames did not repeat it.
                Assert.Equal(2, changes);
            }
            finally
            {
                knight.Destroy();
            }
        }

        /// <summary>
        /// The compiler fills here with this source file's path at build time. The sequence and
        /// zone paths above are built beside it.
        /// </summary>
        static string Here([System.Runtime.CompilerServices.CallerFilePath] string here = "")
        {
            return here;
        }

        [Fact]
        public void APassivesSequenceHealsItsOwnerWhenItIsAboutToTakeDamage()
        {
            GameObject knight = Make(Character("Knight", "Slash", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
                { ""$entries"": [ ""SkillDamageComponent|TypeName"" ], ""DamageEquationID"": ""Basic"" }"));
            GameObject morpheme = Online.Add(fixture, "Morpheme", new MorphemeSystemComponent());
            // The passive events component lets the sequence in SkillPassiveHeal.seq act on damage
            // its owner is about to take.
            GameObject archer = Make(Character("Archer", "Second Wind", @"{ ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Archer_Basic"" },
                { ""$entries"": [ ""SkillPassiveEventsComponent|TypeName"" ] }, { ""$entries"": [ ""SkillHealComponent|TypeName"" ], ""HealEquationID"": ""Basic"" },
                { ""$entries"": [ ""SkillSequenceComponent|TypeName"" ], ""SequencePath"": """ + Path.Combine(Path.GetDirectoryName(Here()), "SkillPassiveHeal.seq") + @""" }",
                @", { ""$entries"": [ ""MorphemeComponent|TypeName"" ], ""MorphemeRigName"": ""Hero"" }, { ""$entries"": [ ""CharacterAnimatorComponent|TypeName"" ] }"));
            try
            {
                HealthComponent health = archer.GetComponent<HealthComponent>();
                // Starts at 600, so the heal fits under the 900 maximum.
                health.Amount = 600f;
                var damage = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillDamageComponent");
                damage.GetType().GetMethod("ApplyDamageEffectOnObject").Invoke(damage, new object[] { archer, null });
                // [Combat] Formula Basic: healed first for the Archer's Attack 110 * 1.5 less its Defense 35 * 0.5,
                // then hit for the Knight's Attack 80 * 1.5 less the Archer's Defense 35 * 0.5.
                Assert.Equal(600f + (110f * 1.5f - 35f * 0.5f) - (80f * 1.5f - 35f * 0.5f), health.Amount);
            }
            finally
            {
                knight.Destroy();
                archer.Destroy();
                morpheme.Destroy();
            }
        }
    }
}
